// Roguebook stand-in: loads <api>/current and launches a tournament run through a closure, as the game does.
// A build step names that closure <>c__DisplayClass54_0, the game's own name for it.
using System;
using Abrakam.Common.Tournament;
using Abrakam.Common.Tournament.Dtos;
using Abrakam.Overworld;
using Proyecto26;
using UnityEngine;

namespace Abrakam.MainMenu.Tournament.Menu
{
    public class TournamentMenuMediator : MonoBehaviour
    {
        internal TournamentMenuLayout _layout;
        private string _tournamentRunType = "Tournament";
        private TournamentDto _tournamentDto;

        public void Open()
        {
            gameObject.SetActive(true);
            RestClient.Get<TournamentDto>(TournamentApiConfig.ApiUrl + "/current")
                .Then(tournament =>
                {
                    _tournamentDto = tournament;
                    _layout._nameText.text = "Tournament " + tournament.id + ": " + tournament.name;
                    _layout.SetRunStatus(tournament.runStatus, false);
                })
                .Catch(error => _layout._nameText.text = "The tournament could not be loaded: " + error.Message);
        }

        public void LaunchTournamentRunSetup()
        {
            var runType = _tournamentRunType;
            Action launch = () => LaunchTournamentRun(BuildRunLaunchConfig(runType), true);
            launch();
        }

        // The stand-in's launch config is the tournament's id; every run type plays alike.
        private long BuildRunLaunchConfig(string runType)
        {
            return _tournamentDto.id;
        }

        private void LaunchTournamentRun(long tournamentId, bool isNewRun)
        {
            OverworldScreen.Load(tournamentId);
        }
    }
}
