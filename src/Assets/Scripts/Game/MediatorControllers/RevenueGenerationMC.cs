/*
 * Generates idle SC income for every player in active clubs, stores it on each player until it is
 * collected, and prices skill upgrades and skill income from club, rank and position configs.
 * Update measures the time since the last user presence, ticks the global boost, generates income,
 * then stamps the new presence date. A long absence that produced income is added to the AFK
 * totals and switches GenerateRevenue off. After that, Update does nothing until the flag is set
 * back to true. m_DeltaSinceLastPresence is shared between Update and the per-player calculation,
 * so an outside call to GenerateRevenueProcess uses the value from the last Update. Collecting
 * income can randomly grant user XP. Watching an ad can start or extend the global boost. An IMGUI
 * panel lets a tester inspect and change players directly.
 */
using Assets.Scripts.Game.Data.GameConfigurations.Clubs;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub;
using Assets.Scripts.Game.Data.GameConfigurations.Players;
using Assets.Scripts.Game.Data.GameConfigurations.Players.sub;
using Assets.Scripts.Game.Data.GameConfigurations.Team;
using Assets.Scripts.Game.Data.GameConfigurations.Team.sub;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.Data.GameSaves.sub;
using UnityEngine;
using System;
using Assets.LorriTra.Core.Scripts.Router.Controller.Mediator;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService.sub;
using Assets.Scripts.Game.Data.GameConfigurations.Globals;
using Assets.LorriTra.Addons.Scripts.Services.GameDataUpdate;
using Assets.LorriTra.Addons.Scripts.Data.Currency;

namespace Assets.Scripts.Game.MediatorControllers
{
    public class RevenueGenerationMC : MediatorController
    {
        /// <summary>
        /// While false, Update returns at once: no generation happens and the presence date is not
        /// stamped.
        /// </summary>
        public bool GenerateRevenue { get; set; } = true;

        #region properties

        #region global saved vars

        protected GlobalGSH GlobalGameData { get; }

        #endregion

        #region configurations

        protected EconomicGlobalCH ConfigsEconomicGlobals { get; }

        protected CurrencyContainerSubGSH Currencies { get; }
        protected ClubEconomicCH ClubEconomics { get; }
        protected PlayerEconomicCH PlayerEconomics { get; }
        protected TeamEconomicCH TeamEconomics { get; }

        #endregion

        #region gamesaved vars

        protected double m_DeltaTime;
        /// <summary>
        /// Seconds since the last presence, read by GenerateRevenuePlayerLevel to choose the AFK
        /// factor.
        /// </summary>
        protected double m_DeltaSinceLastPresence;

        #endregion

        #endregion

        #region GUI vars
        /// <summary>
        /// IMGUI layout state, recomputed on every OnGUI call.
        /// </summary>
        Vector2 m_StartPoint;
        Vector2 m_Size;
        const int Margin = 10;
        const int GlobalYStart = 100;
        Vector2 m_scrollPos;
        MediatorControllerGUI m_Infos;

        #endregion

