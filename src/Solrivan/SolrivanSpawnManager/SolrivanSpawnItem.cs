using UnityEngine;

namespace Assets.Solrivan.SolrivanSpawnManager
{
    /// <summary>
    /// An object made by a spawn pool, known by the pool's item name and its index.
    /// </summary>
    public abstract class SolrivanSpawnItem : MonoBehaviour
    {
        public string ItemName { get; private set; }

        public int Index { get; private set; }

        /// <summary>
        /// Stores the index and name first, so the item's own InstantiateItem can use them.
        /// </summary>
        public void InstantiateItem(int index, string itemName)
        {
            Index = index;
            ItemName = itemName;
            InstantiateItem();
        }

        public abstract void InstantiateItem();
    }
}
