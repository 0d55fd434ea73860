/*
 * Tests the tournament server list. The settings panel adds, edits and removes entries, and a new
 * TournamentServerStore then reads them back from the config. The store rejects bad input and any
 * change to the built-in Official entry.
 */
using System;
using System.IO;
using System.Linq;
using BepInEx.Configuration;
using Xunit;

namespace RoguebookTournamentRedirect.Tests
{
    public class ServerPanelTests : GameTest
    {
        [Fact]
        public void PanelAddsEditsAndRemovesServersThatTheConfigKeeps()
        {
            Start();
            var panel = Play("click SETTINGS", "click TOURNAMENT SERVERS");
            // At first only the built-in entry exists, which cannot be edited, so EDIT starts
            // disabled; the panel also hides CREDITS until CLOSE.
            Assert.Contains("[EDIT] (disabled)", panel);
            Assert.DoesNotContain("[CREDITS]", panel);

            Assert.Contains("Server added.", Play("click ADD", "type Local", "key Tab", "type http://127.0.0.1:8080/", "click SAVE"));
            Play("click ADD", "type Second", "key Tab", "type https://example.org", "click SAVE");
            // The < button goes back to Local, whose name is replaced by Home.
            Assert.Contains("Server updated.", Play("click <", "click EDIT", "type Home", "click SAVE"));
            var screen = Play("click >", "click REMOVE");
            Assert.Contains("Removed Second.", screen);
            // The URL was saved without the trailing slash it was typed with.
            Assert.Contains("Home: http://127.0.0.1:8080", screen);
            Assert.Contains("[CREDITS]", Play("click CLOSE"));

            var store = new TournamentServerStore(new TournamentUrlConfig(new ConfigFile(Path.GetFullPath(ConfigPath))));
            Assert.Equal(new[] { "Official", "Home" }, store.Servers.Select(entry => entry.Name));
            Assert.Equal("http://127.0.0.1:8080", store.Servers[1].Url);
        }

        [Fact]
        public void StoreRefusesEmptyNamesBadUrlsAndTheBuiltInEntry()
        {
            var store = new TournamentServerStore(new TournamentUrlConfig(new ConfigFile(Path.GetFullPath(ConfigPath))));

            // A name of only whitespace counts as empty; a non-URL and an ftp address both fail
            // with FormatException.
            Assert.Equal("Server name cannot be empty.", Assert.Throws<ArgumentException>(() => store.Add(" ", "http://127.0.0.1:8080")).Message);
            Assert.Throws<FormatException>(() => store.Add("Local", "not a url"));
            Assert.Throws<FormatException>(() => store.Add("Local", "ftp://127.0.0.1"));
            // With no config file the store holds only Official, which cannot be edited or
            // removed.
            Assert.Throws<InvalidOperationException>(() => store.Edit(store.Servers[0], "Mine", "http://127.0.0.1:8080"));
            Assert.Throws<InvalidOperationException>(() => store.Remove(store.Servers[0]));
            Assert.Equal("Official", Assert.Single(store.Servers).Name);
            Assert.Equal(TournamentUrlConfig.OfficialServerUrl, store.Servers[0].Url);
        }
    }
}
