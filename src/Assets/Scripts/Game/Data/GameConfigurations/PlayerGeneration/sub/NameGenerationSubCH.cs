/*
 * Binds a NameGenerationSubCHData entry to its PlayerGenerationCH main handler and context. It
 * adds no accessors beyond those of the base class.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.PlayerGeneration.sub
{
    using LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
    using static LorriTra.Core.Scripts.DataSystem.GlobalDataManager;

    public class NameGenerationSubCH : ModelSubCH<NameGenerationSubCHData, PlayerGenerationCH>
    {
        public NameGenerationSubCH(NameGenerationSubCHData data, DataContext context, PlayerGenerationCH mainHandler) : base(data, context, mainHandler)
        {
        }
    }
}
