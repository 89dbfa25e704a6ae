/*
 * Drives one player card: it copies a player's save data into a PlayerCardSubView and keeps the
 * card in step by subscribing to that player's events, the club's appearance changes, language
 * changes and the soft currency amount. OnViewReady fetches the mediator and config handles, fills
 * the view, then calls AddListeners. Frenzy and share modes call RemoveListeners and AddListeners
 * to pause and resume those updates, and Destroy unsubscribes. A collect raised by the view comes
 * back to Collect, which gathers the player's money, starts the reward effects and reports the
 * collect to FTUE, the user counters and analytics.
 */
using System;
using Assets.LorriTra.Core.Scripts.Router.Controller.Sub;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.LorriTra.Core.Scripts.Localization;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.MediatorControllers;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Core.Scripts.Services;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;
using Assets.Scripts.Game.Data.GameConfigurations.Players;
using Assets.Scripts.Game.Data.GameConfigurations.Team;
using Assets.Scripts.Game.Data.GameConfigurations.Team.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.User;
using Assets.Scripts.ViewController.Player;
using UnityEngine;

namespace Assets.Scripts.Game.ViewController.Player.Card
{
    public class PlayerCardSubController : SubController<PlayerCardSubView>, ISubControllerListElement<PlayerSubGSH>
    {
        /// <summary>
        /// Club the player belongs to; it supplies jersey colors, positions by jersey number, the
        /// formation layout and the details-change event, and is handed on to the details and
        /// transfer screens.
        /// </summary>
        private readonly ClubSubGSH m_ClubHandler;
        private RevenueGenerationMC RevenueMC { get; set; }
        private ClubManagementMC   ClubManagementMC {get; set;}
        private PlayerManagementMC PlayerManagementMC { get; set; }
        private PlayerEconomicCH ConfigPlayers { get; set; }
        private UserInfosSubGSH UserInfos { get; set; }
        public PlayerSubGSH Data { get; set; }
        public event Action OnUserClick;
        public event Action OnUserCollect;
        /// <summary>
        /// Shortcut to the view's RectTransform, the same value that RectTransform below returns.
        /// </summary>
        public RectTransform T { get
            {
                return m_View.m_RectTransform;
            }
        }
        /// <summary>
        /// Player income rate, set once in OnViewReady from RevenueGenerationMC.
        /// </summary>
        public double m_PlayerRevenue;
        /// <summary>
        /// ID of the position found from the player's jersey number, set once in OnViewReady.
        /// </summary>
        public int m_PlayerPosition = 0;


        public PlayerCardSubController(ClubSubGSH clubHandler)
        {
            ViewID = "Player";
            m_ClubHandler = clubHandler;
        }
        
        /// <summary>
        /// Data must be assigned before this runs. The handles are fetched before AddListeners
        /// because AddListeners immediately calls OnScAmountChange, which uses ClubManagementMC,
        /// PlayerManagementMC and ConfigPlayers.
        /// </summary>
        public override void OnViewReady()
        {
            RevenueMC   = Mediators.GetMC<RevenueGenerationMC>();
            ClubManagementMC = Mediators.GetMC<ClubManagementMC>();
            PlayerManagementMC = Mediators.GetMC<PlayerManagementMC>();
            
            ConfigPlayers = Config.GetCH<PlayerEconomicCH>();
            UserInfos = GameSave.GetGSH<GlobalGSH>().UserInfos;
            base.OnViewReady();
            
            m_View.Stats.Rank = Data.Rank;
            m_View.Stats.PlayerName = Data.ShortedName;
            m_View.PlayerPortrait = Data.Appearance;
            m_View.Stats.Country = Data.Country;
            m_View.Stats.OverallRating = Data.Rating;
            m_View.IsFtue = Data.IsFtuePlayer;
            RefreshJersey();
            m_PlayerPosition = m_ClubHandler.GetPositionsSpecsByJerseyNumber(Data.JerseyNumber).ID;
            m_PlayerRevenue = Mediators.GetMC<RevenueGenerationMC>().GetPlayerIncomeRate(m_ClubHandler, Data);
            m_View.Appearance = Data.ConfigAppearance;
            RefreshFormation();
 
            // Subscribes, and also pushes the current star prefab, XP, generation progress,
            // collectable amount and upgrade state into the view.
            AddListeners();
        }

