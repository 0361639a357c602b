// The host's part of what Unity does: Unity builds each scene from its scene file; here each scene is built in code, with
// only the objects and references the game's code looks up or binds, blank placeholder art, and the buttons' handlers
// wired as the scenes' UnityEvents would call them. The program and the tests use the same scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Raldadex.CreaVideo;
using Assets.Scripts;
using Assets.Scripts.Behaviours.Characters;
using Assets.Scripts.Behaviours.Characters.Abilities;
using Assets.Scripts.Behaviours.Characters.Abilities.Action;
using Assets.Scripts.Behaviours.Characters.Abilities.Views;
using Assets.Scripts.Behaviours.Characters.LucaCharacter;
using Assets.Scripts.Behaviours.Characters.LucaParticleBehaviour;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Animator.Character;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Camera;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.Settings;
using Assets.Scripts.Controllers.GameLoader;
using Assets.Scripts.Controllers.Information;
using Assets.Scripts.Controllers.Input;
using Assets.Scripts.Controllers.Level;
using Assets.Scripts.Controllers.Level.CameraZone;
using Assets.Scripts.Controllers.Level.CheckPoint;
using Assets.Scripts.Controllers.Level.EnvironmentObjects;
using Assets.Scripts.Controllers.Level.LevelPart;
using Assets.Scripts.Controllers.Level.Parallax;
using Assets.Scripts.Controllers.LevelSelect;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Controllers.MainMenu;
using Assets.Scripts.Controllers.Popup;
using Assets.Scripts.Controllers.Settings;
using Assets.Scripts.Controllers.UI;
using Assets.Scripts.Controllers.UI.Common.Board;
using Assets.Scripts.Controllers.UI.Popup.CoinPopup;
using Assets.Scripts.Controllers.UI.Popup.GameFinish;
using Assets.Scripts.Controllers.UI.Popup.Info;
using Assets.Scripts.Controllers.UI.Popup.ResetProgress;
using Assets.Scripts.Controllers.UI.Tutorial;
using Assets.Scripts.Controllers.UI.Tutorial.SkillTutorial;
using Assets.Scripts.Controllers.Window;
using Assets.Scripts.Helpers.ChainableEventSystem;
using Assets.Scripts.Helpers.Visual;
using Assets.Scripts.Helpers.Visual.Tint;
using Assets.Scripts.Models.Character;
using Assets.Scripts.Models.Common;
using Assets.Scripts.Models.Game.Collidable;
using Assets.Scripts.Models.Game.Collidable.Barrel;
using Assets.Scripts.Models.Game.Collidable.Obstacle.Box;
using Assets.Scripts.Models.Level.CameraZone;
using Assets.Scripts.Models.Level.Coin;
using Assets.Scripts.Models.Level.CheckPoint;
using Assets.Scripts.Models.Level.DiePoint;
using Assets.Scripts.Models.Level.Ghost;
using Assets.Scripts.Models.Level.LevelPart;
using Assets.Scripts.Models.Level.Parallax;
using Assets.Scripts.Models.Level.UpgradeCoin;
using Assets.Scripts.Models.LevelSelect.LevelPin;
using Assets.Scripts.Models.Particle.ParticleItem;
using Assets.Scripts.Models.Particle.ParticleSpawn;
using Controllers.PopupNotification;
using LucaDll.Helpers.Enums;
using Rewired.ComponentControls;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;
using Object = UnityEngine.Object;

namespace Example
{
    public static class GameScenes
    {
        /// <summary>
        /// Scene name that Register maps to BuildMain and that BuildLoader hands to the loader as
        /// SceneToLoad, so the two always name the same registered scene.
        /// </summary>
        public const string MainScene = "Main";
        /// <summary>
        /// Drives three things: the scenes Level1 to Level12 that Register adds, the twelve level
        /// pins BuildMenu makes, and which level BuildLevel gives the game-finish listeners (only
        /// the level whose id equals this count).
        /// </summary>
        public const int LevelCount = 12;

        /// <summary>
        /// Unity layer indices, each in 0..31, written to GameObject.layer by Solid, Trigger and
        /// the builders. Ground, walls, obstacles, the loop surface, triggers and the hero each get
        /// their own layer, so physics and the game's code can tell them apart.
        /// </summary>
        public const int CharacterLayer = 8;
        public const int TriggerLayer = 9;
        public const int ObstacleLayer = 10;
        public const int GroundLayer = 11;
        public const int WallLayer = 12;
        public const int LoopRollGroundLayer = 14;

        /// <summary>Where level 1's checkpoints and the die point stand; every level is built the same way.</summary>
        public static readonly float[] CheckpointX = { 0f, 20f, 50f };
        /// <summary>
        /// At x 30 the die point sits between checkpoint 2 at x 20 and the final checkpoint at x
        /// 50.
        /// </summary>
        public const float DiePointX = 30f;
        /// <summary>
        /// Seven coin positions. BuildLevel derives each coin's CoinId from its index here, so 4f
        /// gives id 1 and 26f gives id 7. Array.IndexOf returns the first match, so a repeated x
        /// would give two coins the same id: keep the values distinct.
        /// </summary>
        public static readonly float[] CoinX = { 4f, 6f, 8f, 10f, 12f, 24f, 26f };

        /// <summary>Registers every scene of the build, as Unity's build settings list them, and the project's script order.</summary>
        public static void Register()
        {
            // Project setting "Script Execution Order": a level's parts register before their controller wakes.
            EngineLoop.ExecutionOrder[typeof(LevelPartItem)] = -100;
            // Each call pairs a scene name with the builder EngineLoop runs for it. Register must
            // run before any of these names is loaded.
            EngineLoop.RegisterScene("Loader", BuildLoader);
            EngineLoop.RegisterScene(MainScene, BuildMain);
            // A builder that creates nothing, so a scene by this name can be loaded and holds no
            // objects.
            EngineLoop.RegisterScene("Empty", () => { });
            for (int levelId = 1; levelId <= LevelCount; levelId++)
            {
                // The copy is needed because the lambda runs later, when the scene loads. A C#
                // for-loop variable is one shared variable, so capturing levelId directly would
                // make every level scene call BuildLevel(13), the value left after the loop ends.
                var id = levelId;
                EngineLoop.RegisterScene($"Level{id}", () => BuildLevel(id));
            }
        }

        #region Building helpers

