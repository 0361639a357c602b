using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Controllers.Animator.Character
{
    /// <summary>
    /// Sits on the character's child that holds the animator and the sprites; changes the sorting
    /// order of every renderer below it and puts the prefab's orders back.
    /// </summary>
    public class CharacterAnimatorController : MonoBehaviour
    {
        private Renderer[] _renderers;
        private int[] _defaultSortingOrders;

        private void Awake()
        {
            _renderers = GetComponentsInChildren<Renderer>(true);
            _defaultSortingOrders = _renderers.Select(r => r.sortingOrder).ToArray();
        }

        public void SetSortingOrder(int sortingOrder)
        {
            foreach (var characterRenderer in _renderers)
            {
                characterRenderer.sortingOrder = sortingOrder;
            }
        }

        public void ResetSortingOrder()
        {
            for (var i = 0; i < _renderers.Length; i++)
            {
                _renderers[i].sortingOrder = _defaultSortingOrders[i];
            }
        }
    }
}
