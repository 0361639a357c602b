/*
 * Base for collidables: each one reports its category, handles 2D collision and trigger entry, and
 * runs its own probe step.
 */
using UnityEngine;

namespace Assets.Scripts.Models.Game.Collidable
{
    public abstract class CollidableObject : MonoBehaviour, ICollidable
    {
        public abstract ObjectTypes ObjectType { get; }

        public abstract void OnCollisionEnter2D(Collision2D collision2D);
        public abstract void OnTriggerEnter2D(Collider2D otherCollider2D);

        public abstract void RaycastOperations();
    }
}
