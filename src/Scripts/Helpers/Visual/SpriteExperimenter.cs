/*
 * At start, gives every child SpriteRenderer that already has a sprite a new sprite cut from the
 * shared Texture.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers.Visual
{
    public class SpriteExperimenter : MonoBehaviour
    {
        public Texture2D Texture;

        private void Start()
        {
            var components = GetComponentsInChildren<SpriteRenderer>();

            foreach (var spriteRenderer in components)
            {
                if (!spriteRenderer.sprite) continue;

                var size = spriteRenderer.sprite.textureRect.size;

                // The rect starts at the texture's origin and keeps the old size, capped at 2048
                // per side, so an old 3000x1000 sprite gives 2048x1000. The pivot is centred.
                spriteRenderer.sprite = Sprite.Create(Texture,
                    new Rect(Vector2.zero, Vector2.Min(size, new Vector2(2048f, 2048f))),
                    Vector2.one / 2);
            }
        }
    }
}
