/*
 * Wraps one saved player record and derives display and economy values from its rank, level, XP,
 * skills and jersey number: star tier, rating, generation delay and idle stacks to collect. The
 * constructor fetches the economic, club and FTUE configs. BuildData then resolves the rank,
 * level, club-count and position specs, so any value that reads them is valid only after BuildData
 * has run. SetRank, LevelUp, AssignToClub and the skill setters write the record, re-resolve the
 * specs that depend on the change, recompute the rating where needed and raise the matching
 * events.
 */
using System;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;
using Assets.Scripts.Game.Data.GameConfigurations.Players;
using UnityEngine;
using Assets.Scripts.Game.Data.GameConfigurations.Players.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.Data.GameConfigurations.Team;
using Assets.Scripts.Game.Data.GameConfigurations.Team.sub;

namespace Assets.Scripts.Game.Data.GameSaves.sub
{
    public class PlayerSubGSH : ModelSubGSH<PlayersSubGSHData, GlobalGSH>
    {
        /// <summary>
        /// Held only in memory, not in the saved record, so it starts again at zero whenever the
        /// handler is rebuilt.
        /// </summary>
        private float m_GenerationProgression = 0;

        #region ConfigCH
        protected PlayerEconomicCH ConfigEconomic { get; }
        protected FtueCH ConfigFtue { get; }
        public PlayerEconomicSubCH ConfigEconomicRank { get; private set; }
        public PlayerRankAppearanceSubCH ConfigAppearance { get; private set; }
        public PlayerLevelingInfoCH ConfigLevel { get; private set; }
        public ClubEconomicSpecsSubCH ConfigClubSpecs { get; private set; }
        public ClubEconomicCH ConfigClub { get; private set; }
        public ClubSubGSH Club { get; private set; }
        public PositionsEconomicsSubCH ConfigPosition { get; private set; }
        #endregion

        #region Events
        public event Action<int> OnRankLevelUp;
        public event Action<int> OnLevelUp;
        public event Action<int> OnXpChange;
        public event Action<int> OnRateChange;
        /// <summary>
        /// Carries the new star count and whether the level-up also crossed the larger step worked
        /// out in LevelUp.
        /// </summary>
        public event Action<int, bool> OnStarLevelChange;
        public event Action<GameObject> OnStarStepChange;
        public event Action<float> OnGenerationDelayChange;
        #endregion

        #region Accesseurs
        public PlayersSubGSHData PlayerData => Data;
        public bool IsFtuePlayer => Rank < ConfigFtue.StartRank;
        public string Name => IsFtuePlayer ? Data.m_Name.Translate() : $"{Data.m_FirstName.Translate()} {Data.m_Name.Translate()}";
        /// <summary>
        /// Takes the first character of the translated first name and a dot, with no space before
        /// the name, so "Ana" and "Silva" give "A.Silva". An empty first name leaves just the name.
        /// </summary>
        public string ShortedName => $"{(string.IsNullOrEmpty(Data.m_FirstName.Translate()) ? "" : Data.m_FirstName.Translate()[0] + ".")}{Data.m_Name.Translate()}";
        public int Rank => Data.m_Rank;
        public int Level => Data.m_Level;
        public int StarLevel
        {
            get
            {
                if (Level == ConfigEconomic.MaxLevel)
                    return ConfigEconomic.NbStarsInStep;
                // Zero-based star step, wrapped by the number of stars per step. With 10 levels
                // per step and 5 stars, levels 1 to 10 give 0, level 11 gives 1, and level 51
                // gives 50 / 10 % 5 = 0.
                int starLevel = ((Data.m_Level - 1) / ConfigEconomic.NbLevelsInStarStep) % ConfigEconomic.NbStarsInStep;
                if (Level > ConfigEconomic.NbLevelsInStarStep)
                {
                    // Past the first step, a wrap to 0 means the step is full, so level 51 in that
                    // example shows 5 stars. Inside the first step, 0 stays 0.
                    if (starLevel == 0)
                        return ConfigEconomic.NbStarsInStep;
                    return starLevel;
                }
                else
                    return starLevel;
            }
        }

        public float GenerationProgression
        {
            get => m_GenerationProgression;
            set
            {
                m_GenerationProgression = value;
                OnGenerationDelayChange?.Invoke(value);
            }
        }

        public float StarLevelProgression
        {
            get
            {
                if (Level >= ConfigEconomic.MaxLevel && StarLevel >= ConfigEconomic.NbStarsInStep)
                    return 0.999999f;
                return ConfigEconomic.GetStarLevelProgression(Level, Xp);
            }
        }

        public long StacksSinceLastCollect
        {
            get
            {
                // The difference is divided by 1000 in integer arithmetic before the division by
                // the double delay, and the result is truncated. A difference of 95,500 with a
                // delay of 10 gives 95 / 10 = 9.5, so 9 stacks.
                return (long)((DorrobexDate.NowLong - Data.m_LastCollectDate) / 1000L / GenerationDelayContext);
            }
        }

