/*
 * Turns the serialized club configuration into sub-handlers and answers lookups on them: specs and
 * type names by list position, city names by country code, and update wait times by update count.
 * BuildSubHandlers must run before any getter. Update counts missing from the cost table are
 * interpolated between their two neighbours and inserted into the list, so the list grows at
 * runtime.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using UnityEngine;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Game.Data.GameConfigurations.Clubs
{
    [CreateAssetMenu(fileName = "ClubEconomicCH", menuName = "Data/GameConfiguration/ClubEconomicCH")]
    public class ClubEconomicCH : ModelCH<ClubEconomicCHData>
    {
        /// <summary>
        /// Each list holds one built sub-handler per data entry, in data order, and stays null
        /// until BuildSubHandlers runs.
        /// </summary>
        public List<ClubEconomicSpecsSubCH> m_ClubSpecsPerNumbHandlers;
        public List<ClubTypeNamesSubCH> m_ClubTypeNamesHandlers;
        public List<ClubCityNamesSubCH> m_ClubCityNamesHandlers;
        public ClubLogoAppearanceSubCH m_ClubLogoAppearanceHandler;
        public ClubJerseyAppearanceSubCH m_ClubJerseyAppearanceHandler;
        /// <summary>
        /// Kept in ascending NumberOfUpdates order, because GenerateNewUpdateCostHandler inserts
        /// interpolated entries here at runtime.
        /// </summary>
        public List<ClubUpdatesCostSubCH> m_ClubUpdatesCostHandler;

        public override void BuildSubHandlers()
        {
            base.BuildSubHandlers();
            
            
            m_ClubSpecsPerNumbHandlers = this.Data.m_ClubEconomic
                .Select(data => new ClubEconomicSpecsSubCH(data, Context, this).BuildData<ClubEconomicSpecsSubCH>())
                .ToList();

            m_ClubTypeNamesHandlers = this.Data.m_ClubTypeNames
                .Select(data => new ClubTypeNamesSubCH(data, Context, this).BuildData<ClubTypeNamesSubCH>()).ToList();

            // Must come after the type names list, since each city handler calls
            // GetClubTypeNamesById while it builds.
            m_ClubCityNamesHandlers = this.Data.m_ClubCityNames
                .Select(data => new ClubCityNamesSubCH(data, Context, this).BuildData<ClubCityNamesSubCH>()).ToList();
            
            m_ClubLogoAppearanceHandler = new ClubLogoAppearanceSubCH(this.Data.m_ClubLogoAppearance, Context, this)
                .BuildData<ClubLogoAppearanceSubCH>();
            
            m_ClubJerseyAppearanceHandler = new ClubJerseyAppearanceSubCH(this.Data.m_ClubJerseyAppearance, Context,
                this).BuildData<ClubJerseyAppearanceSubCH>();
            
            m_ClubUpdatesCostHandler = this.Data.m_ClubUpdatesCost.Select(data =>
                new ClubUpdatesCostSubCH(data, Context, this).BuildData<ClubUpdatesCostSubCH>()).ToList();
        }

        public ClubTypeNamesSubCH GetClubTypeNamesById(int clubTypeId)
        {
            // clubTypeId is a zero-based list position: an empty list gives null, and an index out
            // of range in a non-empty list throws.
            return m_ClubTypeNamesHandlers.Count != 0 ? m_ClubTypeNamesHandlers[clubTypeId] : null;
        }

        public ClubCityNamesSubCH GetClubCityNamesByCountryCode(string countryCode)
        {
            // Returns the first handler whose code equals countryCode under ordinal,
            // case-sensitive equality, or null when none matches.
            return m_ClubCityNamesHandlers.Find(data => data.ClubCountryId.Equals(countryCode));
        }

        public ClubUpdatesCostSubCH GetCostByUpdateNumber(int numberOfUpdates)
        {
            // An exact match also finds entries interpolated by earlier calls.
            var costHandler =  m_ClubUpdatesCostHandler.Find(data => data.NumberOfUpdates == numberOfUpdates);

            //if cost has been already generated the return it
            if (costHandler != null) return costHandler;
            
            //if update is greater than the cost array the return the last item of the list
            if (numberOfUpdates > m_ClubUpdatesCostHandler[m_ClubUpdatesCostHandler.Count - 1].NumberOfUpdates)
            {
                // Counts past the last configured entry reuse its values, so the wait time stops
                // growing there.
                return m_ClubUpdatesCostHandler[m_ClubUpdatesCostHandler.Count - 1];
            }

            //else generate the neew cost
            return GenerateNewUpdateCostHandler(numberOfUpdates);
        }

        private ClubUpdatesCostSubCH GenerateNewUpdateCostHandler(int numberOfUpdates)
        {
            ClubUpdatesCostSubCH leftCost = null;
            ClubUpdatesCostSubCH rightCost = null;
            var insertIndex = 0;

            // Expects a sorted list with numberOfUpdates strictly between two neighbours.
            // insertIndex is the right neighbour's position, so inserting there keeps the order.
            for (int i = 1; i < m_ClubUpdatesCostHandler.Count; i++)
            {
                if (m_ClubUpdatesCostHandler[i - 1].NumberOfUpdates < numberOfUpdates && m_ClubUpdatesCostHandler[i].NumberOfUpdates > numberOfUpdates)
                {
                    leftCost = m_ClubUpdatesCostHandler[i - 1];
                    rightCost = m_ClubUpdatesCostHandler[i];
                    insertIndex = i;
                    break;
                }
            }

            // The float cast avoids integer division. Example: neighbours at 2 updates (100 s, 10)
            // and 6 updates (300 s, 30), with 3 requested, give 0.25, which yields 150 s and 15.
            var lerpPercentage = (float)(numberOfUpdates - leftCost.NumberOfUpdates) / (rightCost.NumberOfUpdates - leftCost.NumberOfUpdates);

            var nbOfSec = Mathf.Lerp(leftCost.NumberOfSeconds, rightCost.NumberOfSeconds, lerpPercentage);
            var nbOfSecDecrease = Mathf.Lerp(leftCost.NbSecondsToDecreaseCost, rightCost.NbSecondsToDecreaseCost, lerpPercentage);

            var newCostHandler = new ClubUpdatesCostSubCH(new ClubUpdatesCostSubCHData(numberOfUpdates, Mathf.RoundToInt(nbOfSec), Mathf.RoundToInt(nbOfSecDecrease)), Context, this);

            // Storing the new entry lets later calls for this count return it from the exact-match
            // lookup.
            m_ClubUpdatesCostHandler.Insert(insertIndex, newCostHandler);

            return newCostHandler;
        }

        public ClubEconomicSpecsSubCH GetSpecsByClubNumber(int number)
        {
            // number is a list position, not a search on ClubNumber; out-of-range values throw.
            return m_ClubSpecsPerNumbHandlers[number];
        }
    }
}
