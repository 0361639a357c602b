/*
 * Lists the popup kinds: general info and pause.
 */
namespace Assets.Scripts.Controllers.Popup
{
    public enum PopUpTypes
    {
        GeneralInfo,
        Pause
    }
}
