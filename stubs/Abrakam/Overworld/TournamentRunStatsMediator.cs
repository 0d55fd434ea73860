// Roguebook stand-in: shows the rank data of the run's epilogue level.
using System.Runtime.CompilerServices;
using Abrakam.Common.Epilogues;
using Abrakam.Common.Runs;
using TMPro;
using UnityEngine;

namespace Abrakam.Overworld.Tournament
{
    public class TournamentRunStatsMediator : MonoBehaviour
    {
        internal RunDataService _runDataService;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitializeAsync()
        {
            var rankDatas = new EpilogueDataService().GetEpilogueRankDatas(_runDataService.LoadedRun.EpilogueLevel);
            GetComponent<TMP_Text>().text = "Rank data: " + string.Join(", ", rankDatas);
        }
    }
}
