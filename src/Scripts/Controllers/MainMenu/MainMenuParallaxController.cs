/*
 * Drives the main menu's parallax layers and swipe navigation. In Start it finds the UI parallax
 * camera when none is assigned, subscribes Move to its x-translation callback and rebuilds the
 * layer list from child MainMenuParallaxItem components. Each camera move then shifts every layer
 * by the delta scaled by that layer's factor. A successful swipe reported by the drag item opens
 * the window in that direction.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Game;
using UnityEngine;

namespace Assets.Scripts.Controllers.MainMenu
{
    public class MainMenuParallaxController : MonoBehaviour
    {
        public ParallaxCamera UIParallaxCamera;

        public MainMenuDragItem MainMenuDragItem;

        public RectTransform LeftObject;

        public RectTransform RightObject;

        public float LeftRightPosDifference;

        public List<MainMenuParallaxItem> MainMenuParallaxItems = new List<MainMenuParallaxItem>();

        public List<float> ParallaxSlidePositions;

        private GameController _gameController;

        private bool _isParallaxActive;

        private float _parallaxSpeedMultiplier;

        private Vector3 _previousTargetPos;

        private void Awake()
        {
            _gameController = Luca.Instance.GameController;
            MainMenuDragItem.OnDragSuccess += MainMenuParallaxController_OnDragSuccess;
        }

        private void Start()
        {
            _parallaxSpeedMultiplier = 1;
            if (UIParallaxCamera == null)
            {
                // Falls back to the object named UICamera; if that object has no ParallaxCamera,
                // the null check below skips the subscription.
                UIParallaxCamera = GameObject.Find("UICamera").GetComponent<ParallaxCamera>();
            }

            if (UIParallaxCamera != null)
            {
                UIParallaxCamera.onCameraTranslate += Move;
            }

            SetLayers();
            // Horizontal local distance from LeftObject to RightObject; positive when RightObject
            // lies further right.
            LeftRightPosDifference =
                RightObject.gameObject.transform.localPosition.x - LeftObject.gameObject.transform.localPosition.x;
        }

        private void OnEnable()
        {
            SetParallaxStatus(false);
        }

        void SetLayers()
        {
            MainMenuParallaxItems.Clear();
            // Replaces the list, so entries set in the inspector or added through
            // RegisterLevelParallaxItem before Start give way to the current children.
            MainMenuParallaxItems = GetComponentsInChildren<MainMenuParallaxItem>().ToList();
        }

        private void Move(float delta)
        {
            foreach (var pair in MainMenuParallaxItems)
            {
                pair.Move(delta);
            }
        }

        public void RegisterLevelParallaxItem(MainMenuParallaxItem mainMenuParallaxItem)
        {
            MainMenuParallaxItems.Add(mainMenuParallaxItem);
        }

        public void SetParallaxStatus(bool isActive)
        {
            _isParallaxActive = isActive;
        }

        public void SetParallaxSpeedMultiplier(float parallaxSpeedMultiplier)
        {
            _parallaxSpeedMultiplier = parallaxSpeedMultiplier;
        }

        private void MainMenuParallaxController_OnDragSuccess(WindowParallaxDirections direction)
        {
            Luca.Instance.WindowController.OpenWindowWithParallax(direction);
        }
    }

    public class MainMenuParallaxItem : MonoBehaviour
    {
        public float ParallaxFactor;

        public void Move(float delta)
        {
            var pos = transform.localPosition;
            // With the camera's delta of old minus new x, a camera moving 10 right gives -10, and
            // a factor of 0.5 moves the layer 5 right in local space.
            pos.x -= delta * ParallaxFactor;
            transform.localPosition = pos;
        }
    }
}
