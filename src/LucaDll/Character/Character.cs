/*
 * Holds a character's id, type, name, starting stat values and coin cost as plain settable
 * properties.
 */
using LucaDll.Helpers.Enums;

namespace LucaDll.Character
{
    public class Character
    {
        public int CharacterID { get; set; }
        public CharacterTypes CharacterType { get; set; }
        public string CharacterName { get; set; }
        public LucaDll.Stat.Stat BaseCharacterStats { get; set; }
        public LucaDll.Cost.Cost Cost { get; set; }
    }
}
