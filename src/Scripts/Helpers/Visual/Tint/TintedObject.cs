/*
 * Base for objects recoloured by TintManager: it joins the manager's list on Start and leaves it
 * when destroyed, and TintId picks its palette entry.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers.Visual.Tint
{
    public abstract class TintedObject : MonoBehaviour
    {
        public int TintId;

        public abstract void SetColor(Color col);

        protected virtual void Start()
        {
            TintManager.Instance.Subscribe(this);
        }

        private void OnDestroy()
        {
            TintManager.Instance.Unsubscribe(this);
        }
    }
}
