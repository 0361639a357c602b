/*
 * Runs the level select screen: it returns to the main menu with a leftward parallax slide,
 * collects level pins and starts a level. LoadLevel chains callbacks through the transition view.
 * One callback closes the main menu and then shows the loading screen with a random hint. The
 * other opens the game window, loads the level and hides the loading screen 0.25 s after loading
 * reports completion.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Models.LevelSelect.LevelPin;
using UnityEngine;

namespace Assets.Scripts.Controllers.LevelSelect
{
    public class LevelSelectController : MonoBehaviour
    {
        private Luca _luca;

        private LoadingController _loadingController;
        
        private List<LevelPinItem> _levelPinItems;

        private void Awake()
        {
            _luca = Luca.Instance;
            // Both are singletons read once here, so they must be set before this Awake runs.
            _loadingController = LoadingController.Instance;
        }

        private void OnEnable()
        {
        }

        public void OnMainMenuButtonClicked()
        {
            _luca.WindowController.OpenWindowWithParallax(ParallaxWindows.MainMenu, WindowParallaxDirections.Left);
        }
        
        public void RegisterLevelPinItem(LevelPinItem levelPinItem)
        {
            // The list is created on the first registration, and a pin registered twice is kept
            // only once.
            if (_levelPinItems == null)
            {
                _levelPinItems = new List<LevelPinItem>();
            }
            
            if (_levelPinItems.Contains(levelPinItem))
                return;
            
            _levelPinItems.Add(levelPinItem);
        }

        public void LoadLevel(int levelId)
        {
            _luca.CommonUIController.CommonTransitionView.ActivateTransition(null, () =>
            {
                _luca.WindowController.CloseWindow(MainWindows.MainMenu, () =>
                {
                    _loadingController.ShowLoading(LoadingController.LoadingType.OpenLevel, true);
                });
            }, () =>
            {
                _luca.WindowController.OpenWindow(MainWindows.Game, () =>
                {
                    // HideLoading runs only from the load completion callback.
                    _luca.GameController.LoadLevel(levelId, () =>
                    {
                        _loadingController.HideLoading(0.25f);
                    });
                });
            });
        }
    }
}
