/*
 * Builds one PolygonCollider2D on the CameraBoundary layer from an AnimationCurve. The curve's
 * time axis is normalized 0..1 and mapped onto the world range MinX..MaxX. Its values are world y.
 * Init must run before the Collider property is used. GetY and GetPositionOnCurve read the same
 * curve and mapping, so lookups match the collider's edge.
 */
using System.Linq;
using Assets.Scripts.Controllers.Camera;
using UnityEngine;

namespace Assets.Scripts.Controllers.Level
{
    [System.Serializable]
    public class CameraBounds {
        public const string CameraBoundaryLayerName = "CameraBoundary";
        private const float ColliderThickness = 1000;            
            
        public bool IsUpperBound { get; private set; }        
        public PolygonCollider2D Collider { get; private set; }
            
        public float MinX;
        public float MaxX;
            
        public AnimationCurve YBoundCurve;

        private int _colliderLayer;

        public void Init(bool upper, Transform transform) {
            IsUpperBound = upper;
            _colliderLayer = LayerMask.NameToLayer(CameraBoundaryLayerName);
            // Each Init call makes a new child GameObject; calling it twice leaves two colliders.
            Collider = new GameObject(IsUpperBound ? "UpperBounds" : "LowerBounds").AddComponent<PolygonCollider2D>();
            Collider.gameObject.layer = _colliderLayer;
            Collider.transform.SetParent(transform);
            // The collider sits at the world origin, so (with an unrotated, unscaled parent) its
            // path points line up with the world x/y that GetY returns.
            Collider.transform.position = Vector3.zero;
                
            // The path holds one point per curve key plus two closing points that push the shape
            // 1000 units away. Example for a lower bound with MinX 0, MaxX 100 and keys
            // (0,5),(1,8): (0,-995),(0,5),(100,8),(100,-995).
            var pathData = new Vector2[YBoundCurve.length + 2];
            for (var i = 1; i < pathData.Length - 1; ++i) {
                var eachkey = YBoundCurve[i - 1];
                // A key time of 0.25 with MinX 0 and MaxX 100 maps to x = 25.
                pathData[i] = new Vector2(eachkey.time * (MaxX - MinX) + MinX, eachkey.value);
            }
            pathData[0] = new Vector2(pathData[1].x,
                IsUpperBound ? YBoundCurve.keys.Max(k => k.value) + ColliderThickness : YBoundCurve.keys.Min(k => k.value) - ColliderThickness);
            pathData[pathData.Length - 1] = new Vector2(pathData[pathData.Length-2].x, 
                IsUpperBound ? YBoundCurve.keys.Max(k => k.value) + ColliderThickness : YBoundCurve.keys.Min(k => k.value)- ColliderThickness);
            Collider.pathCount = 1;
            Collider.SetPath(0, pathData);
            Collider.sharedMaterial = new PhysicsMaterial2D("CameraBounds") {
                bounciness = 0,
                friction = 0
            };
        }

        /// <summary>
        /// This is the inverse of the x mapping in Init: with MinX 0 and MaxX 100, x = 25 evaluates
        /// the curve at 0.25.
        /// </summary>
        public float GetY(float x) {
            return YBoundCurve.Evaluate((x - MinX) / (MaxX - MinX));
        }

        public Vector2 GetPositionOnCurve(float normalizedX)
        {
            // Mathf.Lerp clamps normalizedX to 0..1 for x, while Evaluate receives the raw value,
            // so inputs outside 0..1 follow the curve's wrap mode for y.
            return new Vector2(Mathf.Lerp(MinX, MaxX, normalizedX), YBoundCurve.Evaluate(normalizedX));
        }
    }
}
