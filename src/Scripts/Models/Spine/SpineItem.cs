/*
 * A plain data holder that pairs a slot name with an attachment name, both settable strings.
 */
namespace Assets.Scripts.Models.Spine
{
    public class SpineItem
    {
        public string SlotName { get; set; }
        public string AttachmentName { get; set; }
    }
}
