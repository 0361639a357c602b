/*
 * Draws a charge bar for the parent character's SuperSpeedAbility. Every child sprite renderer
 * starts transparent, fades to its original alpha while ChargeState is above 0.1, and fades out
 * otherwise. The Fill sprite's height follows the charge.
 */
using System.Linq;
using Assets.Scripts.Behaviours.Characters.Abilities.Action;
using Assets.Scripts.Behaviours.Characters.LucaCharacter;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Characters.Abilities.Views
{
    public class SuperSpeedIndicator : MonoBehaviour
    {
        public SpriteRenderer Fill;

        private SpriteRenderer[] _renderers;
        private float[] _defaultAlphas;
        private SuperSpeedAbility _superSpeed;
        private float _fillYScale;
        private const float ShownThreshold = 0.1f;

        void Start()
        {
            _superSpeed =
                (SuperSpeedAbility)GetComponentInParent<BaseCharacterBehaviour>().GetAbilityScript(
                    CharacterAbilityTypes.SuperSpeed);
            _renderers = GetComponentsInChildren<SpriteRenderer>();
            // Original alphas are stored per renderer index, matching _renderers.
            _defaultAlphas = _renderers.Select(x => x.color.a).ToArray();
            _fillYScale = Fill.size.y;

            foreach (var r in _renderers)
            {
                var c = r.color;
                c.a = 0.0f;
                r.color = c;
            }
        }

        void Update()
        {
            var chargeState = _superSpeed.ChargeState;
            if (chargeState > ShownThreshold)
            {
                var newSize = Fill.size;
                var newPos = Fill.transform.localPosition;
                newSize.y = Mathf.Clamp(chargeState, ShownThreshold, 1.0f) * _fillYScale;
                // Keeps the bottom edge at -_fillYScale/2 for a centred sprite: with height 2 and
                // charge 0.5, the fill is 1 tall at y = -0.5.
                newPos.y = -(1.0f - chargeState) * (_fillYScale / 2);
                Fill.size = newSize;
                Fill.transform.localPosition = newPos;
            }

            for (int i = 0; i < _renderers.Length; i++)
            {
                var c = _renderers[i].color;
                var alpha = chargeState > ShownThreshold ? _defaultAlphas[i] : 0.0f;
                // The Lerp factor is deltaTime times 10, so at 60 frames per second each step
                // closes about 17% of the remaining gap.
                c.a = Mathf.Lerp(c.a, alpha, Time.deltaTime * 10.0f);
                _renderers[i].color = c;
            }
        }
    }
}
