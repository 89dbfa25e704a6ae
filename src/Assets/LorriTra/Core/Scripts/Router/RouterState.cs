/*
 * Router start states; First is 0, so an unset value reads as First.
 */
namespace Assets.LorriTra.Core.Scripts.Router
{
    public enum RouterState
    {
        First,
        Restart,
    }
}
