/*
 * Chest animation states; Start is 0, the default value.
 */
namespace Assets.Scripts.Game.ViewController.FrenzyMode.sub
{
    public enum FrenzyChestAnimationState
    {
        Start,
        Idle,
        Collect,
        FirstStepEnd,
        SecondStepEnd,
    }
}
