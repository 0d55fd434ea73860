/*
 * Tests the plugin update check against /plugin/latest. A newer version puts a star on the status
 * bar and the settings button, and UPDATE opens the download address. An equal version or a failed
 * request shows no update.
 */
using Xunit;

namespace RoguebookTournamentRedirect.Tests
{
    public class UpdateTests : GameTest
    {
        [Fact]
        public void NewerPluginIsMarkedAndUpdateOpensItsAddress()
        {
            using (var server = new TestServer())
            {
                Start(server.Url);

                Assert.Contains("Redirect: 1.1.1*", Play());
                var panel = Play("click SETTINGS", "click TOURNAMENT SERVERS *");
                Assert.Contains("Tournament Redirect: v1.1.1 -> v1.2.0", panel);
                Play("click UPDATE");
                // The stub Application.OpenURL prints the address to the captured console.
                Assert.Contains("Opening https://example.org/update.zip", Log.ToString());
            }
        }

        [Fact]
        public void SameVersionOrFailedCheckShowsNoUpdate()
        {
            using (var server = new TestServer())
            {
                server.Files["/plugin/latest"] = "{\"pluginVersion\": \"1.1.1\", \"downloadUrl\": \"https://example.org/update.zip\"}";
                Start(server.Url);
                var panel = Play("click SETTINGS", "click TOURNAMENT SERVERS");
                Assert.DoesNotContain("[UPDATE]", panel);
                // Stripping \r lets \n show that no star follows the version.
                Assert.Contains("Redirect: 1.1.1\n", panel.Replace("\r", ""));

                Play("quit");
                // Without the route the check gets a 404 and logs the failure.
                server.Files.Remove("/plugin/latest");
                Start(server.Url);
                panel = Play("click SETTINGS", "click TOURNAMENT SERVERS");
                Assert.DoesNotContain("[UPDATE]", panel);
                Assert.Contains("Plugin update check failed: HTTP/1.1 404", Log.ToString());
            }
        }
    }
}
