/*
 * Scene targets for routes; AllScene is 0, the default value.
 */
namespace Assets.LorriTra.Core.Scripts.Router
{
    public enum RouteScene
    {
        AllScene = 0,
        MainScene = 1,
        Empty = 2,
        ShareScene = 3
    }
}