        /// <summary>
        /// Rewrites the name, portrait, country, rating, FTUE state and position tag from Data; it
        /// is hooked to skill level-ups and language changes.
        /// </summary>
        public void RefreshPlayer()
        {
            m_View.Stats.PlayerName = Data.ShortedName;
            m_View.PlayerPortrait = Data.Appearance;
            m_View.Stats.Country = Data.Country;
            m_View.Stats.OverallRating = Data.Rating;
            m_View.IsFtue = Data.IsFtuePlayer;
            RefreshFormation();
        }
        
        /// <summary>
        /// Jersey number 0 marks the goalkeeper: its first color is swapped for the goalkeeper
        /// color derived from it, and the view is flagged as GK. The color array is first replaced
        /// by a new one holding the club's first three colors, so that tint is written into the new
        /// array and not into the array it was read from.
        /// </summary>
        private void RefreshJersey()
        {
            ClubAppearance app = m_ClubHandler.Appearance;
            app.m_ClubColors = new[] { m_ClubHandler.Appearance.m_ClubColors[0], m_ClubHandler.Appearance.m_ClubColors[1], m_ClubHandler.Appearance.m_ClubColors[2] };
           
            
            if (Data.JerseyNumber == 0)
            {
                app.m_ClubColors[0] = Mediators.GetMC<PlayerManagementMC>()
                    .GetColorGoalKeeper(app.m_ClubColors[0]);
                m_View.m_IsGK = true;
            }
            
            m_View.ClubAppearance =  app;
        }

        /// <summary>
        /// Moves the card to a formation slot. With immediate, a zero duration makes the view snap.
        /// Otherwise the duration is picked at random within a range that grows with the distance
        /// to travel, measured against the largest distance between players in the formation.
        /// </summary>
        public void AssignLocation(RectTransform newLocation, bool immediate)
        {
            if (immediate)
            {
                m_View.ChangeLocation(0f, newLocation);
            }
            else
            {
                float maxDist = m_ClubHandler.FormationInfosHandler.FormationPrefab.GetMaxDistanceBetweenPlayers();

                var formationConf = Config.GetCH<TeamEconomicCH>();
                // Time ranges for the shortest (0) and longest (1) move; the distance ratio blends
                // between them.
                FormationChangingTimeSubCH minMinMaxTime =
                    formationConf.GetChangingTimeByDistance(0);
                FormationChangingTimeSubCH maxMinMaxTime =
                    formationConf.GetChangingTimeByDistance(1);
                float distance = Vector2.Distance(m_View.m_RectTransform.position, newLocation.position);

                // A card already at the target takes the short-move range as it is.
                if (distance == 0)
                {
                    m_View.ChangeLocation(UnityEngine.Random.Range(minMinMaxTime.MinTime, minMinMaxTime.MaxTime), newLocation);
                }
                else
                {
                    // Mathf.Lerp clamps the ratio to 0..1, so any move longer than maxDist uses
                    // the long-move range. Example: maxDist 400 and distance 100 give a ratio of
                    // 0.25; with MinTime 0.2 for short moves and 0.6 for long ones, minTime is 0.2
                    // + 0.25 * 0.4 = 0.3.
                    float minTime = Mathf.Lerp(minMinMaxTime.MinTime, maxMinMaxTime.MinTime, distance / maxDist);
                    float maxTime = Mathf.Lerp(minMinMaxTime.MaxTime, maxMinMaxTime.MaxTime, distance / maxDist);
                    m_View.ChangeLocation(UnityEngine.Random.Range(minTime, maxTime), newLocation);
                }
            }
        }

        /// <summary>
        /// A rank change can change the card skin and the generation timing, so both the appearance
        /// and the progress bar are refreshed, with values reread from Data.
        /// </summary>
        private void OnRankChange(int newRank)
        {
            m_View.Appearance = Data.ConfigAppearance;
            m_View.Stats.Rank = Data.Rank;
            RefreshGenerationDelays(Data.GenerationProgression);
        }

        /// <summary>
        /// amountDif is the change in the uncollected amount. Only a rise plays the "+amount"
        /// effect; a drop, such as after a collect, just updates the text and the collectable flag.
        /// </summary>
        private void OnAvailableAmountChange(double amountDif)
        {
            if (amountDif > 0)
            {
                m_View.PlayCycleGenerationCompleteFx(RevenueMC.GetDisplayForm(amountDif));
            }
            
            m_View.SoftCurrencyAmount = RevenueMC.GetDisplayForm(Data.AvailableAmount);
            // Writes the view's field directly and not its Collectable property, so the animator
            // bool is pushed later, by RefreshGenerationDelay.
            m_View.m_IsCollectable = Data.AvailableAmount > 0;
        }
        
