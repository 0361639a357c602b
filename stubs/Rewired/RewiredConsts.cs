// Stand-in for the constants Rewired generates from the project's input actions: the action ids the game names.
namespace RewiredConsts
{
    public static class Action
    {
        public const int Move = 0;
        public const int MoveVertical = 1;
    }
}
