/*
 * Base for analytics actors. Sending events and updating user properties do nothing by default, so
 * each actor overrides only what its SDK supports.
 */
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.Services;
using Assets.LorriTra.Core.Scripts.Utils.Errors;

namespace Assets.LorriTra.Addons.Scripts.Services.Analytics.ActorsTP
{
    public abstract class AnalyticsThirdPartActor : ThirdPartyActor
    {
        protected AnalyticsThirdPartActor(ThirdPartyContext context) : base(context) { }

        public virtual void SendEvent(AnalyticsTP.EventType eventType, Dictionary<AnalyticsTP.ParamName, object> eventParams = null) { }
        public virtual void UpdateUserProperty(AnalyticsTP.ParamName paramName, object value) { }
    }
}
