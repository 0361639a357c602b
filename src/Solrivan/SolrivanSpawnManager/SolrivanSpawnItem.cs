using Assets.Arche.ArcheSpawnManager;

namespace Assets.Solrivan.SolrivanSpawnManager
{
    /// <summary>
    /// An object made by a spawn pool: the same item as the Arche pool's, so either pool can hold
    /// it.
    /// </summary>
    public abstract class SolrivanSpawnItem : ArcheSpawnItem
    {
    }
}
