using System;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Core.Scripts.Router.Controller.Mediator;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;
using Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode;
using Assets.Scripts.Game.Data.GameConfigurations.Players;
using Assets.Scripts.Game.Data.GameSaves;
using UnityEngine;

namespace Assets.Scripts.Game.MediatorControllers
{
    /// <summary>
    /// Runtime debug panel drawn through OnGUI. Every control writes straight to live save or
    /// config state.
    /// </summary>
    public sealed class CheatMC :  MediatorController
    {
        public bool TransferCheated;
        public bool SkillLevelIndicated;

        private GlobalGSH GlobalData { get; }

        private Vector2 m_StartPoint;
        private Vector2 m_Size;

        private const int Margin = 10;
        const int GlobalYStart = 100;

        Vector2 m_scrollPos;

        MediatorControllerGUI m_Infos;

        string amountToAdd = "0";
        TimeSpan m_TimeToPass;
        int m_RankToSet=1;
        CurrencyType m_SelectedCurrency;

        public CheatMC(ContextMC context)
            : base(context)
        {
            GlobalData = GameSave.GetGSH<GlobalGSH>();
            GUIName = "Cheat";
            EnabledGUI = true;
        }

        public override void OnDisplay()
        {
            base.OnDisplay();

            // Clears the accumulated skip time each time the panel is shown.
            m_TimeToPass = new TimeSpan();
        }

