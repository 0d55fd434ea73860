/*
 * Tests launching a tournament run. On a custom server, PLAY fetches the tournament's epilogue
 * preset, and the run starts with its challenges, epilogue level and modifiers. The preset is
 * cached per tournament, and a failed fetch launches with no challenges. The in-progress join
 * constraint is cleared only on a custom server.
 */
using System.Reflection;
using Abrakam.Common.Runs;
using Abrakam.Common.Tournament.Dtos;
using Abrakam.MainMenu.Tournament.Menu;
using UnityEngine;
using Xunit;

namespace RoguebookTournamentRedirect.Tests
{
    public class LaunchTests : GameTest
    {
        [Fact]
        public void PlayOnACustomServerLaunchesTheRunWithThePreset()
        {
            using (var server = new TestServer())
            {
                Start(server.Url);
                // TOURNAMENT loads tournament 7 from /api/tournaments/current, and PLAY then asks
                // /api/tournaments/7/epilogue-challenges for its preset.
                var screen = Play("click TOURNAMENT", "click PLAY");

                // Here challenges=4 counts the four ids [1, 2, 8, 11] served for preset winter-e4.
                Assert.Contains("Tournament 7 epilogue preset: winter-e4, challenges=4", Log.ToString());
                Assert.Contains("Map generated with modifiers: GOLDEN_FAERIE_TO_ADD=2, MUST_REVEAL_FAERIES=True, GOLDEN_FAERIE_LOCK_BRUSH_AND_INKS=False, RUNE_OF_SIGHT_MULTIPLIER=3, NO_TOWER=True, NO_PATH_TO_BOSS=True, LANTERN_FAERIES_TO_ADD=3, NO_RUNE_OF_SIGHT=True, NO_TOWER=True", screen);
                // Epilogue level 4 matches the four challenge ids, and the rank data shows E4.
                Assert.Contains("Run of tournament 7: challenges 1, 2, 8, 11, epilogue level 4, modifiers PAGE_GAIN_MULTIPLIER=2", screen);
                Assert.Contains("Rank data: E4 bronze", screen);
                Assert.Contains("[GATE] (selected)", Play("click GATE"));
                // The star comes from the newer plugin version reported by the server's
                // /plugin/latest.
                Assert.Contains("[TOURNAMENT SERVERS *]", Play("click MENU", "click SETTINGS"));
            }
        }

        [Fact]
        public void FetchedPresetIsCachedForLaterRunsOfTheTournament()
        {
            using (var server = new TestServer())
            {
                Start(server.Url);
                TournamentEpilogueApi.Fetch(new TournamentDto { id = 7 });
                // With the route gone, the run below can only get its challenges from the preset
                // that Fetch cached.
                server.Files.Remove("/api/tournaments/7/epilogue-challenges");

                var runDataService = new RunDataService(new RunModifierDataService());
                runDataService.InitializeNewRun(7);
                Assert.Equal(new[] { 1, 2, 8, 11 }, runDataService.LoadedRun.CurrentRunChallenges);
            }
        }

        [Fact]
        public void JoinConstraintsLiftOnlyOnACustomServer()
        {
            using (var server = new TestServer())
            {
                Start(server.Url);
                var screen = Play("click TOURNAMENT");
                Assert.Contains("Run status: none", screen);
                // The server says InProgress, yet the menu shows no status and an enabled PLAY.
                // Stripping \r lets \n show that nothing follows [PLAY].
                Assert.Contains("[PLAY]\n", screen.Replace("\r", ""));

                // UserPendingConfirmation is not cleared: it is shown and still disables PLAY.
                server.Files["/api/tournaments/current"] = "{\"id\": 7, \"name\": \"Winter Cup\", \"runStatus\": \"UserPendingConfirmation\"}";
                screen = Play("click TOURNAMENT");
                Assert.Contains("Run status: UserPendingConfirmation", screen);
                Assert.Contains("[PLAY] (disabled)", screen);
            }
            Play("quit");
            // After a restart on the official server, SetRunStatus keeps InProgress instead of
            // clearing it.
            Start(TournamentUrlConfig.OfficialServerUrl);
            var menu = Object.FindObjectOfType<TournamentMenuMediator>(true);
            menu.gameObject.SetActive(true);
            menu.GetComponent<TournamentMenuLayout>().SetRunStatus(RunStatus.InProgress, false);
            Assert.Contains("Run status: InProgress", Play());

            // The private tournament field is set by reflection, so the launch needs no fetched
            // tournament.
            typeof(TournamentMenuMediator).GetField("_tournamentDto", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(menu, new TournamentDto { id = 3 });
            menu.LaunchTournamentRunSetup();
            Assert.Contains("Run of tournament 3: challenges , epilogue level 0, modifiers none", Play("show"));
        }

        [Fact]
        public void FailedPresetFetchLaunchesWithoutChallenges()
        {
            using (var server = new TestServer())
            {
                // The route is removed before Start, so the PLAY fetch gets the server's 404 and
                // the run launches without challenges.
                server.Files.Remove("/api/tournaments/7/epilogue-challenges");
                Start(server.Url);
                var screen = Play("click TOURNAMENT", "click PLAY");

                Assert.Contains("Could not load epilogue challenge extension for tournament 7: HTTP/1.1 404", Log.ToString());
                Assert.Contains("Run of tournament 7: challenges , epilogue level 0, modifiers none", screen);
            }
        }
    }
}
