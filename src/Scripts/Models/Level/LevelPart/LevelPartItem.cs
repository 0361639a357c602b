/*
 * One segment of a level. It registers with the LevelPartController above it and, when an object
 * that reports ObjectTypes.Character enters its box trigger, passes its LevelPartId to that
 * controller so the controller can set which parts' contents are shown. The controller can switch
 * the whole part or only its particles object on and off. The part can also spawn a copy of
 * EnvironmentGameObject under itself and later destroy the copy it last created.
 */
using Assets.Scripts.Controllers.Level.LevelPart;
using Assets.Scripts.Models.Game.Collidable;
using UnityEngine;

namespace Assets.Scripts.Models.Level.LevelPart
{
    public class LevelPartItem : MonoBehaviour
    {
        public int LevelPartId;
        public Transform TransformParticles;
        public SpriteRenderer BoundSpriteRenderer;
        public GameObject EnvironmentGameObject;

        private LevelPartController _levelPartController;
        private EnvironmentObjectsItem _currentEnvironmentObjectsItem;
        private BoxCollider2D _boxCollider2D;

        private void Awake()
        {
            _boxCollider2D = GetComponent<BoxCollider2D>();
            // When a bound sprite is assigned, the trigger box takes that sprite's bounds size;
            // otherwise the collider keeps the size it was authored with.
            if (BoundSpriteRenderer)
                _boxCollider2D.size = BoundSpriteRenderer.bounds.size;

            _levelPartController = GetComponentInParent<LevelPartController>();
            _levelPartController.RegisterLevelPartItem(this);
        }

        public void OnTriggerEnter2D(Collider2D otherCollider2D)
        {
            var collidable = otherCollider2D.transform.GetComponent<ICollidable>();
            if (collidable == null)
                return;

            var objectType = collidable.ObjectType;
            switch (objectType)
            {
                case ObjectTypes.Character:
                    {
                        // The controller receives this part's id, not the part itself, and decides
                        // from the id which parts' contents to enable.
                        _levelPartController.SetAppropriateLevelPartItemsContentsStatus(LevelPartId);
                    }
                    break;
            }
        }

        #region Set Level Part Item
        public void SetLevelPartItemStatus(bool status)
        {
            gameObject.SetActive(status);
        }

        public void SetLevelPartItemContentsStatus(bool status)
        {
            // Only the particles child is toggled; the part and its collider stay as they are.
            TransformParticles.gameObject.SetActive(status);
        }
        #endregion

        #region Environment Object
        public EnvironmentObjectsItem CreateEnvironmentObjects()
        {
            var environmentObject = Instantiate(EnvironmentGameObject) as GameObject;
            // Passing false keeps the prefab's local position, rotation and scale, now relative to
            // this part.
            environmentObject.transform.SetParent(transform, false);

            _currentEnvironmentObjectsItem = environmentObject.GetComponent<EnvironmentObjectsItem>();
            // The environment item is initialised with this part's id as its index and
            // "EnvironmentObjects" as its name.
            _currentEnvironmentObjectsItem.InstantiateItem(LevelPartId, "EnvironmentObjects");

            return _currentEnvironmentObjectsItem;
        }

        public void DestroyEnvironmentObjects()
        {
            // When nothing has been created, this does nothing; clearing the reference afterwards
            // makes a second call a no-op.
            if (_currentEnvironmentObjectsItem == null)
                return;

            Destroy(_currentEnvironmentObjectsItem.gameObject);
            _currentEnvironmentObjectsItem = null;
        }
        #endregion
    }
}
