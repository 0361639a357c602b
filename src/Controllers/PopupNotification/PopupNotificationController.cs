/*
 * Shows a short popup announcing that a character ability was unlocked. On each level change it
 * waits for that level's prepared event and then hooks every ability state of the current
 * character. When a state turns true, Show plays a LeanTween sequence that pops the text in, holds
 * it, fades it out and then deactivates the object. Only one sequence runs at a time, and it is
 * held in _anim.
 */
using Assets.Scripts;
using Assets.Scripts.Behaviours.Characters.LucaCharacter;
using Assets.Scripts.Behaviours.Characters.Abilities;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Level;
using UnityEngine;
using UnityEngine.UI;

namespace Controllers.PopupNotification
{
    public class PopupNotificationController : MonoBehaviour
    {
        /// <summary>
        /// Format pattern; {0} receives the ToString result of the ability type key.
        /// </summary>
        private const string AbilityUnlockText = "{0} Unlocked!";

        [SerializeField] private Text _text = null;

        private CanvasGroup _canvasGroup;
        private LTSeq _anim;

        private void Awake()
        {
            // Reuses an existing CanvasGroup or adds one, because the fade in Show animates its
            // alpha.
            _canvasGroup = GetComponent<CanvasGroup>();
            if (!_canvasGroup)
            {
                _canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }

            GameController.LevelChanged += LevelChanged;
            // Stays hidden until Show reactivates it; the static LevelChanged subscription above
            // stays in place while inactive and is removed only in OnDestroy.
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            GameController.LevelChanged -= LevelChanged;
        }

        private void Show(string text)
        {
            gameObject.SetActive(true);
            // Cancels a running sequence so that a new unlock restarts the animation instead of
            // overlapping the old fade.
            if (_anim != null)
            {
                LeanTween.cancel(_anim.id);
            }

            _text.text = text;
            transform.localScale = Vector3.zero;
            _canvasGroup.alpha = 1f;

            _anim = LeanTween.sequence(true);
            _anim.append(LeanTween.scale(gameObject, Vector3.one, 0.5f)
                .setEase(LeanTweenType.easeOutBounce));
            // Timeline: 0.5 s bounce to full scale, a 3 s hold, a 1 s fade to zero alpha, then the
            // callback, about 4.5 s in all.
            _anim.append(3f);
            _anim.append(LeanTween.alphaCanvas(_canvasGroup, 0f, 1f));
            _anim.append(() =>
            {
                _anim = null;
                gameObject.SetActive(false);
            });
        }

        private void LevelChanged(LevelController level)
        {
            // Returns for a null or destroyed level.
            if (!level)
            {
                return;
            }

            level.OnLevelPrepared.AddListener(() =>
            {
                foreach (var kvp in Luca.Instance.GameController.CurrentCharacterBehaviour.AbilityStates)
                {
                    // Copied to a local so that each handler formats its own ability type.
                    var type = kvp.Key;
                    kvp.Value.StateChangedEvent += (BaseAbility item, bool state) =>
                    {
                        if (state)
                        {
                            Show(string.Format(AbilityUnlockText, type.ToString()));
                        }
                    };
                }
            });
        }
    }
}
