/*
 * Holds a cost as a single whole number of coins.
 */
namespace LucaDll.Cost
{
    public class Cost
    {
        public int Coin { get; set; }
    }
}
