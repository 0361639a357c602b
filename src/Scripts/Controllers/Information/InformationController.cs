/*
 * Fills one information screen (header, description, button label and image) and reports presses
 * of its center button through a static event. InitializeInfoScreen sets the content, and
 * OnCenterButtonClicked forwards presses to ActionButtonClicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers.Information
{
    public class InformationController : MonoBehaviour
    {
        #region Public Variables
        
        public Text InformationHeader;
        
        public Text InformationDescription;
        
        public Text ButtonText;

        public Button CenterButton;

        public Image InformationImage;
        #endregion

        #region Private Variables
        private Luca _luca;
        #endregion

        #region Action
        
        /// <summary>
        /// The event is static, so subscribers hear the button of every InformationController
        /// instance, not one screen.
        /// </summary>
        public static event Action ActionButtonClicked;
        #endregion

        #region Custom Functions
        
        public void InitializeInfoScreen(string header, string desc, string buttonText, Sprite sprite, Color32 textColor)
        {
            InformationHeader.text = header;

            ButtonText.text = buttonText;
            
            InformationDescription.text = desc;
            // Only the description takes textColor; the header and button text keep their own
            // colors.
            InformationDescription.color = textColor;
            
            InformationImage.sprite = sprite;
        }
        
        public void OnCenterButtonClicked()
        {
            FireActionButtonClicked();
        }

        public void FireActionButtonClicked()
        {
            // With no subscribers the click is dropped silently.
            if (ActionButtonClicked != null)
            {
                ActionButtonClicked.Invoke();
            }
        }
        #endregion
    }
}
