/*
 * Icon animation states; Spawn is 0, the default value.
 */
namespace Assets.Scripts.Game.ViewController.FrenzyMode.sub
{
    public enum FrenzyIconAnimationStates
    {
        Spawn,
        Collect,
        TextAppears,
        IncomeTextAppears,
        NotTaken
    }
}