        public int Xp
        {
            get => Data.m_Xp;
            set
            {
                Data.m_Xp = value;
                // Raised only from this setter. LevelUp writes the field directly, so its XP reset
                // raises no OnXpChange.
                OnXpChange?.Invoke(Data.m_Xp);
            }
        }

        public int JerseyNumber
        {
            get => Data.m_JerseyNumber;
            set
            {
                Data.m_JerseyNumber = value;
                // A new number can mean new position specs, so RefreshPosition re-resolves them
                // and recomputes the rating.
                RefreshPosition();
            }
        }
        public int Rating => Data.m_Rating;

        public string Country => Data.m_Country;

        public PlayerAppearance Appearance => Data.m_Appearance;

        /// <summary>
        /// Product of the rank delay, the level's boost speed and the club-count factor. All three
        /// specs are first set in BuildData; SetRank re-resolves the rank spec and LevelUp
        /// re-resolves the level spec.
        /// </summary>
        public double GenerationDelayContext => ConfigEconomicRank.GenerationDelay * ConfigLevel.GenerationBoostSpeed * ConfigClubSpecs.CollectDelayFactor;

        public DateTime LastGenerationRevenue
        {
            get => DorrobexDate.LongToDate(Data.m_LastGenerationRevenue);
            private set => Data.m_LastGenerationRevenue = DorrobexDate.SerializeDate(value);
        }

        public double AvailableAmount
        {
            get => Data.m_AvailableAmount;
            set
            {
                double previous = Data.m_AvailableAmount;
                // The stored amount is rounded up, but the event gets the unrounded change. From
                // 10, setting 12.3 stores 13 and reports 2.3.
                Data.m_AvailableAmount = Math.Ceiling(value);
                OnAvailableAmountChange?.Invoke(value - previous);
            }
        }
        /// <summary>
        /// These are plain delegate fields rather than events, so outside code can assign them as
        /// well as add handlers.
        /// </summary>
        public Action OnGatherMoney;
        public Action<double> OnAvailableAmountChange;
        public Action OnLastGeneratedRevenueChange;
        public Action OnFormationChanged;

        public List<int> Skills => Data.m_Skills;
        #endregion

        public PlayerSubGSH(PlayersSubGSHData data, DataContext context, GlobalGSH mainHandler) : base(data, context, mainHandler)
        {
            ConfigEconomic = Config.GetCH<PlayerEconomicCH>();
            ConfigClub = Config.GetCH<ClubEconomicCH>();
            ConfigFtue = Config.GetCH<FtueCH>();
        }

        protected override void BuildData()
        {
            base.BuildData();
            // These specs are resolved before RefreshPosition and ComputeRating because both read
            // them.
            ConfigEconomicRank = ConfigEconomic.GetSpecsByRank(Rank);
            ConfigAppearance = ConfigEconomic.GetAppearancesByRank(Rank);
            ConfigLevel = ConfigEconomic.GetLevelingSpecsByLevel(Level);
            ConfigClubSpecs = ConfigClub.GetSpecsByClubNumber(MainHandler.ActiveClubCount);
            LastGenerationRevenue = DorrobexDate.LongToDate(Data.m_LastGenerationRevenue);
            Club = MainHandler.GetClubOfAPlayer(this);
            // From here on, every skill change through LevelUpSkill, SetSkillLevel or ResetSkills
            // recomputes the rating.
            OnSkillLevelUp += ComputeRating;
            RefreshPosition();
            ComputeRating();
        }

        public void CollectAvailableAmount()
        {
            AvailableAmount = 0;
            // Moving the collect date to now makes StacksSinceLastCollect count from zero again.
            Data.m_LastCollectDate = DorrobexDate.NowLong;
            OnGatherMoney?.Invoke();
        }

        public void RefreshGenerationDate(DateTime date)
        {
            LastGenerationRevenue = date;
            OnLastGeneratedRevenueChange?.Invoke();
        }

        public void SetRank(int newRank)
        {
            Data.m_Rank = newRank;
            RefreshGenerationDate(DorrobexDate.Now);
            ComputeRating();
            ConfigEconomicRank = ConfigEconomic.GetSpecsByRank(Rank);
            ConfigAppearance = ConfigEconomic.GetAppearancesByRank(Rank);
            OnRankLevelUp?.Invoke(Data.m_Rank);
        }

        public void RefreshPosition()
        {
            Club = MainHandler.GetClubOfAPlayer(this);
            // Falls back to an active club whose market list holds this player. If neither lookup
            // finds a club, ConfigPosition keeps its previous value.
            ClubSubGSH club = Club ?? MainHandler.m_ActiveClubsHandlers.Find(c => c.m_MarketPlayerHandlers.Contains(this));
            if (club)
                ConfigPosition = club.GetPositionsSpecsByJerseyNumber(JerseyNumber);
            ComputeRating();
        }

