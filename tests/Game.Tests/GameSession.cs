using System;
using System.IO;
using System.Linq;
using Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.Scripts.Game.Data.GameSaves;
using FootballClub.Host;
using UnityEngine.StandIn;

namespace Game.Tests
{
    /// <summary>The game booted as the host boots it, on a fresh save folder, driven through the host's console.</summary>
    public sealed class GameSession : IDisposable
    {
        private readonly bool m_TestDevice;
        private readonly bool m_Offline;
        private readonly string m_PingUrl;
        private readonly LoopbackServer m_Network;
        private GameConsole m_Console;

        public string SaveFolder { get; }

        private GameSession(string saveFolder, bool testDevice, string pingUrl, bool offline)
        {
            // Start gives each session a new temp folder, so sessions never share a save.
            SaveFolder = saveFolder;
            m_TestDevice = testDevice;
            m_Offline = offline;
            // A loopback server is started only when no ping address is given and the device is
            // online. Offline sessions fall back to a fixed loopback address with no server behind
            // it.
            if (pingUrl == null && !offline) m_Network = LoopbackServer.Start();
            m_PingUrl = pingUrl ?? m_Network?.Url ?? "http://127.0.0.1:9/";
            // A new process on a new device: no time skip or online state left over from an earlier session in this test run.
            Assets.LorriTra.Core.Scripts.Utils.Time.DorrobexDate.DeltaTime = TimeSpan.Zero;
            Assets.Scripts.Game.MediatorControllers.ServicesMC.m_IsOnline = false;
            Boot();
        }

        /// <param name="pingUrl">Where the online ping goes; by default a server of this session on loopback (online).</param>
        /// <param name="offline">The device has no network, as the host's --offline.</param>
        public static GameSession Start(bool testDevice = false, string pingUrl = null, bool offline = false) =>
            new GameSession(Path.Combine(Path.GetTempPath(), "footballclub-test-" + Guid.NewGuid().ToString("N")), testDevice, pingUrl, offline);

        /// <summary>
        /// Boots on SaveFolder, so Restart reloads what the previous run saved.
        /// </summary>
        private void Boot() => m_Console = new GameConsole(GameBoot.Start(SaveFolder, m_TestDevice, m_PingUrl, m_Offline));

        /// <summary>Quits and launches the game again on the same save.</summary>
        public void Restart()
        {
            m_Console.Execute("quit");
            Boot();
        }

        public string Run(string command) => m_Console.Execute(command);

        public string Screen => GameConsole.Screen();

        /// <summary>Taps NAME as soon as it is on the screen and takes touches, as a player waits for it.</summary>
        public void Tap(string name, float timeoutSeconds = 15f)
        {
            // Keeps the last reply, so a timeout reports why the final tap was refused.
            string result = "";
            if (!WaitFor(() => (result = Run("tap " + name)).StartsWith("tapped"), timeoutSeconds))
                throw new TimeoutException(result + "\n" + Screen);
        }

        /// <summary>
        /// Returns false on timeout instead of throwing. Callers assert or throw with the screen.
        /// </summary>
        public bool WaitFor(Func<bool> condition, float timeoutSeconds = 15f) => Engine.RunUntil(condition, timeoutSeconds);

        public bool WaitForScreen(string text, float timeoutSeconds = 15f) => WaitFor(() => Screen.Contains(text), timeoutSeconds);

        /// <summary>Waits until the game's save holds what is asked, as it does about 2 s after a change.</summary>
        public bool WaitForSave(Func<string, bool> saved) =>
            WaitFor(() => File.Exists(Path.Combine(SaveFolder, "PlayerPrefs.json")) && saved(File.ReadAllText(Path.Combine(SaveFolder, "PlayerPrefs.json"))));

        /// <summary>
        /// Looked up on each access, so after Restart it finds the new router.
        /// </summary>
        public Router Router => UnityEngine.Object.FindObjectOfType<Router>();

        public GlobalGSH Global => Router.GlobalData.GameSave.GetGSH<GlobalGSH>();

        public LocalUserGSH LocalUser => Router.GlobalData.GameSave.GetGSH<LocalUserGSH>();

        public T Config<T>() where T : ModelHandlerSO => Router.GlobalData.Config.GetCH<T>();

        /// <summary>First launch: accepts GDPR, picks a country and validates; Home is open after.</summary>
        public void ChooseCountry(string country)
        {
            if (!WaitForScreen("CountryChoiceView")) throw new TimeoutException("CountryChoice did not open:\n" + Screen);
            // GDPR is accepted only when its view is shown.
            if (Screen.Contains("GDPRView")) Tap("m_AgreeButton");
            Tap(country);
            Tap("m_ValidateButton");
            // Home is ready once the eleven starting players' cards are drawn.
            if (!WaitFor(() => Screen.Split('\n').Count(l => l.Contains("(PlayerCardSubView)")) == 11))
                throw new TimeoutException("Home did not open with its cards:\n" + Screen);
        }

        /// <summary>Taps an FTUE player's card and buys the first player the market offers; back on Home after.</summary>
        public void BuyFirstPlayer()
        {
            // The second details button opens the market. The first buy button buys its first
            // offer.
            Tap("m_PlayerDetailsButton#2");
            Tap("m_BuyButton#1");
            if (!WaitFor(() => !Screen.Contains("(TransferView)"))) throw new TimeoutException("Transfer did not close:\n" + Screen);
        }

        public void Dispose()
        {
            // Quits before deleting, so the game no longer writes to the folder. An IOException is
            // ignored so cleanup never fails the test.
            m_Console.Execute("quit");
            m_Network?.Dispose();
            try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
        }
    }
}