        public RevenueGenerationMC(ContextMC context) : base(context)
        {
            GlobalGameData = GameSave.GetGSH<GlobalGSH>();

            ConfigsEconomicGlobals = Config.GetCH<EconomicGlobalCH>();
            Currencies = GlobalGameData.User.Currency;
            ClubEconomics = Config.GetCH<ClubEconomicCH>();
            PlayerEconomics = Config.GetCH<PlayerEconomicCH>();
            TeamEconomics = Config.GetCH<TeamEconomicCH>();

            GUIName = "$";
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// The elapsed time must be read before LastUserPresenceDate is overwritten, and generation
        /// must run in between, because the AFK factor depends on that elapsed time.
        /// </summary>
        public override void Update(double deltaTime)
        {
            if (!GenerateRevenue)
                return;

            m_DeltaTime = deltaTime;
            base.Update(deltaTime);

            DateTime currentDate = DorrobexDate.Now;
            m_DeltaSinceLastPresence = DorrobexDate.GetElapsedTime(GlobalGameData.LastUserPresenceDate, currentDate);

            UpdateGlobalBoost(GlobalGameData);

            double generatedAmount = GenerateRevenueProcess(currentDate);
            GlobalGameData.LastUserPresenceDate = currentDate;

            // Fermer presence date
            {
                // An absence longer than AFKTriggerThreshold that yielded income is recorded for
                // an AFK summary.
                if (m_DeltaSinceLastPresence > ConfigsEconomicGlobals.AFKTriggerThreshold && generatedAmount > 0)
                {
                    GlobalGameData.AfkRevenueAmount += generatedAmount;
                    GlobalGameData.AfkTime += m_DeltaSinceLastPresence;
                    GenerateRevenue = false;
                }
            }
        }

        /// <summary>
        /// Ticks the boost timer while it runs. Once it is over, GlobalBoostIndex returns to 0, so
        /// AddGlobalBoostCap starts again from the first ad duration.
        /// </summary>
        private void UpdateGlobalBoost(GlobalGSH handler)
        {
            if (!handler.GlobalBoost.IsOver)
                handler.GlobalBoost.UpdateTimer();
            if (handler.GlobalBoost.IsOver && handler.GlobalBoostIndex > 0)
                handler.GlobalBoostIndex = 0;

        }


        #region Ranking

        /// <summary>
        /// With isTrueGeneration false this is a preview: amounts are computed, but players' stored
        /// amounts, dates, progression and logs are left alone.
        /// </summary>
        public double GenerateRevenueProcess(DateTime referenceDate, bool isTrueGeneration = true)
        {
            double generatedAmountGlobal = 0;
            foreach (ClubSubGSH el in GlobalGameData.m_ActiveClubsHandlers)
            {
                generatedAmountGlobal += GenerateRevenueClubLevel(el, referenceDate, isTrueGeneration);
            }

            return generatedAmountGlobal;
        }

        private double GenerateRevenueClubLevel(ClubSubGSH clubHandler, DateTime referenceDate, bool isTrueGeneration)
        {
            double generatedAmount = 0;
            foreach (PlayerSubGSH el in clubHandler.m_AvailablePlayers)
            {
                generatedAmount += el.IsFtuePlayer ? 0 : GenerateRevenuePlayerLevel(el, clubHandler, referenceDate, isTrueGeneration);
            }

            return generatedAmount;
        }

        /// <summary>
        /// Pays only for whole generation cycles. Example: a 5 s delay with 12 s elapsed gives 2
        /// cycles and a UI progression of 0.4. The raw amount is rate × 5 × 2 × frenzy factor.
        /// </summary>
        private double GenerateRevenuePlayerLevel(PlayerSubGSH player, ClubSubGSH club, DateTime referenceDate, bool isTrueGeneration)
        {
            double timeSinceLastGeneration = DorrobexDate.GetElapsedTime(player.LastGenerationRevenue, referenceDate);

            // The AFK factor applies only past AFKStartDuration. It counts as AFK only when that
            // factor is below 1, and only then is it scaled by the rank and club AFK rate factors.
            double afkFactor = m_DeltaSinceLastPresence > ConfigsEconomicGlobals.AFKStartDuration ? ConfigsEconomicGlobals.GetAFKFactor(m_DeltaSinceLastPresence) : 1;
            bool isAfk = afkFactor < 1;

            if (isAfk)
                afkFactor *= player.ConfigEconomicRank.AFKIncomeRateFactor * club.ConfigEconomicOrder.AFKIncomeRateFactor;

            // The club's frenzy delay factor scales the player's cycle length.
            double generationDelayTimeContext = player.GenerationDelayContext * club.FrenzyGenerationDelayFactor;

            if (isTrueGeneration)
                player.GenerationProgression = (float)((timeSinceLastGeneration % generationDelayTimeContext) / generationDelayTimeContext); // for UI

            double amount = 0;
            if (generationDelayTimeContext <= timeSinceLastGeneration)
            {
                // Flooring leaves partial cycles unpaid.
                double generationIteration = Math.Floor(timeSinceLastGeneration / generationDelayTimeContext);
                double rawAmount = GetPlayerIncomeRate(club, player) * generationDelayTimeContext * generationIteration * club.FrenzyIncomeRateFactor;

                double amountWithBoost = 0;

                if (isAfk)
                    amountWithBoost = rawAmount * afkFactor * player.ConfigLevel.IncomeAFKBoost;
                else
                    amountWithBoost = rawAmount * player.ConfigLevel.IncomeBoost;


                // Global boost
                double durationWithoutBoost = timeSinceLastGeneration - GlobalGameData.GlobalBoost.OverDuration / 1000.0;
                // The ratio is (elapsed − OverDuration in seconds) / elapsed, clamped at 0.
                // Example: 100 s elapsed with OverDuration 40000 ms gives 0.6, so a boost factor
                // of 2 becomes 1 + 1 × 0.6 = 1.6. An OverDuration longer than the elapsed time
                // leaves the multiplier at 1.
                double durationWithBoostRatio = Math.Max(durationWithoutBoost / timeSinceLastGeneration, 0);

                double elementGlobalBoost = (1f + (GlobalGameData.GlobalBoost.BoostFactor - 1f) * durationWithBoostRatio);

                amount = amountWithBoost * elementGlobalBoost;

                if (amount < 0)
                    Debug.LogError($"Negative amount ! : last presence :  {GlobalGameData.LastUserPresenceDate}  last gen : {player.LastGenerationRevenue}  amount : {amount} afk factor {afkFactor} inform KT if you see this error line");

                if (isTrueGeneration)
                {
                    SaveDataPlayerAmount(player, amount, generationDelayTimeContext, generationIteration);
                    
                    LogSystem.LogMessage($"<b>Gen SC</b> : x{elementGlobalBoost}(globalBoost) generated amount → {amount}\n" +
                        $"Income raw {rawAmount} x AFK factor {afkFactor} AFK duration {Math.Floor(m_DeltaSinceLastPresence)}\n" +
                        $"Presence Boost {player.ConfigLevel.IncomeBoost} - AFK boost {player.ConfigLevel.IncomeAFKBoost}\n",
                        $"Player {player.JerseyNumber}");
                }
            }

            return amount;
        }

        /// <summary>
        /// The generation date moves forward only by the paid cycles (2 × 5 s = 10 s in the example
        /// above), not to now, so the 2 s remainder counts toward the next cycle.
        /// </summary>
        private void SaveDataPlayerAmount(PlayerSubGSH player, double totalAmountAdded, double generationDelay, double iteration)
        {
            player.AvailableAmount += totalAmountAdded;
            player.RefreshGenerationDate(player.LastGenerationRevenue.AddMilliseconds(generationDelay * iteration * 1000));
        }


        /// <summary>
        /// Reads the stack count and available amount before TryGatherPlayerMoney clears them. The
        /// returned amount is what was collected, and the XP is 0 when no roll succeeded.
        /// </summary>
        public Tuple<double, float> GatherPlayerMoney(PlayerSubGSH playerHandler)
        {
            // get
            UserManagementMC userMc = Mediators.GetMC<UserManagementMC>();
            long nbIncomeGeneration = playerHandler.StacksSinceLastCollect;
            double amountToBeCollected = playerHandler.AvailableAmount;

            TryGatherPlayerMoney(playerHandler);

            // xp computations
            ClubEconomicSpecsSubCH clubConfig = ClubEconomics.GetSpecsByClubNumber(GlobalGameData.ActiveClubCount);
            PlayerEconomicSubCH playerConfig = PlayerEconomics.GetSpecsByRank(playerHandler.Rank);

            float baseXpChance = ConfigsEconomicGlobals.BaseChancesToGetXP;
            float clubXpChance = clubConfig.ChancesToGetXp;
            float playerXpChance = playerConfig.ChancesToGetXP;
            float incomeGenerationsWeight = ConfigsEconomicGlobals.NbIncomeGenerationsWeightingFactor;

            float xpEarned = 0;
            if (!GameSave.GetGSH<GlobalGSH>().User.LockedXPGain)
            {
                // The chances are percentages. Example: 10 + 5 + 5 + 4 stacks × 2.5 = 30, so the
                // roll succeeds when the random value is below 0.30.
                float totalPercentage = baseXpChance + clubXpChance + playerXpChance + (nbIncomeGeneration * incomeGenerationsWeight);

                if (UnityEngine.Random.Range(0f, 1f) < (totalPercentage / 100))
                {
                    float baseXPNumber = ConfigsEconomicGlobals.BaseXPFromCollect;
                    float clubFactor = clubConfig.XPFromCollectFactor;
                    float playerFactor = playerConfig.XPFromCollectFactor;
                    
                    xpEarned = baseXPNumber * clubFactor * playerFactor;
                    userMc.AddXp(xpEarned);
                }
            }
            // Saves whether or not XP was gained or XP gain is locked.
            userMc.Save(false);

            return new Tuple<double, float>(amountToBeCollected, xpEarned);
        }

        /// <summary>
        /// Moves the player's available amount into the user's SC and clears it on the player.
        /// </summary>
        private bool TryGatherPlayerMoney(PlayerSubGSH playerHandler)
        {
            GlobalGameData.User.Currency.Add(CurrencyType.SC, playerHandler.AvailableAmount);
            playerHandler.CollectAvailableAmount();

            return true;
        }
        #endregion

        /// <summary>
        /// Sum of raw per-player rates over active clubs, skipping FTUE players. No level, frenzy,
        /// AFK or global boost is applied.
        /// </summary>
        public double IncomeRate
        {
            get
            {
                double result = 0;

                foreach (ClubSubGSH el in GlobalGameData.m_ActiveClubsHandlers)
                {
                    foreach (PlayerSubGSH player in el.m_AvailablePlayers)
                    {
                        if (!player.IsFtuePlayer)
                            result += GetPlayerIncomeRate(el, player);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Adds the income rate of every skill. Income grows linearly with skill level, so a
        /// level-0 skill adds nothing.
        /// </summary>
        public double GetPlayerIncomeRate(ClubSubGSH clubHandler, PlayerSubGSH playerHandler)
        {
            double res = 0;
            int posID = playerHandler.ConfigPosition.ID;
            for (int i = 0; i < playerHandler.SkillCount; i++)
            {
                res += GetSkillIncomeRate(clubHandler.OrderNumber, playerHandler.Rank, posID, i, playerHandler.GetSkillLevel(i));
            }

            return res;
        }

        /// <summary>
        /// Applies only the level boost, plus the global boost factor while time remains on it.
        /// Frenzy and AFK factors are left out.
        /// </summary>
        public double GetPlayerIncomeRateWithBoosts(ClubSubGSH clubHandler, PlayerSubGSH playerHandler)
        {
            double raw = GetPlayerIncomeRate(clubHandler, playerHandler);
            double levelBoost = playerHandler.ConfigLevel.IncomeBoost;
            Double globalBoost = GlobalGameData.GlobalBoost.RemainingTime > 0 ? GlobalGameData.GlobalBoost.BoostFactor : 1;

            return (raw * levelBoost) * globalBoost;
        }

        #region Global boost
        /// <summary>
        /// Each ad grants the next duration from the ad config, indexed by GlobalBoostIndex, until
        /// the index reaches GlobalBoostCount. A finished boost restarts with that duration, and a
        /// running one is extended. All unsaved states are then saved.
        /// </summary>
        public void AddGlobalBoostCap()
        {
            AdContextVariablesSubCH contextVarHandler = Config.GetCH<AdsServiceCH>().m_ContextVariablesHandler;
            if (contextVarHandler.GlobalBoostCount <= GlobalGameData.GlobalBoostIndex)
                return;

            int duration = contextVarHandler.GetBoostDurationByIndex(GlobalGameData.GlobalBoostIndex);

            if (GlobalGameData.GlobalBoost.IsOver)
            {
                GlobalGameData.GlobalBoost.SetDuration(duration);
                GlobalGameData.GlobalBoost.RestartTimer();
            }
            else
            {
                GlobalGameData.GlobalBoost.AddDuration(duration);
            }

            ++GlobalGameData.GlobalBoostIndex;

            Services.Get<GameDataUpdateTP>().SaveAllUnsavedStates();
        }

        #endregion

        public string GetDisplayForm(double amount, int translationId)
        {
            return Currencies.GetDisplayForm(amount, translationId);
        }


        /// <summary>
        /// Passes -1 as the translation id for the plain display form.
        /// </summary>
        public string GetDisplayForm(double amount)
        {
            return Currencies.GetDisplayForm(amount, -1);
        }

        #region Skills
        /// <summary>
        /// Cost is ceil(BaseCost × CostFactor × (BaseCostFactor + CostCoefIncreaseValue)^level ×
        /// UpgradeCostFactor). Example: 100 × 1.15² × 1 = 132.25, which becomes 133. The position's
        /// FactorsIds is indexed by skillId.
        /// </summary>
        public double GetCostToLevelUpSkill(int clubNumber, int rank, int positionId, int skillId, int skillLevel)
        {
            ClubEconomicSpecsSubCH clubConfig = ClubEconomics.GetSpecsByClubNumber(clubNumber);
            PlayerEconomicSubCH playerConfig = PlayerEconomics.GetSpecsByRank(rank);
            PositionsEconomicsSubCH positionConfig = TeamEconomics.GetPositionSpecsByID(positionId);
            PositionsFactorsSubCH factorsConfig = TeamEconomics.GetPositionFactorsByID(positionConfig.FactorsIds[skillId]);

            double costBase = clubConfig.BaseCost * playerConfig.CostFactor;
            double costFactor = Math.Pow(clubConfig.BaseCostFactor + playerConfig.CostCoefIncreaseValue, skillLevel);

            return Math.Ceiling(costBase * costFactor * factorsConfig.UpgradeCostFactor);
        }

        /// <summary>
        /// Income is BaseIncomeRate × rank factor × position skill factor × level, so it is linear
        /// in level.
        /// </summary>
        public double GetSkillIncomeRate(int clubNumber, int rank, int positionId, int skillId, int skillLevel)
        {
            ClubEconomicSpecsSubCH clubConfig = Config.GetCH<ClubEconomicCH>().GetSpecsByClubNumber(clubNumber);
            PlayerEconomicSubCH playerConfig = Config.GetCH<PlayerEconomicCH>().GetSpecsByRank(rank);
            TeamEconomicCH teamConfig = Config.GetCH<TeamEconomicCH>();
            PositionsEconomicsSubCH positionConfig = teamConfig.GetPositionSpecsByID(positionId);
            PositionsFactorsSubCH factorsConfig = teamConfig.GetPositionFactorsByID(positionConfig.FactorsIds[skillId]);

            return clubConfig.BaseIncomeRate * playerConfig.IncomeRateFactor * factorsConfig.IncomeGeneratedFactor * skillLevel;
        }

        /// <summary>
        /// Adds only the player level boost, with no frenzy, AFK or global boost.
        /// </summary>
        public double GetSkillIncomeRateWithBoost(ClubSubGSH clubHandler, PlayerSubGSH playerHandler, int positionId, int skillId, int skillLevel)
        {
            return GetSkillIncomeRate(clubHandler.OrderNumber, playerHandler.Rank, positionId, skillId, skillLevel) * playerHandler.ConfigLevel.IncomeBoost;
        }

        #endregion  

        #region GUI

        /// <summary>
        /// The scroll content height allows 11 player blocks. Each player of the selected club is
        /// drawn as one block.
        /// </summary>
        public override void OnGUI(MediatorControllerGUI infos)
        {
            base.OnGUI(infos);
            m_Infos = infos;

            int drawIterator = 0;
            m_Size = new Vector2(Screen.width - infos.m_UniversalMargin.x * 2, Screen.height * .3f);
            m_StartPoint = new Vector2((Screen.width / 2) - (m_Size.x / 2) - 18, GlobalYStart);

            m_scrollPos = GUI.BeginScrollView(new Rect(m_StartPoint, new Vector2(m_Size.x + 18, Screen.height - 200)), m_scrollPos, new Rect(0, 0, m_Size.x, (m_Size.y + Margin) * 11));
            
            foreach (PlayerSubGSH el in infos.m_SelectedClub.m_AvailablePlayers)
            {
                DisplayPlayerGUI(el, drawIterator++, infos.m_SelectedClub);
            }

            GUI.EndScrollView(true);
        }

        /// <summary>
        /// The block is split into SkillCount + 2 rows of four columns. The first two rows form the
        /// header, and the skills follow.
        /// </summary>
        private void DisplayPlayerGUI(PlayerSubGSH playerHandler, int position, ClubSubGSH club)
        {
            int length = playerHandler.SkillCount;
            Rect globalBox = new Rect(new Vector2(0, GlobalYStart/2 + (m_Size.y + Margin) * position), m_Size);
            Rect partBox = new Rect(globalBox.position, new Vector2(m_Size.x, m_Size.y / (length + 2)));
            Rect partPartBox = partBox;
            partPartBox.width = partBox.width / 4;

            DisplayPlayerHeader(globalBox, partBox, partPartBox, position, playerHandler, club);
            DisplaySkillList(length, globalBox, partBox, partPartBox, playerHandler, club);
        }

        /// <summary>
        /// Rank Up, Reset and the Level button change the player directly, without spending or
        /// validation.
        /// </summary>
        private void DisplayPlayerHeader(Rect globalBox, Rect partBox, Rect partPartBox, int position, PlayerSubGSH playerHandler, ClubSubGSH club)
        {
            GUI.Box(globalBox, "");

            PositionsEconomicsSubCH positionConfig = playerHandler.ConfigPosition;

            partPartBox.x = partBox.x + partPartBox.width * 0;
            if (GUI.Button(partPartBox, "Gather money", m_Infos.boxStyle))
            {
                GatherPlayerMoney(playerHandler);
            }

            partPartBox.x = partBox.x + partPartBox.width * 1;
            GUI.Box(partPartBox, playerHandler.Name + " rate " + playerHandler.Rating + " \n " + positionConfig.Name, m_Infos.boxStyle);

            partPartBox.x = partBox.x + partPartBox.width * 2;
            GUI.Box(partPartBox, Currencies.GetDisplayForm(playerHandler.AvailableAmount, -1), m_Infos.boxStyle);

            partPartBox.x = partBox.x + partPartBox.width * 3;
            if (GUI.Button(partPartBox, "Rank Up : " + playerHandler.Rank, m_Infos.boxStyle))
            {
                playerHandler.SetRank(playerHandler.Rank + 1);
            }

            // line 2
            partBox.y = globalBox.y + partBox.size.y * 1;

            partPartBox.y = partBox.y;
            partPartBox.x = partBox.x + partPartBox.width * 0;
            if (GUI.Button(partPartBox, "Reset", m_Infos.boxStyle))
            {
                playerHandler.ResetSkills();
            }

            partPartBox.x = partBox.x + partPartBox.width * 1;
            GUI.Box(partPartBox, "Upgrade", m_Infos.boxStyle);

            partPartBox.x = partBox.x + partPartBox.width * 2;
            GUI.Box(partPartBox, "Income " + "\n" + playerHandler.GenerationDelayContext, m_Infos.boxStyle);

            partPartBox.x = partBox.x + partPartBox.width * 3;
            if (GUI.Button(partPartBox, "Level : " + playerHandler.Level + " \n Xp : " + playerHandler.Xp, m_Infos.boxStyle))
            {
                playerHandler.LevelUp(1);
            }
        }

        /// <summary>
        /// The cost button's colour shows whether CanLevelUpSkill would allow one level, but a
        /// click raises the skill by one without spending.
        /// </summary>
        private void DisplaySkillList(int skillCount, Rect globalBox, Rect partBox, Rect partPartBox, PlayerSubGSH playerHandler, ClubSubGSH club)
        {
            TeamEconomicCH teamConfig = Config.GetCH<TeamEconomicCH>();
            PositionsEconomicsSubCH positionConfig = playerHandler.ConfigPosition;
            for (int i = 0; i < skillCount; i++)
            {
                SkillAppearanceSubCH appearance = teamConfig.GetAppearanceBySkillID(i, positionConfig.AppearanceSkillCategory);
                partBox.y = globalBox.y + partBox.size.y * (i + 2);

                partPartBox.y = partBox.y;
                partPartBox.x = partBox.x + partPartBox.width * 0;

                GUI.Box(partPartBox, appearance.SkillName + " : " + playerHandler.GetSkillLevel(i), m_Infos.boxStyle);

                partPartBox.x = partBox.x + partPartBox.width * 1;
                GUI.color = Mediators.GetMC<PlayerManagementMC>().CanLevelUpSkill(playerHandler, i, 1) ? Color.green : Color.red;
                if (GUI.Button(partPartBox, Currencies.GetDisplayForm(GetCostToLevelUpSkill(club.OrderNumber, playerHandler.Rank, positionConfig.ID, i, playerHandler.GetSkillLevel(i)), -1), m_Infos.boxStyle))
                {
                    playerHandler.LevelUpSkill(i, 1);  
                }
                // Resets the tint so later GUI elements are not coloured.
                GUI.color = Color.white;

                partPartBox.x = partBox.x + partPartBox.width * 2;
                GUI.Box(partPartBox, "+" + Currencies.GetDisplayForm(GetSkillIncomeRateWithBoost(club, playerHandler, positionConfig.ID, i, playerHandler.GetSkillLevel(i)), -1), m_Infos.boxStyle);
            }
        }
        #endregion
    }
}
