/*
 * Club details display states; Normal is 0, the default value.
 */
namespace Assets.Scripts.ViewController.Home
{
    public enum ClubDetailsState
    {
        Normal,
        Highlighted,
        Hidden
    }
}
