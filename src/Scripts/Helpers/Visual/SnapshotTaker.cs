using UnityEngine;

namespace Assets.Scripts.Helpers.Visual
{
    /// <summary>
    /// The purpose of the class is to take a snapshot of any area
    /// need to put on target or any assosiated child object you wanna snap
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class SnapshotTaker : MonoBehaviour
    {
        /// <summary>
        /// Cached on first access through the property, so the property also works before Awake.
        /// </summary>
        private Camera _camera;

        public Camera Camera
        {
            get
            {
                if (_camera == null)
                {
                    _camera = GetComponent<Camera>();
                }
                return _camera;
            }
        }

        private void Reset()
        {
            Setup();
        }

        public void Setup()
        {
            // The camera stays disabled so it renders only when GetSnapshot calls Render. The
            // clear background keeps the unsnapped area transparent in the snapshot.
            Camera.orthographic = true;
            Camera.enabled = false;
            Camera.clearFlags = CameraClearFlags.Color;
            // A negative near plane lets the orthographic camera also capture objects slightly
            // behind its own position.
            Camera.nearClipPlane = -10;
            Camera.backgroundColor = Color.clear;
        }

        /// <summary>
        /// Builds a new render texture with a 24-bit depth buffer on every call and leaves it as
        /// the camera's target. The caller owns the returned texture.
        /// </summary>
        public RenderTexture GetSnapshot(int width, int height)
        {
            RenderTexture rt = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
            Camera.targetTexture = rt;
            Camera.Render();

            return rt;
        }
    }
}
