/*
 * Wraps one saved club record in a runtime handler that owns the squad and market player handlers,
 * the formation lookup, the appearance assets and the derived club rating. The constructor fills
 * any empty appearance fields from club config defaults and writes them back through
 * ChangeClubDetails. BuildData then resolves the economic specs for the club's order number, wraps
 * each saved player in a PlayerSubGSH that triggers ComputeRating when its rate changes, builds
 * the market timer and market handlers, loads the appearance prefabs and computes the rating.
 * Squad and market mutators update the handler lists and the saved data lists together and raise
 * events for listeners. ClubAppearance is a serializable struct of names, asset keys and hex
 * colour strings, parsed on demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.Timers;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;
using Assets.Scripts.Game.Data.GameConfigurations.Globals;
using Assets.Scripts.Game.Data.GameConfigurations.Players;
using Assets.Scripts.Game.Data.GameConfigurations.PlayerGeneration;
using Assets.Scripts.Game.Data.GameConfigurations.Team;
using Assets.Scripts.Game.Data.GameConfigurations.Team.sub;
using UnityEngine;
using Object = System.Object;
using Assets.LorriTra.Addons.Scripts;

namespace Assets.Scripts.Game.Data.GameSaves.sub.Club
{
    public class ClubSubGSH : ModelSubGSH<ClubSubGSHData, GlobalGSH>
    {
        public List<PlayerSubGSH> m_AvailablePlayers;
        public List<PlayerSubGSH> m_MarketPlayerHandlers;
        /// <summary>
        /// Both frenzy factors live only on the handler and are not part of ClubSubGSHData, so
        /// every new handler starts them at 1 whatever was set before.
        /// </summary>
        public float m_FrenzyIncomeRateFactor;
        public float m_FrenzyGenerationDelayFactor;
        public FormationInfosSubCH FormationInfosHandler;
        public int OrderNumber => Data.m_OrderNumber;
        public int Rating => Data.m_Rating;
        /// <summary>
        /// Setting the tag also looks up the matching flag emoji in the player generation config,
        /// so tag and emoji stay paired, and only then notifies listeners.
        /// </summary>
        public string CountryTag
        {
            get => Data.m_CountryTag;
            set
            {
                Data.m_CountryTag = value;
                Data.m_CountryFlagEmoji = Config.GetCH<PlayerGenerationCH>().GetCountryFlagEmojiByTag(value);
                OnCountryClubChange?.Invoke(value);
            }
        }

        public string CountryFlagEmoji
        {
            get => Data.m_CountryFlagEmoji;
            set { Data.m_CountryFlagEmoji = value; }
        }

        public string TypeName => Data.m_Appearance.m_TypeName.Translate();

        public string CityName => Data.m_Appearance.m_CityName.Translate();

        /// <summary>
        /// m_IsNameReverse picks the word order: with type "FC" and city "Lyon" the name is "FC
        /// Lyon", reversed it is "Lyon FC". Both parts are translated on every read.
        /// </summary>
        public string ClubName =>
            Data.m_Appearance.m_IsNameReverse
                ? CityName + " " + TypeName
                : TypeName + " " + CityName;

        public string LogoKey => Data.m_Appearance.m_LogoKey;

        public string JerseyKey => Data.m_Appearance.m_JerseyKey;

        /// <summary>
        /// An empty or null squad counts every slot as empty; otherwise the FTUE placeholder
        /// players are the empty slots. With 3 FTUE players and 8 others, EmptySlots is 3 and
        /// FilledSlots is 8.
        /// </summary>
        public int EmptySlots => m_AvailablePlayers == null || m_AvailablePlayers.Count <= 0
            ? SpecificGlobals.NumberOfPlayersMaxPerClub
            : m_AvailablePlayers.FindAll(data => data.IsFtuePlayer).Count;

        public int FilledSlots => m_AvailablePlayers == null || m_AvailablePlayers.Count <= 0
            ? 0
            : m_AvailablePlayers.FindAll(data => !data.IsFtuePlayer).Count;
            
        /// <summary>
        /// The null or empty guard is needed because Max throws on an empty sequence.
        /// </summary>
        public int HighestRank => m_AvailablePlayers == null || m_AvailablePlayers.Count <= 0
            ? 0
            : m_AvailablePlayers.Max(gsh => gsh.Rank);

        public int HighestPlayerStar => m_AvailablePlayers == null || m_AvailablePlayers.Count <= 0
            ? 0
            : m_AvailablePlayers.Max(gsh => gsh.StarLevel);

        public int ClubDetailsModificationDone => Data.m_ClubDetailsUpdatesDone;

        public double FrenzyChestAmount
        {
            get => Data.m_FrenzyChestAmount;
            set => Data.m_FrenzyChestAmount = value;
        }

        public long LastDailyCollectionEventTime
        {
            get => Data.m_LastDailyCollectionEventTime;
            set => Data.m_LastDailyCollectionEventTime = value;
        }

        public long LastCollectionEventTime
        {
            get => Data.m_LastCollectionEventTime;
            set => Data.m_LastCollectionEventTime = value;
        }

        public long LastUpgradeTime
        {
            get => Data.m_LastUpgradeTime;
            set => Data.m_LastUpgradeTime = value;
        }

        public long LastTimeUpdateClubDetails
        {
            get => Data.m_LastTimeUpdateClubDetails;
            set => Data.m_LastTimeUpdateClubDetails = value;
        }

        public int NbEventsSinceLastBusiness
        {
            get => Data.m_NbEventsSinceLastBusiness;
            set => Data.m_NbEventsSinceLastBusiness = value;
        }

        public float FrenzyIncomeRateFactor
        {
            get => m_FrenzyIncomeRateFactor;
            set => m_FrenzyIncomeRateFactor = value;
        }

        public float FrenzyGenerationDelayFactor
        {
            get => m_FrenzyGenerationDelayFactor;
            set => m_FrenzyGenerationDelayFactor = value;
        }

        public Color GetClubColor(int colorIndex) => Data.m_Appearance.GetClubColor(colorIndex);

        public ClubAppearance Appearance => Data.m_Appearance;

        protected ClubEconomicCH ClubConfig { get; }
        protected EconomicGlobalCH GlobalConfig { get; }
        protected PlayerEconomicCH ConfigPlayer { get; }
        public ClubEconomicSpecsSubCH ConfigEconomicOrder { get; private set; }
        protected TeamEconomicCH TeamConfig { get; }
        /// <summary>
        /// Built in BuildData from the saved recruitment timer data, with its duration taken from
        /// the generation config's batch delay.
        /// </summary>
        public Assets.LorriTra.Core.Scripts.DataSystem.GameSave.Timers.TimerSubGSH TimerMarket { get; private set; }

        /// <summary>
        /// The saved ID is written before ApplyFormationID, so listeners of OnFormationChange
        /// already see the matching FormationInfosHandler.
        /// </summary>
        public int FormationID
        {
            get => Data.m_FormationID;
            set
            {
                Data.m_FormationID = value;
                ApplyFormationID();
                OnFormationChange?.Invoke(value);
            }
        }

        public event Action<int> OnFormationChange;
        public event Action<PlayerSubGSH> OnPlayerLeave;
        public event Action<PlayerSubGSH> OnNewPlayer;
        public event Action OnMarketRefresh;
        public event Action<string> OnCountryClubChange;
        public event Action OnLanguageChange;
        public event Action<PlayerSubGSH, PlayerSubGSH> OnReplacePlayer;

        public event Action OnClubDetailsChange;

        /// <summary>
        /// Config handlers are fetched before the appearance defaults because the city and type
        /// name defaults come from ClubConfig, keyed by the saved country tag.
        /// </summary>
        public ClubSubGSH(ClubSubGSHData data, DataContext context, GlobalGSH mainHandler) : base(data, context,
            mainHandler)
        {
            m_MarketPlayerHandlers = new List<PlayerSubGSH>();
            m_FrenzyIncomeRateFactor = 1f;
            m_FrenzyGenerationDelayFactor = 1f;

            // handlers
            ClubConfig = Config.GetCH<ClubEconomicCH>();
            TeamConfig = Config.GetCH<TeamEconomicCH>();
            GlobalConfig = Config.GetCH<EconomicGlobalCH>();
            ConfigPlayer = Config.GetCH<PlayerEconomicCH>();

            // create missing variable
            var cityNamesSubCH = ClubConfig.GetClubCityNamesByCountryCode(CountryTag);
            // ClubAppearance is a struct, so this is a copy; the edits below only reach the saved
            // data when ChangeClubDetails assigns it back.
            var appearance = data.m_Appearance;
            appearance.m_TypeName = string.IsNullOrEmpty(appearance.m_TypeName)
                ? cityNamesSubCH?.ClubTypeNames.ClubTypes.FirstOrDefault()
                : appearance.m_TypeName;
            appearance.m_CityName = string.IsNullOrEmpty(appearance.m_CityName)
                ? cityNamesSubCH?.ClubCities.FirstOrDefault()
                : appearance.m_CityName;
            appearance.m_LogoKey = string.IsNullOrEmpty(LogoKey)
                ? ClubConfig.m_ClubLogoAppearanceHandler.LogoKeys.FirstOrDefault()
                : LogoKey;
            appearance.m_JerseyKey = string.IsNullOrEmpty(JerseyKey)
                ? ClubConfig.m_ClubJerseyAppearanceHandler.JerseyKeys.FirstOrDefault()
                : JerseyKey;
            // Three fallback colours are supplied so that PrimaryColor and SecondaryColor resolve
            // from real entries rather than falling back to white.
            appearance.m_ClubColors = appearance.m_ClubColors == null || appearance.m_ClubColors.Length == 0
                ? new[] {"#FF00FFFF", "#0000FFFF", "#FFFFFFFF"}
                : appearance.m_ClubColors;

            // Passing false keeps this default filling from counting as a user edit: the update
            // counter, flag and timestamp are left untouched.
            ChangeClubDetails(appearance, false);
        }

        /// <summary>
        /// ConfigEconomicOrder must be set here before ComputeRating runs, because the rating
        /// formula reads its base value.
        /// </summary>
        protected override void BuildData()
        {
            base.BuildData();

            ConfigEconomicOrder = ClubConfig.GetSpecsByClubNumber(OrderNumber);
            ApplyFormationID();

            // Each player handler subscribes to its own rate changes before it is built, so any
            // rate change raised during or after its build recomputes the club rating.
            m_AvailablePlayers = Data.m_AvailablePlayers
                .Select(data =>
                {
                    var handler = new PlayerSubGSH(data, Context, MainHandler);
                    handler.OnRateChange += i => { ComputeRating(); };
                    return handler;
                })
                .ToList();
            ApplyFormationID();

            m_AvailablePlayers.ForEach(gsh => gsh.BuildData<PlayerSubGSH>());

            TimerMarket = new TimerSubGSH(Data.m_RecruitmentDate).BuildData<TimerSubGSH>();
            TimerMarket.SetDuration(Config.GetCH<PlayerGenerationCH>().DelayBetweenBatch);
            // Market handlers are built without a rating subscription because market players do
            // not count toward the club rating.
            m_MarketPlayerHandlers = Data.m_Market
                .Select(d => new PlayerSubGSH(d, Context, MainHandler).BuildData<PlayerSubGSH>()).ToList();

            RefreshAppearance();
            ComputeRating();
        }

        private void ApplyFormationID()
        {
            // update FormationHandler
            FormationInfosHandler = Config.GetCH<TeamEconomicCH>().GetFormationSpecsByID(FormationID);
        }

        /// <summary>
        /// Removal is keyed on the handler reference; the saved list entry is removed by its
        /// PlayerData reference, and the event fires only when the handler was present.
        /// </summary>
        public void RemovePlayer(PlayerSubGSH player)
        {
            if (m_AvailablePlayers.Remove(player))
            {
                Data.m_AvailablePlayers.Remove(player.PlayerData);
                OnPlayerLeave?.Invoke(player);
            }
        }

        /// <summary>
        /// A handler already in the squad is ignored, so it is not added or subscribed twice. The
        /// rating is recomputed before OnNewPlayer so listeners read the new value.
        /// </summary>
        public void AddPlayer(PlayerSubGSH player)
        {
            if (m_AvailablePlayers.Contains(player)) return;
            m_AvailablePlayers.Add(player);
            Data.m_AvailablePlayers.Add(player.PlayerData);
            player.OnRateChange += rating => { ComputeRating(); };
            ComputeRating();
            OnNewPlayer?.Invoke(player);
        }
        
        /// <summary>
        /// A market player absent from the list gives -1 and nothing changes. Otherwise the handler
        /// list and Data.m_Market are assumed to be aligned by index.
        /// </summary>
        public void RemoveMarketPlayer(PlayerSubGSH marketPlayer)
        {
            var index = m_MarketPlayerHandlers.IndexOf(marketPlayer);
            if (index <= -1) return;
            m_MarketPlayerHandlers.Remove(marketPlayer);
            Data.m_Market.RemoveAt(index);

            // add at the index a new created Player, based on the same rank
            var newPlayerData = Config.GetCH<PlayerGenerationCH>().GeneratePlayer(CountryTag, marketPlayer.Rank, 0);
            newPlayerData.m_JerseyNumber = marketPlayer.JerseyNumber;
            Data.m_Market.Insert(index, newPlayerData);
            m_MarketPlayerHandlers.Insert(index, new PlayerSubGSH(newPlayerData, Context, MainHandler).BuildData<PlayerSubGSH>());
        }

        /// <summary>
        /// oldPlayer must be in the squad: IndexOf returns -1 otherwise, and the list indexer then
        /// throws ArgumentOutOfRangeException. The saved list is written at the same index, relying
        /// on both lists being aligned.
        /// </summary>
        public void ReplacePlayer(PlayerSubGSH oldPlayer, PlayerSubGSH newPlayer)
        {
            var replacementIndex = m_AvailablePlayers.IndexOf(oldPlayer);
            m_AvailablePlayers[replacementIndex] = newPlayer;
            Data.m_AvailablePlayers[replacementIndex] = newPlayer.PlayerData;
            newPlayer.OnRateChange += rating => { ComputeRating(); };
            newPlayer.RefreshPosition();
            OnReplacePlayer?.Invoke(oldPlayer, newPlayer);
        }

        /// <summary>
        /// The rating is the config base value plus the average player rating, floored. With base
        /// 10 and players rated 50, 60 and 70, the result is 10 + 180/3 = 70. An empty squad
        /// divides by 1 instead of 0 and yields the floored base.
        /// </summary>
        public void ComputeRating()
        {
            double value = m_AvailablePlayers.Sum(gsh => gsh.Rating);
            Data.m_Rating = (int) Math.Floor(ConfigEconomicOrder.BaseRatingValue + value / Math.Max(1, m_AvailablePlayers.Count));
        }

        public PositionsEconomicsSubCH GetPositionsSpecsByJerseyNumber(int jerseyNumber)
            => TeamConfig.GetPositionSpecsByID(GetPositionIdByJerseyNumber(jerseyNumber));

        public bool AsBeenUpdated() => Data.m_HasBeenUpdated;

        public int GetPositionIdByJerseyNumber(int jerseyNumber)
            => FormationInfosHandler.GetPositionIdByJerseyNumber(jerseyNumber);

        /// <summary>
        /// Candidates are market players of the given rank whose jersey number maps to the same
        /// position tag as the requested jersey number under the current formation.
        /// </summary>
        public List<PlayerSubGSH> GetAvailablePlayerInTheMarket(int rank, int jerseyNumber, bool saveGeneration = true)
        {
            // get the positionHandler
            var positionHandler = GetPositionsSpecsByJerseyNumber(jerseyNumber);
            var marketPlayerHandlers = m_MarketPlayerHandlers.FindAll(data =>
                data.Rank == rank && positionHandler.Tag == GetPositionsSpecsByJerseyNumber(data.JerseyNumber).Tag);

            var handler = Config.GetCH<PlayerGenerationCH>();

            // add if needed
            for (var i = marketPlayerHandlers.Count; i < GlobalConfig.PlayersPerMarketRank + 2; i++)
            {
                var playerData = handler.GeneratePlayer(CountryTag, rank, 0);
                playerData.m_JerseyNumber = jerseyNumber;
                var gsh = new PlayerSubGSH(playerData, Context, MainHandler)
                    .BuildData<PlayerSubGSH>();
                marketPlayerHandlers.Add(gsh);
                // Without saveGeneration the new players exist only in the returned list. With it,
                // every generated player is stored in the market, including the ones trimmed from
                // the result.
                if (!saveGeneration) continue;

                m_MarketPlayerHandlers.Add(gsh);
                Data.m_Market.Add(playerData);
            }

            // remove if needed
            if (marketPlayerHandlers.Count > GlobalConfig.PlayersPerMarketRank)
                marketPlayerHandlers.RemoveRange(GlobalConfig.PlayersPerMarketRank,
                    marketPlayerHandlers.Count - GlobalConfig.PlayersPerMarketRank);

            // Returned handlers are shared with m_MarketPlayerHandlers, so this also rewrites the
            // jersey number of the stored market players.
            marketPlayerHandlers.ForEach(player => player.JerseyNumber = jerseyNumber);
            return marketPlayerHandlers;
        }

        public void ClearMarket()
        {
            m_MarketPlayerHandlers.Clear();
            Data.m_Market.Clear();
            OnMarketRefresh?.Invoke();
        }

        /// <summary>
        /// Only user edits pass true: the first sets the has-been-updated flag, and each one bumps
        /// the counter and stamps the current time. Prefabs are reloaded before listeners are
        /// notified.
        /// </summary>
        public void ChangeClubDetails(ClubAppearance appearance, bool increaseUpdatesDone)
        {
            Data.m_Appearance = appearance;
            if (increaseUpdatesDone)
            {
                if (!AsBeenUpdated()) Data.m_HasBeenUpdated = true;
                Data.m_ClubDetailsUpdatesDone++;
                Data.m_LastTimeUpdateClubDetails = DorrobexDate.NowLong;
            }

            RefreshAppearance();
            OnClubDetailsChange?.Invoke();
        }

        /// <summary>
        /// Prefabs are written directly into the saved appearance struct field. The player and
        /// goalkeeper jersey portraits use the jersey key with "Portrait_" and "Portrait_GK_"
        /// prefixes.
        /// </summary>
        private void RefreshAppearance()
        {
            Data.m_Appearance.ClubLogoPrefab =
                AssetBank.GetAsset<UIRenderedContainer>(Appearance.m_LogoKey, false);
            Data.m_Appearance.ClubJerseyPrefab =
                AssetBank.GetAsset<UIRenderedContainer>(Appearance.m_JerseyKey, false);
            Data.m_Appearance.PlayerJerseyPrefab =
                AssetBank.GetAsset<UIRenderedContainer>("Portrait_" + Appearance.m_JerseyKey, false);
            Data.m_Appearance.GKJerseyPrefab =
                AssetBank.GetAsset<UIRenderedContainer>("Portrait_GK_" + Appearance.m_JerseyKey, false);
        }

        /// <summary>
        /// Both squad lists are cleared and refilled with one generated player per club slot, and
        /// each slot's index becomes its jersey number. Slots beyond the FTUE rate table get
        /// StartRank - 1: with 3 rates and 5 slots, slots 3 and 4 use that rank.
        /// </summary>
        public void GeneratePlayers()
        {
            Data.m_AvailablePlayers.Clear();
            m_AvailablePlayers.Clear();
            var rates = Config.GetCH<FtueCH>().InitialPlayerRates;
            var genCH = Config.GetCH<PlayerGenerationCH>();
            var ftueCH = Config.GetCH<FtueCH>();
            for (int i = 0; i < SpecificGlobals.NumberOfPlayersMaxPerClub; i++)
            {
                var data =
                    genCH.GeneratePlayer(CountryTag, rates.Length > i ? rates[i] : ftueCH.StartRank - 1, i);
                data.m_JerseyNumber = i;
                Data.m_AvailablePlayers.Add(data);
                var gsh = new PlayerSubGSH(data, Context, MainHandler);
                gsh.OnRateChange += rating => { ComputeRating(); };
                m_AvailablePlayers.Add(gsh);
                gsh.BuildData<PlayerSubGSH>();
            }
        }
    }

    [Serializable]
    public class ClubSubGSHData : GameSaveData
    {
        public int m_FormationID = 0;
        public int m_Rating = 0;
        public string m_CountryTag;
        public string m_CountryFlagEmoji;

        public Assets.LorriTra.Core.Scripts.DataSystem.GameSave.Timers.TimerData m_RecruitmentDate;
        public List<PlayersSubGSHData> m_AvailablePlayers = new List<PlayersSubGSHData>();
        public int m_OrderNumber = 1;
        public List<PlayersSubGSHData> m_Market = new List<PlayersSubGSHData>();

        public ClubAppearance m_Appearance;
        public int m_ClubDetailsUpdatesDone;
        public bool m_HasBeenUpdated = false;

        public double m_FrenzyChestAmount;
        public long m_LastDailyCollectionEventTime;
        public long m_LastCollectionEventTime;
        public long m_LastUpgradeTime;
        public int m_NbEventsSinceLastBusiness;
        public long m_LastTimeUpdateClubDetails;


        /// <summary>
        /// The recruitment timer is created at the current time, and BuildData later gives it its
        /// duration from config.
        /// </summary>
        public ClubSubGSHData(int numberOrder, int formationID, string countryTag)
        {
            m_OrderNumber = numberOrder;
            m_FormationID = formationID;
            m_CountryTag = countryTag;
            m_RecruitmentDate = new Assets.LorriTra.Core.Scripts.DataSystem.GameSave.Timers.TimerData(DorrobexDate.NowLong, 0);
        }
    }

    [Serializable]
    public struct ClubAppearance
    {
        public string m_TypeName;
        public string m_CityName;
        public bool m_IsNameReverse;
        public string m_LogoKey;
        public string m_JerseyKey;
        public string[] m_ClubColors;
        /// <summary>
        /// Gives the same ordering as ClubSubGSH.ClubName, translating both parts on each read.
        /// </summary>
        public string m_ClubName => !m_IsNameReverse
            ? m_TypeName.Translate() + " " + m_CityName.Translate()
            : m_CityName.Translate() + " " + m_TypeName.Translate();

        /// <summary>
        /// Each stored string maps to exactly one Color, so indices in the result match
        /// m_ClubColors.
        /// </summary>
        public Color[] ClubColors => m_ClubColors.Select(s =>
             {
                 ColorUtility.TryParseHtmlString(s, out var color);
                 return color;
             }).ToArray();

        public UIRenderedContainer ClubLogoPrefab { get; set; }
        public UIRenderedContainer ClubJerseyPrefab { get; set; }
        public UIRenderedContainer PlayerJerseyPrefab { get; set; }
        public UIRenderedContainer GKJerseyPrefab { get; set; }

        /// <summary>
        /// A null colour array gives black, and an index past the end gives white. With the three
        /// default colours, index 3 returns white. A negative index passes the length check and
        /// throws IndexOutOfRangeException when the array is read.
        /// </summary>
        public Color GetClubColor(int colorIndex)
        {
            if (m_ClubColors == null)
                return Color.black;
            // convert html
            if (m_ClubColors.Length > colorIndex)
            {
                ColorUtility.TryParseHtmlString(m_ClubColors[colorIndex], out var color);
                return color;
            }

            return Color.white;
        }

        public Color PrimaryColor => GetClubColor(0);

        public Color SecondaryColor => GetClubColor(1);
    }
}
