/*
 * Groups a character's health and movement numbers; the jump count is the only whole number.
 */
namespace LucaDll.Stat
{
    public class Stat
    {
        public float HitPoints { get; set; }
        public float MovementSpeed { get; set; }
        public float DashDistance { get; set; }
        public float DashCooldown { get; set; }
        public float JumpHeight { get; set; }
        public int JumpCount { get; set; }
    }
}
