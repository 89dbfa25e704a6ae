/*
 * Firebase analytics actor whose initialization just closes its report process through
 * SetAsCompleteInfraction, with a message that no Firebase SDK is used.
 */
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Firebase.Analytics;
using UnityEngine;

namespace Assets.LorriTra.Addons.Scripts.Services.Analytics.ActorsTP
{
    public class FirebaseTPA : AnalyticsThirdPartActor
    {
        public override void Initialize(AsyncProcessReport report)
        {
            report.SetAsCompleteInfraction("No firebase SDK used on this game");
        }
    }
}