        /// <summary>
        /// The child is parented with worldPositionStays false, so its local position stays at zero
        /// under the parent. A null parent leaves it as a scene root. Passing active false makes an
        /// inactive object, and Unity does not call Awake on components added to it until it is
        /// activated.
        /// </summary>
        public static GameObject Child(GameObject parent, string name, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// The new component lives on a fresh child object named after its role. With active false
        /// its Awake waits until that child is switched on.
        /// </summary>
        public static T Add<T>(GameObject parent, string name, bool active = true) where T : Component => Child(parent, name, active).AddComponent<T>();

        /// <summary>
        /// Placeholder art: a new 1×1 texture for every call, cut with a full rect and a centred
        /// pivot. The name is only a label for lookups and logs; no pixels are loaded.
        /// </summary>
        public static Sprite Art(string name)
        {
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>Clicks the button of that name, as a tap would: only an active and enabled button takes it.</summary>
        public static void Click(string buttonName)
        {
            // GameObject.Find only returns active objects, so a button under an inactive parent
            // gives null here, and the ?. passes that on. Unity's bool conversion then treats null
            // and destroyed objects alike as false. isActiveAndEnabled also rejects a disabled
            // Button component, so a hidden button never fires.
            var button = GameObject.Find(buttonName)?.GetComponent<Button>();
            if (button && button.isActiveAndEnabled) button.onClick.Invoke();
        }

        /// <summary>Sets a private [SerializeField] field, as the inspector does.</summary>
        public static void SetSerialized(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

        /// <summary>
        /// Each button gets an Image as its visible graphic. When onClick is null the button has no
        /// listener from here, which is how the settings' two scheme buttons are built.
        /// </summary>
        private static Button MakeButton(GameObject parent, string name, UnityAction onClick, bool active = true)
        {
            var go = Child(parent, name, active);
            go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>A slider whose value-changed event calls the handler, as the scenes wire them.</summary>
        private static Slider MakeSlider(GameObject parent, string name, UnityAction onValueChanged)
        {
            // The slider is made through Add, so it sits on its own child named after it.
            var slider = Add<Slider>(parent, name);
            // The float the event carries is dropped, because the handlers wired here take no
            // argument.
            slider.onValueChanged.AddListener(value => onValueChanged());
            return slider;
        }

        /// <summary>
        /// Builds skeleton data from a list of animation names. Each name ending in "Loop" lasts 2
        /// s and every other name lasts 0.5 s, so "Loop" gives 2 and "Entry" gives 0.5. EndsWith is
        /// case-sensitive. ToDictionary throws if the same name appears twice.
        /// </summary>
        private static SkeletonDataAsset Skeleton(string name, params string[] animations) =>
            EngineLoop.CreateSkeletonData(name, animations.ToDictionary(a => a, a => a.EndsWith("Loop") ? 2f : 0.5f));

        /// <summary>A Spine board with its entry, loop and exit animations and a close button, as the popups use.</summary>
        private static BoardController Board(GameObject parent, string name, Action<BoardController> onClose = null, bool active = true)
        {
            // The board component goes on its own child, so the popup object and its board are
            // separate objects.
            var go = Child(parent, name, active);
            var board = go.AddComponent<BoardController>();
            // These three names must match keys of the skeleton data made just below, or the board
            // would ask for animations that do not exist.
            board.EntryAnimation = "Entry";
            board.LoopAnimation = "Loop";
            board.ExitAnimation = "Exit";
            // The Spine graphic sits on a "Skeleton" child of the board, not on the board's own
            // object.
            Add<SkeletonGraphic>(go, "Skeleton").skeletonDataAsset = Skeleton("Board", "Entry", "Loop", "Exit");
            // The lambda chooses its handler when the button is clicked: the given onClose, or the
            // board's own OnCloseButtonClicked. No caller in this class passes onClose, so every
            // board here closes through that default. The board field stores the button's
            // Transform, not the Button.
            board.CloseButton = MakeButton(go, "CloseButton", () => (onClose ?? (b => b.OnCloseButtonClicked()))(board)).transform;
            return board;
        }

        #endregion

        #region Loader

        /// <summary>
        /// The boot scene. Its root is kept across scene loads, as the game's scene had it: the loader
        /// destroys it itself once the main scene is in. The video player is kept for the cinematics.
        /// </summary>
        public static void BuildLoader()
        {
            var loader = new GameObject("Loader");
            Object.DontDestroyOnLoad(loader);
            // The loading view's title and hint are Text children of its own object.
            var loading = Child(loader, "Loading").AddComponent<LoadingController>();
            loading.TextLoadingTitle = Add<Text>(loading.gameObject, "Title");
            loading.TextLoadingHint = Add<Text>(loading.gameObject, "Hint");
            var gameLoader = Child(loader, "GameLoader").AddComponent<GameLoaderController>();
            // The loader is pointed at the main scene through the shared constant, so it loads a
            // scene that Register has added.
            gameLoader.SceneToLoad = MainScene;
            // A 3-second placeholder clip; BuildMain gives Luca a clip of the same name and
            // length.
            gameLoader.StartVideoClip = EngineLoop.CreateVideoClip("Intro", 3.0);

            // The video rig is a second root, also kept across loads, separate from the loader
            // that destroys itself.
            var video = new GameObject("CreaVideo");
            Object.DontDestroyOnLoad(video);
            var controller = video.AddComponent<CreaVideoController>();
            var player = Child(video, "Player").AddComponent<CreaVideoPlayer>();
            // The VideoPlayer is looked up, not added, and switched off at wake so nothing plays
            // until the controller starts a clip.
            player.GetComponent<VideoPlayer>().playOnAwake = false;
            // The canvas starts inactive. Everything under it is therefore hidden at start: the
            // image, the blocker and both buttons.
            var canvas = Add<Canvas>(video, "VideoCanvas", false);
            player.TargetImage = Add<RawImage>(canvas.gameObject, "VideoImage");
            // The audio source is a child of the video root, not of the canvas, so it stays active
            // while the canvas is hidden.
            player.TargetAudioSource = Add<AudioSource>(video, "VideoAudio");
            player.TargetAudioSource.playOnAwake = false;
            controller.CreaVideoPlayer = player;
            controller.VideoPlayerCanvas = canvas;
            controller.BackgroundBlockerTransform = Child(canvas.gameObject, "Blocker").transform;
            // A chained assignment that sets both flags to true.
            controller.IsClosable = controller.IsPausable = true;
            // Both video buttons start inactive. Click therefore ignores them until the controller
            // activates them, even once the canvas is shown.
            controller.CloseButton = MakeButton(canvas.gameObject, "VideoCloseButton", controller.StopVideoPlayer, false);
            controller.PauseButton = MakeButton(canvas.gameObject, "VideoPauseButton", controller.PauseResumeVideoPlayer, false);
            controller.PauseSprite = Art("Pause");
            controller.ResumeSprite = Art("Resume");
        }

        #endregion

        #region Main

        /// <summary>
        /// The main scene: the audio, then the Luca root with every controller it references, kept across the level
        /// loads as in the game. The audio wakes before Luca, Luca before its controllers.
        /// </summary>
        public static void BuildMain()
        {
            // The audio root is built first and handed to Luca's audio controller below.
            var audio = BuildAudio();
            var root = new GameObject("Luca");
            Object.DontDestroyOnLoad(root);
            var luca = root.AddComponent<Luca>();
            var lucaAudio = root.AddComponent<LucaAudioController>();
            lucaAudio.AudioController = audio;
            // The root carries the scene's only enabled AudioListener; the hero prefab's listener
            // is added disabled.
            lucaAudio.GeneralAudioListener = root.AddComponent<AudioListener>();

            luca.InputController = Add<InputController>(root, "Input");
            // A camera at z −10 faces +z, so it looks at the z 0 plane where the level objects are
            // placed.
            var gameCamera = Add<UnityEngine.Camera>(root, "GameCamera");
            gameCamera.transform.position = new Vector3(0f, 0f, -10f);
            // The character camera controller sits on the same object as the game camera it
            // drives.
            var characterCamera = gameCamera.gameObject.AddComponent<CharacterCameraController>();
            // The UI camera object gets its ParallaxCamera first and the Camera second. BuildMenu
            // later moves this same transform to the first slide position.
            luca.ParallaxCamera = Add<ParallaxCamera>(root, "UICamera");
            var uiCamera = luca.ParallaxCamera.gameObject.AddComponent<UnityEngine.Camera>();
            luca.CameraMoveFactor = 40f;
            luca.StartVideoClip = EngineLoop.CreateVideoClip("Intro", 3.0);
            // Every EpisodeTypes value gets a 4-second cinematic named after it, so any episode
            // the game asks for has an entry in the dictionary.
            foreach (EpisodeTypes episode in Enum.GetValues(typeof(EpisodeTypes)))
            {
                luca.EpisodeCinematicsDictionary[episode] = EngineLoop.CreateVideoClip($"Cinematic_{episode}", 4.0);
            }

            var ui = Child(root, "UI");
            var common = Add<CommonUIController>(ui, "Common");
            luca.CommonUIController = common;
            common.UICamera = uiCamera;
            common.TransformUICanvasMatchHeight = Child(ui, "MatchHeight").transform;
            common.TransformUICanvasMatchWidth = Child(ui, "MatchWidth").transform;

            // BuildGame sets up the GameWindow that the window controller uses further down. Luca
            // is passed in here, but BuildGame's body does not use it.
            luca.GameController = BuildGame(root, ui, gameCamera, characterCamera, luca);
            // BuildPopups must run before BuildPause, because BuildPause writes the pause
            // controller into common.PopupController, which is only set in BuildPopups.
            BuildPopups(common);
            BuildPause(common);
            BuildTransition(common);
            // BuildMenu fills luca.MainMenuController, which the window controller reads next, so
            // it has to come before that step.
            BuildMenu(ui, luca);

            // The window controller starts inactive, so its Awake waits until the object is
            // activated.
            var windows = Add<WindowController>(ui, "WindowController", false);
            windows.MainMenuWindow = luca.MainMenuController.gameObject;
            // The sky box image's parent is the "GameWindow" object made in BuildGame. This step
            // reaches that window without keeping a separate reference to it.
            windows.GameWindow = luca.GameController.ImageSkyBox.transform.parent.gameObject;
            luca.WindowController = windows;

            var notification = Add<PopupNotificationController>(ui, "Notification");
            // The notification's text is a private serialized field, so it is set by reflection
            // through SetSerialized.
            SetSerialized(notification, "_text", Add<Text>(notification.gameObject, "Text"));

            // Only Luca1 gets a prefab, so Luca1 is the only character type present in the
            // dictionary.
            luca.CharactersDictionary[CharacterTypes.Luca1] = CharacterPrefab();
        }

        private static AudioController BuildAudio()
        {
            var go = new GameObject("Audio");
            Object.DontDestroyOnLoad(go);
            var audio = go.AddComponent<AudioController>();
            // A local helper: every source is a named child of the audio root, with play-on-awake
            // off so nothing sounds until the controller plays it.
            AudioSource Source(string name)
            {
                var source = Add<AudioSource>(go, name);
                source.playOnAwake = false;
                return source;
            }
            // One source per enum value, named after it, so each music and effect type has its own
            // channel.
            foreach (MusicAudioSourceTypes type in Enum.GetValues(typeof(MusicAudioSourceTypes))) audio.MusicAudioSources[type] = Source(type.ToString());
            foreach (EffectAudioSourceTypes type in Enum.GetValues(typeof(EffectAudioSourceTypes))) audio.EffectAudioSources[type] = Source(type.ToString());
            // Three extra effect sources, held in a list rather than keyed by type.
            for (int i = 0; i < 3; i++) audio.EmptyEffectAudioSources.Add(Source($"Empty{i}"));
            // Placeholder clips for each enum value: music clips last 20 s and effect clips last
            // 0.5 s.
            foreach (MusicAudioClipTypes type in Enum.GetValues(typeof(MusicAudioClipTypes))) audio.MusicAudioClips[type] = EngineLoop.CreateAudioClip(type.ToString(), 20f);
            foreach (EffectAudioClipTypes type in Enum.GetValues(typeof(EffectAudioClipTypes))) audio.EffectAudioClips[type] = EngineLoop.CreateAudioClip(type.ToString(), 0.5f);
            return audio;
        }

        private static GameController BuildGame(GameObject root, GameObject ui, UnityEngine.Camera gameCamera, CharacterCameraController characterCamera, Luca luca)
        {
            var game = Add<GameController>(root, "Game");
            game.GameCamera = gameCamera;
            game.CharacterCameraController = characterCamera;
            // Level content is kept under this container, a child of the game object under the
            // persistent root.
            game.TransformLevelContainer = Child(game.gameObject, "LevelContainer").transform;
            game.CharacterSpawn = Add<BaseCharacterSpawn>(game.gameObject, "CharacterSpawn");
            // The spawner uses its own transform as the container for what it spawns.
            game.CharacterSpawn.Container = game.CharacterSpawn.transform;
            game.ParticleSpawnController = Add<ParticleSpawnController>(game.gameObject, "Particles");
            var coinParticles = Add<CoinParticleSpawn>(game.ParticleSpawnController.gameObject, "CoinParticles");
            coinParticles.Container = coinParticles.transform;
            coinParticles.ParticlePrefab = EngineLoop.Prefab("CoinParticle");
            // The particle component is added to the prefab object itself, so the prefab the
            // spawner holds carries it.
            coinParticles.ParticlePrefab.AddComponent<CoinParticleItem>();
            game.ParticleSpawnController.CoinParticleSpawn = coinParticles;

            // The game window starts inactive. Its controls stay hidden, and Click cannot reach
            // them, until it is activated.
            var window = Child(ui, "GameWindow", false);
            game.ImageSkyBox = Add<Image>(window, "SkyBox");
            game.SpriteDefaultSkyBox = Art("DefaultSky");
            game.CoinAmountText = Add<TextMeshProUGUI>(window, "CoinAmount");
            game.ButtonPause = MakeButton(window, "PauseButton", game.PauseGame);
            var superSpeed = Child(window, "SuperSpeed");
            Add<Image>(superSpeed, "SuperSpeedIcon");
            // The super-speed control is a plain object with a condition tied to the SuperSpeed
            // ability. The game holds only its Transform, not a Button.
            superSpeed.AddComponent<ConditionalAbilityButtonController>().AbilityType = CharacterAbilityTypes.SuperSpeed;
            game.ButtonSuperSpeed = superSpeed.transform;
            game.ButtonLookAround = Add<TouchButton>(window, "LookAround");
            var touch = Child(window, "TouchControls");
            game.TransformMobileTouchControllers = touch.transform;
            // The analog and arrow schemes have sibling parents under the touch-controls object,
            // so either group can be shown on its own.
            game.AnalogControlsParent = Child(touch, "Analog");
            game.ArrowButtonsParent = Child(touch, "Arrows");
            game.Joystick = Add<AnalogTypeSwitcher>(game.AnalogControlsParent, "Joystick");
            // The joystick object carries both the scheme switcher and the touch joystick. The
            // switcher gets one base image and two base sprites, horizontal and full.
            game.Joystick.gameObject.AddComponent<TouchJoystick>();
            game.Joystick.Base = Add<Image>(game.Joystick.gameObject, "Base");
            game.Joystick.HorizontalBaseSprite = Art("HorizontalBase");
            game.Joystick.FullBaseSprite = Art("FullBase");

            var tutorial = Add<BasicTutorialController>(window, "BasicTutorial");
            // The basic tutorial's Animator sits on its own object, not on a child.
            tutorial.gameObject.AddComponent<UnityEngine.Animator>();
            tutorial.TextTutorialLeft = Add<TextMeshProUGUI>(tutorial.gameObject, "Left");
            tutorial.TextTutorialRight = Add<TextMeshProUGUI>(tutorial.gameObject, "Right");

            // The skill tutorial sits under the UI root, not under the game window, so it is not
            // hidden along with the window.
            var skill = Add<SkillTutorialController>(ui, "SkillTutorial");
            skill.TextTutorialTitle = Add<TextMeshProUGUI>(skill.gameObject, "Title");
            skill.TextTutorialSubtitle = Add<TextMeshProUGUI>(skill.gameObject, "Subtitle");
            skill.TextTutorialDesc = Add<TextMeshProUGUI>(skill.gameObject, "Description");
            // The BoardController is looked up on the skill tutorial's object, not added. It is
            // then set up the same way Board() sets up a board.
            var skillBoard = skill.GetComponent<BoardController>();
            skillBoard.EntryAnimation = "Entry";
            skillBoard.LoopAnimation = "Loop";
            skillBoard.ExitAnimation = "Exit";
            Add<SkeletonGraphic>(skill.gameObject, "Skeleton").skeletonDataAsset = Skeleton("Board", "Entry", "Loop", "Exit");
            // The close button calls this board's own handler directly.
            skillBoard.CloseButton = MakeButton(skill.gameObject, "CloseButton", skillBoard.OnCloseButtonClicked).transform;
            Add<UnityEngine.Animator>(skill.gameObject, "Animation");
            // Only these three abilities get a tutorial animator: each has a Base Layer and one
            // 2-second clip, all named after the ability.
            foreach (var ability in new[] { CharacterAbilityTypes.SuperSpeed, CharacterAbilityTypes.DoubleJump, CharacterAbilityTypes.WallJump })
            {
                skill.SkillTutorialAnimators[ability] = EngineLoop.CreateAnimatorController(ability.ToString(), new[] { "Base Layer" }, EngineLoop.CreateAnimationClip(ability.ToString(), 2f));
            }
            game.SkillTutorialController = skill;
            return game;
        }

        private static void BuildPopups(CommonUIController common)
        {
            // The popup controller lives on the common UI object, and the common controller gets a
            // reference back to it.
            var popups = Add<PopupController>(common.gameObject, "Popups");
            common.PopupController = popups;
            // The background blocker and the shared close button start inactive, so the popup
            // controller decides when they appear.
            popups.BackgroundObjects = Child(popups.gameObject, "Blocker", false).transform;
            popups.CloseButton = MakeButton(popups.gameObject, "PopupCloseButton", popups.OnCloseButtonClicked, false);

            // Every popup below starts inactive, so each one's Awake waits until the popup is
            // first shown.
            var information = Add<InformationController>(popups.gameObject, "Information", false);
            information.InformationHeader = Add<Text>(information.gameObject, "Header");
            information.InformationDescription = Add<Text>(information.gameObject, "Description");
            information.ButtonText = Add<Text>(information.gameObject, "ButtonText");
            information.CenterButton = MakeButton(information.gameObject, "InformationButton", information.OnCenterButtonClicked);
            information.InformationImage = Add<Image>(information.gameObject, "Image");
            popups.InformationController = information;

            var info = Add<InfoPopupController>(popups.gameObject, "InfoPopup", false);
            info.BoardController = Board(info.gameObject, "Board");
            info.Container = Child(info.gameObject, "Container").transform;
            info.TextGameInfo = Add<TextMeshProUGUI>(info.Container.gameObject, "GameInfo");
            info.TextCompanyInfo = Add<TextMeshProUGUI>(info.Container.gameObject, "CompanyInfo");
            // The link buttons are not stored on the popup; they can only be reached by name,
            // through Click.
            MakeButton(info.Container.gameObject, "GameFacebookButton", info.Game_OnFacebookButtonPressed);
            MakeButton(info.Container.gameObject, "GameInstagramButton", info.Game_OnInstagramButtonPressed);
            MakeButton(info.Container.gameObject, "GameTwitterButton", info.Game_OnTwitterButtonPressed);
            MakeButton(info.Container.gameObject, "GameWebsiteButton", info.Game_OnWebsiteButtonPressed);
            MakeButton(info.Container.gameObject, "CompanyFacebookButton", info.Company_OnFacebookButtonPressed);
            MakeButton(info.Container.gameObject, "CompanyInstagramButton", info.Company_OnInstagramButtonPressed);
            MakeButton(info.Container.gameObject, "CompanyTwitterButton", info.Company_OnTwitterButtonPressed);
            MakeButton(info.Container.gameObject, "CompanyYoutubeButton", info.Company_OnYoutubeButtonPressed);
            MakeButton(info.Container.gameObject, "CompanyWebsiteButton", info.Company_OnWebsiteButtonPressed);
            MakeButton(info.Container.gameObject, "PrivacyPolicyButton", info.OnPrivacyPolicyButtonPressed);
            MakeButton(info.Container.gameObject, "TermsOfServiceButton", info.OnTermsOfServiceButtonPressed);
            popups.InfoPopupController = info;

            var reset = Add<ResetProgressPopupController>(popups.gameObject, "ResetProgressPopup", false);
            reset.BoardController = Board(reset.gameObject, "Board");
            reset.Container = Child(reset.gameObject, "Container").transform;
            reset.TextWarning = Add<TextMeshProUGUI>(reset.Container.gameObject, "Warning");
            reset.TrashSkeletonGraphic = Add<SkeletonGraphic>(reset.Container.gameObject, "Trash");
            // Both animations here last 0.5 s. The second ends in lowercase "loop", and the
            // case-sensitive "Loop" test in Skeleton does not match it.
            reset.TrashSkeletonGraphic.skeletonDataAsset = Skeleton("Trash", "cop_animation", "cop_animation_loop");
            // The confirm button is only reachable by name, through Click; the popup holds no
            // field for it.
            MakeButton(reset.Container.gameObject, "ResetProgressConfirmButton", reset.OnResetUserProgressButtonClicked);
            popups.ResetProgressPopupController = reset;

            // The finish popup has no buttons of its own beyond its board's close button.
            var finish = Add<GameFinishPopupController>(popups.gameObject, "GameFinishPopup", false);
            finish.BoardController = Board(finish.gameObject, "Board");
            finish.Container = Child(finish.gameObject, "Container").transform;
            finish.TextFinishGameTitle = Add<TextMeshProUGUI>(finish.Container.gameObject, "Title");
            finish.TextFinishGameDesc = Add<TextMeshProUGUI>(finish.Container.gameObject, "Description");
            popups.GameFinishPopupController = finish;

            var coins = Add<RequireCoinPopupController>(popups.gameObject, "RequireCoinPopup", false);
            coins.BoardController = Board(coins.gameObject, "Board");
            coins.Container = Child(coins.gameObject, "Container").transform;
            coins.TextRequireCoinText = Add<TextMeshProUGUI>(coins.Container.gameObject, "Text");
            coins.TextRequireCoinAmountText = Add<TextMeshProUGUI>(coins.Container.gameObject, "Amount");
            popups.RequireCoinPopupController = coins;
        }

        private static void BuildPause(CommonUIController common)
        {
            var pause = Add<PauseController>(common.gameObject, "Pause");
            // The pause view uses the same three animation names as its skeleton data just below.
            pause.EntryAnimation = "Entry";
            pause.LoopAnimation = "Loop";
            pause.ExitAnimation = "Exit";
            Add<SkeletonGraphic>(pause.gameObject, "Board").skeletonDataAsset = Skeleton("Pause", "Entry", "Loop", "Exit");
            // Sound drives the effects volume and Music the music volume; each handler is called
            // with no argument.
            pause.SoundSlider = MakeSlider(pause.gameObject, "SoundSlider", pause.SetEffectsVolume);
            pause.MusicSlider = MakeSlider(pause.gameObject, "MusicSlider", pause.SetMusicVolume);
            MakeButton(pause.gameObject, "PauseMainMenuButton", pause.OnMainMenuButtonClicked);
            MakeButton(pause.gameObject, "ContinueButton", pause.OnContinueButtonClicked);
            MakeButton(pause.gameObject, "RestartButton", pause.OnRestartButtonClicked);
            // Both the common UI and the popup controller hold this same pause controller.
            common.PauseController = pause;
            common.PopupController.PauseController = pause;
        }

        private static void BuildTransition(CommonUIController common)
        {
            var transition = Add<View_Common_Transition>(common.gameObject, "Transition", false);
            // The transition's VideoPlayer is added to the transition's own object and does not
            // play until started.
            transition.TransitionVideoPlayer = transition.gameObject.AddComponent<VideoPlayer>();
            transition.TransitionVideoPlayer.playOnAwake = false;
            transition.TransitionVideoPlayer.clip = EngineLoop.CreateVideoClip("Transition", 2.0);
            transition.TransitionTargetImage = Add<RawImage>(transition.gameObject, "Image");
            // The blocker is a sibling of the transition under the common object, not a child of
            // it, and it starts inactive.
            transition.BackgroundBlockerTransform = Child(common.gameObject, "TransitionBlocker", false).transform;
            common.CommonTransitionView = transition;
        }

        private static void BuildMenu(GameObject ui, Luca luca)
        {
            var menu = Add<MainMenuController>(ui, "MainMenuWindow");
            luca.MainMenuController = menu;
            menu.LucaAnimatorController = Add<UnityEngine.Animator>(menu.gameObject, "MenuLuca");
            // The menu animator has one Base Layer and three clips: Stand lasting 2 s, Jump 1 s
            // and Rotation 1.5 s.
            menu.LucaAnimatorController.runtimeAnimatorController = EngineLoop.CreateAnimatorController("MenuLuca", new[] { "Base Layer" },
                EngineLoop.CreateAnimationClip("Stand", 2f), EngineLoop.CreateAnimationClip("Jump", 1f), EngineLoop.CreateAnimationClip("Rotation", 1.5f));
            MakeButton(menu.gameObject, "SettingsButton", menu.OnSettingsButtonClicked);
            MakeButton(menu.gameObject, "LevelSelectButton", menu.OnLevelSelectButtonClicked);
            MakeButton(menu.gameObject, "ResetProgressButton", menu.OnResetUserProgressButtonClicked);
            MakeButton(menu.gameObject, "InfoButton", menu.OnInfoButtonClicked);
            MakeButton(menu.gameObject, "PlayCinematicButton", menu.OnPlayCinematicButtonClicked);

            // The gold indicator starts inactive, so its Awake waits until the menu shows it.
            var indicator = Add<EpisodeGoldIndicatorController>(menu.gameObject, "EpisodeGold", false);
            indicator.EnabledBackground = Add<Image>(indicator.gameObject, "Enabled");
            indicator.DisabledBackground = Add<Image>(indicator.gameObject, "Disabled");
            indicator.CoinText = Add<TextMeshProUGUI>(indicator.gameObject, "Coins");
            indicator.CoinIcon = Add<Image>(indicator.gameObject, "CoinIcon");
            // Arrow sprites exist only for these two episodes; any other episode has no entry in
            // the dictionary.
            indicator.EpisodeArrowDict[EpisodeTypes.Episode1] = Art("ArrowToDesert");
            indicator.EpisodeArrowDict[EpisodeTypes.DesertEpisode] = Art("ArrowToFrance");
            MakeButton(indicator.gameObject, "EpisodeArrowButton", indicator.OnArrowButtonEnablePressed);
            MakeButton(indicator.gameObject, "EpisodeArrowDisabledButton", indicator.OnArrowButtonDisablePressed);
            MakeButton(indicator.gameObject, "RequirementButton", indicator.OpenRequireCoinPopupButtonClick);
            menu.EpisodeGoldIndicator = indicator;

            // Level select and settings are children of the menu window, so hiding the menu hides
            // them too.
            var levelSelect = Add<LevelSelectController>(menu.gameObject, "LevelSelect");
            luca.LevelSelectController = levelSelect;
            MakeButton(levelSelect.gameObject, "LevelSelectBackButton", levelSelect.OnMainMenuButtonClicked);
            menu.LevelPinsTransform = Child(levelSelect.gameObject, "LevelPins").transform;
            // One pin per level, 1 through LevelCount, each named Pin followed by its id.
            for (int levelId = 1; levelId <= LevelCount; levelId++)
            {
                var pin = Add<LevelPinItem>(menu.LevelPinsTransform.gameObject, $"Pin{levelId}");
                pin.LevelId = levelId;
                // The pin's Button is looked up, not added, and its click is then wired to the
                // pin's own handler.
                pin.ButtonLevelPin = pin.GetComponent<Button>();
                pin.ButtonLevelPin.onClick.AddListener(pin.OnLevelPinButtonClicked);
                pin.CoinText = Add<TextMeshProUGUI>(pin.gameObject, "Coins");
                pin.CoinIcon = Add<Image>(pin.gameObject, "CoinIcon");
                pin.LevelIdImage1 = Add<Image>(pin.gameObject, "Digit");
                pin.LevelPinBackgroundImage = Add<Image>(pin.gameObject, "Background");
            }

            var settings = Add<SettingsController>(menu.gameObject, "Settings");
            luca.SettingsController = settings;
            MakeButton(settings.gameObject, "SettingsBackButton", settings.OnMainMenuButtonClicked);
            // The settings panel shares the settings object, and so it shares that object's active
            // state.
            var panel = settings.gameObject.AddComponent<SettingsPanelController>();
            // This skeleton's third animation is "Hidden" rather than "Exit", to match the panel's
            // HiddenAnimation.
            panel.gameObject.AddComponent<SkeletonGraphic>().skeletonDataAsset = Skeleton("Settings", "Entry", "Loop", "Hidden");
            panel.EntryAnimation = "Entry";
            panel.LoopAnimation = "Loop";
            panel.HiddenAnimation = "Hidden";
            panel.SoundSlider = MakeSlider(settings.gameObject, "SoundSlider", panel.EffectVolumeValueChanged);
            panel.MusicSlider = MakeSlider(settings.gameObject, "MusicSlider", panel.MusicVolumeValueChanged);
            // Neither scheme button gets a listener here. Each has a "Check" child as its mark.
            panel.ButtonControlButton = MakeButton(settings.gameObject, "ButtonScheme", null);
            Child(panel.ButtonControlButton.gameObject, "Check");
            panel.AnalogControlButton = MakeButton(settings.gameObject, "AnalogScheme", null);
            Child(panel.AnalogControlButton.gameObject, "Check");

            var parallax = Add<MainMenuParallaxController>(menu.gameObject, "MenuParallax");
            luca.MainMenuParallaxController = parallax;
            parallax.UIParallaxCamera = luca.ParallaxCamera;
            parallax.MainMenuDragItem = Add<MainMenuDragItem>(parallax.gameObject, "Drag");
            parallax.LeftObject = Add<RectTransform>(parallax.gameObject, "Left");
            parallax.RightObject = Add<RectTransform>(parallax.gameObject, "Right");
            // The right edge sits 80 units from the left object.
            parallax.RightObject.localPosition = new Vector3(80f, 0f, 0f);
            // Five slide positions 20 units apart, from −20 to 60. Index 1, at 0, is where the UI
            // camera starts.
            parallax.ParallaxSlidePositions = new List<float> { -20f, 0f, 20f, 40f, 60f };
            // Each menu layer moves by its own factor: mountains 0.5 and clouds 0.2.
            Add<MainMenuParallaxItem>(parallax.gameObject, "Mountains").ParallaxFactor = 0.5f;
            Add<MainMenuParallaxItem>(parallax.gameObject, "Clouds").ParallaxFactor = 0.2f;
            // The UI camera starts at x 0 and z −10, the same depth as the game camera.
            luca.ParallaxCamera.transform.position = new Vector3(parallax.ParallaxSlidePositions[1], 0f, -10f);
        }

        #endregion

        #region Character

        /// <summary>The hero's prefab: body, collider, abilities, the flipped animator child with the contact probes, shadow and tint.</summary>
        public static LucaCharacterBehaviour CharacterPrefab()
        {
            var prefab = EngineLoop.Prefab("Luca1");
            // The hero uses layer 8, which is CharacterLayer.
            prefab.layer = CharacterLayer;
            prefab.AddComponent<Rigidbody2D>().gravityScale = 3f;
            // Collider radius is 0.45. The probes below sit just past it: top and bottom at ±0.5,
            // front and back at ±0.55.
            prefab.AddComponent<CircleCollider2D>().radius = 0.45f;
            var character = prefab.AddComponent<LucaCharacterBehaviour>();
            var collidable = prefab.AddComponent<CollidableCharacter>();
            // Added disabled, so the main scene root's listener stays the only one that is
            // enabled.
            prefab.AddComponent<AudioListener>().enabled = false;
            prefab.AddComponent<CharacterTintObject>();
            var move = prefab.AddComponent<MoveAbility>();
            var jump = prefab.AddComponent<JumpAbility>();
            // Wall stick, wall jump and super speed each relate to jump and move. They share one
            // array instance.
            var related = new BaseAbility[] { jump, move };
            prefab.AddComponent<StickToWallAbility>().RelatedAbilities = related;
            prefab.AddComponent<WallJumpAbility>().RelatedAbilities = related;
            prefab.AddComponent<SuperSpeedAbility>().RelatedAbilities = related;
            // Move, jump, look-around and loop-roll get empty arrays, not null, so none of them
            // relates to another ability.
            move.RelatedAbilities = jump.RelatedAbilities = new BaseAbility[0];
            prefab.AddComponent<LookAroundAbility>().RelatedAbilities = new BaseAbility[0];
            prefab.AddComponent<LoopRollAbility>().RelatedAbilities = new BaseAbility[0];

            // The sprite, the animator and all six probes sit under this child. Anything that
            // turns the child turns the probes with it.
            var animatorObject = Child(prefab, "Animator");
            var animator = animatorObject.AddComponent<UnityEngine.Animator>();
            // Two layers, Base Layer and Death, with two 1-second clips: Idle and Death.
            animator.runtimeAnimatorController = EngineLoop.CreateAnimatorController("Luca", new[] { "Base Layer", "Death" },
                EngineLoop.CreateAnimationClip("Idle", 1f), EngineLoop.CreateAnimationClip("Death", 1f));
            animatorObject.AddComponent<SpriteRenderer>().sprite = Art("Luca");
            character.CharacterAnimatorController = animatorObject.AddComponent<CharacterAnimatorController>();
            Transform Probe(string name, float x, float y)
            {
                var probe = Child(animatorObject, name).transform;
                probe.localPosition = new Vector3(x, y, 0f);
                return probe;
            }
            collidable.CenterTransform = Probe("Center", 0f, 0f);
            collidable.TopTransform = Probe("Top", 0f, 0.5f);
            collidable.BottomTransform = Probe("Bottom", 0f, -0.5f);
            collidable.FrontTransform = Probe("Front", 0.55f, 0f);
            collidable.BackTransform = Probe("Back", -0.55f, 0f);
            // The back-bottom probe sits behind and below the body: 0.4 back and 0.5 down.
            collidable.BackBottomTransform = Probe("BackBottom", -0.4f, -0.5f);
            var indicator = Add<SuperSpeedIndicator>(animatorObject, "SuperSpeedIndicator");
            indicator.Fill = Add<SpriteRenderer>(indicator.gameObject, "Fill");

            // The shadow sits inside its own container under the prefab. It is not under the
            // animator child, so it does not turn with the sprite.
            var shadow = Add<BlobShadow>(Child(prefab, "ShadowContainer"), "BlobShadow");
            shadow.MaxDistance = 2f;
            shadow.gameObject.AddComponent<SpriteRenderer>();

            character.CollidableCharacter = collidable;
            // The caught spot starts inactive.
            character.CaughtSpot = Child(prefab, "CaughtSpot", false);
            character.CelebrationEffectPrefab = EngineLoop.Prefab("Celebration");
            character.RotationSmoothness = 10f;
            // The hot-state recovery settings are 0.5 for the rate and 1 for the delay, and
            // HotColor is a red tint.
            character.HotRecoveryRate = 0.5f;
            character.HotRecoveryDelay = 1f;
            character.HotColor = new Color(1f, 0.3f, 0.2f, 1f);
            return character;
        }

        #endregion

        #region Level

        /// <summary>
        /// A small level as input: flat ground with a wall at each end, coins along the way, checkpoints 1..final,
        /// a die point between the last two, two level parts and the "LevelParallax" object. Some levels hold more:
        /// 2 ability locks, a voice trigger, an upgrade coin, tinted objects and a shaped view; 3 four level parts,
        /// a camera zone, a pushable box and a ghost area; 5 a barrel spawn; 6 a climbing wall; 7 a crate and a loop.
        /// </summary>
        public static LevelController BuildLevel(int levelId)
        {
            // Each level is built under one root named Level followed by its id.
            var root = new GameObject($"Level{levelId}");
            var level = root.AddComponent<LevelController>();
            level.LevelId = levelId;
            level.SpriteSkyBox = Art($"Sky{levelId}");
            // Every level starts with a single palette colour at index 0; level 2 adds a second.
            level.Tints = new[] { new Color(1f, 0.95f, 0.9f, 1f) };
            level.CameraHorizontalOffset = 2f;
            level.CameraVerticalOffset = 1f;
            // Both bounds run from x −10 to 70. Each y curve is flat: the lower one at −4 and the
            // upper one at 14. ShapedView reshapes both curves for level 2.
            level.CameraBounds = new CameraBounds { MinX = -10f, MaxX = 70f, YBoundCurve = new AnimationCurve(new Keyframe(0f, -4f), new Keyframe(1f, -4f)) };
            level.UpperCameraBounds = new CameraBounds { MinX = -10f, MaxX = 70f, YBoundCurve = new AnimationCurve(new Keyframe(0f, 14f), new Keyframe(1f, 14f)) };
            // Both events start empty. Only the last level gets listeners, further down.
            level.OnLevelPrepared = new UnityEvent();
            level.OnLevelComplete = new UnityEvent();
            // Only level 4 gets the ElectricCable audio source, and it stays silent at wake.
            if (levelId == 4) Add<AudioSource>(root, "ElectricCable").playOnAwake = false;

            // The ground's centre is (30, −1) and its size 80×2. It spans x −10..70 and y −2..0,
            // so its top is at y 0. The walls are 1 unit wide and 10 high: one spans x −11..−10
            // and the other x 70..71, just outside the camera bounds.
            Solid(root, "Ground", new Vector2(30f, -1f), new Vector2(80f, 2f), GroundLayer);
            Solid(root, "LeftWall", new Vector2(-10.5f, 5f), new Vector2(1f, 10f), WallLayer);
            Solid(root, "RightWall", new Vector2(70.5f, 5f), new Vector2(1f, 10f), WallLayer);

            // Created inactive, so its Awake waits until the object is activated. The parts under
            // it register first, because of the execution order set in Register.
            level.LevelPartController = Add<LevelPartController>(root, "LevelParts", false);
            // Level 3 has four 6-wide parts centred at −1, 5, 11 and 17, covering x −4..20. Every
            // other level has two 40-wide parts centred at −10 and 30, covering −30..50.
            if (levelId == 3) LevelParts(level, 4, 6f, -1f);
            else LevelParts(level, 2, 40f, -10f);

            level.CheckPointController = Add<CheckPointController>(root, "CheckPoints");
            for (int i = 0; i < CheckpointX.Length; i++)
            {
                // Checkpoint triggers are 1×10, centred at y 5, so they span y 0..10. Their ids
                // run 1..3 and only the last one is final.
                var checkpoint = Trigger(level.CheckPointController.gameObject, $"CheckPoint{i + 1}", new Vector2(CheckpointX[i], 5f), new Vector2(1f, 10f)).AddComponent<CheckPointItem>();
                checkpoint.gameObject.AddComponent<SpriteRenderer>();
                checkpoint.CheckpointId = i + 1;
                checkpoint.IsFinalCheckpoint = i == CheckpointX.Length - 1;
                checkpoint.CharacterHorizontalRotation = HorizontalRotation.Right;
                checkpoint.RespawnPoint = Child(checkpoint.gameObject, "Respawn").transform;
                // The respawn point sits 4.4 below the trigger's centre at y 5, so it ends up at y
                // 0.6. That is 0.6 above the ground top, and with radius 0.45 the hero's collider
                // starts 0.15 above the ground.
                checkpoint.RespawnPoint.localPosition = new Vector3(0f, -4.4f, 0f);
            }

            // The environment controller starts inactive; its coins, and level 3's box, are its
            // children.
            level.EnvironmentObjectsController = Add<EnvironmentObjectsController>(root, "Environment", false);
            foreach (var x in CoinX)
            {
                var coin = Child(level.EnvironmentObjectsController.gameObject, "Coin");
                coin.layer = TriggerLayer;
                // Coins float at y 1, above the ground top at y 0, and each has a trigger circle
                // with radius 0.3.
                coin.transform.position = new Vector3(x, 1f, 0f);
                coin.AddComponent<CircleCollider2D>().isTrigger = true;
                coin.GetComponent<CircleCollider2D>().radius = 0.3f;
                var item = coin.AddComponent<CoinItem>();
                item.SpriteRendererCoin = coin.AddComponent<SpriteRenderer>();
                item.CoinId = Array.IndexOf(CoinX, x) + 1;
            }

            // The die point is 1×0.5, centred at y 0.25, so it spans y 0..0.5, lying on the ground
            // top at x 30.
            Trigger(root, "DiePoint", new Vector2(DiePointX, 0.25f), new Vector2(1f, 0.5f)).AddComponent<DiePointItem>();

            switch (levelId)
            {
                case 2:
                    // Shift binds tighter than |, so this is (1 << DoubleJump) | (1 << WallJump):
                    // one bit for each locked ability.
                    AbilityLocks(level, 1 << (int)CharacterAbilityTypes.DoubleJump | 1 << (int)CharacterAbilityTypes.WallJump);
                    VoiceTrigger(level, 8f, VoiceTriggerType.TrainStation);
                    // The upgrade coin at x 23 lies between checkpoint 2 at 20 and the die point
                    // at 30.
                    UpgradeCoin(level, 23f, CharacterAbilityTypes.WallJump);
                    TintedObjects(level, new Color(0.2f, 0.4f, 0.6f, 1f));
                    ShapedView(level);
                    break;
                case 3:
                    // A 4×10 camera zone centred at x 10, with zoom 8 and an offset of (0, 5).
                    CameraZone(level, 10f, 8f, new Vector2(0f, 5f));
                    PushableBox(level, 23f);
                    GhostArea(level, -5f);
                    break;
                case 5:
                    BarrelSpawn(level, 14f);
                    break;
                case 6:
                    // The climbing wall is 1×3 and centred at (5, 1.5), so it rises from the
                    // ground top at y 0 to y 3.
                    Solid(root, "ClimbWall", new Vector2(5f, 1.5f), new Vector2(1f, 3f), WallLayer);
                    break;
                case 7:
                    // The crate is a 1×1 obstacle standing on the ground. The loop surface is 1×2
                    // at x −5, spanning y 0..2.
                    Solid(root, "Crate", new Vector2(3f, 0.5f), new Vector2(1f, 1f), ObstacleLayer);
                    Solid(root, "Loop", new Vector2(-5f, 1f), new Vector2(1f, 2f), LoopRollGroundLayer);
                    break;
            }

            // The parallax controller is a separate scene root, not a child of the level root.
            var parallax = new GameObject("LevelParallax").AddComponent<LevelParallaxController>();
            // The lite-mode list is set empty, not left null.
            parallax.LiteModeParallaxItems = new List<LevelParallaxItem>();
            var hills = Add<LevelParallaxItem>(parallax.gameObject, "Hills");
            hills.HorizontalRotation = HorizontalRotation.Left;
            // The hills move leftward at speed 50. Their multiplier is 0.5 horizontally and 0
            // vertically, so the vertical factor is zero.
            hills.ParallaxSpeed = 50f;
            hills.ParallaxMultiplier = new Vector2(0.5f, 0f);

            // The game's last level: its scene sends the level's end to the game's finish and the congratulation popup.
            if (levelId == LevelCount)
            {
                // This reads the Luca singleton from the main scene, so the main scene must
                // already be built before the last level is.
                var luca = Luca.Instance;
                // Two persistent listeners, added in this order: the game's finish, then the
                // finish popup's Show.
                EngineLoop.SetPersistentListeners(level.OnLevelComplete, luca.GameController.FinishGame, luca.CommonUIController.PopupController.GameFinishPopupController.Show);
            }
            return level;
        }

        /// <summary>Level parts of the given width side by side, the first centred at firstX.</summary>
        private static void LevelParts(LevelController level, int count, float width, float firstX)
        {
            for (int partId = 1; partId <= count; partId++)
            {
                // The centre of part n is firstX + (n − 1) × width. Each part is a trigger 12
                // high, centred at y 5, so it spans y −1..11.
                var part = Trigger(level.LevelPartController.gameObject, $"Part{partId}", new Vector2(firstX + (partId - 1) * width, 5f), new Vector2(width, 12f)).AddComponent<LevelPartItem>();
                part.LevelPartId = partId;
                // Each part holds its own empty "Particles" child.
                part.TransformParticles = Child(part.gameObject, "Particles").transform;
            }
        }

        /// <summary>The first checkpoint locks these abilities; the next ones lock none, so reaching checkpoint 2 frees them.</summary>
        private static void AbilityLocks(LevelController level, int lockFlags) =>
            level.CheckPointController.GetComponentsInChildren<CheckPointItem>().Single(c => c.CheckpointId == 1).AbilityLockFlags = lockFlags;

        /// <summary>
        /// The voice trigger is 1×10, centred at the given x and at y 5. It is a child of the level
        /// root.
        /// </summary>
        private static void VoiceTrigger(LevelController level, float x, VoiceTriggerType type) =>
            Trigger(level.gameObject, "VoiceTrigger", new Vector2(x, 5f), new Vector2(1f, 10f)).AddComponent<VoiceTriggerController>().VoiceTriggerType = type;

        private static void UpgradeCoin(LevelController level, float x, CharacterAbilityTypes ability)
        {
            var coin = Child(level.gameObject, "UpgradeCoin");
            coin.layer = TriggerLayer;
            coin.transform.position = new Vector3(x, 1f, 0f);
            coin.AddComponent<SpriteRenderer>();
            var item = coin.AddComponent<UpgradeCoinItem>();
            // The collider is looked up, not added, and only after UpgradeCoinItem has been added.
            // That order has to stay, or the lookup would run before the component exists.
            coin.GetComponent<CircleCollider2D>().isTrigger = true;
            item.CharacterAbilityType = ability;
            // The coin's particle starts inactive.
            item.UpgradeCoinParticle = Child(coin, "Particle", false);
        }

        /// <summary>A second palette colour, taken by a flower bed's sprite and by a villager's head and arms.</summary>
        private static void TintedObjects(LevelController level, Color second)
        {
            // The level's first colour stays at index 0 and the new colour goes to index 1, which
            // is the index both objects below use.
            level.Tints = new[] { level.Tints[0], second };
            var flowers = Child(level.gameObject, "Flowers");
            // Both tinted objects sit at z 1, behind the z 0 plane of the ground and the hero.
            flowers.transform.position = new Vector3(6f, 0.5f, 1f);
            var tinted = flowers.AddComponent<TintedRendererObject>();
            tinted.Renderers = new Renderer[] { flowers.AddComponent<SpriteRenderer>() };
            tinted.TintId = 1;
            var villager = Child(level.gameObject, "Villager");
            villager.transform.position = new Vector3(16f, 1f, 1f);
            var animator = villager.AddComponent<SkeletonAnimator>();
            // The villager's skeleton has four slots and no animations.
            animator.skeletonDataAsset = EngineLoop.CreateSkeletonData("Villager", new Dictionary<string, float>(), "Head", "ArmLeft", "ArmRight", "Body");
            var spineTint = villager.AddComponent<SpineTintObject>();
            spineTint.Skeleton = animator;
            // "Head" names one slot exactly. "Arm" in the contains-checked list covers ArmLeft and
            // ArmRight, while Body is in neither list and stays untinted.
            spineTint.Slots = new[] { "Head" };
            spineTint.ContainsCheckedSlots = new[] { "Arm" };
            spineTint.TintId = 1;
        }

        /// <summary>The view's floor rises to -2 at the start and falls to -10 past x 14, where the ceiling drops to 5.</summary>
        private static void ShapedView(LevelController level)
        {
            // Read across the bounds' −10..70, curve time 0.2 is x 6 and 0.3 is x 14. So the floor
            // stays at −2 up to x 6 and reaches −10 at x 14. Over the same stretch the ceiling
            // drops from 14 to 5.
            level.CameraBounds.YBoundCurve = new AnimationCurve(new Keyframe(0f, -2f), new Keyframe(0.2f, -2f), new Keyframe(0.3f, -10f), new Keyframe(1f, -10f));
            level.UpperCameraBounds.YBoundCurve = new AnimationCurve(new Keyframe(0f, 14f), new Keyframe(0.2f, 14f), new Keyframe(0.3f, 5f), new Keyframe(1f, 5f));
        }

        private static void CameraZone(LevelController level, float x, float zoom, Vector2 offset)
        {
            // The zone controller is a child of the level root, and the zone trigger is a child of
            // it.
            var zones = Add<CameraZoneController>(level.gameObject, "CameraZones");
            var zone = Trigger(zones.gameObject, "Zone", new Vector2(x, 5f), new Vector2(4f, 10f)).AddComponent<CameraZone>();
            zone.ZoomLevel = zoom;
            zone.Offset = offset;
        }

        /// <summary>A box standing on the ground, among the environment objects that checkpoints record.</summary>
        private static void PushableBox(LevelController level, float x)
        {
            // The box sits under the environment objects. It is centred at y 0.5, so a 1-tall box
            // rests on the ground top at y 0.
            var box = Child(level.EnvironmentObjectsController.gameObject, "Box");
            box.layer = ObstacleLayer;
            box.transform.position = new Vector3(x, 0.5f, 0f);
            box.AddComponent<BaseBoxObstacleItem>();
            box.AddComponent<SpriteRenderer>();
        }

        /// <summary>
        /// After a second in the area the ghost appears and replays its chain: a run to the left, then a jump. The events
        /// reach the ghost the area spawns under itself.
        /// </summary>
        private static void GhostArea(LevelController level, float x)
        {
            // A 6×4 trigger centred at (x, 2). For x −5 it spans x −8..−2 and y 0..4.
            var go = Trigger(level.gameObject, "GhostArea", new Vector2(x, 2f), new Vector2(6f, 4f));
            var area = go.AddComponent<GhostArea>();
            area.TriggerDuration = 1f;
            // The ghost is looked up each time an event runs, not when the level is built, because
            // it only exists once the area has spawned it.
            BaseCharacterBehaviour Ghost() => area.GetComponentInChildren<BaseCharacterBehaviour>();
            // The chainer is looked up, not added, and only after GhostArea has been added. This
            // order has to stay.
            var chain = go.GetComponent<EventHolderChainer>();
            // The first step lasts 1 s and sets the ghost's move axis to −1, which is leftward.
            // The second lasts 0.3 s and jumps with the ghost's current jump height.
            chain.Events.Add(ChainedEvent(1f, () => Ghost().GetComponent<MoveAbility>().MovementAxisOverride = -1f));
            chain.Events.Add(ChainedEvent(0.3f, () => Ghost().ApplyVerticalVelocity(Ghost().CurrentJumpHeight)));
        }

        private static EventHolderChainer.ChainedEvent ChainedEvent(float duration, UnityAction action)
        {
            // Each chained event gets a fresh UnityEvent with a single listener, plus the time it
            // lasts.
            var chained = new EventHolderChainer.ChainedEvent { Event = new UnityEvent(), Duration = duration };
            chained.Event.AddListener(action);
            return chained;
        }

        /// <summary>Barrels leave every half second and roll left at the hero for two seconds.</summary>
        private static void BarrelSpawn(LevelController level, float x)
        {
            var spawn = Add<BarrelSpawn>(level.gameObject, "BarrelSpawn");
            // The spawn point is at y 0.5, just above the ground top. Barrels go into the spawn
            // point's own transform.
            spawn.transform.position = new Vector3(x, 0.5f, 0f);
            spawn.Container = spawn.transform;
            spawn.Rate = 0.5f;
            spawn.BarrelPrefab = EngineLoop.Prefab("Barrel");
            // The barrel prefab has a body, a circle collider and the barrel component, set to
            // speed 4, acceleration 20 and lifetime 2.
            spawn.BarrelPrefab.AddComponent<Rigidbody2D>();
            spawn.BarrelPrefab.AddComponent<CircleCollider2D>();
            var barrel = spawn.BarrelPrefab.AddComponent<Barrel>();
            barrel.Speed = 4f;
            barrel.Acceleration = 20f;
            barrel.Lifetime = 2f;
        }

        public static BoxCollider2D Solid(GameObject parent, string name, Vector2 center, Vector2 size, int layer)
        {
            var go = Child(parent, name);
            go.layer = layer;
            // This sets the world position, so the centre is in world space whatever the parent's
            // position. z stays at 0.
            go.transform.position = center;
            // The size is in the collider's local units. Under the unscaled parents used here,
            // that equals world units.
            var box = go.AddComponent<BoxCollider2D>();
            box.size = size;
            return box;
        }

        /// <summary>
        /// Same as Solid, but the collider is a trigger on the trigger layer. It returns the
        /// GameObject so callers can add their own components to it.
        /// </summary>
        public static GameObject Trigger(GameObject parent, string name, Vector2 center, Vector2 size)
        {
            var go = Child(parent, name);
            go.layer = TriggerLayer;
            go.transform.position = center;
            var box = go.AddComponent<BoxCollider2D>();
            box.size = size;
            box.isTrigger = true;
            return go;
        }

        #endregion
    }
}
