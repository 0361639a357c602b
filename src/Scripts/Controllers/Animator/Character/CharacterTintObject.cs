using System.Linq;
using Assets.Scripts.Behaviours.Characters.Abilities.Views;
using Assets.Scripts.Helpers.Visual;
using Assets.Scripts.Helpers.Visual.Tint;
using UnityEngine;

namespace Assets.Scripts.Controllers.Animator.Character
{
    /// <summary>
    /// Colours the character's sprites with the base colour (the level palette, or the ghost's
    /// alpha) multiplied by the additional tint (the heat colour; white means none).
    /// </summary>
    public class CharacterTintObject : TintedObject
    {
        private SpriteRenderer[] _spriteRenderers;
        private Color _color = Color.white;
        private Color _additionalTint = Color.white;

        /// <summary>
        /// Leaves out the super-speed indicator, which fades its own sprites, and the blob shadow.
        /// </summary>
        private void Awake()
        {
            var otherRenderers = GetComponentsInChildren<SuperSpeedIndicator>(true).Cast<Component>()
                .Concat(GetComponentsInChildren<BlobShadow>(true))
                .SelectMany(x => x.GetComponentsInChildren<SpriteRenderer>(true));
            _spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true).Except(otherRenderers).ToArray();
        }

        public override void SetColor(Color col)
        {
            _color = col;
            ApplyColor();
        }

        public void SetAdditionalTint(Color tint)
        {
            _additionalTint = tint;
            ApplyColor();
        }

        private void ApplyColor()
        {
            var color = _color * _additionalTint;
            foreach (var spriteRenderer in _spriteRenderers)
            {
                spriteRenderer.color = color;
            }
        }
    }
}