        /// <summary>
        /// Recomputes replaceability and upgrade state from the player on each soft currency
        /// change. FTUE players are shown as neither replaceable nor upgradable.
        /// </summary>
        private void OnScAmountChange(double amount)
        {
            if (Data.IsFtuePlayer)
            {
                m_View.IsReplaceable = false;
                m_View.AvailableSkillUpgrades = 0;
                return;
            }

            // Replaceable only when the highest buyable rank is above this player's rank: a
            // maximum of 5 shows it for rank 3 but not for rank 5.
            m_View.IsReplaceable = ClubManagementMC.GetBuyableRankMax() > Data.Rank;
            
            // The per-skill upgrade counts are mapped by the player config to one indicator state
            // for the animator.
            int [] nbAvailableUpgradeSkills = PlayerManagementMC.GetNumberOfUpgradableSkills(Data);
            m_View.AvailableSkillUpgrades = ConfigPlayers.GetStateSkillsUpgradeByNbAvailable(nbAvailableUpgradeSkills);
        }

        private void UpdateXP(int xp)
        {
            m_View.Stats.SetXp(Data.StarLevelProgression, Data.StarLevel);
        }
        
        private void ChangeStarPrefab(GameObject newStarPrefab)
        {
            m_View.Stats.SetNewStarPrefab(newStarPrefab);
        }
        
        private void RefreshGenerationDelays(float value)
        {
            m_View.RefreshGenerationDelay(value);
        }

        public void Collect()
        {
            var mc = Mediators.GetMC<RevenueGenerationMC>();

            double incomePerHour = mc.GetPlayerIncomeRate(Data.Club, Data);
            
            // Item1 is the soft currency collected and Item2 the XP; the view forwards them in
            // that order to the global mediator.
            Tuple<double, float> amountCollected = mc.GatherPlayerMoney(Data);

            Tuple<double, float> report = amountCollected;
            
            m_View.CurrenciesAddedInGSH(report);
            
            // The effect strength is the collected amount over incomePerHour * 3600, clamped to
            // 0..1. Example: a rate of 0.01 gives 36, so 18 collected gives 0.5 and 50 collected
            // is clamped to 1.
            m_View.PulseCollectFX(report.Item1, report.Item2, Mathf.Clamp01((float)(report.Item1/ (incomePerHour * 3600d) )));

            // Tells the FTUE flow a swipe collect happened, then counts it in the user info and
            // analytics before notifying OnUserCollect listeners.
            Mediators.GetMC<FtueManagementMC>()
                .ValidTrigger(FtueCheckTypes.SwipeCollect);
            
            UserInfos.PlayerCollectNumb++;
            Services.Get<AnalyticsTP>().SCCollected();
            this.OnUserCollect?.Invoke();
            
        }

        public void TriggerNewPlayerAnimation(bool isBest)
        {
            m_View.TriggerNewPlayerAnimation(isBest);
        }

        /// <summary>
        /// Opens the details screen for this player and then raises OnUserClick.
        /// </summary>
        private void DisplayPlayerDetails()
        {
            GoTo(new PlayerDetailsController(m_ClubHandler, Data));
            this.OnUserClick?.Invoke();
            
        }

        /// <summary>
        /// Used in place of the details screen for FTUE players; it opens the transfer screen for
        /// this player.
        /// </summary>
        private void OpenReplacementScreen()
        {
            GoTo(new TransferController(m_ClubHandler, Data, null, null));
        }


        /// <summary>
        /// Entering frenzy mode detaches every listener; leaving it reattaches them and resyncs the
        /// view. The equality check keeps a repeated set from subscribing twice.
        /// </summary>
        public bool FrenzyMode
        {
            set
            {
                if (m_View.FrenzyMode != value)
                {
                    m_View.FrenzyMode = value;

                    if (m_View.FrenzyMode)
                    {
                        RemoveListeners();
                    }
                    else
                    {
                        AddListeners();
                    }
                }


            }
        }

        public RectTransform RectTransform
        {
            get { return m_View.m_RectTransform;}
        }

        public Vector2 PlayerUIPosition
        {
            get { return m_View.PlayerUIPosition; }
        }

