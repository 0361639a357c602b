using System.Collections.Generic;
using UnityEngine;

namespace Assets.Solrivan.SolrivanSpawnManager
{
    /// <summary>
    /// A pool of items made from prefabs under Container. A recycled item is kept inactive and
    /// handed out again for the same item name.
    /// </summary>
    public class SolrivanSpawn<T> : MonoBehaviour where T : SolrivanSpawnItem
    {
        public Transform Container;

        private readonly List<T> _recycledItems = new List<T>();
        private int _itemCount;

        /// <summary>
        /// The item is handed back active. A new one is numbered in the order the pool made it.
        /// </summary>
        public T GetItem(GameObject prefab, string itemName)
        {
            var item = _recycledItems.Find(recycledItem => recycledItem.ItemName == itemName);
            if (item != null)
            {
                _recycledItems.Remove(item);
            }
            else
            {
                item = Instantiate(prefab, Container).GetComponent<T>();
                item.InstantiateItem(_itemCount++, itemName);
            }

            item.gameObject.SetActive(true);
            return item;
        }

        public void RecycleItem(T item)
        {
            item.gameObject.SetActive(false);
            _recycledItems.Add(item);
        }
    }
}
