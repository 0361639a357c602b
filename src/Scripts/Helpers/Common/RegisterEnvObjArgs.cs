using UnityEngine;

namespace Assets.Scripts.Helpers.Common
{
    /// <summary>
    /// The position and active state of an environment object at its latest snapshot.
    /// </summary>
    public class RegisterEnvObjArgs : RegisterEnvObjActivenessArgs
    {
        public Vector2 Position { get; private set; }

        public override void SetResetEnvObjArgs(Vector2 position, bool isActive)
        {
            base.SetResetEnvObjArgs(position, isActive);
            Position = position;
        }
    }
}
