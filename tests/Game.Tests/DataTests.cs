/*
 * Checks the data layer through a running session. Each shipped local configuration JSON must
 * match a config handler whose sub-handler lists were built. A chosen club must survive a quit and
 * a restart through the PlayerPrefs file. The currency must show amounts in a short form with
 * their unit, and a known translation key must be found.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric;
using Assets.LorriTra.Core.Scripts.Localization;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Configuration handlers, the save and its persistence, currency display, translation keys.</summary>
    public class DataTests
    {
        [Fact]
        public void EveryShippedConfigurationLoadsIntoItsHandlerWhichBuildsItsSubHandlers()
        {
            using GameSession game = GameSession.Start();
            // By the time the country choice appears, the configuration handlers have been loaded.
            Assert.True(game.WaitForScreen("CountryChoiceView"));

            var handlers = game.Router.GlobalData.Config.m_AvailableConfigHandlers;
            string[] files = Directory.GetFiles(Path.Combine(Application.dataPath, "Data/GameConfiguration/Local"), "*.json");
            // The equal counts, together with each handler's key matching a file name below, tie
            // the handlers to the local JSON files.
            Assert.Equal(files.Length, handlers.Count);
            foreach (ModelHandlerSO handler in handlers)
            {
                Assert.Contains(files, f => Path.GetFileNameWithoutExtension(f) == handler.ExternalDataKey);
                Assert.Equal("local_1", ((ICHVersion)handler).DataVersion);
                // Picks the public instance fields that are generic lists whose element type name
                // ends in CH; a null value means that sub-handler list was never built.
                foreach (FieldInfo field in handler.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                             .Where(f => typeof(IList).IsAssignableFrom(f.FieldType) && f.FieldType.IsGenericType
                                         && f.FieldType.GetGenericArguments()[0].Name.EndsWith("CH")))
                    Assert.True(field.GetValue(handler) != null, handler.name + "." + field.Name + " was not built");
            }
        }

        [Fact]
        public void NewClubIsSavedThroughPlayerPrefsAndTheNextLaunchOpensHomeWithIt()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            var club = game.Global.m_ActiveClubsHandlers[0];
            // The squad is recorded as name/rank/number strings, so the check after restart does
            // not depend on object identity.
            string[] squad = club.m_AvailablePlayers.Select(p => p.ShortedName + "/" + p.Rank + "/" + p.JerseyNumber).ToArray();

            // Quitting writes the prefs to PlayerPrefs.json in the session's save folder, which
            // must hold the Global entry before the restart.
            game.Run("quit");
            Assert.Contains("\"Global\"", File.ReadAllText(Path.Combine(game.SaveFolder, "PlayerPrefs.json")));
            game.Restart();

            Assert.True(game.WaitForScreen("(HomeView)"));
            Assert.DoesNotContain("(CountryChoiceView)", game.Screen);
            Assert.Contains("(HeaderView)", game.Screen);
            Assert.Contains("(FooterView)", game.Screen);
            // Waits until eleven player cards are rendered, which means the reloaded squad is on
            // screen.
            Assert.True(game.WaitFor(() => game.Screen.Split('\n').Count(l => l.Contains("(PlayerCardSubView)")) == 11));
            var reloaded = game.Global.m_ActiveClubsHandlers[0];
            Assert.Equal("FR", reloaded.CountryTag);
            Assert.Equal(squad, reloaded.m_AvailablePlayers.Select(p => p.ShortedName + "/" + p.Rank + "/" + p.JerseyNumber).ToArray());
            // The country-selection FTUE check is restored as completed, which is why the country
            // choice is skipped.
            Assert.True(game.Global.Ftue.GetFtueCheck(FtueCheckTypes.CountrySelection).IsCompleted);
        }

        [Fact]
        public void CurrencyDisplayFormShortensAmountsWithTheirUnitAndTranslationKeysIgnoreCase()
        {
            using GameSession game = GameSession.Start();
            Assert.True(game.WaitForScreen("CountryChoiceView"));
            var currency = game.Global.User.Currency;
            // The display keeps cents below 1, shows whole numbers as they are, and shortens large
            // amounts: 1234 becomes $1.23K and 56,000,000 becomes $56M.
            Assert.Equal("$0.05", currency.GetDisplayForm(0.05));
            Assert.Equal("$7", currency.GetDisplayForm(7));
            Assert.Equal("$1.23K", currency.GetDisplayForm(1234));
            Assert.Equal("$56M", currency.GetDisplayForm(56_000_000));
            Assert.True(LocalizationCH.HasKey("homeview_duration"));
        }
    }
}
