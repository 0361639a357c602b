using System.Collections.Generic;
using UnityEngine;

namespace Assets.Arche.ArcheSpawnManager
{
    /// <summary>
    /// A pool of items made from prefabs under Container. A recycled item is kept inactive and
    /// handed out again for the same item name.
    /// </summary>
    public class ArcheSpawn<T> : MonoBehaviour where T : ArcheSpawnItem
    {
        public Transform Container;

        private readonly List<T> _recycledItems = new List<T>();

        /// <summary>
        /// A new item gets the name and index before its InstantiateItem runs. The item is handed
        /// back active only when activate is true; otherwise the caller activates it later.
        /// </summary>
        public T GetItem(GameObject prefab, string itemName, int index, bool activate)
        {
            var item = _recycledItems.Find(recycledItem => recycledItem.ItemName == itemName);
            if (item != null)
            {
                _recycledItems.Remove(item);
            }
            else
            {
                item = Instantiate(prefab, Container).GetComponent<T>();
                item.InstantiateItem(index, itemName);
            }

            item.gameObject.SetActive(activate);
            return item;
        }

        public void RecycleItem(T item)
        {
            item.gameObject.SetActive(false);
            _recycledItems.Add(item);
        }
    }
}
