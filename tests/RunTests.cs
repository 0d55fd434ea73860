/*
 * Tests the run side of a tournament preset. Rank data clamps the epilogue level, entering the
 * gate turns the pending preset's challenges into an epilogue level once, and quitting undoes
 * every patch. NewRun builds the services that the gate message needs, with the preset set as the
 * pending launch.
 */
using Abrakam.Common;
using Abrakam.Common.Epilogues;
using Abrakam.Common.Runs;
using Abrakam.Common.Tournament;
using Abrakam.Common.Tournament.Dtos;
using Abrakam.MainMenu.Tournament.Menu;
using Abrakam.Overworld.Epilogue;
using Abrakam.Overworld.EventMessages;
using UnityEngine;
using Xunit;

namespace RoguebookTournamentRedirect.Tests
{
    public class RunTests : GameTest
    {
        [Fact]
        public void RankDataEpilogueIsClamped()
        {
            Start();
            var epilogues = new EpilogueDataService();

            // Levels are clamped into 1..15: 0 gives E1, 7 stays E7 and 20 gives E15.
            Assert.Equal("E1 bronze", epilogues.GetEpilogueRankDatas(0)[0]);
            Assert.Equal("E7 bronze", epilogues.GetEpilogueRankDatas(7)[0]);
            Assert.Equal("E15 bronze", epilogues.GetEpilogueRankDatas(20)[0]);
        }

        [Fact]
        public void GateActivatesThePresetOnceAndUnresolvedChallengesActivateNone()
        {
            using (var server = new TestServer())
            {
                Start(server.Url);
                var run = NewRun(new TournamentEpilogueConfig { challengeIds = new[] { 1, 2 } }, out var challenges, out var epilogueService);
                // Two resolved challenge ids give epilogue level 2.
                new GateEnteredEventMessage(run, challenges, epilogueService, null);
                Assert.Equal(2, run.EpilogueLevel);
                // A second gate entry leaves a level set by hand, so the preset is applied only
                // once.
                run.EpilogueLevel = 9;
                new GateEnteredEventMessage(run, challenges, epilogueService, null);
                Assert.Equal(9, run.EpilogueLevel);
                // Id 99 resolves to no challenge, so none of the preset is activated and the level
                // stays 0.
                run = NewRun(new TournamentEpilogueConfig { challengeIds = new[] { 1, 99 } }, out challenges, out epilogueService);
                new GateEnteredEventMessage(run, challenges, epilogueService, null);
                Assert.Equal(0, run.EpilogueLevel);
                Assert.Contains("Could only resolve 1 of 2 tournament epilogue challenges.", Log.ToString());
            }
        }

        [Fact]
        public void QuittingRemovesEveryPatch()
        {
            using (var server = new TestServer())
            {
                Start(server.Url);
                Play("quit");

                // The custom server is still running, yet quitting has restored the official
                // address.
                Assert.Equal("https://tournament.roguebook.net/api/tournaments", TournamentApiConfig.ApiUrl);
                Abrakam.MainMenu.MainMenuScreen.Load();
                var layout = Object.FindObjectOfType<TournamentMenuLayout>(true);
                layout.gameObject.SetActive(true);
                // With the patches gone, the menu keeps InProgress instead of clearing it as a
                // custom server does.
                layout.SetRunStatus(RunStatus.InProgress, false);
                Assert.Contains("Run status: InProgress", Play());
            }
        }

        private static Run NewRun(TournamentEpilogueConfig preset, out ChallengesDataService challenges, out EpilogueService epilogueService)
        {
            var modifiers = new RunModifierDataService();
            var runDataService = new RunDataService(modifiers);
            challenges = new ChallengesDataService();
            epilogueService = new EpilogueService();
            // The preset is made pending before the run of tournament 5 is initialized.
            TournamentEpilogueRuntime.SetPendingLaunch(preset);
            runDataService.InitializeNewRun(5);
            epilogueService.Initialize(runDataService, challenges, modifiers);
            return runDataService.LoadedRun;
        }
    }
}
