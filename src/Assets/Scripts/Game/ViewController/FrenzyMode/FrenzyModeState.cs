/*
 * Frenzy mode states, declared from PreStart to EndingSecondStep; PreStart is 0, the default
 * value.
 */
namespace Assets.Scripts.Game.ViewController.FrenzyMode
{
    public enum FrenzyModeState
    {
        PreStart,
        FTUE,
        EndingFTUE,
        InProgress,
        EndingFirstStep,
        EndingSecondStep
    }
}
