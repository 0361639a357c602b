/*
 * Pairs a character with its final stats, whether it is bought, and its level.
 */
namespace LucaDll.Hero
{
    public class Hero
    {
        public LucaDll.Character.Character Character { get; set; }
        public LucaDll.Stat.Stat FinalCharacterStats { get; set; }
        public bool IsBought { get; set; }
        public int Level { get; set; }
    }
}
