/*
 * Abstract base for services bound to a ThirdPartyContext, giving subclasses the save and
 * configuration managers from the context's GlobalData on each access; subclasses implement
 * Destroy.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave;

namespace Assets.LorriTra.Core.Scripts.Services
{
    public abstract class ThirdPartyService
    {
        /// <summary>
        /// Starts false and nothing in this class sets it.
        /// </summary>
        public bool m_Initialized = false;

        protected ThirdPartyService(ThirdPartyContext context)
        {
            Context = context;
        }
        protected GameSaveManager GameSave => Context.GlobalData.GameSave;
        protected GameConfigurationManager Config => Context.GlobalData.Config;
        public ThirdPartyContext Context { get; }
        public abstract void Destroy();
    }
}
