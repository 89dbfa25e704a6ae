/*
 * Controls one entry in a list of players offered as replacements. On view ready it fills the card
 * with the candidate's stats, portrait and club colors, the recruitment cost, and whether the
 * user's SC balance covers that cost. The candidate comes from the constructor, while the rank
 * appearance comes from Data, which is set through the list element interface. A buy click hands
 * the candidate to the caller's callback. UpdateView re-checks only affordability, and Destroy
 * unhooks the buy handler added in OnViewReady.
 */
using System;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data.GameConfigurations.Players.sub;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.MediatorControllers;
using Assets.Scripts.Game.ViewController.Player.Card;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Core.Scripts.Router.Controller.Sub;
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.LorriTra.Core.Scripts.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ViewController.Player
{
    public class PlayerReplacementSubController : SubController<PlayerReplacementSubView>, ISubControllerListElement<PlayerSubGSH>
    {
        
        private readonly ClubSubGSH m_ClubHandler;
        private readonly PlayerSubGSH m_PlayerHandler;
        /// <summary>
        /// The player being replaced; only its club's appearance is read, as the base for the
        /// portrait's club look.
        /// </summary>
        private readonly PlayerSubGSH m_PlayerHandlertoReplace;
        private readonly Action<PlayerSubGSH> m_OnBuyButtonClicked;
        public PlayerSubGSH Data { get; set; }

        public PlayerReplacementSubController(ClubSubGSH clubHandler, PlayerSubGSH playerHandler, Action<PlayerSubGSH> onBuyButtonClicked, PlayerSubGSH toReplace)
        {
            ViewID = "PlayerReplace";
            m_ClubHandler = clubHandler;
            m_PlayerHandler = playerHandler;
            m_OnBuyButtonClicked = onBuyButtonClicked;
            m_PlayerHandlertoReplace = toReplace;
        }

        public override void OnViewReady()
        {
            base.OnViewReady();

            m_View.PlayerStatsSubView.PlayerName = m_PlayerHandler.ShortedName;
            m_View.PlayerStatsSubView.Rank = m_PlayerHandler.Rank;
            m_View.PlayerStatsSubView.OverallRating = m_PlayerHandler.Rating;
            // The position tag is looked up on the club by jersey number, not read from the
            // player.
            m_View.PlayerStatsSubView.Position = m_ClubHandler.GetPositionsSpecsByJerseyNumber(m_PlayerHandler.JerseyNumber).Tag;
            m_View.PlayerStatsSubView.Country = m_PlayerHandler.Country;

            m_View.RankAppearance = Data.ConfigAppearance;
            m_View.Appearance = m_PlayerHandler.Appearance;

            var clubAppearance = m_PlayerHandlertoReplace.Club.Appearance;
            // Copies the first three colors of the buying club, so that array needs at least three
            // entries; the other appearance data comes from the replaced player's club.
            clubAppearance.m_ClubColors = new string[] { m_ClubHandler.Appearance.m_ClubColors[0], m_ClubHandler.Appearance.m_ClubColors[1], m_ClubHandler.Appearance.m_ClubColors[2] };
            // Jersey number 0 marks a goalkeeper: the first color is swapped for the goalkeeper
            // variant of that color and the card is flagged as GK.
            if (m_PlayerHandler.JerseyNumber == 0)
            {
                clubAppearance.m_ClubColors[0] = Mediators.GetMC<PlayerManagementMC>().GetColorGoalKeeper(clubAppearance.m_ClubColors[0]);
                m_View.m_IsGK = true;
            }
            m_View.ClubAppearance = clubAppearance;
            
            var playerManagementMediator = Mediators.GetMC<ClubManagementMC>();
            var revenueGenerationMC = Mediators.GetMC<RevenueGenerationMC>();

            m_View.DisplayedCost = revenueGenerationMC.GetDisplayForm(playerManagementMediator.GetRecruitmentCost(m_PlayerHandler));
            // The same recruitment cost is checked against the SC balance; the view reflects the
            // result through an animator flag.
            m_View.EnoughSCToPurchase = GameSave.GetGSH<GlobalGSH>().User.Currency.CanSpend(CurrencyType.SC, playerManagementMediator.GetRecruitmentCost(m_PlayerHandler));

            m_View.OnBuyButtonClicked += Buy;
        }

        private void Buy()
        {
            m_OnBuyButtonClicked?.Invoke(m_PlayerHandler);
        }

        /// <summary>
        /// Recomputes only affordability, not the displayed cost, so it fits calls made after the
        /// SC balance changes.
        /// </summary>
        public void UpdateView()
        {
            m_View.EnoughSCToPurchase = GameSave.GetGSH<GlobalGSH>().User.Currency.CanSpend(CurrencyType.SC, Mediators.GetMC<ClubManagementMC>().GetRecruitmentCost(m_PlayerHandler));
        }

        public override void Destroy()
        {
            m_View.OnBuyButtonClicked -= Buy;
            
            base.Destroy();
        }
    }
}
