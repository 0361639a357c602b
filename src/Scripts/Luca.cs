/*
 * Scene-wide hub reached through the static Instance. It holds inspector references to the game's
 * controllers, the character and cinematic lookups, and the user's data. Awake registers the
 * instance, caps the frame rate at 60, loads settings, creates fresh user data and reads the
 * persisted lite mode flag. Start then builds the hero table, and only after that activates the
 * window controller. Lite mode is static and is written to ObscuredPrefs whenever its value
 * actually changes.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Common;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Input;
using Assets.Scripts.Controllers.LevelSelect;
using Assets.Scripts.Controllers.MainMenu;
using Assets.Scripts.Controllers.Settings;
using Assets.Scripts.Controllers.UI;
using Assets.Scripts.Controllers.Window;
using Assets.Scripts.Models.User;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using LucaDll.Character;
using LucaDll.Cost;
using LucaDll.Hero;
using LucaDll.Stat;
using UnityEngine;
using UnityEngine.Video;

namespace Assets.Scripts
{
    public class Luca : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake. Other components read their controllers through it, such as Barrel
        /// reading GameController in its own Awake.
        /// </summary>
        public static Luca Instance { get; set; }

        public UserData UserData { get; set; }

        [SerializeField]
        public CharactersDictionary CharactersDictionary = new CharactersDictionary();

        public Dictionary<LucaDll.Helpers.Enums.CharacterTypes, Hero> HeroesDictionary = new Dictionary<LucaDll.Helpers.Enums.CharacterTypes, Hero>();

        [SerializeField]
        public EpisodeCinematicsDictionary EpisodeCinematicsDictionary = new EpisodeCinematicsDictionary();

        public ParallaxCamera ParallaxCamera;

        public float CameraMoveFactor;

        public WindowController WindowController;
        public CommonUIController CommonUIController;
        public GameController GameController;
        public SettingsController SettingsController;
        public LevelSelectController LevelSelectController;
        public InputController InputController;
        public MainMenuParallaxController MainMenuParallaxController;
        public MainMenuController MainMenuController;

        public VideoClip StartVideoClip;

        private static bool _liteMode;

        private void Awake()
        {
            Instance = this;

            Application.targetFrameRate = 60;

            Debug.LogWarning($"Current Language -> {LocalizationManager.CurrentLanguage}");

            // Runs before UserData is created and receives this hub.
            SettingsController.LoadAllSettingsValues(this);

            UserData = new UserData();

            // Goes through the setter, which writes the preference back only when the value
            // differs from the static field, for example a stored true on first load.
            LiteMode = ObscuredPrefs.GetBool("LiteMode", false);
        }

        public static bool LiteMode
        {
            get => _liteMode;
            set
            {
                // An unchanged value skips the ObscuredPrefs write.
                if (_liteMode == value) return;
                _liteMode = value;

                ObscuredPrefs.SetBool("LiteMode", _liteMode);
            }
        }

        private void Start()
        {
            // Replaces the field's initial empty dictionary with a single bought level-1 hero
            // whose final stats equal its base stats.
            HeroesDictionary = new Dictionary<LucaDll.Helpers.Enums.CharacterTypes, Hero>
            {
                {
                    LucaDll.Helpers.Enums.CharacterTypes.Luca1,
                    new Hero(){Character = new LucaDll.Character.Character(){
                        CharacterID = 1,
                        CharacterType = LucaDll.Helpers.Enums.CharacterTypes.Luca1,
                        CharacterName = "Luca",
                        BaseCharacterStats = new Stat
                        {
                            HitPoints = 100,
                            MovementSpeed = 8,
                            DashDistance = 3,
                            DashCooldown = 1.5f,
                            JumpHeight = 10.5f,
                            JumpCount = 2,
                        },
                        Cost = new Cost{
                            Coin = 0
                        }
                }, FinalCharacterStats = new Stat
                {
                    HitPoints = 100,
                    MovementSpeed = 8,
                    DashDistance = 3,
                    DashCooldown = 1.5f,
                    JumpHeight = 10.5f,
                    JumpCount = 2,
                }, IsBought = true, Level = 1}
                },
            };

            // Activated only after the hero table above exists.
            WindowController.gameObject.SetActive(true);
        }

        /// <summary>
        /// The float cast avoids integer division: 1920x1080 gives about 1.78 instead of 1.
        /// </summary>
        private float GetAspectRatio()
        {
            return (float)Screen.width / Screen.height;
        }

        /// <summary>
        /// Clears the basic tutorial flag if present, deletes saved user data and starts over with
        /// a fresh UserData.
        /// </summary>
        public void ResetUserProgress()
        {
            if (ObscuredPrefs.HasKey("BasicTutorial"))
            {
                ObscuredPrefs.DeleteKey("BasicTutorial");
            }

            UserData.DeleteUserData();

            UserData = new UserData();
        }
    }
}
