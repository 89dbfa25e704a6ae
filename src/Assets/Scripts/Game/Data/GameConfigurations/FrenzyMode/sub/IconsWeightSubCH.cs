using System.Linq;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;

namespace Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode.sub
{
    /// <summary>
    /// Handler Class for accessing Frenzy Mode Icons Weight Configuration
    /// </summary>
    public class IconsWeightSubCH : ModelSubCH<IconsWeightSubCHData, FrenzyModeCH>
    {
        #region Public Data
        
        /// <summary>
        /// Icon Generation Configuration ID
        /// </summary>
        public int IconGenerationConfigID => this.Data.m_IconGenerationConfigID;
        
        /// <summary>
        /// Icons Weight
        /// </summary>
        public float[] IconsWeight => this.Data.m_IconsWeight;

        /// <summary>
        /// Value of the sum of the weights
        /// </summary>
        public float WeightsSum { get; private set; }
        
        #endregion

        public IconsWeightSubCH(IconsWeightSubCHData data, DataContext context, FrenzyModeCH mainHandler) : base(data,
            context, mainHandler)
        {
        }

        /// <inheritdoc />
        protected override void BuildData()
        {
            base.BuildData();

            // The sum is reset before summing so that rebuilding does not accumulate onto the old
            // total.
            this.WeightsSum = 0f;
            // With weights {0.5, 1.5, 2}, WeightsSum is 4. An empty array gives 0, and a null
            // array throws.
            this.IconsWeight.ToList().ForEach(weight => this.WeightsSum += weight);
        }
    }
}
