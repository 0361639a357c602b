/*
 * A pooled spawn item that names itself "{ItemName}_{Index}", switches itself on and, when a coins
 * child is assigned, switches that child on too.
 */
using Assets.Solrivan.SolrivanSpawnManager;
using UnityEngine;

namespace Assets.Scripts.Models.Level.LevelPart
{
    public class EnvironmentObjectsItem : SolrivanSpawnItem
    {
        public Transform CoinsTransform;

        public override void InstantiateItem()
        {
            transform.name = string.Format("{0}_{1}", ItemName, Index);

            gameObject.SetActive(true);

            // Active coins
            if (CoinsTransform != null)
                CoinsTransform.gameObject.SetActive(true);
        }
    }
}
