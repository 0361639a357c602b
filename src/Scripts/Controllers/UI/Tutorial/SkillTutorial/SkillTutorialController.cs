/*
 * Skill tutorial shown on a board component attached to the same object. ShowTutorial hides the
 * game UI and touch controls and stops the character. After two seconds it fills the title,
 * subtitle and description for the given ability, assigns that ability's animator controller,
 * shows the board and reveals the animated demo one second later. Closing the board raises
 * BoardClosed, which HideTutorial answers by restoring the game UI and touch controls. The object
 * deactivates itself in Start and stays hidden until the board's Show activates it.
 */
using Assets.Scripts.Behaviours.Characters;
using Assets.Scripts.Controllers.Common;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.UI.Common.Board;
using I2.Loc;
using System;
using TMPro;
using UnityEngine;
using LucaCharacter = Assets.Scripts.Behaviours.Characters.LucaCharacter;

namespace Assets.Scripts.Controllers.UI.Tutorial.SkillTutorial
{
    /// <summary>
    /// RequireComponent guarantees that the GetComponent lookup in Awake finds a board.
    /// </summary>
    [RequireComponent(typeof(BoardController))]
    public class SkillTutorialController : MonoBehaviour
    {
        public TextMeshProUGUI TextTutorialTitle;
        public TextMeshProUGUI TextTutorialSubtitle;
        public TextMeshProUGUI TextTutorialDesc;
        [SerializeField]
        public SkillTutorialAnimators SkillTutorialAnimators = new SkillTutorialAnimators();

        private GameController _gameController;
        private UnityEngine.Animator _animator;
        private BoardController _board;

        private void Awake()
        {
            _gameController = Luca.Instance.GameController;
            _animator = GetComponentInChildren<UnityEngine.Animator>();

            _board = GetComponent<BoardController>();
            // Subscribed once in Awake and not removed here, so it stays attached across
            // activations.
            _board.BoardClosed += HideTutorial;
            _board.SetCloseButtonVisibility(true);
        }

        private void Start()
        {
            // Start runs after Awake, so the lookups and the subscription above exist before the
            // object hides itself.
            gameObject.SetActive(false);
        }

        #region Methods
        public void ShowTutorial(LucaCharacter.CharacterAbilityTypes characterAbilityType)
        {
            _gameController.SetUIGameObjectsStatus(false);
            _gameController.TransformMobileTouchControllers.gameObject.SetActive(false);
            // Stops the character so it doesn't keep moving while the controls are hidden.
            _gameController.CurrentCharacterBehaviour.ResetVelocity();

            CoroutineController.DoAfterGivenTime(2f, () =>
            {
                // Text and animation are set just before Show, so the board opens with the content
                // for this ability.
                SetAppropriateTutorialTexts(characterAbilityType);
                SetAppropriateTutorialAnimation(characterAbilityType);

                _board.Show();

                // The demo animator restarts at time zero, then stays inactive for one second
                // before it appears.
                _animator.Play(0, 0, 0);
                _animator.gameObject.SetActive(false);
                CoroutineController.DoAfterGivenTime(1f, () =>
                {
                    _animator.gameObject.SetActive(true);
                });
            });
        }

        public void HideTutorial()
        {
            // Only restores the gameplay UI; the board deactivates itself before raising
            // BoardClosed.
            _gameController.SetUIGameObjectsStatus(true);
            _gameController.TransformMobileTouchControllers.gameObject.SetActive(true);
        }
        #endregion

        #region Private Methods
        private void SetAppropriateTutorialTexts(LucaCharacter.CharacterAbilityTypes characterAbilityType)
        {
            // Ability types other than these three leave the texts from the previous showing.
            switch (characterAbilityType)
            {
                case LucaCharacter.CharacterAbilityTypes.SuperSpeed:
                    TextTutorialTitle.text = ScriptLocalization.Game_Tutorial_SuperSpeed;
                    TextTutorialSubtitle.text = ScriptLocalization.Game_Tutorial_FlashPan;
                    TextTutorialDesc.text = ScriptLocalization.Game_Tutorial_SuperSpeed_Desc;
                    break;

                case LucaCharacter.CharacterAbilityTypes.DoubleJump:
                    TextTutorialTitle.text = ScriptLocalization.Game_Tutorial_DoubleJump;
                    TextTutorialSubtitle.text = ScriptLocalization.Game_Tutorial_UpInTheAir;
                    TextTutorialDesc.text = ScriptLocalization.Game_Tutorial_DoubleJump_Desc;
                    break;

                case LucaCharacter.CharacterAbilityTypes.WallJump:
                    TextTutorialTitle.text = ScriptLocalization.Game_Tutorial_WallJump;
                    TextTutorialSubtitle.text = ScriptLocalization.Game_BouncyBoy;
                    TextTutorialDesc.text = ScriptLocalization.Game_Tutorial_WallJump_Desc;
                    break;
            }
        }

        private void SetAppropriateTutorialAnimation(LucaCharacter.CharacterAbilityTypes characterAbilityType)
        {
            // Only the three listed abilities look up a controller, and the dictionary must hold
            // an entry for each of them.
            switch (characterAbilityType)
            {
                case LucaCharacter.CharacterAbilityTypes.SuperSpeed:
                case LucaCharacter.CharacterAbilityTypes.DoubleJump:
                case LucaCharacter.CharacterAbilityTypes.WallJump:
                    _animator.runtimeAnimatorController = SkillTutorialAnimators[characterAbilityType];
                    break;
            }
        }
        #endregion
    }

    #region Serializable Dictionaries
    /// <summary>
    /// A concrete subclass, so the ability-to-controller map can be serialized and filled in the
    /// inspector.
    /// </summary>
    [Serializable]
    public class SkillTutorialAnimators : SerializableDictionary<LucaCharacter.CharacterAbilityTypes, RuntimeAnimatorController>
    {
    }
    #endregion
}
