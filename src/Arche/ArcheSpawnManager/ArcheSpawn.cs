using System.Collections.Generic;
using Assets.Solrivan.SolrivanSpawnManager;
using UnityEngine;

namespace Assets.Arche.ArcheSpawnManager
{
    /// <summary>
    /// A pool of components made from prefabs under Container. A recycled item is kept inactive
    /// and handed out again for the same item name.
    /// </summary>
    public class ArcheSpawn<T> : MonoBehaviour where T : Component
    {
        public Transform Container;

        private readonly List<T> _recycledItems = new List<T>();
        private readonly Dictionary<T, string> _itemNames = new Dictionary<T, string>();

        /// <summary>
        /// A new item gets the name and index before its InstantiateItem runs. The item is handed
        /// back active only when activate is true; otherwise the caller activates it later.
        /// </summary>
        public T GetItem(GameObject prefab, string itemName, int index, bool activate)
        {
            var item = _recycledItems.Find(recycledItem => _itemNames[recycledItem] == itemName);
            if (item != null)
            {
                _recycledItems.Remove(item);
            }
            else
            {
                item = Instantiate(prefab, Container).GetComponent<T>();
                _itemNames.Add(item, itemName);
                InstantiateItem(item, index, itemName);
            }

            item.gameObject.SetActive(activate);
            return item;
        }

        public void RecycleItem(T item)
        {
            item.gameObject.SetActive(false);
            _recycledItems.Add(item);
        }

        /// <summary>
        /// The pool holds items of either spawn manager, e.g. barrels and characters.
        /// </summary>
        private static void InstantiateItem(T item, int index, string itemName)
        {
            switch (item)
            {
                case ArcheSpawnItem archeSpawnItem:
                    archeSpawnItem.InstantiateItem(index, itemName);
                    break;
                case SolrivanSpawnItem solrivanSpawnItem:
                    solrivanSpawnItem.InstantiateItem(index, itemName);
                    break;
            }
        }
    }
}
