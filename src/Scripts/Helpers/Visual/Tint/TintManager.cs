/*
 * Keeps a lazily created, scene-surviving registry of tinted objects and recolours them from one
 * palette. Each object takes the palette entry at its TintId, clamped into range. An object that
 * subscribes after a tint was set gets the last palette at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Helpers.Visual.Tint
{
    public class TintManager : MonoBehaviour
    {
        private static TintManager _instance;

        public static TintManager Instance
        {
            get
            {
                // Unity's bool check also treats a destroyed instance as missing, so a new one is
                // built.
                if (_instance) return _instance;

                _instance = new GameObject("TintManager Instance").AddComponent<TintManager>();
                // AddComponent already runs Awake, which calls Init. The null guard in Init makes
                // this second call do nothing.
                _instance.Init();

                return _instance;
            }
            private set { _instance = value; }
        }

        private LinkedList<TintedObject> _tintedObjects;

        private IList<Color> _lastTint;

        private void Awake()
        {
            Init();
        }

        public void Init()
        {
            if (_tintedObjects != null) return;

            Instance = this;

            _tintedObjects = new LinkedList<TintedObject>();

            DontDestroyOnLoad(gameObject);
        }


        public void Subscribe(TintedObject tintedObject)
        {
            _tintedObjects.AddLast(tintedObject);

            if (_lastTint != null && _lastTint.Count > 0)
            {
                // With 3 colours, TintId 5 takes colours[2] and TintId -1 takes colours[0].
                tintedObject.SetColor(_lastTint[Mathf.Clamp(tintedObject.TintId, 0, _lastTint.Count - 1)]);
            }
        }

        public void Unsubscribe(TintedObject tintedRendererObject)
        {
            _tintedObjects.Remove(tintedRendererObject);
        }

        public void SetTint(IList<Color> colors)
        {
            // A null or empty palette is ignored, and the previous palette stays remembered.
            if (colors == null || colors.Count == 0) return;

            int colorsCount = colors.Count;
            foreach (var tintedRendererObject in _tintedObjects)
            {
                tintedRendererObject.SetColor(colors[Mathf.Clamp(tintedRendererObject.TintId, 0, colorsCount - 1)]);
            }

            _lastTint = colors;
        }
    }
}
