/*
 * Ground character variant whose stat reset only calls the base, plus a serializable dictionary
 * type mapping particle types to prefabs.
 */
using System;
using Assets.Scripts.Controllers.Particle;
using LucaDll.Helpers.Enums;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Characters.LucaCharacter
{
    public class LucaCharacterBehaviour : BaseCharacterBehaviour
    {
        public override void ResetStats()
        {
            base.ResetStats();
        }
    }
}

[Serializable]
public class LucaParticlesDictionary : SerializableDictionary<CharacterParticleTypes, GameObject> { }
