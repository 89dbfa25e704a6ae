/*
 * Abstract base for objects that act through a ThirdPartyContext: subclasses implement Initialize,
 * which reports progress into an AsyncProcessReport, and Destroy. The service handler, save
 * manager and configuration manager are read from the context on every access rather than cached.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave;
using Assets.LorriTra.Core.Scripts.Utils.Errors;


namespace Assets.LorriTra.Core.Scripts.Services
{
    public abstract class ThirdPartyActor
    {
        protected ThirdPartyActor(ThirdPartyContext context)
        {
            Context = context;
        }
        public abstract void Initialize(AsyncProcessReport report);

        public abstract void Destroy();
        public ThirdPartyContext Context { get; }
        public ThirdPartyServiceHandler Services => Context.ServiceHandler;
        protected GameSaveManager GameSave => Context.GlobalData.GameSave;
        protected GameConfigurationManager Config => Context.GlobalData.Config;
    }
}
