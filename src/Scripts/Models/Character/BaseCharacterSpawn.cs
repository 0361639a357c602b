/*
 * Spawn pool for character behaviours that adds nothing to the generic pool.
 */
using Assets.Arche.ArcheSpawnManager;
using Assets.Scripts.Behaviours.Characters;

namespace Assets.Scripts.Models.Character
{
    public class BaseCharacterSpawn : ArcheSpawn<BaseCharacterBehaviour>
    {
    }
}