        public override void OnGUI(MediatorControllerGUI infos)
        {
            base.OnGUI(infos);
            var rect = new Rect(infos.m_UniversalMargin, new Vector2(infos.m_IdealSize.x / 5, Screen.height / 30));
            GUI.Label(rect, "Amount:", infos.boxStyle);
            rect.x += rect.width;
            rect.width = (4 * infos.m_IdealSize.x) / 5;
            amountToAdd = GUI.TextField(rect, amountToAdd, infos.boxStyle);

            var allCurr = Enum.GetValues(typeof(CurrencyType));
            rect.width = infos.m_IdealSize.x / allCurr.Length;
            rect.x = infos.m_UniversalMargin.x;
            rect.y += rect.height;

            // Type of currency
            rect.width = infos.m_IdealSize.x / allCurr.Length;

            foreach (CurrencyType currency in allCurr)
            {
                // The selected currency's button is disabled to mark the choice. GUI.enabled is
                // reset after the loop so later controls stay clickable.
                GUI.enabled = currency != m_SelectedCurrency;
                if (GUI.Button(rect, currency + "", infos.boxStyle))
                    m_SelectedCurrency = currency;
                rect.x += rect.width;
            }
            GUI.enabled = true;

            // Get & Clear
            rect.x = infos.m_UniversalMargin.x;
            rect.y += rect.height;
            rect.width = infos.m_IdealSize.x / 2;
            rect.height = Screen.height / 15;
            if (GUI.Button(rect, "Get", infos.boxStyle))
            {
                // TP and XP go through UserManagementMC, and other currencies go straight to the
                // wallet. double.Parse throws on non-numeric text, and the int cast truncates:
                // "2.9" adds 2.
                if (m_SelectedCurrency == CurrencyType.TP)
                    Mediators.GetMC<UserManagementMC>().AddTimePlayed((int)double.Parse(amountToAdd));
                else
                {
                    if (m_SelectedCurrency == CurrencyType.XP)
                        Mediators.GetMC<UserManagementMC>().AddXp((int)double.Parse(amountToAdd));

                    else GlobalData.User.Currency.Add(m_SelectedCurrency, double.Parse(amountToAdd));
                }
            }

            rect.x += rect.width;
            if (GUI.Button(rect, "Clear", infos.boxStyle))
            {
                // TP has its own reset path; every other currency is set to zero.
                if (m_SelectedCurrency == CurrencyType.TP)
                    Mediators.GetMC<UserManagementMC>().ClearTimePlayed();
                else
                    GlobalData.User.Currency.SetAmount(m_SelectedCurrency, 0);
            }

            //Custom time
            rect.x = infos.m_UniversalMargin.x;
            rect.width = infos.m_IdealSize.x / 4;
            rect.y += rect.height + 20;
            if (GUI.Button(rect, "+1M", infos.boxStyle))
            {
                // Each press adds to a running total that the Add button shows and applies.
                m_TimeToPass = m_TimeToPass.Add(new TimeSpan(0, 1, 0));
            }
            rect.x += rect.width;
            if (GUI.Button(rect, "+1H", infos.boxStyle))
            {
                m_TimeToPass = m_TimeToPass.Add(new TimeSpan(1, 0, 0));
            }
            rect.x += rect.width;
            if (GUI.Button(rect, "+1D", infos.boxStyle))
            {
                m_TimeToPass = m_TimeToPass.Add(new TimeSpan(1, 0, 0, 0));
            }
            rect.x += rect.width;
            if (GUI.Button(rect, "Add\n" + m_TimeToPass, infos.boxStyle))
            {
                // Applied in milliseconds, so one day adds 86,400,000, and the save happens at
                // once. m_TimeToPass is not reset, so pressing again adds the same span again.
                GameSave.GetGSH<LocalUserGSH>().DeltaCheatTime += (long)m_TimeToPass.TotalMilliseconds;
                Mediators.GetMC<UserManagementMC>().Save(true);
            }

            // CHEAT TRANSFER
            rect.y += rect.height + 20;
            rect.x = infos.m_UniversalMargin.x;
            if (GUI.Button(rect, "Player Gen Infinite\n" + TransferCheated, infos.boxStyle))
            {
                TransferCheated = !TransferCheated;
                // Turning the flag on also clears the selected club's market; turning it off does
                // nothing else.
                if (TransferCheated)
                {
                    infos.m_SelectedClub.ClearMarket();
                }
            }
            rect.x += rect.width;
            if (GUI.Button(rect, "Level skill indicated\n" + SkillLevelIndicated, infos.boxStyle))
            {
                SkillLevelIndicated = !SkillLevelIndicated;
            }

            rect.x = infos.m_UniversalMargin.x;
            rect.width = infos.m_IdealSize.x/4;
            rect.y += rect.height + 20;
            // TryParse writes 0 on failure, so non-numeric text sets the rank to 0 and the field
            // redraws as "0".
            int.TryParse(GUI.TextField(rect, m_RankToSet + "", infos.boxStyle), out m_RankToSet);
            rect.x += rect.width;
            if (GUI.Button(rect, "Set rank for all", infos.boxStyle))
            {
                // Rank is clamped to between 0 and RankMax before it is applied to every available
                // player.
                for (int idx = 0; idx < infos.m_SelectedClub.m_AvailablePlayers.Count; idx++)
                    infos.m_SelectedClub.m_AvailablePlayers[idx].SetRank(Mathf.Clamp(m_RankToSet, 0, Config.GetCH<PlayerEconomicCH>().RankMax));
            }


            rect.x = infos.m_UniversalMargin.x;
            rect.y += rect.height+ 20;
            rect.width = infos.m_IdealSize.x;
            if (GUI.Button(rect, "Reset Frenzy FTUE", infos.boxStyle))
            {
                GameSave.GetGSH<GlobalGSH>().Ftue.GetFtueCheck(FtueCheckTypes.FrenzyMode).ResetStep();
                // Resets the step and sets the shown counter to 1, not 0.
                GameSave.GetGSH<GlobalGSH>().UserInfos.NbFrenzyTutorialShown = 1;
            }

            //SpecialCollectionEvent
            var spCollecs = Enum.GetValues(typeof(SpecialCollectionEvent));
            rect.x = infos.m_UniversalMargin.x;
            rect.y += rect.height+20;
            rect.width = infos.m_IdealSize.x / spCollecs.Length;

            // Special Collection Event types
            foreach (SpecialCollectionEvent spCollec in spCollecs)
            {
                if (GUI.Button(rect, spCollec + "", infos.boxStyle))
                    Mediators.GetMC<ClubManagementMC>().m_CheatSpecialCollectionEvent = (int)spCollec;
                rect.x += rect.width;
            }

            rect.x = infos.m_UniversalMargin.x;
            rect.y += rect.height + 20;
            rect.width = infos.m_IdealSize.x / 2;
            if (GUI.Button(rect, "Hide cheat button", infos.boxStyle))
            {
                // m_GUIEnabled is reached through the type, so this static flag hides the GUI for
                // every group, not just this panel.
                MediatorControllerGroup.m_GUIEnabled = false;
            }

            rect.x += rect.width;
            if (GUI.Button(rect, "Crash", infos.boxStyle))
            {
                // Throws from inside OnGUI on purpose, to exercise exception handling during a GUI
                // pass.
                throw new Exception("CheatMC - Test Exception - Please ignore.");
            }


            GUI.enabled = true;
        }
    }
}
