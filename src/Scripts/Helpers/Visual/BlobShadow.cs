using UnityEngine;

namespace Assets.Scripts.Helpers.Visual
{
    /// <summary>
    /// The character's blob shadow; its parent is the shadow container that the character moves.
    /// </summary>
    public class BlobShadow : MonoBehaviour
    {
        public float MaxDistance;
    }
}
