/*
 * Inspector-serializable map from each character type to the behaviour that plays it.
 */
using System;
using Assets.Scripts.Behaviours.Characters;
using LucaDll.Helpers.Enums;

namespace Assets.Scripts
{
    [Serializable]
    public class CharactersDictionary : SerializableDictionary<CharacterTypes, BaseCharacterBehaviour>
    {
    }
}
