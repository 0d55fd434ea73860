// Roguebook stand-in: builds OverworldScene for a new tournament run: map, stats, GATE and MENU; shows the run each frame.
using Abrakam.Common;
using Abrakam.Common.Runs;
using Abrakam.GameCore;
using Abrakam.MainMenu;
using Abrakam.Overworld.Epilogue;
using Abrakam.Overworld.EventMessages;
using Abrakam.Overworld.Map;
using Abrakam.Overworld.Tournament;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Abrakam.Overworld
{
    public class OverworldScreen : MonoBehaviour
    {
        private RunDataService _runDataService;
        private TMP_Text _runText;

        public static void Load(long tournamentId)
        {
            SceneManager.LoadScene("OverworldScene");
            var modifiers = new RunModifierDataService();
            var challenges = new ChallengesDataService();
            var runDataService = new RunDataService(modifiers);
            runDataService.InitializeNewRun(tournamentId);
            var epilogueService = new EpilogueService();
            epilogueService.Initialize(runDataService, challenges, modifiers);

            var screen = new GameObject("Overworld").AddComponent<OverworldScreen>();
            screen._runDataService = runDataService;
            screen._runText = Widgets.Text(screen.transform, "Run", "");
            var map = Widgets.Text(screen.transform, "Map", "").gameObject.AddComponent<MapGridMediator>();
            map._runDataService = runDataService;
            map.OnMapSetup();
            var stats = Widgets.Text(screen.transform, "Stats", "").gameObject.AddComponent<TournamentRunStatsMediator>();
            stats._runDataService = runDataService;
            stats.InitializeAsync();
            Widgets.Button(screen.transform, "GateButton", "GATE", () => new GateEnteredEventMessage(runDataService.LoadedRun, challenges, epilogueService, null));
            Widgets.Button(screen.transform, "MenuButton", "MENU", MainMenuScreen.Load);
        }

        private void Update()
        {
            var run = _runDataService.LoadedRun;
            _runText.text = "Run of tournament " + run.TournamentId + ": challenges " + string.Join(", ", run.CurrentRunChallenges)
                + ", epilogue level " + run.EpilogueLevel + ", modifiers " + _runDataService._runModifierDataService;
        }
    }
}
