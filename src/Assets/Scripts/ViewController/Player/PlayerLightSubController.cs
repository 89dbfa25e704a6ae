/*
 * Fills the compact player stats sub view, identified as "PlayerLight", with the player's rating,
 * position tag, country and name once its view is ready.
 */
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Router.Controller.Sub;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;

namespace Assets.Scripts.ViewController.Player
{
    public class PlayerLightSubController : SubController<PlayerStatsSubView>
    {
        private readonly ClubSubGSH m_ClubHandler;
        private readonly PlayerSubGSH m_PlayerHandler;

        public PlayerLightSubController(ClubSubGSH clubHandler, PlayerSubGSH playerHandler)
        {
            ViewID = "PlayerLight";
            m_ClubHandler = clubHandler;
            m_PlayerHandler = playerHandler;
        }

        public override void OnViewReady()
        {
            // The base setup runs first so m_View is ready before the four fields are written.
            base.OnViewReady();
            m_View.OverallRating = m_PlayerHandler.Rating;
            m_View.Position = m_PlayerHandler.ConfigPosition.Tag;
            m_View.Country = m_PlayerHandler.Country;
            m_View.PlayerName = m_PlayerHandler.Name;
        }
    }
}
