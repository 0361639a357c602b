/*
 * Runs the main menu. Button handlers play a click sound and open windows or popups, and the
 * cinematic button stops the menu music, plays a start video and restarts the music when the video
 * ends. The episode shown follows parallax window changes. On each enable a coroutine loops the
 * character's idle animation: it plays Stand a few times, then random Jump or Rotation clips, and
 * waits each clip's length before choosing again.
 */
using System.Collections;
using Assets.Raldadex.CreaVideo;
using Assets.Raldadex.CreaVideo.Args;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.UI;
using UnityEngine;
using UnityEngine.Video;


namespace Assets.Scripts.Controllers.MainMenu
{
    public class MainMenuController : MonoBehaviour
    {
        /// <summary>
        /// Updated from the window controller's ParallaxWindowChanged event, after which the gold
        /// indicator re-arranges its elements.
        /// </summary>
        public LucaDll.Helpers.Enums.EpisodeTypes CurrentEpisodeType = LucaDll.Helpers.Enums.EpisodeTypes.Episode1;
        
        public EpisodeGoldIndicatorController EpisodeGoldIndicator;

        public UnityEngine.Animator LucaAnimatorController;

        public Transform LevelPinsTransform;

        private Luca _luca;

        /// <summary>
        /// The values double as indexes into the runtime animator controller's animationClips
        /// (Stand 0, Jump 1, Rotation 2), so the clip order there must match.
        /// </summary>
        private enum LucaAnimTypes : byte
        {
            Stand,
            Jump,
            Rotation
        }

        private RuntimeAnimatorController _lucaRuntimeAnimatorController;

        private LucaAnimTypes _currentPlayingAnim;
        private LucaAnimTypes _lastPlayedAnim;
        /// <summary>
        /// Number of Stand plays left before random choices begin; starting at 3 makes the first
        /// three loops Stand.
        /// </summary>
        private int _standAnimPlayedCount = 3;

        private void Awake()
        {
            _luca = Luca.Instance;
            _currentPlayingAnim = LucaAnimTypes.Stand;
            _lucaRuntimeAnimatorController = LucaAnimatorController.runtimeAnimatorController;
            Window.WindowController.ParallaxWindowChanged += WindowControllerOnParallaxWindowChanged;
        }

        private void WindowControllerOnParallaxWindowChanged(LucaDll.Helpers.Enums.EpisodeTypes episodeTypes)
        {
            CurrentEpisodeType = episodeTypes;
            EpisodeGoldIndicator.ArrangeUIElements();
        }

        private void OnEnable()
        {
            // Music starts on every enable and stops on disable, so leaving the menu window
            // silences it.
            LucaAudioController.Instance.PlayMainMenuMusic();
            SetAnim();
        }

        private void OnDisable()
        {
            LucaAudioController.Instance.StopMainMenuMusic();
        }

        public void OnSettingsButtonClicked()
        {
            LucaAudioController.Instance.PlayGeneralButtonClickEffect();
            _luca.WindowController.OpenWindowWithParallax(ParallaxWindows.Settings, WindowParallaxDirections.Right);
        }

        public void OnLevelSelectButtonClicked()
        {
            LucaAudioController.Instance.PlayGeneralButtonClickEffect();
            _luca.WindowController.OpenWindowWithParallax(ParallaxWindows.LevelSelect, WindowParallaxDirections.Left);
            // The gold indicator is shown only on the level select path.
            EpisodeGoldIndicator.Show();
        }

        public void OnResetUserProgressButtonClicked()
        {
            LucaAudioController.Instance.PlayGeneralButtonClickEffect();
            _luca.CommonUIController.PopupController.ResetProgressPopupController.Show();
        }
        
        public void OnInfoButtonClicked()
        {
            LucaAudioController.Instance.PlayGeneralButtonClickEffect();
            _luca.CommonUIController.PopupController.InfoPopupController.Show();
        }