        public void LevelUp(int amountOfLevel)
        {
            int precLvl = Level - 1;
            Data.m_Level += amountOfLevel;
            Data.m_Xp = 0;
            ConfigLevel = ConfigEconomic.GetLevelingSpecsByLevel(Level);
            OnLevelUp?.Invoke(amountOfLevel);
            int nextLvl = Level - 1;

            int precVStarLvlByStep = (precLvl - (precLvl % ConfigEconomic.NbLevelsInStarStep)) / ConfigEconomic.NbLevelsInStarStep;
            int nextVStarLvlByStep = (nextLvl - (nextLvl % ConfigEconomic.NbLevelsInStarStep)) / ConfigEconomic.NbLevelsInStarStep;

            // Star events are raised only when the level moves into a later step. Take 10 levels
            // per step and 50 per full star step. Going from 10 to 11 gives steps 0 and 1, and
            // changeStar is true because the old level was inside the first step. Going from 20 to
            // 21 gives steps 1 and 2, but (19 - 11) / 50 and (21 - 11) / 50 are both 0, so
            // changeStar is false.
            if (precVStarLvlByStep < nextVStarLvlByStep)
            {
                // Change boolean when big step
                bool changeStar = (precLvl <= ConfigEconomic.NbLevelsInStarStep && Level > ConfigEconomic.NbLevelsInStarStep) ||
                    (Level > ConfigEconomic.NbLevelsInStarStep &&
                        ((precLvl - ConfigEconomic.NbLevelsInStarStep - 1) / ConfigEconomic.NbLevelsInFullStarStep != (Level - ConfigEconomic.NbLevelsInStarStep - 1) / ConfigEconomic.NbLevelsInFullStarStep));

                OnStarLevelChange?.Invoke(StarLevel, changeStar);

                if (changeStar)
                    OnStarStepChange?.Invoke(ConfigEconomic.GetCurrentStarPrefab(Level));
            }
        }

        public void AssignToClub(int jerseyNumber)
        {
            Club = MainHandler.GetClubOfAPlayer(this);
            // The JerseyNumber setter already calls RefreshPosition, so it runs twice here and the
            // rating is computed twice.
            JerseyNumber = jerseyNumber;
            RefreshPosition();
            RefreshGenerationDate(DorrobexDate.Now);
        }

        /// <summary>
        /// Rank base rating plus, per skill, its position factors weighted by the rank's increase value.
        /// </summary>
        public void ComputeRating()
        {
            // Looked up by the current rank rather than taken from the cached rank specs, so the
            // result is correct even though SetRank calls this before updating that cache.
            PlayerEconomicSubCH rankConfig = ConfigEconomic.GetSpecsByRank(Rank);
            TeamEconomicCH teamConfig = Config.GetCH<TeamEconomicCH>();
            double rating = rankConfig.RatingBaseValue;
            // With no position specs the loop is skipped and the rating is the rank base alone.
            // FactorsIds needs an entry for every skill index.
            for (int i = 0; ConfigPosition != null && i < SkillCount; i++)
            {
                PositionsFactorsSubCH factors = teamConfig.GetPositionFactorsByID(ConfigPosition.FactorsIds[i]);
                // A skill at level 1 adds only its base factor. With increase value 2, factors 1
                // and 0.5, and skill level 3, it adds 2 * (1 + 0.5 * 2) = 4.
                rating += rankConfig.RatingIncreaseValue * (factors.FootBallSkillRatingBaseFactor + factors.FootBallSkillRatingIncreaseFactor * (GetSkillLevel(i) - 1));
            }
            Data.m_Rating = (int)Math.Floor(rating);
            OnRateChange?.Invoke(Data.m_Rating);
        }

        public int SkillCount => Data.m_Skills.Count;

        public void LevelUpSkill(int skillIndex, int amount)
        {
            // The index must fall inside the skill list. The event runs the rating recomputation
            // hooked up in BuildData.
            Data.m_Skills[skillIndex] += amount;
            OnSkillLevelUp?.Invoke();
        }

        public void SetSkillLevel(int skillIndex, int newLevel)
        {
            Data.m_Skills[skillIndex] = newLevel;
            OnSkillLevelUp?.Invoke();
        }

        public int GetSkillLevel(int skillId)
        {
            return Data.m_Skills[skillId];
        }

        public Action OnSkillLevelUp;

        public override string ToString()
        {
            return $"Name : {Name}  ";
        }

        public void ResetSkills()
        {
            for (int i = 0; i < Data.m_Skills.Count; i++)
            {
                Data.m_Skills[i] = 1;
            }
            OnSkillLevelUp?.Invoke();
        }
    }
}