        /// <summary>
        /// Throttles the frenzy icon text. It is allowed once the time since the last shown one
        /// reaches the gap, in DorrobexDate.NowLong units, and the new time is then stored on the
        /// view. Example: last 1000, now 1400 and gap 500 give false and keep 1000.
        /// </summary>
        public bool CanFrenzyIconTextAppears(float timeBetweenTwoIconText)
        {
            if (DorrobexDate.NowLong - m_View.m_LastTextIconTime >= timeBetweenTwoIconText)
            {
                m_View.m_LastTextIconTime = DorrobexDate.NowLong;
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Same throttle with its own timestamp, so income text and icon text are limited
        /// independently.
        /// </summary>
        public bool CanFrenzyIconIncomeTextAppears(float timeBetweenTwoIconIncomeText)
        {
            if (DorrobexDate.NowLong - m_View.m_LastIncomeTextIconTime >= timeBetweenTwoIconIncomeText)
            {
                m_View.m_LastIncomeTextIconTime = DorrobexDate.NowLong;
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Like FrenzyMode, but it applies on every set without comparing to the current value.
        /// </summary>
        public bool ShareMode
        {
            set
            {
                m_View.ShareMode = value;

                if (m_View.ShareMode)
                {
                    RemoveListeners();
                }
                else
                {
                    AddListeners();
                }
            }
        }
        
        /// <summary>
        /// Shows the position tag looked up through the club handler by the player's jersey number.
        /// </summary>
        private void RefreshFormation()
        {
            m_View.Stats.Position = m_ClubHandler.GetPositionsSpecsByJerseyNumber(Data.JerseyNumber).Tag;
        }
        
        /// <summary>
        /// Each subscription here has a matching removal in RemoveListeners, and the two must stay
        /// in step. Handlers that show current state are also called once right away, so a card
        /// coming out of frenzy or share mode does not show old values.
        /// </summary>
        private void AddListeners()
        {
            m_ClubHandler.OnClubDetailsChange += RefreshJersey;
            Data.OnRankLevelUp += OnRankChange;
            Data.OnAvailableAmountChange += OnAvailableAmountChange;
            Data.OnFormationChanged += RefreshFormation;
            Data.OnSkillLevelUp += RefreshPlayer;

            ChangeStarPrefab( ConfigPlayers.GetCurrentStarPrefab( Data.Level ));
            Data.OnStarStepChange += ChangeStarPrefab;
            
            UpdateXP(Data.Xp);
            Data.OnXpChange += UpdateXP;

            Data.OnGenerationDelayChange += RefreshGenerationDelays;
            RefreshGenerationDelays(Data.GenerationProgression);
            
            Config.GetCH<LocalizationCH>().OnLangueChanged += RefreshPlayer;
            GameSave.GetGSH<GlobalGSH>().User.Currency.Get(CurrencyType.SC).OnAmountChange += OnScAmountChange;

            m_View.OnCollectClicked.AddListener(Collect);
            // FTUE players open the replacement screen instead of the details screen;
            // RemoveListeners branches on the same flag.
            if(!Data.IsFtuePlayer)
                m_View.PlayerDetailsButton.onClick.AddListener(DisplayPlayerDetails);
            else
                m_View.PlayerDetailsButton.onClick.AddListener(OpenReplacementScreen);
            
            m_View.SoftCurrencyAmount = RevenueMC.GetDisplayForm(Data.AvailableAmount);
            m_View.m_IsCollectable = Data.AvailableAmount > 0;
            OnScAmountChange(GameSave.GetGSH<GlobalGSH>().User.Currency.Get(CurrencyType.SC).Amount);
        }
        private void RemoveListeners()
        {
            Data.OnFormationChanged   -= RefreshFormation;
            Data.OnSkillLevelUp -= RefreshPlayer;
            m_ClubHandler.OnClubDetailsChange -= RefreshJersey;
            Data.OnRankLevelUp -= OnRankChange;
            Data.OnAvailableAmountChange -= OnAvailableAmountChange;
            
            Data.OnStarStepChange -= ChangeStarPrefab;
            Data.OnXpChange -= UpdateXP;
                     
            Data.OnGenerationDelayChange -= RefreshGenerationDelays;
            
            Config.GetCH<LocalizationCH>().OnLangueChanged -= RefreshPlayer;
            GameSave.GetGSH<GlobalGSH>().User.Currency.Get(CurrencyType.SC).OnAmountChange -= OnScAmountChange;
            
            m_View.OnCollectClicked.RemoveListener(Collect);
            if(!Data.IsFtuePlayer)
                m_View.PlayerDetailsButton.onClick.RemoveListener(DisplayPlayerDetails);
            else
                m_View.PlayerDetailsButton.onClick.RemoveListener(OpenReplacementScreen);
        }

        /// <summary>
        /// Unsubscribes before base teardown so the player, club, localization and currency events
        /// no longer call into this controller.
        /// </summary>
        public override void Destroy()
        {
            RemoveListeners();
            base.Destroy();
        }
    }
}
