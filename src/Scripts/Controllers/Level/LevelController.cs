/*
 * Runs one level: sets up its camera bounds, prepares the sky, camera, checkpoints and coin
 * counter, and responds to character deaths. PrepareLevel places the character at the respawn
 * point of the latest checkpoint. After a death, CharacterDeathCompleted shows the loading screen,
 * moves the character and camera back to that checkpoint, resets the box and coin states, and
 * turns the abilities back on once the loading screen hides. The scene's GameController,
 * LoadingController and audio controller are shared through static instances.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Common;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Level.CheckPoint;
using Assets.Scripts.Controllers.Level.EnvironmentObjects;
using Assets.Scripts.Controllers.Level.LevelPart;
using Assets.Scripts.Controllers.Level.Parallax;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Helpers.Visual.Tint;
using Assets.Scripts.Models.Level.CheckPoint;
using LucaDll.Helpers.Enums;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Controllers.Level
{
    public class LevelController : MonoBehaviour
    {
        #region Public Variables

        [HideInInspector] public string LevelName;

        public int LevelId;

        public Sprite SpriteSkyBox;
        
        public LevelPartController LevelPartController;

        public CheckPointController CheckPointController;

        public EnvironmentObjectsController EnvironmentObjectsController;

        public LevelParallaxController LevelParallaxController;

        public Color[] Tints;

        [Header("Camera Info")]
        public float CameraHorizontalOffset;
        
        public float CameraVerticalOffset;

        [Tooltip("Lower Camera Bounds")]
        public CameraBounds CameraBounds;

        [Tooltip("Upper Camera Bounds")]
        public CameraBounds UpperCameraBounds;
        
        /// <summary>
        /// Invoked at the end of PrepareLevel.
        /// </summary>
        public UnityEvent OnLevelPrepared;
        
        /// <summary>
        /// When this has listeners set in the Inspector, reaching the final checkpoint invokes it
        /// instead of GameController.FinishGame.
        /// </summary>
        public UnityEvent OnLevelComplete;
        #endregion
        
        #region Private Variables

        private GameController _gameController;
        private LoadingController _loadingController;
        
        private int _collectedCoinCount;
        #endregion

        #region Unity Funtions
        
        private void Awake()
        {
            _gameController = Luca.Instance.GameController;
            _loadingController = LoadingController.Instance;

            // Each Init creates a collider child under this level, one for the lower bound and one
            // for the upper bound.
            CameraBounds.Init(false, transform);
            UpperCameraBounds.Init(true, transform);

            // The first AudioSource in the children is handed to the audio controller and started;
            // OnDisable stops it for the same LevelId.
            if (LevelId == 4 && GetComponentInChildren<AudioSource>() != null)
            {
                LucaAudioController.Instance.ElectricAudioSource = GetComponentInChildren<AudioSource>();
                LucaAudioController.Instance.PlayElectricEffect();
            }
        }

        private void OnEnable()
        {
            RegisterEvents();

            // The field is replaced every time this is enabled, so a value set in the Inspector is
            // overwritten by the object named LevelParallax.
            LevelParallaxController = GameObject.Find("LevelParallax").GetComponent<LevelParallaxController>();
        }

        private void OnDisable()
        {
            if (LevelId == 4)
            {
                LucaAudioController.Instance.StopElectricEffect();
            }
            
            UnregisterEvents();
        }
        #endregion

        #region Custom Funtions
        
        public void PrepareLevel()
        {
            SetSkyBox();

            SetCameraOffset();

            LevelPartController.gameObject.SetActive(true);
			
            EnvironmentObjectsController.gameObject.SetActive(true);
			
            // Reset must come before the lookup so that GetAprropriateCheckpointItem returns a
            // checkpoint.
            CheckPointController.ResetCheckPointItems();
            
            CheckPointItem latestCheckpointItem = CheckPointController.GetAprropriateCheckpointItem();

            PlaceCharacterToAppropriatePosition(latestCheckpointItem.RespawnPoint.transform.position, latestCheckpointItem.CharacterHorizontalRotation, true);

            _collectedCoinCount = 0;
            
            SetCoinAmountText(_collectedCoinCount);

            // An empty tint array falls back to a single white tint, so TintManager always
            // receives at least one color.
            if (Tints.Length == 0)
            {
                Tints = new[] { Color.white };
            }
            
            TintManager.Instance.SetTint(Tints);
            
            OnLevelPrepared.Invoke();
        }
        
        /// <summary>
        /// The camera object stays inactive while the character and camera move, and
        /// MoveCameraSharp places it at the spot before it is turned back on.
        /// </summary>
        private void PlaceCharacterToAppropriatePosition(Vector2 position, HorizontalRotation horizontalRotation, bool characterStatus)
        {
            _gameController.CurrentCharacterBehaviour.CurrentHorizontalRotation = horizontalRotation;
						
            _gameController.CharacterCameraController.gameObject.SetActive(false);
						
            var cameraTransform = _gameController.CharacterCameraController.transform;
            var respawnPointPosition = position;
            
            _gameController.CurrentCharacterBehaviour.transform.position = respawnPointPosition;

            cameraTransform.position = respawnPointPosition;
            
            _gameController.CharacterCameraController.MoveCameraSharp(position);
						
            _gameController.CharacterCameraController.gameObject.SetActive(true);

            // Every call in this class passes true, so the character is always left active.
            _gameController.CurrentCharacterBehaviour.gameObject.SetActive(characterStatus);
        }

        private void SetCameraOffset()
        {
            _gameController.CharacterCameraController.HorizontalOffset = CameraHorizontalOffset;
            _gameController.CharacterCameraController.VerticalOffset = CameraVerticalOffset;
        }

        private void SetSkyBox()
        {
            _gameController.SetSkyBox(SpriteSkyBox);
        }

        #region OnEvent Functions
        
        private void RegisterEvents()
        {
            GameController.CharacterDeathCompleted += CharacterDeathCompleted;
        }

        private void UnregisterEvents()
        {
            GameController.CharacterDeathCompleted -= CharacterDeathCompleted;
        }

        private void CharacterDeathCompleted(Behaviours.Characters.BaseCharacterBehaviour baseCharacterBehaviour, CharacterDeath characterDeath)
        {
            // This loading screen hides after 1f in HideLoading, and the abilities come back only
            // in its callback.
            _loadingController.ShowLoading(LoadingController.LoadingType.Common, false);

            // The parallax multiplier is raised to 100 for the jump to the respawn point and set
            // back to 1 right after.
            LevelParallaxController.SetParallaxSpeedMultiplier(100f);

            CheckPointItem latestCheckpointItem = CheckPointController.GetAprropriateCheckpointItem();
            
            PlaceCharacterToAppropriatePosition(latestCheckpointItem.RespawnPoint.transform.position, latestCheckpointItem.CharacterHorizontalRotation, true);
            
            // Box and coin states go back to what was saved at the last checkpoint.
            EnvironmentObjectsController.ResetAllItems();
            
            LevelParallaxController.SetParallaxSpeedMultiplier(1f);
            
            _loadingController.HideLoading(1f, () =>
            {
                _gameController.CurrentCharacterBehaviour.SetCharacterAbilitiesStatus(true);
            });
        }
        #endregion
        
        public int GetCollectedCoinAmount()
        {
            return _collectedCoinCount;
        }
        
        /// <summary>
        /// Adds a change rather than setting a total: 12 plus 3 makes 15 and shows "15/150".
        /// </summary>
        public void SetCollectedCoinCount(int changeAmount)
        {
            _collectedCoinCount += changeAmount;
            
            SetCoinAmountText(_collectedCoinCount);
        }
        
        private void SetCoinAmountText(int coinAmount)
        {
            // The "n0" format adds culture-specific group separators; the second number is always
            // 150.
            _gameController.CoinAmountText.text = string.Format("{0:n0}/{1}", coinAmount, 150);
        }
        #endregion
    }
}
