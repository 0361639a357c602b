/*
 * A level-select pin for one LevelId. It registers with the LevelSelectController above it and, on
 * every enable, decides whether the level is unlocked, recolors the button images and refreshes
 * the coin label. A click plays the button sound and asks the controller to load its level.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.LevelSelect;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Models.LevelSelect.LevelPin
{
    [RequireComponent(typeof(Button))]
    public class LevelPinItem : MonoBehaviour
    {
        public int LevelId;
        public Button ButtonLevelPin;
        public TextMeshProUGUI CoinText;
        public Image CoinIcon;
        public Image LevelIdImage1;
        public Image LevelIdImage2;
        public Image LevelPinBackgroundImage;

        private Luca _luca;
        private LevelSelectController _levelSelectController;
        private bool _isPinActive;
        /// <summary>
        /// The locked colors grey out the pin, and the enabled colors restore white and a gold coin
        /// label.
        /// </summary>
        private readonly Color32 _disablePinBackgroundColor = new Color32(120, 120, 120, 200);
        private readonly Color32 _disableLevelIdColor = new Color32(120, 120, 120, 200);
        private readonly Color32 _disableCoinColor = new Color32(95, 95, 95, 255);
        private readonly Color32 _disableCoinTextColor = new Color32(160, 150, 80, 255);
        private readonly Color32 _disableOutlineColor = new Color32(0, 0, 0, 128);

        private readonly Color32 _enableOutlineColor = new Color32(125, 0, 0, 128);
        private readonly Color32 _enableCoinTextColor = new Color32(255, 240, 112, 255);
        private readonly Color32 _enableColor = new Color32(255, 255, 255, 255);

        private void Awake()
        {
            _luca = Luca.Instance;
            _levelSelectController = GetComponentInParent<LevelSelectController>();
            _levelSelectController.RegisterLevelPinItem(this);

            ResetVariables();
        }

        private void OnEnable()
        {
            // SetButtonVisibility must come first, because the coin label reads the _isPinActive
            // value it sets.
            SetButtonVisibility();
            SetCollectedCoinAmount();
        }

        /// <summary>
        ///  Not: Inspector'da LevelPinItem üzerinden kontrol ediliyor..
        /// </summary>
        public void OnLevelPinButtonClicked()
        {
            LucaAudioController.Instance.PlayGeneralButtonClickEffect();
            _levelSelectController.LoadLevel(LevelId);
        }

        private void ResetVariables()
        {
            transform.name = string.Format("LevelPinItem-{0}", LevelId);
        }

        private void SetButtonVisibility()
        {
            // When the coin check is disabled, every pin is unlocked. Otherwise the level one past
            // the highest one reached is also open; for example, with MaxAchievedLevelId 3, levels
            // up to 4 are unlocked and level 5 is locked.
            if (_luca.UserData.IsCoinCheckDisable)
                _isPinActive = true;
            else
                _isPinActive = _luca.UserData.MaxAchievedLevelId + 1 >= LevelId;

            // Turning off the Button component stops a locked pin from reacting to clicks.
            ButtonLevelPin.enabled = _isPinActive;
            LevelPinBackgroundImage.color = _isPinActive ? _enableColor : _disablePinBackgroundColor;
            LevelIdImage1.color = _isPinActive ? _enableColor : _disableLevelIdColor;
            // The second digit image is optional and is only recolored when it is assigned.
            if(LevelIdImage2 != null)
                LevelIdImage2.color = _isPinActive ? _enableColor : _disableLevelIdColor;
            CoinIcon.color = _isPinActive ? _enableColor : _disableCoinColor;
            CoinText.color = _isPinActive ? _enableCoinTextColor : _disableCoinTextColor;
        }

        public void SetCollectedCoinAmount()
        {
            // Unlocked pins show the saved coin amount out of a fixed 150, and locked pins always
            // show "0/150". If this public method is called before any enable, _isPinActive is
            // still false, so the label reads "0/150".
            CoinText.text = _isPinActive
                ? string.Format("{0}/{1}", _luca.UserData.GetLevelCoinAmount(LevelId), 150)
                : string.Format("{0}/{1}", "0", 150);
        }
    }
}
