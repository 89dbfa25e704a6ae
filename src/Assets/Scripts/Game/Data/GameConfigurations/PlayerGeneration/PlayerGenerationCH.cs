/*
 * Builds randomized player records from configuration. A club's country entry picks a weighted
 * country tag, and that country's entry picks an ethnic group. The group's handler produces the
 * player's appearance, and its name-generation ID selects a random first and last name. The ethnic
 * group and country sub-handlers are created from the serialized data in BuildSubHandlers, so
 * lookups through them find nothing until it has run. Players ranked below the FTUE start rank get
 * a fixed name from the club country's list instead of a random one. Other methods list the
 * available club countries and culture names, and map languages, culture tags and flags to club
 * country tags.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.Scripts.Game.Data.GameConfigurations.PlayerGeneration.sub;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;

namespace Assets.Scripts.Game.Data.GameConfigurations.PlayerGeneration {
    [CreateAssetMenu(fileName = "PlayerGenerationCH", menuName = "Data/GameConfiguration/PlayerGenerationCH")]
    public class PlayerGenerationCH : ModelCH<PlayerGenerationCHData> {
        /// <summary>
        /// Empty until BuildSubHandlers replaces it; GetEthnicGroupByID searches it by Id and
        /// GetCountryDataByTag searches the country list by CountryTag.
        /// </summary>
        public List<EthnicGroupSubCH> m_EthnicGroupHandler = new List<EthnicGroupSubCH>();
        public List<CountrySubCH> m_CountryGenerationHandler = new List<CountrySubCH>();

        #region All CH
        /// <summary>
        /// Returns the stored value multiplied by 1000, so a configured 3 returns 3000; the next
        /// two properties scale the same way.
        /// </summary>
        public long DelayBetweenBatch {
            get => Data.m_DelayBetweenBatch * 1000;
        }
        public long MinDelayDisplayBatch {
            get => Data.m_MinDelayDisplayBatch * 1000;
        }
        public long ScoutingTime {
            get => Data.m_ScoutingTime * 1000;
        }

        public override void BuildSubHandlers() {
            base.BuildSubHandlers();

            // Each call rebuilds both lists from Data and discards the earlier handlers; every new
            // handler gets this object as its main handler.
            m_EthnicGroupHandler = Data.m_EthnicGroup.Select(data => new EthnicGroupSubCH(data, Context, this)).ToList();
            m_CountryGenerationHandler = Data.m_CountryGeneration.Select(data => new CountrySubCH(data, Context, this)).ToList();
        }
        #endregion

        #region Logic
        /// <summary>
        /// The club country tag selects the club entry whose weights choose the player's country.
        /// That chosen tag then drives the ethnic group, the appearance and the stored m_Country.
        /// position is used only below the FTUE start rank, where it must be a valid index into
        /// that country's m_FtuePlayerNames.
        /// </summary>
        public PlayersSubGSHData GeneratePlayer(string clubCountry, int rank, int position = 0) {
            string randomCountryTag = GetRandomCountryByTag(clubCountry);
            EthnicGroup randomEthnicGroupOnCountryTagGiven = GetRandomEthnicGroupByCountry(randomCountryTag);

            PlayerAppearance playerAppearance = GetEthnicGroupByID(randomEthnicGroupOnCountryTagGiven.m_EthnicId).GenerateAppearance();

            ClubCountrySubCHData clubCountryData = GetClubCountryDataByTag(randomCountryTag);

            Tuple<string, string> fullName = GetRandomNameByID(randomEthnicGroupOnCountryTagGiven.m_NameGenerationId);

            // Example: with StartRank 3, ranks 0 to 2 take the fixed name with an empty first
            // name, while rank 3 and above keep the random name.
            if (rank < Config.GetCH<FtueCH>().StartRank) {
                fullName = new Tuple<string, string>("", clubCountryData.m_FtuePlayerNames[position]);
            }

            // The constructor receives the last name (Item2) before the first name (Item1).
            return new PlayersSubGSHData(rank, fullName.Item2, fullName.Item1, playerAppearance) { m_Country = randomCountryTag };
        }

        public string GetRandomCountryByTag(string clubCountryTag) {
            var clubCountryData = GetClubCountryDataByTag(clubCountryTag);

            // An unknown club tag yields "NotDefined", which GetRandomEthnicGroupByCountry turns
            // into a default EthnicGroup unless a country uses that tag.
            if (clubCountryData == null) {
                return "NotDefined";
            } else {
                // Rand is given each entry's m_Weight as its weight.
                return clubCountryData.m_CountryWeight.Rand(weight => weight.m_Weight).m_CountryTag;
            }
        }

        public EthnicGroup GetRandomEthnicGroupByCountry(string clubCountryTag) {
            // Falls back to a new EthnicGroup when no country handler matches the tag.
            return GetCountryDataByTag(clubCountryTag)?.GetRandomEthnicGroupID() ?? new EthnicGroup();
        }

        public Tuple<string, string> GetRandomNameByID(int id) {
            var foundData = Data.m_NameGeneration.Find(data => data.m_Id == id);

            // A missing ID, or an empty first-name or last-name array, logs an error and yields a
            // "NotDefined" pair instead of indexing an empty array.
            if (foundData == null || foundData.m_FirstName.Length == 0 || foundData.m_LastName.Length == 0) {
                Debug.LogError("Empty array registered for name generation ID : " + id);
                return new Tuple<string, string>("NotDefined", "NotDefined");
            }

            // Range with int arguments excludes the upper bound, so the index stays between 0 and
            // Length - 1; first and last names are drawn independently.
            string firstName = foundData.m_FirstName[UnityEngine.Random.Range(0, foundData.m_FirstName.Length)];
            string lastName = foundData.m_LastName[UnityEngine.Random.Range(0, foundData.m_LastName.Length)];

            return new Tuple<string, string>(firstName, lastName);
        }

        public string GetCountryTagBySystemLanguage(SystemLanguage language) {
            // The first entry with a matching SystemLanguage wins; no match gives "NotDefined".
            var foundCultureInfoName = Data.m_CountryClub.Find(data => data.m_SystemLanguage == language)?.m_ClubCountryTag;
            return foundCultureInfoName ?? "NotDefined";
        }

        #region Getter Country
        private CountrySubCH GetCountryDataByTag(string clubCountryTag) {
            return m_CountryGenerationHandler.Find(data => data.CountryTag == clubCountryTag);
        }

        public EthnicGroupSubCH GetEthnicGroupByID(int id) {
            return m_EthnicGroupHandler.Find(data => data.Id == id);
        }
        #endregion

        #region List Country
        /// <summary>
        /// Only entries flagged m_AvailableCountry are returned, in data order;
        /// GetCultureInfoNameAvailable uses the same filter and order.
        /// </summary>
        public List<string> GetClubCountryAvailable() {
            return Data.m_CountryClub
                .Where(data => data.m_AvailableCountry)
                .Select(data => data.m_ClubCountryTag)
                .ToList();
        }

        public List<string> GetCultureInfoNameAvailable()
        {
            return Data.m_CountryClub
                .Where(data => data.m_AvailableCountry)
                .Select(data => data.m_CultureInfoName)
                .ToList();
        }
        #endregion

        /// <summary>
        /// When the exact tag is not available, matches a culture tag by its last two characters.
        /// Example: "fr-BE" is not listed, so its suffix "BE" is compared, and the first available
        /// culture ending in "BE" is returned, or null if none does. An available "fr-FR" is
        /// returned as is. Tags of four characters or fewer log an error and come back unchanged.
        /// </summary>
        public string GetCountryTagToCompareWith(string testTag)
        {
            string formatedTestTag;
            List<string> availableCountry = new List<string>();

            availableCountry = GetCultureInfoNameAvailable();

            if (testTag.Length > 4)
                formatedTestTag = testTag.Substring(testTag.Length - 2);
            else
            {
                Debug.LogError(testTag + " is a wrong tag Format. Please try with a right tag format (ex: fr-FR)");
                return testTag;
            }

            if (!availableCountry.Contains(testTag))
                 return availableCountry.Find(tag => (tag.Substring(tag.Length - 2) == formatedTestTag));
            else
                return testTag;
        }
        #endregion

        #region Public
        private ClubCountrySubCHData GetClubCountryDataByTag(string clubCountryTag) {
            return Data.m_CountryClub.Find(data => data.m_ClubCountryTag == clubCountryTag);
        }

        /// <summary>
        /// The constant weight of 1 gives every available club country the same weight.
        /// </summary>
        public string GetRandomClubCountry() {
            return Data.m_CountryClub
                .Where(data => data.m_AvailableCountry)
                .ToList()
                .Rand(data => 1)
                .m_ClubCountryTag;
        }
        #endregion

        /// <summary>
        /// Expects the tag to exist in m_CountryClub, because the Find result is dereferenced
        /// without a check.
        /// </summary>
        public string GetCountryFlagEmojiByTag(string clubCountryTag)
        {
            return Data.m_CountryClub.Find(data => data.m_ClubCountryTag == clubCountryTag).m_ClubCountryEmojiFlag;

        }
    }

    #region Data
    [Serializable]
    public class PlayerGenerationCHData : GameConfigurationData {
        public int m_DelayBetweenBatch;
        public int m_MinDelayDisplayBatch;
        public int m_ScoutingTime;

        public List<EthnicGroupSubCHData> m_EthnicGroup = new List<EthnicGroupSubCHData>();
        public List<ClubCountrySubCHData> m_CountryClub = new List<ClubCountrySubCHData>();
        public List<CountrySubCHData> m_CountryGeneration = new List<CountrySubCHData>();
        public List<NameGenerationSubCHData> m_NameGeneration = new List<NameGenerationSubCHData>();
    }
    #endregion
}
