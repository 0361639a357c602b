/*
 * A pooled particle item. On its first enable it caches its renderer and the material's
 * "_EmisColor" value. ApplyColorTint then multiplies that cached original by a tint, so repeated
 * tints replace one another instead of stacking.
 */
using Assets.Solrivan.SolrivanSpawnManager;
using UnityEngine;

namespace Assets.Scripts.Models.Particle.ParticleItem
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class BaseParticleItem : SolrivanSpawnItem
    {
        private ParticleSystemRenderer _particleSystemRenderer;
        private Color _originalColor;

        private void OnEnable()
        {
            if (_particleSystemRenderer == null)
            {
                _particleSystemRenderer = GetComponent<ParticleSystemRenderer>();
                // Because of the null check, the original color is read only once, before any tint
                // is applied.
                _originalColor = _particleSystemRenderer.material.GetColor("_EmisColor");
            }
        }

        public override void InstantiateItem()
        {
        }

        public void ApplyColorTint(Color color)
        {
            // For example, an original of (1, 0.5, 0.5, 1) with a tint of (0.5, 1, 1, 1) gives
            // (0.5, 0.5, 0.5, 1).
            _particleSystemRenderer.material.SetColor("_EmisColor", _originalColor * color);
        }
    }
}
