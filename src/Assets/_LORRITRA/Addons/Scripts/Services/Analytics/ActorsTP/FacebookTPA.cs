/*
 * Facebook analytics actor that declares no members of its own, so all of its behavior comes from
 * AnalyticsThirdPartActor.
 */
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Facebook.Unity;
using FacebookAccessToken = KJF.FacebookAccessToken;

namespace Assets.LorriTra.Addons.Scripts.Services.Analytics.ActorsTP
{
    public class FacebookTPA : AnalyticsThirdPartActor
    {
    }
}
