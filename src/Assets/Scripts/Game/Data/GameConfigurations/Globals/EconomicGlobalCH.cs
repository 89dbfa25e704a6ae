/*
 * Exposes the economy settings stored in EconomicGlobalCHData as read-only properties and wraps
 * its two lists in sub-handlers. BuildSubHandlers wraps each AFK factor entry and each levelling
 * entry together with this handler and the shared context. The level lookups and GetAFKFactor read
 * those wrapped lists, so BuildSubHandlers must run before them. GetAFKFactor treats the AFK
 * entries as points on a curve of duration against income factor. It returns the duration-weighted
 * average of that curve up to the given duration.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.Globals
{
    using System.Collections.Generic;
    using System.Linq;
    using LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
    using Sub;
    using UnityEngine;

    [CreateAssetMenu(fileName = "EconomicGlobalCH", menuName = "Data/GameConfiguration/EconomicGlobalCH")]
    public class EconomicGlobalCH : ModelCH<EconomicGlobalCHData>
    {
        /// <summary>
        /// Holds one handler per m_AFKFactors entry, in the same order. GetAFKFactor reads them as
        /// points in ascending AFKDuration order.
        /// </summary>
        public List<AFKInfosSubCH> m_AFKFactorsHandlers;
        /// <summary>
        /// The position in this list is the level number, so entry 0 is level 0.
        /// </summary>
        public List<UserLevellingSubCH> m_UserLevellingHandlers;
        /// <summary>
        /// These properties pass through to the serialized data and read it on every access.
        /// </summary>
        public int AFKTriggerThreshold => this.Data.m_AFKTriggerThreshold;
        public int AFKStartDuration => this.Data.m_AFKStartDuration;
        public int PlayerAtStart => this.Data.m_PlayerAtStart;
        public int ClubAtStart => this.Data.m_ClubAtStart;
        public int PlayersPerMarketRank => this.Data.m_PlayersPerMarketRank;
        public float BaseChancesToGetXP => this.Data.m_BaseChancesToGetXP;
        public float BaseXPFromCollect => this.Data.m_BaseXPFromCollect;
        public float BaseXPFromPlayerLevelUp => this.Data.m_BaseXPFromPlayerLevelUp;
        public float NbIncomeGenerationsWeightingFactor => this.Data.m_NbIncomeGenerationsWeightingFactor;


        public override void BuildSubHandlers()
        {
            // Base setup runs first. Each call then replaces both lists with new handlers built
            // from the current data.
            base.BuildSubHandlers();
            this.m_AFKFactorsHandlers = this.Data.m_AFKFactors.Select(data => new AFKInfosSubCH(data, this.Context, this).BuildData<AFKInfosSubCH>()).ToList();
            this.m_UserLevellingHandlers = this.Data.m_UserLevelling.Select(data => new UserLevellingSubCH(data, this.Context, this).BuildData<UserLevellingSubCH>()).ToList();
        }

        public UserLevellingSubCH GetLevellingSpecsByLevel(int level)
        {
            return this.m_UserLevellingHandlers[level];
        }

        /// <summary>
        /// With 3 levelling entries the levels are 0, 1 and 2, so MaxLevel is 2. An empty list
        /// gives -1.
        /// </summary>
        public int MaxLevel => this.m_UserLevellingHandlers.Count - 1;

        /// <summary>
        /// Each entry stores the XP needed to reach its own level, so the cost of leaving level 1
        /// is read from entry 2. At MaxLevel there is no next entry, and 0 is returned.
        /// </summary>
        public int GetXpNeededToLevelUp(int currentLevel)
        {
            if (currentLevel == this.MaxLevel)
            {
                return 0;
            }

            return this.m_UserLevellingHandlers[currentLevel + 1].XpNeededToLevelUp;
        }

        /// <summary>
        /// Needs at least one AFK entry, since Last() throws on an empty list. Example with points
        /// (0, 1.0), (100, 0.5), (200, 0.2) and a duration of 150: the first segment has weight 100
        /// and average 0.75. The cut segment ends at 150 with factor 0.35, giving weight 50 and
        /// average 0.425. The result is (75 + 21.25) / 150 ≈ 0.642.
        /// </summary>
        public double GetAFKFactor(double afkDuration)
        {
            List<(double ratio, double avgIncome)> tuples = new List<(double ratio, double avgIncome)>();
            double globalWeight = 0;
            for (int index = 0; index < this.m_AFKFactorsHandlers.Count; index++)
            {
                if (index > 0)
                {
                    AFKInfosSubCH current = this.m_AFKFactorsHandlers[index];
                    AFKInfosSubCH previous = this.m_AFKFactorsHandlers[index - 1];

                    // The segment that contains afkDuration is cut short. The current point is
                    // replaced by one at afkDuration, with its factor linearly interpolated
                    // between the two neighbouring points.
                    if (current.AFKDuration >= afkDuration)
                    {
                        //lets do a transition first
                         double reductionFactor = (afkDuration - previous.AFKDuration) / (current.AFKDuration - previous.AFKDuration);
                        current = new AFKInfosSubCH(
                            new AFKInfosSubCHData
                            {
                                m_AFKDuration = afkDuration,
                                m_IncomeGenerationFactor = previous.IncomeGenerationFactor + (current.IncomeGenerationFactor - previous.IncomeGenerationFactor) * reductionFactor
                            }, this.Context, this);
                    }

                    // Takes the average of the two end factors and weights it by the segment's
                    // length.
                    double currentRangeAvgIncome = (current.IncomeGenerationFactor + previous.IncomeGenerationFactor) / 2;
                    double afkDurationInRatio = current.AFKDuration - previous.AFKDuration;
                    globalWeight += afkDurationInRatio;
                    tuples.Add((afkDurationInRatio, currentRangeAvgIncome));
                    
                    // Stops once afkDuration is reached, so later points add nothing.
                    if (current.AFKDuration >= afkDuration)
                    {
                        break;
                    }
                }
            }
            
            // Time beyond the last point adds a segment with income 0. With the points above and a
            // duration of 300, the result is (75 + 35 + 0) / 300 ≈ 0.367.
            if (afkDuration > this.m_AFKFactorsHandlers.Last().AFKDuration)
            {
                double afkDurationInRatio = afkDuration - this.m_AFKFactorsHandlers.Last().AFKDuration;
                globalWeight += afkDurationInRatio;
                tuples.Add((afkDurationInRatio, 0));
            }
            
            // Every segment has zero length, for example when afkDuration equals the first point's
            // duration. The first average is returned instead of dividing by zero.
            if (globalWeight == 0 && tuples.Count > 0)
            {
                return tuples[0].avgIncome;
            }

            // Returns the length-weighted mean of the segment averages. An empty list gives 0.
            return tuples.Sum(tuple => tuple.ratio / globalWeight * tuple.avgIncome);
        }
    }
}
