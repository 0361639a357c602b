/*
 * Shows the coins collected for the current episode against the amount needed to pass it. While
 * the amount falls short, it greys the text and icon and shows a disabled background. It also
 * routes the arrow and popup button presses. ArrangeUIElements does all the layout and runs on
 * each enable and each Show. Episodes with no sprite in EpisodeArrowDict hide the indicator
 * entirely.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Helpers.Constants;
using I2.Loc;
using LucaDll.Helpers.Enums;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers.UI
{
    public class EpisodeGoldIndicatorController : MonoBehaviour
    {
        public Image EnabledBackground;
        public Image DisabledBackground;
        public TextMeshProUGUI CoinText;
        public Image CoinIcon;

        [SerializeField]
        public EpisodeSpesificSpriteDictionary EpisodeArrowDict = new EpisodeSpesificSpriteDictionary();

        /// <summary>
        /// Full white leaves the coin icon untinted when enough coins are collected.
        /// </summary>
        private Color32 _enabledColor = new Color32(255, 255, 255, 255);
        private Color32 _enabledCoinTextColor = new Color32(254, 208, 52, 255);
        private Color32 _disabledCoinTextColor = new Color32(153, 153, 153, 255);
        private Color32 _disabledCoinIconColor = new Color32(142, 142, 142, 255);

        /// <summary>
        /// Set by ArrangeUIElements and read by OpenRequireCoinPopupButtonClick, so it reflects the
        /// last arrangement.
        /// </summary>
        private bool isCoinAmountEnoughToPass;

        void OnEnable()
        {
            ArrangeUIElements();
        }

        public void Show()
        {
            gameObject.SetActive(true);
            ArrangeUIElements();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void ArrangeUIElements()
        {
            // An episode missing from the dictionary deactivates the object and skips the rest.
            if (!EpisodeArrowDict.ContainsKey(Luca.Instance.MainMenuController.CurrentEpisodeType))
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);

            isCoinAmountEnoughToPass = Luca.Instance.UserData.IsCollectedCoinAmountEnoughToPassNextLevel(Luca.Instance.MainMenuController.CurrentEpisodeType);

            // The text reads collected over required, for example "12/30" for 12 coins against a
            // requirement of 30. The constants dictionary must also contain the episode, but only
            // EpisodeArrowDict is checked above.
            CoinText.text = string.Format("{0}/{1}", Luca.Instance.UserData.GetEpisodeCoinAmount(Luca.Instance.MainMenuController.CurrentEpisodeType), LucaConstants.TotalCoinAmountToPassEpisodeDict[Luca.Instance.MainMenuController.CurrentEpisodeType]);
            CoinText.color = isCoinAmountEnoughToPass ? _enabledCoinTextColor : _disabledCoinTextColor;
            CoinIcon.color = isCoinAmountEnoughToPass ? _enabledColor : _disabledCoinIconColor;

            EnabledBackground.sprite = EpisodeArrowDict[Luca.Instance.MainMenuController.CurrentEpisodeType];
            // The disabled background sits over the enabled one only while the amount falls short.
            DisabledBackground.gameObject.SetActive(!isCoinAmountEnoughToPass);
        }

        public void OnArrowButtonEnablePressed()
        {
            LucaAudioController.Instance.PlayGeneralButtonClickEffect();

            Luca.Instance.WindowController.OpenWindowWithParallax(WindowParallaxDirections.Left, null);
        }

        public void OnArrowButtonDisablePressed()
        {
        }

        public void OpenRequireCoinPopupButtonClick()
        {
            // The coin requirement popup opens only when the player lacks enough coins.
            if (isCoinAmountEnoughToPass)
            {
                return;
            }

            Luca.Instance.CommonUIController.PopupController.RequireCoinPopupController.Show();
        }
    }

    #region Serializable Dictonaries
    /// <summary>
    /// A concrete non-generic subclass, so the episode-to-sprite map can be serialized and edited
    /// in the inspector.
    /// </summary>
    [System.Serializable]
    public class EpisodeSpesificSpriteDictionary : SerializableDictionary<EpisodeTypes, Sprite>
	{
	}
    #endregion
}
