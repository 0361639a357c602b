/*
 * One-time movement tutorial for the first control scheme. On enable it turns itself off when the
 * saved flag is set or another scheme is active. Otherwise it restarts the animator and runs a
 * coroutine that hides the pause and look-around buttons, then waits in turn for a joystick touch,
 * a Move axis above 0.8, one below -0.8 and a jump press. At each step it advances Stage to drive
 * the animator. At the end it restores the buttons, deactivates itself and saves the flag;
 * disabling it earlier stops the coroutine before the flag is saved.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Rewired;
using Rewired.ComponentControls;
using System.Collections;
using TMPro;
using UnityEngine;
namespace Assets.Scripts.Controllers.UI.Tutorial
{
    public class BasicTutorialController : MonoBehaviour
    {
        public TextMeshProUGUI TextTutorialLeft;
        public TextMeshProUGUI TextTutorialRight;

        private int Stage
        {
            get { return _stage; }
            // Writes to the animator's Stage integer only when the value changes.
            set
            {
                if (value == Stage) return;
                _stage = value;
                _anim.SetInteger("Stage", value);
            }
        }

        private UnityEngine.Animator _anim;
        private int _stage;

        private void Awake()
        {
            _anim = GetComponent<UnityEngine.Animator>();
        }

        private void OnEnable()
        {
            // Control scheme 0 is the only one that gets the tutorial.
            if (ObscuredPrefs.GetBool("BasicTutorial", false) || (int)Luca.Instance.UserData.CurrentControlScheme != 0)
            {
                gameObject.SetActive(false);
            }
            else
            {
                Stage = 0;
                // Restarts layer 0 from normalized time zero, so a re-enabled tutorial begins from
                // its first state.
                _anim.Play(0, 0, 0);
                StartCoroutine(BasicTutorial());
            }
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        private IEnumerator BasicTutorial()
        {
            yield return new WaitForSeconds(1.5f);

            Luca.Instance.GameController.ButtonPause.gameObject.SetActive(false);
            Luca.Instance.GameController.ButtonLookAround.gameObject.SetActive(false);

            TextTutorialRight.gameObject.SetActive(false);
            TextTutorialLeft.text = I2.Loc.ScriptLocalization.Game_Tutorial_LeftThumb;
            TextTutorialLeft.gameObject.SetActive(true);
            Stage++;

            var joystick = Luca.Instance.GameController.Joystick.Joystick;
            var input = Luca.Instance.InputController.PlayerInput;

            // Waits until a pointer is on the joystick.
            while (!joystick.hasPointer)
            {
                yield return null;
            }

            TextTutorialLeft.text = I2.Loc.ScriptLocalization.Game_Tutorial_LeftTumb_Slide;
            // The two increments advance Stage by two here, for example from 1 to 3, and each
            // value is written to the animator.
            Stage++;
            Stage++;

            // The Move axis must exceed 0.8 before continuing; the next loop then waits for a
            // value below -0.8.
            while (input.GetAxis("Move") < 0.8f)
            {
                yield return null;
            }

            Stage++;

            while (input.GetAxis("Move") > -0.8f)
            {
                yield return null;
            }

            Stage++;
            yield return new WaitForSeconds(0.25f);

            TextTutorialLeft.gameObject.SetActive(false);

            TextTutorialRight.text = I2.Loc.ScriptLocalization.Game_Tutorial_RightTumb_Slide;
            TextTutorialRight.gameObject.SetActive(true);
            Stage++;

            // Waits for the Jump button to be held, then pauses briefly before clearing the UI.
            while (!input.GetButton("Jump"))
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.10f);
            Stage++;

            TextTutorialLeft.gameObject.SetActive(false);
            TextTutorialRight.gameObject.SetActive(false);
            Luca.Instance.GameController.ButtonPause.gameObject.SetActive(true);
            Luca.Instance.GameController.ButtonLookAround.gameObject.SetActive(true);

            gameObject.SetActive(false);
            ObscuredPrefs.SetBool("BasicTutorial", true);
        }
    }
}
