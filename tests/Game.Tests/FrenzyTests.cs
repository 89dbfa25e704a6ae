/*
 * One test plays a daily collection event from start to end by tapping. It checks that the income
 * factor is doubled during the mode and reset afterwards, and that the chest is paid into SC. The
 * other test calls ClubManagementMC.IsElligibleTo directly for the daily, matchday and business
 * distributions, which are config entries 0, 1 and 2. It moves one condition at a time: a bought
 * player, cheat time, rewarded-video availability, the cooldown after a missed event, and a
 * completed event.
 */
using System;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode;
using Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.MediatorControllers;
using Xunit;

namespace Game.Tests
{
    /// <summary>Special collection events: eligibility, launcher, the timed mode and its recap.</summary>
    public class FrenzyTests
    {
        [Fact]
        public void ADailyEventGoesFromTheLauncherThroughTappedIconsToTheCollectedChest()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            game.BuyFirstPlayer();
            ClubSubGSH club = game.Global.m_ActiveClubsHandlers[0];
            double money = game.Global.User.Currency.GetAmount(CurrencyType.SC);

            game.Tap("m_FrenzyModeButton");
            Assert.True(game.WaitForScreen("(FrenzyModeView)"));
            // Dismissing the tutorial counts it as shown and starts the mode with the income
            // factor at 2.
            game.Tap("m_OKButtonTutorial");
            Assert.Equal(1, game.Global.UserInfos.NbFrenzyTutorialShown);
            Assert.Equal(2f, club.FrenzyIncomeRateFactor);

            Assert.True(game.WaitForScreen("(FrenzyIconSubView)"));
            // Tapping an icon adds to the club's chest.
            game.Tap("m_IconImage");
            Assert.True(game.WaitFor(() => club.FrenzyChestAmount > 0));

            // The recap only comes once the timed mode is over, so the wait is given 30.
            Assert.True(game.WaitForScreen("(FrenzyRecapView)", 30));
            double chest = club.FrenzyChestAmount;
            Assert.Contains("m_TitleText: Daily event", game.Screen);
            Assert.Contains("m_AmountIncomeFrenzy: " + game.Global.User.Currency.GetDisplayForm(chest), game.Screen);
            // The factor is back to 1 by the time the recap is shown.
            Assert.Equal(1f, club.FrenzyIncomeRateFactor);
            game.Tap("m_LetsCollectButton");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(FrenzyModeView)")));
            // money was read before the mode started, so collecting raises SC by exactly the
            // chest.
            Assert.Equal(money + chest, game.Global.User.Currency.GetAmount(CurrencyType.SC));
            // This event counter is the count that the business eligibility check uses.
            Assert.Equal(1, club.NbEventsSinceLastBusiness);
            Assert.Contains("(HomeView)", game.Screen);
        }

        [Fact]
        public void EventsAreEligibleByContentAdsSessionTimeCooldownAndBusinessCount()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            ClubSubGSH club = game.Global.m_ActiveClubsHandlers[0];
            ClubManagementMC clubs = game.Router.m_ControllerMediators.GetMC<ClubManagementMC>();
            FrenzyModeCH config = game.Config<FrenzyModeCH>();
            CollectionEventsConditionsSubCH conditions = config.m_CollectionEventsConditionsHandler;
            FrenzyModeParamsPerDistribSubCH daily = config.m_FrenzyModeParamsPerDistribHandlers[0];
            FrenzyModeParamsPerDistribSubCH matchday = config.m_FrenzyModeParamsPerDistribHandlers[1];
            FrenzyModeParamsPerDistribSubCH business = config.m_FrenzyModeParamsPerDistribHandlers[2];

            // Before any player is bought, not even the daily event is eligible.
            Assert.False(clubs.IsElligibleTo(club, conditions, daily));
            game.BuyFirstPlayer();
            Assert.True(clubs.IsElligibleTo(club, conditions, daily));
            Assert.False(clubs.IsElligibleTo(club, conditions, matchday));

            // Past the session minimum and the delay since an upgrade was last possible (the last event is as old as the club).
            game.LocalUser.DeltaCheatTime += (long)(conditions.MinTimeSinceLastUpgradePossible + 1000);
            Assert.True(clubs.IsElligibleTo(club, conditions, matchday));
            Assert.False(clubs.IsElligibleTo(club, conditions, business));

            // With no rewarded video available, matchday stops being eligible. The flag is static,
            // so the finally block restores it for later tests.
            IronSourceStandIn.RewardedVideoAvailable = false;
            try
            {
                Assert.True(game.WaitFor(() => !clubs.IsElligibleTo(club, conditions, matchday)));
            }
            finally
            {
                IronSourceStandIn.RewardedVideoAvailable = true;
            }
            Assert.True(game.WaitFor(() => clubs.IsElligibleTo(club, conditions, matchday)));

            // Missing an event starts a cooldown; skipping past CooldownOnEventMissed plus one
            // second lifts it.
            clubs.UpdateCooldownAfterCollectionEventMissed(club);
            Assert.False(clubs.IsElligibleTo(club, conditions, matchday));
            game.LocalUser.DeltaCheatTime += (long)(conditions.CooldownOnEventMissed + 1000);
            Assert.True(clubs.IsElligibleTo(club, conditions, matchday));

            // Once a matchday event is done, the business event becomes eligible.
            clubs.SpecialCollectionEventDone(matchday);
            Assert.True(clubs.IsElligibleTo(club, conditions, business));
        }
    }
}
