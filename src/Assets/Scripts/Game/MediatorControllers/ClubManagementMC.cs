/*
 * Runs club management for every active club: formation and position changes, buying market
 * players to replace squad members, market batch timers, club customization, and special
 * collection event eligibility. Player purchases go through TryBuyPlayer, which spends SC and
 * removes the player from the market, and then ReplacePlayer, which puts the bought player in the
 * squad under the old jersey number. Update runs each frame, restarting expired market timers and
 * stamping LastUpgradeTime when a purchase or upgrade is possible; IsElligibleTo reads that stamp.
 * Several operations act on the club at m_SelectedClubIndex, and most state-changing calls end
 * with a save through UserManagementMC.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE.sub;
using Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode;
using Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode.sub;
using Assets.Scripts.Game.Data.GameConfigurations.Globals;
using Assets.Scripts.Game.Data.GameConfigurations.PlayerGeneration;
using Assets.Scripts.Game.Data.GameConfigurations.Players;
using Assets.Scripts.Game.Data.GameConfigurations.Team;
using Assets.Scripts.Game.Data.GameConfigurations.Team.sub;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Addons.Scripts.Services.Ads;
using Assets.LorriTra.Core.Scripts.DataSystem;
using Assets.LorriTra.Core.Scripts.Router.Controller.Mediator;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using UnityEngine;

namespace Assets.Scripts.Game.MediatorControllers {
    /// <summary>
    ///     Mediator Controller responsible for club management operations, such as formations and handling market
    ///     players.
    /// </summary>
    public sealed class ClubManagementMC : MediatorController {
        /// <summary>
        /// Raised by TryBuyPlayer only after the SC spend succeeds and the player has been removed
        /// from the market, before any replacement in the squad.
        /// </summary>
        public event Action<PlayerSubGSH> OnNewPlayerBought;
        /// <summary>
        /// The configuration handlers below are fetched once in the constructor and never
        /// reassigned, since they are get-only.
        /// </summary>
        private TeamEconomicCH ConfigTeam {
            get;
        }

        private PlayerEconomicCH ConfigPlayer {
            get;
        }

        private ClubEconomicCH ConfigClub {
            get;
        }

        private PlayerGenerationCH ConfigGeneration {
            get;
        }

        private FrenzyModeCH ConfigFrenzy {
            get;
        }

        private GlobalGSH GlobalData {
            get;
        }

        /// <summary>
        /// One-shot override for CheckCollectionEventElligibility: any value other than -1 is used
        /// as an index into m_FrenzyModeParamsPerDistribHandlers, and the next check resets it to
        /// -1.
        /// </summary>
        public int m_CheatSpecialCollectionEvent = -1;

        public ClubManagementMC(ContextMC context) : base(context) {
            ConfigTeam = Config.GetCH<TeamEconomicCH>();
            ConfigClub = Config.GetCH<ClubEconomicCH>();
            ConfigPlayer = Config.GetCH<PlayerEconomicCH>();
            ConfigGeneration = Config.GetCH<PlayerGenerationCH>();
            ConfigFrenzy = Config.GetCH<FrenzyModeCH>();

            // Index into m_ActiveClubsHandlers used by UpdateClubDetails,
            // SpecialCollectionEventDone, CheckCollectionEventElligibility and CollectFrenzyChest;
            // the debug GUI uses infos.m_SelectedClub instead.
            m_SelectedClubIndex = 0;
            GlobalData = GameSave.GetGSH<GlobalGSH>();
            GUIName = "Team";
            EnabledGUI = true;
        }

        /// <summary>
        ///     Force a new batch of players in every clubs
        /// </summary>
        public void ForceNewBatchPlayer() {
            // NewBatch restarts each club's market timer and clears its market, so every active
            // club starts a fresh batch cycle at the same moment.
            foreach (ClubSubGSH clubHandler in GlobalData.m_ActiveClubsHandlers) {
                NewBatch(clubHandler);
            }
        }

        /// <summary>
        ///     Changes the formation.
        /// </summary>
        /// <param name="idFormation">Identifier formation.</param>
        /// <param name="clubHandler">Club handler.</param>
        public bool ChangeFormation(int idFormation,
            ClubSubGSH clubHandler) {
            // The formation ID is set first so that FormationInfosHandler returns the position
            // list of the new formation.
            clubHandler.FormationID = idFormation;

            int[] newPositionIDs = clubHandler.FormationInfosHandler.PositionsIDs;
            // Players are matched to positions by index: the player at slot i takes the i-th
            // position ID of the new formation, and skills are remapped from their current
            // ConfigPosition.
            for (int index = 0; index < clubHandler.m_AvailablePlayers.Count; index++) {
                ChangePlayerPosition(clubHandler.m_AvailablePlayers[index],
                    clubHandler.m_AvailablePlayers[index].ConfigPosition.ID, newPositionIDs[index]);
            }

            // Saves with the default argument, unlike the Save(false) calls after buying or
            // collecting.
            Mediators.GetMC<UserManagementMC>().Save();
            return true;
        }

        /// <summary>
        ///     Changes the player position.
        /// </summary>
        /// <returns><c>true</c>, if player position was changed, <c>false</c> otherwise.</returns>
        /// <param name="player">Player.</param>
        /// <param name="oldPositionId">Old position identifier.</param>
        /// <param name="newPositionId">New position identifier.</param>
        public bool ChangePlayerPosition(PlayerSubGSH player, int oldPositionId, int newPositionId) {
            // Same position means there is nothing to remap, and the call still counts as a
            // success.
            if (oldPositionId == newPositionId) {
                return true;
            }

            player.RefreshPosition();

            TeamEconomicCH teamCh = Config.GetCH<TeamEconomicCH>();
            PositionsEconomicsSubCH newPosition = teamCh.GetPositionSpecsByID(newPositionId);
            PositionsEconomicsSubCH oldPosition = teamCh.GetPositionSpecsByID(oldPositionId);

            // The skills are copied before the loop because SetSkillLevel writes into the same
            // player while the old values are still being read.
            List<int> oldSkills = new List<int>(player.Skills);
            int newPositionNumberFactor = newPosition.FactorsIds.Length;
            int oldPositionNumberFactor = oldPosition.FactorsIds.Length;
            // A skill carries over wherever a factor ID appears in both positions. With old
            // factors [3,5,7] and new [5,9,3], old slot 0 (factor 3) goes to new slot 2 and old
            // slot 1 (factor 5) goes to new slot 0. Factor 7 has no match, and new slot 1 is not
            // written here.
            for (int i = 0; i < oldPositionNumberFactor; i++) {
                int factorIndex = oldPosition.FactorsIds[i];
                for (int j = 0; j < newPositionNumberFactor; j++) {
                    if (newPosition.FactorsIds[j] == factorIndex) {
                        player.SetSkillLevel(j, oldSkills[i]);
                        break;
                    }
                }
            }


            player.RefreshPosition();
            // Listeners are notified only after the second RefreshPosition, so they see the
            // remapped skills.
            player.OnFormationChanged?.Invoke();
            return true;
        }

        public bool TryBuyAndReplacePlayer(PlayerSubGSH oldPlayer, PlayerSubGSH playerToBuy, ClubSubGSH clubMarket) {
            // The replacement happens only if the purchase succeeds; on failure nothing changes
            // and nothing is saved.
            if (TryBuyPlayer(playerToBuy, clubMarket)) {
                ReplacePlayer(oldPlayer, playerToBuy);
                Mediators.GetMC<UserManagementMC>().Save(false);
                return true;
            }
            else {
                return false;
            }
        }

        public void ReplacePlayer(PlayerSubGSH oldPlayer, PlayerSubGSH newPlayer) {
            // The club is found from the outgoing player, so oldPlayer must belong to an active
            // club.
            ClubSubGSH clubHandler = GlobalData.GetClubOfAPlayer(oldPlayer);
            // The jersey is read before the club swap so the incoming player can inherit it
            // through AssignToClub.
            int jersey = oldPlayer.JerseyNumber;
            clubHandler.ReplacePlayer(oldPlayer, newPlayer);
            newPlayer.AssignToClub(jersey);
        }


        public bool TryBuyPlayer(PlayerSubGSH playerToBuy, ClubSubGSH clubMarket) {
            // The cost depends on the player's rank and the current number of active clubs. Market
            // removal and the purchase event happen only when TrySpend reports success; this
            // method does not put the player into the squad.
            if (GlobalData.User.Currency.TrySpend(CurrencyType.SC, GetRecruitmentCost(playerToBuy))) {
                clubMarket.RemoveMarketPlayer(playerToBuy);
                OnNewPlayerBought?.Invoke(playerToBuy);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Update all event occurring by themselves
        /// </summary>
        /// <param name="deltaTime">Time elapsed since last frame.</param>
        public override void Update(double deltaTime) {
            base.Update(deltaTime);

            // Each club's market timer advances independently. An expired timer starts a new batch
            // in the same frame.
            foreach (ClubSubGSH clubHandler in GlobalData.m_ActiveClubsHandlers) {
                // Refresh timer of each market of club
                clubHandler.TimerMarket.UpdateTimer();

                // Refresh market on timer over
                if (clubHandler.TimerMarket.IsOver) {
                    NewBatch(clubHandler);
                }

                // Recomputed for each club from the current SC balance, which does not change
                // inside this loop.
                int buyableRank = GetBuyableRankMax();
                int startRank = Config.GetCH<FtueCH>().StartRank;
                foreach (PlayerSubGSH player in clubHandler.m_AvailablePlayers) {
                    // A club counts as having an upgrade available if any squad player has an
                    // upgradable skill, or if the balance affords a rank above both the FTUE start
                    // rank and that player's rank. The check stops at the first such player.
                    // LastUpgradeTime is refreshed every frame while this holds, so
                    // IsElligibleTo's time-since-upgrade test only passes once nothing has been
                    // upgradable for long enough.
                    if (Mediators.GetMC<PlayerManagementMC>().GetNumberOfUpgradableSkillsTotal(player) > 0 || buyableRank > Mathf.Max(startRank, player.Rank)) {
                        clubHandler.LastUpgradeTime = DorrobexDate.NowLong;
                        break;
                    }
                }
            }

        }

        /// <summary>
        ///     Add a new set of players in the market, and restart it's timer
        /// </summary>
        /// <param name="club">Club for new market.</param>
        private void NewBatch(ClubSubGSH club) {
            // The timer is restarted and given the base delay, then extended by OverDuration
            // modulo the delay. With a delay of 300 and an OverDuration of 420, the duration is
            // set to 300 and then 120 is added.
            club.TimerMarket.RestartTimer();
            club.TimerMarket.SetDuration(ConfigGeneration.DelayBetweenBatch);
            club.TimerMarket.AddDuration(club.TimerMarket.OverDuration % ConfigGeneration.DelayBetweenBatch);
            // The market is cleared after the timer reset; generating players for the new batch is
            // left to the club's market accessors.
            club.ClearMarket();
        }

        public void CheckRefreshDelayMinDuration(ClubSubGSH club) {
            // Makes the market stay up for at least MinDelayDisplayBatch. With a minimum of 10 and
            // 4 remaining, 6 is added, bringing the remaining time to 10. The debug GUI calls this
            // on its first draw after display.
            if (club.TimerMarket.RemainingTime < ConfigGeneration.MinDelayDisplayBatch) {
                club.TimerMarket.AddDuration(ConfigGeneration.MinDelayDisplayBatch - club.TimerMarket.RemainingTime);
            }
        }


        /// <summary>
        /// Gets the recruitment cost for a given player.
        /// </summary>
        /// <returns>The recruitment cost.</returns>
        /// <param name="player">Player.</param>
        public double GetRecruitmentCost(PlayerSubGSH player) {
            // Only the player's rank affects the price; other player attributes are ignored.
            return GetBaseRecruitmentCost(player.Rank);
        }

        public double GetBaseRecruitmentCost(int rank) {
            // Club-count multiplier times rank multiplier. A club base of 50 and a rank base of 4
            // give 200 SC, so every price changes when ActiveClubCount changes.
            return ConfigClub.GetSpecsByClubNumber(GlobalData.ActiveClubCount).BasePlayerRecruitementCost *
                   ConfigPlayer.GetSpecsByRank(rank).BaseRecruitmentCost;
        }

        public int GetBuyableRankMax() {
            // The result starts at 1 and climbs while the next rank is affordable and below
            // RankMax. With rank 2 costing 100, rank 3 costing 250 and a balance of 200, it
            // returns 2. It returns 1 even when rank 1 itself is not affordable.
            int rank = 1;
            double userBalanceSC = GlobalData.User.Currency.GetAmount(CurrencyType.SC);
            while (rank < ConfigPlayer.RankMax && GetBaseRecruitmentCost(rank + 1) <= userBalanceSC) {
                rank++;
            }

            return rank;
        }

        /// <summary>
        /// Updates the customization of the club.
        /// </summary>
        /// <returns><c>true</c>, if club details was updated, <c>false</c> otherwise.</returns>
        /// <param name="newAppearance">New club appearance info.</param>
        public bool UpdateClubDetails(ClubAppearance newAppearance, bool isFTUE) {
            // Check enough balance
            ClubSubGSH club = GlobalData.m_ActiveClubsHandlers[m_SelectedClubIndex];
            // The cost tier is chosen by how many modifications this club has already made.
            var updateCost = ConfigClub.GetCostByUpdateNumber(club.ClubDetailsModificationDone);
            // After at least one modification, if more than NbSecondsToDecreaseCost has passed
            // since the last update, the price drops back one tier. The seconds are multiplied by
            // 1000 to match the difference of NowLong values.
            if (club.ClubDetailsModificationDone >= 1 && updateCost.NbSecondsToDecreaseCost * 1000L < DorrobexDate.NowLong - club.LastTimeUpdateClubDetails)
                updateCost = ConfigClub.GetCostByUpdateNumber(club.ClubDetailsModificationDone - 1);
            // The price is a number of seconds of income. With NumberOfSeconds 60 and an
            // IncomeRate of 5, the cost is 300 SC, so it rises with the player's earning rate.
            double costUpgrade = updateCost.NumberOfSeconds *
                Mediators.GetMC<RevenueGenerationMC>().IncomeRate;
            if (GlobalData.User.Currency.TrySpend(CurrencyType.SC, costUpgrade)) {
                // ChangeClubDetails receives !isFTUE, so customization done during the FTUE passes
                // false.
                GlobalData.m_ActiveClubsHandlers[m_SelectedClubIndex].ChangeClubDetails(newAppearance, !isFTUE);
                Mediators.GetMC<UserManagementMC>().Save();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Calculates the reward by levelling up your manager (General Level)
        /// </summary>
        /// <returns>The user xp level-up reward.</returns>
        public double CalculateUserXpLevelUpReward(int level) {
            // Like the club-details cost, the reward is a number of seconds of the current
            // IncomeRate, so it scales with income at the time of the call.
            return Config.GetCH<EconomicGlobalCH>().GetLevellingSpecsByLevel(level).NumberOfSeconds *
                Mediators.GetMC<RevenueGenerationMC>().IncomeRate;
        }

        /// <summary>
        /// Calls back when a special collection event has been done.
        /// Allows to refresh accordingly data: reset cooldown, add to the stacking malus, etc.
        /// </summary>
        public void SpecialCollectionEventDone(FrenzyModeParamsPerDistribSubCH frenzyModeParams) {
            // Config ID 0 marks the daily event: its time is recorded so that
            // CheckCollectionEventElligibility can tell whether today's daily event has already
            // happened.
            ClubSubGSH chosenClub = GlobalData.m_ActiveClubsHandlers[m_SelectedClubIndex];
            if (frenzyModeParams.FrenzyModeConfigID == 0) {
                chosenClub.LastDailyCollectionEventTime = DorrobexDate.NowLong;
            }

            // Config ID 2 resets the counter that IsElligibleTo compares against
            // NumberOfEventsBeforeNextEligibility; every other event, including the daily one,
            // increments it.
            if (frenzyModeParams.FrenzyModeConfigID == 2) {
                chosenClub.NbEventsSinceLastBusiness = 0;
            }
            else {
                chosenClub.NbEventsSinceLastBusiness++;
            }

            // Every event refreshes LastCollectionEventTime, which restarts the
            // MinTimeSinceLastEvent wait.
            chosenClub.LastCollectionEventTime = DorrobexDate.NowLong;
            Mediators.GetMC<UserManagementMC>().Save();
        }

        /// <summary>
        /// Checks weither a special collection event is elligible or not.
        /// Elligibility is dependent on various factors.
        /// See IsElligibileTo.
        /// 
        /// /!\ Make sure to have checked that the events are not disabled through FTUE before calling this.
        /// </summary>
        public int CheckCollectionEventElligibility() {
            ClubSubGSH chosenClub = GlobalData.m_ActiveClubsHandlers[m_SelectedClubIndex];
            FrenzyModeParamsPerDistribSubCH frenzyModeParams;
            bool isElligible;
            // The cheat path skips both the random pick and the eligibility rules.
            if (m_CheatSpecialCollectionEvent != -1) {
                frenzyModeParams = ConfigFrenzy.m_FrenzyModeParamsPerDistribHandlers[m_CheatSpecialCollectionEvent];
                isElligible = true;
            }
            else {
                var chosenClubLastDailyCollectionEventTime = chosenClub.LastDailyCollectionEventTime;
                var chosenClubLastDailyCollectionEventTIme_day = DorrobexDate.LongToDate(chosenClubLastDailyCollectionEventTime).Day;
                var collectionEventsConditionsHandler = ConfigFrenzy.m_CollectionEventsConditionsHandler;
                // distribID is 1 when the last daily event was less than a day ago and on the same
                // day of the month as now, meaning it already happened today; otherwise it is 0.
                // The chosen distribution selects which entry of each Weights array is passed to
                // Rand.
                int distribID = DorrobexDate.NbDaysSinceLong(chosenClubLastDailyCollectionEventTime) < 1 && chosenClubLastDailyCollectionEventTIme_day == DorrobexDate.Now.Day ? 1 : 0;
                frenzyModeParams = ConfigFrenzy.m_FrenzyModeParamsPerDistribHandlers.Rand(frenzyParams => frenzyParams.Weights[distribID]);
                isElligible = IsElligibleTo(chosenClub, collectionEventsConditionsHandler, frenzyModeParams);
            }

            // The cheat override is cleared on every call, whichever branch ran, so it applies to
            // at most one check.
            m_CheatSpecialCollectionEvent = -1;
            if (!isElligible) {
                // -1 means no event; otherwise the caller receives the chosen FrenzyModeConfigID.
                return -1;
            }

            return frenzyModeParams.FrenzyModeConfigID;
        }

        /// <summary>
        /// Indicates wether a special collection event is elligible or not.
        /// </summary>
        public bool IsElligibleTo(ClubSubGSH clubGSH, CollectionEventsConditionsSubCH conditionsCH, FrenzyModeParamsPerDistribSubCH frenzyModeParams) {
            bool isElligible = false;
            string log = "[Frenzy Check: " + frenzyModeParams.FrenzyModeConfigID + "] ";
            // The daily event (ID 0) depends only on the FTUE unlocking daily events. Ads,
            // counters and timers are not checked.
            if (frenzyModeParams.FrenzyModeConfigID == 0) {
                isElligible = Mediators.GetMC<FtueManagementMC>().IsContentAvailable(ContentAvailabilityTypes.DailyEvents);
                if (IsTestDevice) {
                    log += "ftueElligibility : " + isElligible + " \n";
                    LogSystem.LogMessage(log, "Frenzy");
                }

                return isElligible;
            }

            isElligible = Mediators.GetMC<FtueManagementMC>().IsContentAvailable(ContentAvailabilityTypes.SpecialCollectionEvents);
            // The event counter is read only for config ID 2. For other IDs it stays 0, so those
            // pass the count test only when NumberOfEventsBeforeNextEligibility is 0 or less.
            int nbEventsSinceLastBusiness = 0;
            if (frenzyModeParams.FrenzyModeConfigID == 2) {
                nbEventsSinceLastBusiness = clubGSH.NbEventsSinceLastBusiness;
            }

            // Every condition must hold: content unlocked, ads available, enough events since the
            // last ID 2 event, and enough time since the session start. The last condition is met
            // by enough time since either the last event or the last moment an upgrade was
            // possible.
            bool res = isElligible && Services.Get<AdsTP>().IsAvailable
                                   && nbEventsSinceLastBusiness >= frenzyModeParams.NumberOfEventsBeforeNextEligibility
                                   && DorrobexDate.GetElapsedTime(GlobalData.UserInfos.SessionStartingTime_SinceLaunchOrAFKPopup, DorrobexDate.NowLong)
                                   >= conditionsCH.MinTimeSinceLaunching
                                   && (DorrobexDate.GetElapsedTime(clubGSH.LastCollectionEventTime, DorrobexDate.NowLong)
                                       >= conditionsCH.MinTimeSinceLastEvent

                                       || DorrobexDate.GetElapsedTime(clubGSH.LastUpgradeTime, DorrobexDate.NowLong)
                                       >= conditionsCH.MinTimeSinceLastUpgradePossible);
            // The detailed breakdown is built and logged only on test devices; it recomputes each
            // elapsed time separately from the check above.
            if (IsTestDevice) {
                log += " => " + (res ? "FIRED" : "Nope.");
                log += "\n ftueElligibility : " + isElligible + " / ads available: " + Services.Get<AdsTP>().IsAvailable + " \n" +
                       "nb events since last : " + nbEventsSinceLastBusiness + " >= " + frenzyModeParams.NumberOfEventsBeforeNextEligibility
                       + " ? " + (nbEventsSinceLastBusiness >= frenzyModeParams.NumberOfEventsBeforeNextEligibility)
                       + " \ntime since launching : " + DorrobexDate.GetElapsedTime(GlobalData.UserInfos.SessionStartingTime_SinceLaunchOrAFKPopup, DorrobexDate.NowLong) + " >= " + conditionsCH.MinTimeSinceLaunching +
                       " ? " + (DorrobexDate.GetElapsedTime(GlobalData.UserInfos.SessionStartingTime_SinceLaunchOrAFKPopup, DorrobexDate.NowLong) >= conditionsCH.MinTimeSinceLaunching)
                       + "\ntime since last event : " +
                       DorrobexDate.GetElapsedTime(clubGSH.LastCollectionEventTime, DorrobexDate.NowLong) + " >= " + conditionsCH.MinTimeSinceLastEvent + " ? " +
                       (DorrobexDate.GetElapsedTime(clubGSH.LastCollectionEventTime, DorrobexDate.NowLong) >= conditionsCH.MinTimeSinceLastEvent) +
                       "\ntime since last upgrade : " +
                       DorrobexDate.GetElapsedTime(clubGSH.LastUpgradeTime, DorrobexDate.NowLong) + " >= " + conditionsCH.MinTimeSinceLastUpgradePossible
                       + " ? " + (DorrobexDate.GetElapsedTime(clubGSH.LastUpgradeTime, DorrobexDate.NowLong) >= conditionsCH.MinTimeSinceLastUpgradePossible);
                LogSystem.LogMessage(log, "Frenzy");
            }

            return res;
        }

        /// <summary>
        /// When the user miss a collection event, prolong the cooldown by some time.
        /// </summary>
        /// <param name="clubGSH"></param>
        public void UpdateCooldownAfterCollectionEventMissed(ClubSubGSH clubGSH) {
            CollectionEventsConditionsSubCH configHandlerEvents = ConfigFrenzy.m_CollectionEventsConditionsHandler;
            // Both timestamps are moved into the past by the threshold minus
            // CooldownOnEventMissed. With MinTimeSinceLastEvent 600 and a cooldown of 120, the
            // stored time is NowLong minus 480, leaving it 120 short of the threshold. The
            // difference is cast to long, which drops any fractional part.
            clubGSH.LastCollectionEventTime =
                DorrobexDate.NowLong - (long)(configHandlerEvents.MinTimeSinceLastEvent - configHandlerEvents.CooldownOnEventMissed);
            clubGSH.LastUpgradeTime =
                DorrobexDate.NowLong - (long)(configHandlerEvents.MinTimeSinceLastUpgradePossible - configHandlerEvents.CooldownOnEventMissed);
        }

        /// <summary>
        /// Collect the previously accrued value in a "frenzy chest" (special collection event)
        /// </summary>
        public bool CollectFrenzyChest() {
            ClubSubGSH clubGSH = GlobalData.m_ActiveClubsHandlers[m_SelectedClubIndex];
            // The chest is added to SC and then zeroed, so calling this again grants nothing until
            // the chest accrues more. The method returns true in every case.
            GlobalData.User.Currency.Add(CurrencyType.SC, clubGSH.FrenzyChestAmount);
            clubGSH.FrenzyChestAmount = 0;
            Mediators.GetMC<UserManagementMC>().Save(false);
            return true;
        }

        #region Debug GUI

        /// <summary>
        /// The fields below hold the debug GUI state: the club index, a first-draw flag set by
        /// OnDisplay, and the rank offset (0 to 4) chosen in the rank row.
        /// </summary>
        public int m_SelectedClubIndex;
        private bool m_IsFirstGUIDraw;
        private int m_GUISelectedRank;

        public override void OnGUI(MediatorControllerGUI infos) {
            base.OnGUI(infos);
            // Draws the debug panel for the club selected in the GUI infos, not for
            // m_SelectedClubIndex.
            DrawSelectionFormations(infos, infos.m_SelectedClub);
        }


        public override void OnDisplay() {
            base.OnDisplay();
            // The first draw after each display then extends the market timer to its minimum
            // display time.
            m_IsFirstGUIDraw = true;
        }

        private void DrawSelectionFormations(MediatorControllerGUI infos, ClubSubGSH selectedClub) {
            if (m_IsFirstGUIDraw) {
                CheckRefreshDelayMinDuration(infos.m_SelectedClub);
                m_IsFirstGUIDraw = false;
            }


            // The panel is drawn as stacked rows hBox pixels apart: formations, squad players,
            // rank offsets, then a grid of market players. The remaining market time is boxed to
            // the left of the margin.
            Vector2 pos = infos.m_UniversalMargin;
            // Remaining time
            GUI.Box(new Rect(new Vector2(pos.x - 100, pos.y), new Vector2(100, 50)),
                "" + infos.m_SelectedClub.TimerMarket.RemainingTimeInSCeil, infos.boxStyle);
            int hBox = 100;


            // Draw formations
            int nbFormations = ConfigTeam.m_PositionsFormationsHandlers.Count;
            // Formation buttons share the ideal width equally. The current formation is tinted
            // okColor, and clicking another one applies it and saves.
            Rect rect = new Rect(pos, new Vector2(infos.m_IdealSize.x / nbFormations, hBox));
            for (int f = 0; f < ConfigTeam.m_PositionsFormationsHandlers.Count; f++) {
                rect.x = pos.x + f * rect.width;
                GUI.color = (ConfigTeam.m_PositionsFormationsHandlers[f].ID == selectedClub.FormationID)
                    ? infos.okColor
                    : infos.normalColor;
                if (GUI.Button(rect, ConfigTeam.m_PositionsFormationsHandlers[f].FormationName, infos.boxStyle)) {
                    ChangeFormation(ConfigTeam.m_PositionsFormationsHandlers[f].ID, selectedClub);
                }
            }

            // Draw selection players
            rect.position = pos + Vector2.up * hBox;
            // One button per squad player; clicking a button makes that player the target for rank
            // browsing and replacement.
            rect.width = infos.m_IdealSize.x / infos.m_SelectedClub.m_AvailablePlayers.Count;
            GUI.color = Color.white;
            int u = 0;
            foreach (PlayerSubGSH p in infos.m_SelectedClub.m_AvailablePlayers) {
                GUI.color = (infos.m_SelectedPlayer == p) ? infos.okColor : infos.normalColor;
                rect.x = pos.x + (u++) * rect.width;
                if (GUI.Button(rect, "" + p.Name, infos.boxStyle)) {
                    infos.m_SelectedPlayer = p;
                }
            }

            GUI.color = Color.white;
            // The rank and market rows need a selected squad player, so drawing stops here without
            // one.
            if (!infos.m_SelectedPlayer) {
                return;
            }

            rect.position = pos + Vector2.up * hBox * 2;
            rect.width = infos.m_IdealSize.x / 5;
            // Five buttons offer ranks from the selected player's rank up to four above it;
            // m_GUISelectedRank stores the offset, not the rank.
            for (int f = 0; f < 5; f++) {
                rect.x = pos.x + f * rect.width;
                GUI.color = (m_GUISelectedRank == f) ? infos.okColor : infos.normalColor;
                if (GUI.Button(rect, "Rank " + (infos.m_SelectedPlayer.Rank + f), infos.boxStyle)) {
                    m_GUISelectedRank = f;
                }
            }

            GUI.color = Color.white;


            // Market players are requested for the chosen rank and the selected player's jersey
            // number; the cheat flag is passed through inverted.
            List<PlayerSubGSH> playersFormationGenerated = infos.m_SelectedClub.GetAvailablePlayerInTheMarket(
                infos.m_SelectedPlayer.Rank + m_GUISelectedRank,
                infos.m_SelectedPlayer.JerseyNumber, !Mediators.GetMC<CheatMC>().TransferCheated);


            rect.position = pos + Vector2.up * hBox * 3;
            rect.width = infos.m_IdealSize.x / 2;
            rect.height = rect.width;
            float oldY = rect.y;
            for (int f = 0; f < playersFormationGenerated.Count; f++) {
                // Two-column grid: f % 2 gives the column and f / 2 the row, so entry 3 lands in
                // column 1, row 1.
                rect.x = pos.x + f % 2 * rect.width;
                rect.y = oldY + (f / 2) * rect.height;
                string label = playersFormationGenerated[f].Name + "\n" +
                               playersFormationGenerated[f].Country + "\n" +
                               "rank : " + playersFormationGenerated[f].Rank;
                if (GUI.Button(rect, label, infos.boxStyle)) {
                    // Buys and replaces the selected player like TryBuyAndReplacePlayer, but this
                    // path does not call Save.
                    if (TryBuyPlayer(playersFormationGenerated[f], infos.m_SelectedClub)) {
                        ReplacePlayer(infos.m_SelectedPlayer, playersFormationGenerated[f]);
                    }
                }
            }
        }

        #endregion
    }
}