        public void OnPlayCinematicButtonClicked()
        {
            LucaAudioController.Instance.StopMainMenuMusic();
            // Subscribed here and removed in the handler at the first loop point, so each press
            // handles one end of video.
            CreaVideoPlayer.VideoPlayerLoopPointReached += CreaVideoPlayerOnVideoPlayerLoopPointReached;
            
            // Non-looping video to a render texture, fitted horizontally, with a background
            // blocker and a close button but no pause button; its audio goes through an
            // AudioSource.
            var playVideoArgs = new PlayVideoArgs
            {
                VideoArgs = new VideoClipArgs
                {
                    VideoClip = _luca.StartVideoClip,
                    VideoRenderMode = VideoRenderMode.RenderTexture,
                    VideoAspectRatio = VideoAspectRatio.FitHorizontally,
                    ShowBackgroundBlocker = true,
                    ShowPauseButton = false,
                    ShowCloseButton = true,
                    PlayImmediateWhenReady = true,
                    VideoAlpha = 1f,
                    IsLoop = false,
                    PlaybackSpeed = 1f
                },
                AudioArgs = new AudioSourceArgs
                {
                    VideoAudioOutputMode = VideoAudioOutputMode.AudioSource,
                    IsMute = false
                }
            };
            
            CreaVideoController.Instance.PlayImmediate(playVideoArgs);
        }

        private void CreaVideoPlayerOnVideoPlayerLoopPointReached(bool isStopped)
        {
            // Removed first so that later videos do not restart the music; isStopped is not
            // checked, so music resumes whether the clip finished or was closed.
            CreaVideoPlayer.VideoPlayerLoopPointReached -= CreaVideoPlayerOnVideoPlayerLoopPointReached;
            LucaAudioController.Instance.PlayMainMenuMusic();
        }

        public void SetAnim()
        {
            // Resets the animator to idle with only Stand set, then starts the loop by name; the
            // string must match the method name LucaAnimCoroutine.
            LucaAnimatorController.Play("Luca_Idle");
            LucaAnimatorController.SetBool("Stand", true);
            LucaAnimatorController.SetBool("Rotation", false);
            LucaAnimatorController.SetBool("Jump", false);
            
            StartCoroutine("LucaAnimCoroutine");
        }

        private IEnumerator LucaAnimCoroutine()
        {
            while (true)
            {
                LucaAnimTypes chosenLucaAnim;
                // While the Stand counter is positive it wins; otherwise a random Jump or Rotation
                // is picked.
                if (_standAnimPlayedCount > 0)
                {
                    chosenLucaAnim = LucaAnimTypes.Stand;
                    _standAnimPlayedCount--;
                }
                else
                {
                    chosenLucaAnim = ChooseARandomLucaAnim();
                    // A repeat of Rotation or Jump resets the counter to 3 and redraws; the redraw
                    // may give the same clip, but three Stand loops follow it. For example, last
                    // Jump, draw Jump, redraw Rotation: Rotation plays now, then Stand three
                    // times.
                    if (_lastPlayedAnim == LucaAnimTypes.Rotation
                        && chosenLucaAnim == LucaAnimTypes.Rotation)
                    {
                        _standAnimPlayedCount = 3;
                        chosenLucaAnim = ChooseARandomLucaAnim();
                    }
                    else if (_lastPlayedAnim == LucaAnimTypes.Jump
                             && chosenLucaAnim == LucaAnimTypes.Jump)
                    {
                        _standAnimPlayedCount = 3;
                        chosenLucaAnim = ChooseARandomLucaAnim();
                    }
                }
                
                _currentPlayingAnim = chosenLucaAnim;
                // _lastPlayedAnim is read by the repeat check on the next loop.
                _lastPlayedAnim = _currentPlayingAnim;

                switch (chosenLucaAnim)
                {
                    case LucaAnimTypes.Stand:
                        LucaAnimatorController.SetBool("Stand", true);
                        LucaAnimatorController.SetBool("Rotation", false);
                        LucaAnimatorController.SetBool("Jump", false);
                        break;
                    case LucaAnimTypes.Jump:
                        LucaAnimatorController.SetBool("Stand", false);
                        LucaAnimatorController.SetBool("Rotation", false);
                        LucaAnimatorController.SetBool("Jump", true);
                        break;
                    case LucaAnimTypes.Rotation:
                        LucaAnimatorController.SetBool("Stand", false);
                        LucaAnimatorController.SetBool("Rotation", true);
                        LucaAnimatorController.SetBool("Jump", false);
                        break;
                }
                
                // Waits one clip length, indexed by the enum value, before choosing again; the
                // loop never ends by itself.
                yield return new WaitForSeconds(_lucaRuntimeAnimatorController.animationClips[(byte)chosenLucaAnim].length);
            }
        }

        private LucaAnimTypes ChooseARandomLucaAnim()
        {
            // Integer Range excludes 3, so the result is 1 or 2, which casts to Jump or Rotation;
            // Stand is never drawn here.
            var randomValue = UnityEngine.Random.Range(1, 3);
            return (LucaAnimTypes) (byte) randomValue;
        }
    }
}
