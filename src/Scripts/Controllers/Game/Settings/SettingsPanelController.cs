/*
 * Plays the settings panel's Spine animations as the window controller switches to or away from
 * the settings window, and lets the player pick button or analog controls. The two buttons write
 * the scheme to user data. The ControlsChanged event then refreshes the check marks and fades the
 * unselected button to 0.35 alpha.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Common;
using Assets.Scripts.Models.User;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers.Game.Settings
{
    public class SettingsPanelController : SettingsControllerBase
    {
        private SkeletonGraphic _animator;

        public Button ButtonControlButton, AnalogControlButton;
        [SpineAnimation]
        public string EntryAnimation;
        [SpineAnimation]
        public string LoopAnimation;
        [SpineAnimation]
        public string HiddenAnimation;

        private bool _state;
        private struct ControlOptionButton
        {
            public RectTransform Image;
            public GameObject Check;
        }

        private Dictionary<ControlScheme, ControlOptionButton> _controlOptions;

        private const float ControlButtonFade = 0.35f;
        private const float ControlButtonFadeDuration = 0.5f;
        
        private bool State
        {
            get => _state;
            set
            {
                // Acts only on change, so repeated WindowChanged events for the same window don't
                // replay animations.
                if (_state == value)
                {
                    return;
                }
                _state = value;
                if (State)
                {
                    Show();
                }
                else
                {
                    Hide();
                }
            }
        }
        protected override void Awake()
        {
            base.Awake();
            _animator = GetComponent<SkeletonGraphic>();
            Luca.Instance.WindowController.WindowChanged += windows =>
            {
                // The panel is shown only while the settings window is current and hidden on any
                // other window.
                State = windows == ParallaxWindows.Settings;
            };
            ButtonControlButton.onClick.AddListener(() =>
            {
                Luca.Instance.UserData.CurrentControlScheme = ControlScheme.Button;
            });
            AnalogControlButton.onClick.AddListener(() =>
            {
                Luca.Instance.UserData.CurrentControlScheme = ControlScheme.Analog;
            });

            _controlOptions = new Dictionary<ControlScheme, ControlOptionButton>();
            AddControlScheme(ControlScheme.Button, ButtonControlButton);
            AddControlScheme(ControlScheme.Analog, AnalogControlButton);
        }

        private void Start()
        {
            Luca.Instance.UserData.ControlsChanged += RefreshControlState;
            RefreshControlState(Luca.Instance.UserData.CurrentControlScheme);
            // Called directly because State starts false and setting false again would do nothing,
            // so without this call the panel would not enter its hidden animation.
            Hide();
        }

        public override void Show()
        {
            base.Show();
            // Show and Hide both switch animations after a half-second delay. Clearing track 0
            // first makes the entry always play from its start before the loop.
            CoroutineController.DoAfterGivenTime(0.5f, () =>
            {
                _animator.AnimationState.ClearTracks();
                _animator.AnimationState.AddAnimation(0, EntryAnimation, false, 0f);
                _animator.AnimationState.AddAnimation(0, LoopAnimation, true, 0f);
            });
        }

        public void Hide()
        {
            CoroutineController.DoAfterGivenTime(0.5f, () =>
            {
                _animator.AnimationState.SetEmptyAnimation(0, 0f);
                // The hidden loop is advanced 1000 seconds as it starts, so it shows its settled
                // pose at once.
                _animator.AnimationState.AddAnimation(0, HiddenAnimation, true, 0f).Start += entry =>
                {
                    _animator.AnimationState.Update(1000f);
                };
            });
        }

        private void RefreshControlState(ControlScheme scheme)
        {
            foreach (var k in _controlOptions)
            {
                var inUse = k.Key == scheme;
                k.Value.Check.SetActive(inUse);
                // Any running fade is cancelled before a new one starts, so quick switching ends
                // at the right alpha: the chosen button fades to 1 and the other to 0.35 over half
                // a second.
                LeanTween.cancel(k.Value.Image);
                LeanTween.alpha(k.Value.Image, inUse ? 1f : ControlButtonFade, ControlButtonFadeDuration);
            }
        }

        private void AddControlScheme(ControlScheme control, Button button)
        {
            // The button's first child is taken as its check mark; adding the same scheme twice
            // throws.
            _controlOptions.Add(control, new ControlOptionButton()
            {
                Check = button.transform.GetChild(0).gameObject,
                Image = (RectTransform)button.transform
            });
        }
    }
}
