/*
 * Holds effect and music volumes for the settings screen. Both properties pass every assignment on
 * to the audio controller. VoiceValueChanged applies an integer value and stores it in PlayerPrefs
 * under the voice type's name. LoadAllSettingsValues reads the current volumes back from the audio
 * controller and keeps the Luca reference that the main menu button uses.
 */
using Assets.Scripts.Controllers.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers.Settings
{
    public class SettingsController : MonoBehaviour
    {
        private float _soundValue;
        private float _musicValue;

        public Text TextSoundValue;
        public Text TextMusicValue;

        private Luca _luca;

        public float SoundValue
        {
            get { return _soundValue; }
            set
            {
                _soundValue = value;
                AudioController.Instance.SetVoiceVolume(VoiceTypes.Effect, _soundValue);
            }
        }

        public float MusicValue
        {
            get { return _musicValue; }
            set
            {
                _musicValue = value;
                AudioController.Instance.SetVoiceVolume(VoiceTypes.Music, _musicValue);
            }
        }

        public void VoiceValueChanged(VoiceTypes voiceType, int value)
        {
            switch (voiceType)
            {
                case VoiceTypes.Effect:
                    // The int is widened to float for both the property and the save.
                    SoundValue = value;
                    SaveVoiceValue(voiceType, SoundValue);
                    break;
                case VoiceTypes.Music:
                    MusicValue = value;
                    SaveVoiceValue(voiceType, MusicValue);
                    break;
            }

            // Writes the same key again with the raw value; for a type other than Effect or Music,
            // only this write happens.
            SaveVoiceValue(voiceType, value);
        }

        private void SaveVoiceValue(VoiceTypes voiceType, float value)
        {
            // The key is the enum name, so VoiceTypes.Music is stored under "Music".
            PlayerPrefs.SetFloat(voiceType.ToString(), value);
        }

        public void LoadAllSettingsValues(Luca luca)
        {
            _luca = luca;
            // Assigning through the property pushes the value just read back to the audio
            // controller.
            SoundValue = AudioController.Instance.GetVoiceVolume(VoiceTypes.Effect);
            MusicValue = AudioController.Instance.GetVoiceVolume(VoiceTypes.Music);
        }

        public void OnMainMenuButtonClicked()
        {
            Audio.LucaAudioController.Instance.PlayGeneralButtonClickEffect();
            // _luca is set only by LoadAllSettingsValues, which must run before this button is
            // used.
            _luca.WindowController.OpenWindowWithParallax(ParallaxWindows.MainMenu, WindowParallaxDirections.Right);
        }
    }
}
