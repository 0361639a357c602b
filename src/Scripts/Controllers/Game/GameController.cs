/*
 * Runs one play session of a level: it loads the level scene, spawns the current hero as a
 * character, runs a game loop and tears everything down again. LoadLevel loads the scene, then
 * PrepareLevel spawns the character and StartGame runs BeforeGame, which hands off to GameCycle.
 * GameCycle polls the static CurrentGameState on each fixed step. Once anything sets it to
 * AfterGame, AfterGame unloads the level by loading the empty scene. Restart, finish and
 * return-to-menu all work this way: they subscribe a one-shot handler to the static LevelUnloaded
 * event, set AfterGame, and the handler decides what loads next.
 */
using Assets.Raldadex.CreaVideo;
using Assets.Raldadex.CreaVideo.Args;
using Assets.Scripts.Behaviours.Characters;
using Assets.Scripts.Behaviours.Characters.Abilities.Action;
using Assets.Scripts.Behaviours.Characters.LucaCharacter;
using Assets.Scripts.Behaviours.Characters.LucaParticleBehaviour;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Camera;
using Assets.Scripts.Controllers.Common;
using Assets.Scripts.Controllers.Level;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Controllers.UI;
using Assets.Scripts.Controllers.UI.Tutorial.SkillTutorial;
using Assets.Scripts.Models.Character;
using Assets.Scripts.Models.Level;
using Assets.Scripts.Models.User;
using CodeStage.AntiCheat.ObscuredTypes;
using LucaDll.Hero;
using Rewired.ComponentControls;
using System;
using System.Collections;
using System.Collections.Generic;
using LucaDll.Helpers.Enums;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Assets.Scripts.Controllers.Game
{
    public class GameController : MonoBehaviour
    {
        #region PublicValues

        /// <summary>
        /// Shared with every controller that ends a session: setting it to anything other than
        /// GameCycle makes the running GameCycle coroutine exit on its next fixed step and unload
        /// the level.
        /// </summary>
        public static GameStates CurrentGameState;
        public UnityEngine.Camera GameCamera;
        public CharacterCameraController CharacterCameraController;
        public BaseCharacterSpawn CharacterSpawn;
        public ParticleSpawnController ParticleSpawnController;
        public SkillTutorialController SkillTutorialController;
        public Transform TransformLevelContainer;
        public Transform TransformMobileTouchControllers;
        public Image ImageSkyBox;
        public Sprite SpriteDefaultSkyBox;
        public Button ButtonPause;
        public TextMeshProUGUI CoinAmountText;
        public Transform ButtonSuperSpeed;
        public AnalogTypeSwitcher Joystick;
        public TouchButton ButtonLookAround;
        public GameObject ArrowButtonsParent;
        public GameObject AnalogControlsParent;
        #endregion

        #region PrivateValues
        private Luca _luca;
        private LoadingController _loadingController;
        private Coroutine _gameCycleCoroutine;

        private BaseCharacterBehaviour _currentCharacterBehaviour;

        public event Action<BaseCharacterBehaviour> CharacterSetEvent;
        public static event Action<BaseCharacterBehaviour> OnCurrentCharacterBehaviourChange;
        public static event Action<BaseCharacterBehaviour, CharacterDeath> CharacterDeathStarted;
        public static event Action<BaseCharacterBehaviour, CharacterDeath> CharacterDeathCompleted;
        public static event Action<int> LevelLoaded;
        public static event Action<int> LevelUnloaded;
        public static event Action<LevelController> LevelChanged;

        private LevelController _currentLevelController;
        private const string _emptyScene = "Empty";
        /// <summary>
        /// Setting this also sets Time.timeScale to 0 or 1. While paused no fixed steps run, so
        /// coroutines waiting on WaitForFixedUpdate, GameCycle included, stay suspended until it is
        /// cleared.
        /// </summary>
        public static bool IsGamePaused
        {
            get { return _isGamePaused; }
            set
            {
                _isGamePaused = value;
                Time.timeScale = _isGamePaused ? 0f : 1f;
            }
        }
        private static bool _isGamePaused;



        public BaseCharacterBehaviour CurrentCharacterBehaviour
        {
            get => _currentCharacterBehaviour;
            set
            {
                // The Unity bool test rejects both null and destroyed objects. Only a new live
                // character gets its look-around event hooked and CharacterSetEvent raised;
                // assigning null or the same character just stores the value. The character's
                // LookAround ability must be a LookAroundAbility, or the cast throws.
                if (value && value != CurrentCharacterBehaviour)
                {
                    ((LookAroundAbility) value.GetAbilityScript(CharacterAbilityTypes.LookAround)).LookAroundStateChanged += b =>
                    {
                        // While look-around is active the analog stick is shown on both axes
                        // whatever the scheme; see RefreshGameControlsState.
                        RefreshGameControlsState(Luca.Instance.UserData.CurrentControlScheme, b);
                    };
                    CharacterSetEvent?.Invoke(value);
                }
                _currentCharacterBehaviour = value;
            }
        }
        public LevelController CurrentLevelController
        {
            get => _currentLevelController;
            set
            {
                // Skips LevelChanged when the same controller is assigned again, including null
                // over null.
                if (CurrentLevelController == value)
                {
                    return;
                }
                _currentLevelController = value;
                LevelChanged?.Invoke(CurrentLevelController);
            }
        }
        /// <summary>
        /// Set by RestartGame and cleared at the end of LoadLevel's completion callback and by
        /// ResetGameVariables, so during a restart it stays true until the reloaded level is ready.
        /// </summary>
        public bool IsGameRestarted { get; set; }

        #endregion

        #region GameLoop
        private void Awake()
        {
            _luca = Luca.Instance;
            _loadingController = LoadingController.Instance;
            // Keeps the touch controls in step with the chosen scheme. The direct call applies the
            // stored scheme, with look-around off, before any change event fires.
            Luca.Instance.UserData.ControlsChanged += scheme =>
            {
                RefreshGameControlsState(scheme, false);
            };
            RefreshGameControlsState(Luca.Instance.UserData.CurrentControlScheme, false);
        }

        private void OnEnable()
        {
            ResetGameVariables();
        }

        private void OnDisable()
        {
            UnregisterEvents();
            ResetGameVariables();
            if (_gameCycleCoroutine != null)
            {
                // Stops the game loop through the same CoroutineController that started it and
                // clears the handle.
                CoroutineController.StopChildCoroutine(_gameCycleCoroutine);
                _gameCycleCoroutine = null;
            }
        }

        private void RefreshGameControlsState(ControlScheme scheme, bool lookAroundActive)
        {
            // Example: Button scheme without look-around hides the analog parent, shows the arrows
            // and keeps the stick horizontal. With look-around the analog parent shows, the arrows
            // hide and the stick uses both axes. The Analog scheme without look-around shows only
            // the analog parent, on the horizontal axis.
            var inUse = scheme == ControlScheme.Button;
            AnalogControlsParent.SetActive(lookAroundActive || !inUse);
            ArrowButtonsParent.SetActive(!lookAroundActive && inUse);
            Joystick.SetAnalogType(lookAroundActive ?  TouchJoystick.AxisDirection.Both : TouchJoystick.AxisDirection.Horizontal);
        }
        #endregion

        #region Events

        private void ResetGameVariables()
        {
            // Returns to a not-paused, not-restarting state with all in-game buttons hidden. It
            // runs on both enable and disable, so a session never starts with stale pause state or
            // visible controls.
            IsGamePaused = false;
            IsGameRestarted = false;
            ButtonPause.gameObject.SetActive(false);
            ButtonSuperSpeed.gameObject.SetActive(false);
            TransformMobileTouchControllers.gameObject.SetActive(false);
            ButtonLookAround.gameObject.SetActive(false);
        }

        public void SetUIGameObjectsStatus(bool isActive)
        {
            // Toggles the pause, super speed and look-around buttons and the touch controls
            // together. BeforeGame shows them; PauseGame and AfterGame hide them.
            ButtonPause.gameObject.SetActive(isActive);
            ButtonSuperSpeed.gameObject.SetActive(isActive);
            ButtonLookAround.gameObject.SetActive(isActive);
            TransformMobileTouchControllers.gameObject.SetActive(isActive);
        }

        private void RegisterEvents()
        {

        }

        private void UnregisterEvents()
        {

        }
       
        #endregion

        #region LevelOperations

        public void LoadLevel(int levelId, Action actionToInvoke = null)
        {
            // The level is recorded as last played before loading. The scene name is "Level" plus
            // the id, so 3 loads "Level3".
            _luca.UserData.LastPlayedLevelId = levelId;
            var loadLevelName = $"Level{levelId}";
            CoroutineController.StartChildCoroutine(LevelLoadOperation(loadLevelName, () =>
            {
                // The loaded scene must contain a LevelController, and it must be set before
                // PrepareLevel, which reads its camera bounds. The caller's action runs before
                // LevelLoaded listeners, and the restart flag is cleared last.
                CurrentLevelController = FindObjectOfType<LevelController>();
                CurrentLevelController.LevelName = loadLevelName;
                CurrentLevelController.transform.SetParent(TransformLevelContainer);
                PrepareLevel();
                actionToInvoke?.Invoke();
                FireLevelLoaded(levelId);
                IsGameRestarted = false;
            }));
        }

        // Load Level Async operation
        private IEnumerator LevelLoadOperation(string levelName, Action actionToInvoke = null)
        {
            // Waits for the end of the current frame first. LoadSceneAsync with only a name uses
            // single mode and replaces the loaded scenes, which is how UnloadLevel clears a level
            // by loading the empty scene. The callback runs once the operation reports done.
            yield return new WaitForEndOfFrame();
            var asyncOperation = SceneManager.LoadSceneAsync(levelName);
            yield return new WaitUntil(() => asyncOperation.isDone);
            actionToInvoke?.Invoke();
        }

        public void PrepareLevel()
        {
            // Order matters: SetCurrentCharacter needs the level controller for camera bounds, and
            // BeforeGame needs both the character and the prepared level.
            SetCurrentCharacter(CreateCharacter(_luca.HeroesDictionary[_luca.UserData.CurrentCharacterType]));
            CurrentLevelController.PrepareLevel();
            StartGame();
        }

        public void UnloadLevel(Action actionToInvoke = null)
        {
            // The id is read before the controller is destroyed immediately, because it is
            // reported to LevelUnloaded only after the empty scene loads. The character goes back
            // to the pool, the caller's action runs, and then LevelUnloaded fires; the restart,
            // finish and main menu flows all continue from that event.
            var unloadLevel = CurrentLevelController.LevelId;
            DestroyImmediate(CurrentLevelController.gameObject);
            CoroutineController.StartChildCoroutine(LevelLoadOperation(_emptyScene, () =>
            {
                CurrentLevelController = null;
                DestroyCurrentCharacter();
                actionToInvoke?.Invoke();
                FireLevelUnloaded(unloadLevel);
            }));
        }

        private IEnumerator LevelUnloadOperation(string levelName, Action actionToInvoke = null)
        {
            yield return new WaitForEndOfFrame();
            var asyncOperation = SceneManager.UnloadSceneAsync(levelName);
            yield return new WaitUntil(() => asyncOperation.isDone);
            actionToInvoke?.Invoke();
        }

        #endregion

        #region SkyBoxOperations

        public void SetSkyBox(Sprite skyBoxSprite)
        {
            ImageSkyBox.sprite = skyBoxSprite ?? GetDefaultSkyBox();
        }

        public Sprite GetDefaultSkyBox()
        {
            return SpriteDefaultSkyBox;
        }

        #endregion

        #region CharacterOperations

        private BaseCharacterBehaviour CreateCharacter(Hero hero)
        {
            // Takes an instance from the spawn pool. It uses the prefab registered for the hero's
            // character type, keyed by the type's name and its integer value, then resets it and
            // binds the hero.
            BaseCharacterBehaviour baseCharacterBehaviour = CharacterSpawn.GetItem(_luca.CharactersDictionary[hero.Character.CharacterType].gameObject, hero.Character.CharacterType.ToString(), (int)hero.Character.CharacterType, false);
            baseCharacterBehaviour.ResetVariables();
            baseCharacterBehaviour.Hero = hero;
            return baseCharacterBehaviour;
        }

        private void DestroyCharacter(BaseCharacterBehaviour baseCharacterBehaviour)
        {
            CharacterSpawn.RecycleItem(baseCharacterBehaviour);
        }

        private void DestroyCurrentCharacter()
        {
            // With no character present this does nothing; otherwise the character is recycled and
            // the property cleared, and clearing it does not raise CharacterSetEvent.
            if (CurrentCharacterBehaviour == null)
            {
                return;
            }
            DestroyCharacter(CurrentCharacterBehaviour);
            CurrentCharacterBehaviour = null;
        }

        public void KillCharacter(CharacterDeath death)
        {
            // Ignored while the character can't take damage. Otherwise DeathStarted fires before
            // the character's state is reset, then the death sound plays. When the death callback
            // runs, the object is deactivated and DeathCompleted fires. The game state is not
            // changed here.
            if (!CurrentCharacterBehaviour.CanTakeDamage)
            {
                return;
            }
            FireCharacterDeathStarted(CurrentCharacterBehaviour, death);
            CurrentCharacterBehaviour.ResetVariables();
            LucaAudioController.Instance.PlayCharacterDeathEffect(death);
            CurrentCharacterBehaviour.Die(death, () =>
            {
                CurrentCharacterBehaviour.gameObject.SetActive(false);
                FireCharacterDeathCompleted(CurrentCharacterBehaviour, death);
            });
        }

        private void FireOnCurrentCharacterBehaviourChange(BaseCharacterBehaviour baseCharacterBehaviour)
        {
            OnCurrentCharacterBehaviourChange?.Invoke(baseCharacterBehaviour);
        }

        private void FireCharacterDeathStarted(BaseCharacterBehaviour baseCharacterBehaviour, CharacterDeath characterDeath)
        {
            CharacterDeathStarted?.Invoke(baseCharacterBehaviour, characterDeath);
        }

        private void FireCharacterDeathCompleted(BaseCharacterBehaviour baseCharacterBehaviour, CharacterDeath characterDeath)
        {
            CharacterDeathCompleted?.Invoke(baseCharacterBehaviour, characterDeath);
        }

        private void FireLevelLoaded(int levelId)
        {
            LevelLoaded?.Invoke(levelId);   
        }

        private void FireLevelUnloaded(int levelId)
        {
            LevelUnloaded?.Invoke(levelId);
        }
        #endregion

        #region GamePlayOperations

        public void StartGame()
        {       
            // BeforeGame runs on this component and then starts GameCycle through
            // CoroutineController, keeping its handle so OnDisable can stop it.
            StartCoroutine(BeforeGame());
        }

        public void RestartGame()
        {
            // The AfterGame state set after the transition ends GameCycle. GameCycle's unload then
            // fires LevelUnloaded, which reaches the one-shot handler below.
            IsGameRestarted = true;
            ResumeGame();
            SetUIGameObjectsStatus(true);
            IsGamePaused = false;
            _luca.CommonUIController.CommonTransitionView.ActivateTransition(null, () =>
            {
                _loadingController.ShowLoading(LoadingController.LoadingType.OpenLevel, true);
                LevelUnloaded += RestartGame_LevelUnloaded;
                CurrentGameState = GameStates.AfterGame; // Make sure game will be restarted
            });
        }

        private void RestartGame_LevelUnloaded(int levelId)
        {
            // Unsubscribes first so it reacts to one unload only. It then waits one second and
            // reloads the same level id, passing 0.25 to HideLoading once the load completes.
            LevelUnloaded -= RestartGame_LevelUnloaded;
            CoroutineController.DoAfterGivenTime(1f, () =>
            {
                LoadLevel(levelId, () =>
                {
                    _loadingController.HideLoading(0.25f);
                });
            });
        }

        public void FinishGame()
        {
            // Saves progress before leaving: the maximum achieved level becomes this level's id,
            // and the level's collected coin amount is stored.
            var levelId = CurrentLevelController.LevelId;
            _luca.UserData.MaxAchievedLevelId = levelId;
            _luca.UserData.SetLevelCoinAmount(levelId, CurrentLevelController.GetCollectedCoinAmount());
            _luca.CommonUIController.CommonTransitionView.ActivateTransition(null, () =>
            {
                _loadingController.ShowLoading(LoadingController.LoadingType.OpenLevel, true);
                LevelUnloaded += FinishGame_LevelUnloaded;
                CurrentGameState = GameStates.AfterGame; // Make sure game will be finished
            });
        }

        private void FinishGame_LevelUnloaded(int levelId)
        {
            LevelUnloaded -= FinishGame_LevelUnloaded;
            // Every fourth level counts as a boss level: 4 and 8 do, 5 does not. After a boss
            // level the menu opens two seconds later and the cinematic plays if the episode's
            // coins are enough; otherwise the episode window opens. After other levels the
            // cinematic plays only while the per-episode Cinematic_ flag is unset and coins are
            // enough; in every other case level id plus one loads.
            bool isBossLevel = levelId % 4 == 0;
            bool isCollectedCoinAmountEnough = _luca.UserData.IsCollectedCoinAmountEnoughToPassNextLevel(_luca.MainMenuController.CurrentEpisodeType);
            if (isBossLevel)
            {
                CoroutineController.DoAfterGivenTime(2, () =>
                {
                    _luca.WindowController.OpenWindow(MainWindows.MainMenu, () =>
                    {
                        if (isCollectedCoinAmountEnough)
                        {
                            WatchCutSceneCinematic(_luca.MainMenuController.CurrentEpisodeType);
                        }
                        else
                        {
                            _luca.WindowController.OpenSpecificEpisodeWindowWithParallax(_luca.MainMenuController.CurrentEpisodeType);
                            _loadingController.HideLoading();
                        }
                    });
                });
            }
            else
            {
                if (isCollectedCoinAmountEnough &&
                    !ObscuredPrefs.GetBool($"Cinematic_{_luca.MainMenuController.CurrentEpisodeType}"))
                {
                    CoroutineController.DoAfterGivenTime(2, () =>
                    {
                        _luca.WindowController.OpenWindow(MainWindows.MainMenu, () =>
                        {
                            WatchCutSceneCinematic(_luca.MainMenuController.CurrentEpisodeType);
                        });
                    });
                }
                else
                {
                    var nextLevelId = levelId + 1;
                    LoadLevel(nextLevelId, () =>
                    {
                        _loadingController.HideLoading(0.25f);
                    });
                }
            }
        }

        private void WatchCutSceneCinematic(EpisodeTypes episodeType)
        {
            // The episode is marked as watched before playback. Each player event handler removes
            // itself, so one cinematic hides the loading screen once and moves to the next episode
            // once.
            ObscuredPrefs.SetBool($"Cinematic_{episodeType}", true);
            LucaAudioController.Instance.StopMainMenuMusic();
            CreaVideoPlayer.VideoPlayerPrepareCompleted += CreaVideoPlayer_VideoPlayerPrepareCompleted;
            CreaVideoPlayer.VideoPlayerLoopPointReached += CreaVideoPlayer_VideoPlayerLoopPointReached;
            CreaVideoController.Instance.PlayImmediate(new PlayVideoArgs
            {
                VideoArgs = new VideoClipArgs
                {
                    VideoClip = _luca.EpisodeCinematicsDictionary[episodeType],
                    VideoRenderMode = VideoRenderMode.RenderTexture,
                    VideoAspectRatio = VideoAspectRatio.FitHorizontally,
                    ShowBackgroundBlocker = true,
                    ShowPauseButton = false,
                    ShowCloseButton = false,
                    PlayImmediateWhenReady = true,
                    VideoAlpha = 1f,
                    IsLoop = false,
                    PlaybackSpeed = 1f,
                },
                AudioArgs = new AudioSourceArgs
                {
                    VideoAudioOutputMode = VideoAudioOutputMode.AudioSource,
                    IsMute = false
                }
            });
        }

        private void CreaVideoPlayer_VideoPlayerPrepareCompleted()
        {
            CreaVideoPlayer.VideoPlayerPrepareCompleted -= CreaVideoPlayer_VideoPlayerPrepareCompleted;
            _loadingController.HideLoading();
        }


        // VideoPlayer Ended
        private void CreaVideoPlayer_VideoPlayerLoopPointReached(bool isStopped)
        {
            CreaVideoPlayer.VideoPlayerLoopPointReached -= CreaVideoPlayer_VideoPlayerLoopPointReached;
            // The next episode is reached by adding one to the enum's underlying value.
            LucaAudioController.Instance.PlayMainMenuMusic();
            _luca.WindowController.OpenSpecificEpisodeWindowWithParallax(_luca.MainMenuController.CurrentEpisodeType + 1); // We are going to next episode screen
        }

        public void PauseGame()
        {
            // Opens the pause menu, then hides the in-game controls and sets timeScale to 0. The
            // pause menu's buttons unpause before leaving.
            _luca.CommonUIController.PauseController.Show();
            SetUIGameObjectsStatus(false);
            IsGamePaused = true;
        }

        public void ResumeGame()
        {
            SetUIGameObjectsStatus(true);
            IsGamePaused = false;
        }

        // Prepare everything before Game Starts
        IEnumerator BeforeGame()
        {
            CurrentGameState = GameStates.BeforeGame;
            SetUIGameObjectsStatus(true);
            // Shows the controls, resets the character's stats and enables its abilities. After
            // one fixed step it enables the parallax, if the level has one, and starts the loop.
            CurrentCharacterBehaviour.ResetStats();
            CurrentCharacterBehaviour.SetCharacterAbilitiesStatus(true);
            yield return new WaitForFixedUpdate();
            if (CurrentLevelController.LevelParallaxController)
            {
                CurrentLevelController.LevelParallaxController.SetParallaxStatus(true);
            }
            _gameCycleCoroutine = CoroutineController.StartChildCoroutine(GameCycle());
        }

        // It contains game's cycle
        IEnumerator GameCycle()
        {
            CurrentGameState = GameStates.GameCycle;
            RegisterEvents();
            // Polls once per fixed step and ends only when another caller changes
            // CurrentGameState; no fixed steps occur while paused.
            while (CurrentGameState == GameStates.GameCycle)
            {
                yield return new WaitForFixedUpdate();
            }
            UnregisterEvents();
            // With the handle cleared before AfterGame starts, OnDisable has nothing left to stop
            // once the loop has ended.
            _gameCycleCoroutine = null;
            CoroutineController.StartChildCoroutine(AfterGame());
        }

        // Game has finished, unload the level
        IEnumerator AfterGame()
        {
            SetUIGameObjectsStatus(false);
            // Called without an action; what follows is decided by whichever handler subscribed to
            // LevelUnloaded.
            UnloadLevel();
            yield return new WaitForFixedUpdate();
        }
        public void SetCurrentCharacter(BaseCharacterBehaviour character)
        {
            CurrentCharacterBehaviour = character;
            // The camera follows the new character within the current level's lower and upper
            // bounds, so a level controller must already be set. OnCurrentCharacterBehaviourChange
            // fires last.
            CharacterCameraController.TargetCharacter = character;
            CharacterCameraController.LowerBounds = CurrentLevelController.CameraBounds;
            CharacterCameraController.UpperBounds = CurrentLevelController.UpperCameraBounds;
            FireOnCurrentCharacterBehaviourChange(character);
        }
        #endregion
    }
}
