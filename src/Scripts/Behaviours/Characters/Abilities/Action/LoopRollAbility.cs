using UnityEngine;
using BaseAbility = Assets.Scripts.Behaviours.Characters.Abilities.BaseAbility;

namespace Assets.Scripts.Behaviours.Characters.Abilities.Action
{
    /// <summary>
    /// Turns the character toward the surface alignment that CollidableCharacter computes on loop
    /// ground (upright elsewhere), easing by RotationSmoothness per second.
    /// </summary>
    public class LoopRollAbility : BaseAbility
    {
        protected override void Update()
        {
            if (!_baseCharacterBehaviour.CanMove)
            {
                return;
            }

            transform.rotation = Quaternion.Lerp(transform.rotation, _baseCharacterBehaviour.GetQuaternion(), _baseCharacterBehaviour.RotationSmoothness * Time.deltaTime);
        }
    }
}
