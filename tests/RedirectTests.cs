/*
 * Tests that a configured server URL replaces the official tournament API address, and that APPLY
 * in the settings panel writes the chosen server to the config and asks for a restart.
 */
using System.IO;
using Abrakam.Common.Tournament;
using Xunit;

namespace RoguebookTournamentRedirect.Tests
{
    public class RedirectTests : GameTest
    {
        [Fact]
        public void GameAsksTheConfiguredServer()
        {
            using (var server = new TestServer())
            {
                // The trailing slash is dropped, so ApiUrl has a single slash before api.
                Start(server.Url + "/");

                Assert.Equal(server.Url + "/api/tournaments", TournamentApiConfig.ApiUrl);
                var screen = Play("click TOURNAMENT");
                Assert.Contains("Tournament 7: Winter Cup", screen);
                Assert.Contains("|  Tournament: Custom  |", screen);
            }
            // After quitting, a restart on the official URL restores the official address and the
            // Official label.
            Play("quit");
            Start(TournamentUrlConfig.OfficialServerUrl);

            Assert.Equal("https://tournament.roguebook.net/api/tournaments", TournamentApiConfig.ApiUrl);
            Assert.Contains("|  Tournament: Official  |  Redirect: 1.1.1", Play());
        }

        [Fact]
        public void ApplySavesTheServerAndAsksForARestart()
        {
            Start();
            // Tab moves from the name field to the URL field.
            Play("click SETTINGS", "click TOURNAMENT SERVERS", "click ADD", "type Local", "key Tab", "type http://127.0.0.1:8080", "click SAVE");

            var screen = Play("click APPLY");
            Assert.Contains("Tournament server saved as Local. Restart Roguebook to apply.", screen);
            Assert.Contains("[CLOSE GAME]", screen);
            Assert.DoesNotContain("[LATER]", Play("click LATER"));
            Assert.Contains("ServerUrl = http://127.0.0.1:8080", File.ReadAllText(ConfigPath));

            // The < button selects the built-in Official entry. Since the host already runs on it,
            // APPLY asks for no restart but still writes its URL.
            screen = Play("click <", "click APPLY");
            Assert.Contains("Tournament server is already Official.", screen);
            Assert.DoesNotContain("[CLOSE GAME]", screen);
            Assert.Contains("ServerUrl = https://tournament.roguebook.net", File.ReadAllText(ConfigPath));
        }
    }
}
