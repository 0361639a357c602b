// Stand-in for Unity's Canvas and CanvasGroup: plain behaviours, nothing is drawn; CanvasGroup keeps its alpha.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
