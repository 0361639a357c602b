using UnityEngine;

namespace Assets.Scripts.Helpers.Common
{
    /// <summary>
    /// The active state of an environment object at its latest snapshot.
    /// </summary>
    public class RegisterEnvObjActivenessArgs
    {
        public bool IsActive { get; private set; }

        /// <summary>
        /// Replaces the snapshot. Only the active state is kept here; the position is kept by
        /// RegisterEnvObjArgs.
        /// </summary>
        public virtual void SetResetEnvObjArgs(Vector2 position, bool isActive)
        {
            IsActive = isActive;
        }
    }
}
