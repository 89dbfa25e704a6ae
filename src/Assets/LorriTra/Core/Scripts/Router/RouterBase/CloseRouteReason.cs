/*
 * Reasons for closing a route; NoReason is 0 and the default.
 */
namespace Assets.LorriTra.Core.Scripts.Router.RouterBase
{
    public enum CloseRouteReason
    {
        NoReason,
        ChangeScene,
    }
}
