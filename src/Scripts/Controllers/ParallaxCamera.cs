/*
 * Watches this transform's x position each frame and, when it changes, reports old minus new x
 * through onCameraTranslate, so a move to the right gives a negative delta; the stored x is
 * updated even when nobody is subscribed.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class ParallaxCamera : MonoBehaviour
    {
        public delegate void ParallaxCameraDelegate(float deltaMovement);
        public ParallaxCameraDelegate onCameraTranslate;


        float oldPosition;

        void Start()
        {
            oldPosition = transform.position.x;
        }

        void Update()
        {
            if (transform.position.x != oldPosition)
            {
                if (onCameraTranslate != null)
                {
                    float delta = oldPosition - transform.position.x;
                    onCameraTranslate(delta);
                }

                oldPosition = transform.position.x;
            }
        }
    }
}
