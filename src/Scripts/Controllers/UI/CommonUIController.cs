/*
 * Holds scene references for the shared UI: camera, canvases, popups, pause and transition view.
 * On Start it enables the pause controller and puts the common transition view into its initial
 * state.
 */
using Assets.Scripts.Controllers.Game.Settings;
using Assets.Scripts.Controllers.Popup;
using Assets.Scripts.Models.Common;
using UnityEngine;

namespace Assets.Scripts.Controllers.UI
{
    public class CommonUIController : MonoBehaviour
    {
        public UnityEngine.Camera UICamera;
        public Transform TransformUICanvasMatchHeight;
        public Transform TransformUICanvasMatchWidth;
        public PopupController PopupController;
        public PauseController PauseController;
        public View_Common_Transition CommonTransitionView;
        
        private void Start()
        {
            PauseController.gameObject.SetActive(true);
            CommonTransitionView.PrepareForInitial();
        }
    }
}
