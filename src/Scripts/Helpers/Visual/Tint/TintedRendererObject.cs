/*
 * Recolours a set of renderers: sprite renderers through their colour, all others through the
 * colour of their shared material.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Helpers.Visual.Tint
{
    /// <summary>
    /// For MeshRenderer/SpriteRenderer Objects.
    /// </summary>
    public class TintedRendererObject : TintedObject
    {
        public Renderer[] Renderers;

        private SpriteRenderer[] _spriteRenderers;
        private Material[] _materials;


        protected override void Start()
        {
            _spriteRenderers = Renderers.OfType<SpriteRenderer>().ToArray();
            // Uses sharedMaterial, so the colour change reaches every renderer that shares that
            // material.
            _materials = Renderers.Except(_spriteRenderers).Select(r => r.sharedMaterial).ToArray();

            // Subscribing may call SetColor at once with the last palette, so both arrays must be
            // built before this.
            base.Start();
        }

        private void Reset()
        {
            Renderers = GetComponentsInChildren<Renderer>();
        }

        public override void SetColor(Color col)
        {
            foreach (var spriteRenderer in _spriteRenderers)
            {
                spriteRenderer.color = col;
            }

            foreach (var material in _materials)
            {
                material.color = col;
            }
        }
    }
}
