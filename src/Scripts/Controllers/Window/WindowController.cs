using System;
using System.Collections;
using LucaDll.Helpers.Enums;
using UnityEngine;

namespace Assets.Scripts.Controllers.Window
{
    /// <summary>
    /// Shows and hides the main windows, and slides the UI parallax camera between the menu
    /// windows, which sit side by side: Settings, MainMenu, then the level-select page of each
    /// episode in play order.
    /// </summary>
    public class WindowController : MonoBehaviour
    {
        #region Public Variables

        public GameObject MainMenuWindow;

        public GameObject GameWindow;
        #endregion

        #region Private Variables
        private Luca _luca;

        /// <summary>
        /// Index into MainMenuParallaxController.ParallaxSlidePositions. The ParallaxWindows order
        /// is the slot order, and each episode's level-select page follows at LevelSelect + episode.
        /// </summary>
        private int _currentSlot = (int)ParallaxWindows.MainMenu;

        private Coroutine _slideCoroutine;
        #endregion

        #region Action

        /// <summary>
        /// Raised with the episode whenever one of the level-select pages has been slid to.
        /// </summary>
        public static event Action<EpisodeTypes> ParallaxWindowChanged;

        /// <summary>
        /// Raised when a slide ends, with LevelSelect for every episode's page.
        /// </summary>
        public event Action<ParallaxWindows> WindowChanged;
        #endregion

        #region Unity Functions

        private void Awake()
        {
            _luca = Luca.Instance;
        }
        #endregion

        #region Custom Functions

        /// <summary>
        /// The other main window is hidden before this one is shown, so its OnDisable runs first.
        /// </summary>
        public void OpenWindow(MainWindows window, Action onDone)
        {
            GetWindowObject(window == MainWindows.MainMenu ? MainWindows.Game : MainWindows.MainMenu).SetActive(false);
            GetWindowObject(window).SetActive(true);
            onDone?.Invoke();
        }

        public void CloseWindow(MainWindows window, Action onDone)
        {
            GetWindowObject(window).SetActive(false);
            onDone?.Invoke();
        }

        /// <summary>
        /// LevelSelect opens the page of the current episode. The slide direction follows from the
        /// window positions.
        /// </summary>
        public void OpenWindowWithParallax(ParallaxWindows window, WindowParallaxDirections direction)
        {
            SlideTo(window == ParallaxWindows.LevelSelect
                ? (int)ParallaxWindows.LevelSelect + (int)_luca.MainMenuController.CurrentEpisodeType
                : (int)window);
        }

        /// <summary>
        /// Left slides one window further right, Right one window back; at either end the camera
        /// stays and the events are raised again.
        /// </summary>
        public void OpenWindowWithParallax(WindowParallaxDirections direction, Action onDone = null)
        {
            SlideTo(_currentSlot + (direction == WindowParallaxDirections.Left ? 1 : -1), onDone);
        }

        public void OpenSpecificEpisodeWindowWithParallax(EpisodeTypes episodeType)
        {
            SlideTo((int)ParallaxWindows.LevelSelect + (int)episodeType);
        }

        private GameObject GetWindowObject(MainWindows window)
        {
            return window == MainWindows.MainMenu ? MainMenuWindow : GameWindow;
        }

        /// <summary>
        /// A new slide replaces a running one, whose callback is then never called.
        /// </summary>
        private void SlideTo(int slot, Action onDone = null)
        {
            _currentSlot = Mathf.Clamp(slot, 0, _luca.MainMenuParallaxController.ParallaxSlidePositions.Count - 1);
            if (_slideCoroutine != null)
            {
                StopCoroutine(_slideCoroutine);
            }

            _slideCoroutine = StartCoroutine(SlideCoroutine(onDone));
        }

        /// <summary>
        /// Moves the camera in x at CameraMoveFactor units a second, so ParallaxCamera reports the
        /// movement each frame and the menu layers follow.
        /// </summary>
        private IEnumerator SlideCoroutine(Action onDone)
        {
            var cameraTransform = _luca.ParallaxCamera.transform;
            var targetX = _luca.MainMenuParallaxController.ParallaxSlidePositions[_currentSlot];
            var position = cameraTransform.position;
            while (position.x != targetX)
            {
                position.x = Mathf.MoveTowards(position.x, targetX, _luca.CameraMoveFactor * Time.deltaTime);
                cameraTransform.position = position;
                yield return null;
            }

            var shownWindow = _currentSlot < (int)ParallaxWindows.LevelSelect
                ? (ParallaxWindows)_currentSlot
                : ParallaxWindows.LevelSelect;
            WindowChanged?.Invoke(shownWindow);
            if (shownWindow == ParallaxWindows.LevelSelect)
            {
                ParallaxWindowChanged?.Invoke((EpisodeTypes)(_currentSlot - (int)ParallaxWindows.LevelSelect));
            }

            onDone?.Invoke();
        }
        #endregion
    }
}
