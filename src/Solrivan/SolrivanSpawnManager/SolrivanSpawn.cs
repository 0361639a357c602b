using Assets.Arche.ArcheSpawnManager;
using UnityEngine;

namespace Assets.Solrivan.SolrivanSpawnManager
{
    /// <summary>
    /// The Arche pool, numbering its items in the order it hands them out.
    /// </summary>
    public class SolrivanSpawn<T> : ArcheSpawn<T> where T : SolrivanSpawnItem
    {
        private int _itemCount;

        /// <summary>
        /// The item is handed back active.
        /// </summary>
        public T GetItem(GameObject prefab, string itemName)
        {
            return GetItem(prefab, itemName, _itemCount++, true);
        }
    }
}
