/*
 * Checks that starting the host loads the plugin, which logs that it started and adds a TOURNAMENT
 * SERVERS button to the settings screen.
 */
using Xunit;

namespace RoguebookTournamentRedirect.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void ChainloaderStartsThePluginAndItsButtonJoinsTheSettings()
        {
            Start();

            Assert.Contains("[Info   :Roguebook Tournament Redirect] Roguebook Tournament Redirect initialized.", Log.ToString());
            Assert.Contains("[TOURNAMENT SERVERS]", Play("click SETTINGS"));
        }
    }
}
