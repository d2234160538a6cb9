/*
 * Lists the three phases of a level: playing, won and lost.
 */
namespace Game.GameFlow
{
    public enum GameFlowState
    {
        Playing = 0,
        Won = 1,
        Lost = 2
    }
}
