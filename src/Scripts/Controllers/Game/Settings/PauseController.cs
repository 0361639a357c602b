/*
 * Drives the in-game pause menu and the shared volume settings behind it. PauseController plays
 * Spine entry, loop and exit animations, and its _shown flag gates the buttons so only the first
 * click after Show acts. Each button unpauses the game before the exit animation. It then resumes
 * play, restarts, or ends the session by setting the static game state to AfterGame, opening the
 * main menu once GameController reports the level unloaded. SettingsControllerBase loads the
 * effect and music sliders from AudioController and writes slider changes back.
 */
using System;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Common;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Controllers.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers.Game.Settings
{
    public class PauseController : SettingsControllerBase
    {
        #region PublicValues
        [SpineAnimation]
        public string EntryAnimation;
        [SpineAnimation]
        public string ExitAnimation;
        [SpineAnimation]
        public string LoopAnimation;
        #endregion

        #region PrivateValues
        private Luca _luca;
        private LoadingController _loadingController;

        private SkeletonGraphic _animator;

        private bool _shown;
        #endregion

        protected override void Awake()
        {
            base.Awake();
            _luca = Luca.Instance;
            _loadingController = LoadingController.Instance;
            _animator = GetComponentInChildren<SkeletonGraphic>();
            // Starts hidden; Show reactivates the object.
            gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            // If the object is enabled without Show, Hide deactivates it again at once. The exit
            // animation is advanced 1000 seconds so it sits at its final pose.
            if (_shown)
            {
                return;
            }

            Hide();
            if (_animator != null)
            {
                _animator.Update(1000);
            }
        }

        private void OnDisable()
        {

        }

        private void ResetVariables()
        {

        }

        public override void Show()
        {
            base.Show();
            _shown = true;
            gameObject.SetActive(true);
            if (_animator)
            {
                // The loop is queued with zero delay, which Spine starts when the non-looping
                // entry animation ends.
                _animator.AnimationState.SetAnimation(0, EntryAnimation, false);
                _animator.AnimationState.AddAnimation(0, LoopAnimation, true, 0);
            }

            LucaAudioController.Instance.PlayPauseMenuOpenEffect();
        }

        public void Hide(Action callback = null)
        {
            if (_animator)
            {
                // With a callback, the object stays active until the exit animation completes,
                // then the callback runs before deactivation. Without one, it is deactivated at
                // once.
                var entry = _animator.AnimationState.SetAnimation(0, ExitAnimation, false);
                if (callback != null)
                {
                    entry.Complete += fl =>
                    {
                        callback();
                        gameObject.SetActive(false);
                    };
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }

            _shown = false;
        }

        #region Events

        private void RegisterEvents()
        {

        }

        private void UnregisterEvents()
        {

        }

        public void OnMainMenuButtonClicked()
        {
            // Guards against repeated clicks while the exit animation plays; the flag is cleared
            // before Hide starts.
            if (!_shown)
            {
                return;
            }

            _shown = false;
            LucaAudioController.Instance.PlayGeneralButtonClickEffect();
            // Unpausing lets the exit animation and the fixed-step game loop run, so the AfterGame
            // state set in the callback is seen and the level unload raises LevelUnloaded.
            GameController.IsGamePaused = false;
            Hide(() =>
            {
                _loadingController.ShowLoading(LoadingController.LoadingType.OpenLevel, true);
                GameController.LevelUnloaded += ReturnToMainMenu_LevelUnloaded;
                GameController.CurrentGameState = GameStates.AfterGame; // Make sure game will be finished
            });
        }

        private void ReturnToMainMenu_LevelUnloaded(int levelId)
        {
            // One-shot: removing itself from the static event keeps later unloads from restart or
            // finish from also opening the main menu.
            GameController.LevelUnloaded -= ReturnToMainMenu_LevelUnloaded;
            _luca.WindowController.OpenWindow(MainWindows.MainMenu, () =>
            {
                _loadingController.HideLoading();
            });
        }

        public void OnContinueButtonClicked()
        {
            if (!_shown)
            {
                return;
            }

            LucaAudioController.Instance.PlayGeneralButtonClickEffect();
            _shown = false;
            // Unpaused first, as for the main menu, so the exit animation runs and completes.
            GameController.IsGamePaused = false;
            _luca.CommonUIController.PauseController.Hide(() =>
            {
                _luca.GameController.ResumeGame();
            });
        }

        public void OnRestartButtonClicked()
        {
            if (!_shown)
            {
                return;
            }
            LucaAudioController.Instance.PlayGeneralButtonClickEffect();

            _shown = false;
            GameController.IsGamePaused = false;
            _luca.CommonUIController.PauseController
                .Hide(() =>
                {
                    _luca.GameController.ResumeGame();
                    // RestartGame also resumes, then plays the transition and ends the session so
                    // the same level reloads.
                    _luca.GameController.RestartGame();
                });
        }
        public void SetEffectsVolume()
        {
            EffectVolumeValueChanged();
        }

        public void SetMusicVolume()
        {
            MusicVolumeValueChanged();
        }

        #endregion
    }

    public class SettingsControllerBase : MonoBehaviour
    {
        public UnityEngine.UI.Slider SoundSlider;                          // declaring two sliders in order to save them seprately
        public UnityEngine.UI.Slider MusicSlider;
        public const string SoundPrefName = "SoundSetting";               // key name for sound setting
        public const string MusicPrefName = "MusicSetting";               // key name for music setting

        protected virtual void Awake()
        {
            if (SoundSlider)
            {
                // Sliders are set from the stored volumes here and again on each Show, so they
                // reflect changes made elsewhere.
                SoundSlider.value = AudioController.Instance.GetVoiceVolume(VoiceTypes.Effect);
            }

            if (MusicSlider)
            {
                MusicSlider.value = AudioController.Instance.GetVoiceVolume(VoiceTypes.Music);
            }
        }

        public virtual void Show()
        {
            if (SoundSlider)
            {
                SoundSlider.value = AudioController.Instance.GetVoiceVolume(VoiceTypes.Effect);
                // Effects and music count as on only above 0.1 volume: 0.05 turns them off, 0.5
                // turns them on.
                AudioController.Instance.SetEffectStatus(AudioController.Instance.GetVoiceVolume(VoiceTypes.Effect) > 0.1f ? EffectStatus.On : EffectStatus.Off);
            }
            if (MusicSlider)
            {
                MusicSlider.value = AudioController.Instance.GetVoiceVolume(VoiceTypes.Music);
                AudioController.Instance.SetMusicStatus(AudioController.Instance.GetVoiceVolume(VoiceTypes.Music) > 0.1f ? MusicStatus.On : MusicStatus.Off);

            }
        }

        public void EffectVolumeValueChanged()
        {
            // The slider value becomes the effect volume as is; PauseController's SetEffectsVolume
            // forwards here.
            AudioController.Instance.SetVoiceVolume(VoiceTypes.Effect, SoundSlider.value);
        }                                           // calling from from slider event handeler

        public void MusicVolumeValueChanged()
        {
            AudioController.Instance.SetVoiceVolume(VoiceTypes.Music, MusicSlider.value);
        }

    }              // calling from from slider event handeler
}
