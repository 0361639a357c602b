/*
 * Controls the loading screen. The Show methods set an optional hint and the current loading type,
 * activate the object and raise LoadingScreenOpened. The Hide methods reverse this and raise
 * LoadingScreenClosed with the same type. Awake sets a static Instance and two static cultures, so
 * other code can reach the screen without a reference and hints are upper-cased for the user's
 * language.
 */
using System;
using System.Globalization;
using Assets.Scripts.Controllers.Common;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers.Loading
{
    public class LoadingController : MonoBehaviour
    {
        public static LoadingController Instance;
        /// <summary>
        /// Built from the localization language code in Awake; used to upper-case hints with that
        /// language's casing rules.
        /// </summary>
        public static CultureInfo UserCultereInfo;
        public static CultureInfo EnglishCultereInfo;

        public enum LoadingType
        {
            Initial,
            Common,
            OpenLevel
        }
        
        [HideInInspector]
        public LoadingType CurrentLoadingType;

        public event Action<LoadingType> LoadingScreenOpened;
        public event Action<LoadingType> LoadingScreenClosed;
        
        [HideInInspector]
        public bool IsActive;

        public Text TextLoadingTitle;
        public Text TextLoadingHint;
        
        /// <summary>
        /// Number of tip keys; GetRandomHint picks one of Game_Tip_1 through Game_Tip_16.
        /// </summary>
        private readonly int _maxTipCount = 16;

        private void Awake()
        {
            Instance = this;
            UserCultereInfo = new CultureInfo(LocalizationManager.CurrentLanguageCode, false);
            EnglishCultereInfo = new CultureInfo("en", false);
            TextLoadingTitle.text = ScriptLocalization.Game_Loading_Title;
        }
        
        public void ShowLoading(LoadingType loadingType, bool showRandomHint = false)
        {
            if (showRandomHint)
            {
                var loadingHint = GetRandomHint();
                // If the lookup gives null or empty, the hint text and its visibility are left as
                // they were.
                if (!string.IsNullOrEmpty(loadingHint))
                {
                    TextLoadingHint.text = loadingHint.ToUpper(UserCultereInfo);
                    TextLoadingHint.gameObject.SetActive(true);
                }
            }
            
            CurrentLoadingType = loadingType;
            IsActive = true;
            gameObject.SetActive(true);
            FireLoadingScreenOpened(CurrentLoadingType);
        }

        public void ShowLoading(LoadingType loadingType, string loadingText)
        {
            // Text given by the caller is shown as is, without upper-casing, and no random hint is
            // drawn because the other overload is called with its default false.
            TextLoadingHint.text = loadingText;
            TextLoadingHint.gameObject.SetActive(true);
            ShowLoading(loadingType);
        }

        public void HideLoading(Action actionToInvoke = null)
        {
            // The hint object is hidden on every close, so each Show must enable it again.
            TextLoadingHint.gameObject.SetActive(false);
            IsActive = false;
            gameObject.SetActive(false);
            // Raised with the type of the last Show, before the caller's action runs.
            FireLoadingScreenClosed(CurrentLoadingType);
                
            if (actionToInvoke != null)
            {
                actionToInvoke();
            }
        }

        public void HideLoading(float delay, Action actionToInvoke = null)
        {
            CoroutineController.DoAfterGivenTime(delay, () =>
            {
                // Calls the immediate overload without the action and then runs the action itself,
                // so the action still follows the closed event; with a delay of 0.25 both wait
                // that long.
                HideLoading();

                if (actionToInvoke != null)
                {
                    actionToInvoke();
                }
            });
        }

        private string GetRandomHint()
        {
            // Integer Range excludes the upper bound, so with 16 this gives 1 to 16.
            var randNum = UnityEngine.Random.Range(1, _maxTipCount + 1);
            var key = $"Game_Tip_{randNum}";

            return LocalizationManager.GetTranslation(key);
        }
        
        private void FireLoadingScreenOpened(LoadingType loadingType)
        {
            if (LoadingScreenOpened != null)
            {
                LoadingScreenOpened(loadingType);
            }
        }

        private void FireLoadingScreenClosed(LoadingType loadingType)
        {
            if (LoadingScreenClosed != null)
            {
                LoadingScreenClosed(loadingType);
            }
        }
    }
}
