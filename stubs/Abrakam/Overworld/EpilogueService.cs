// Roguebook stand-in: sets a run's challenges; each challenge counts one epilogue level.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Abrakam.Common;
using Abrakam.Common.Runs;

namespace Abrakam.Overworld.Epilogue
{
    public class EpilogueService
    {
        private RunDataService _runDataService;
        private ChallengesDataService _challengesDataService;
        private RunModifierDataService _runModifierDataService;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(RunDataService runDataService, ChallengesDataService challengesDataService, RunModifierDataService runModifierDataService)
        {
            _runDataService = runDataService;
            _challengesDataService = challengesDataService;
            _runModifierDataService = runModifierDataService;
        }

        public void SetRunChallenges(List<ChallengeModel> challenges)
        {
            _runDataService.LoadedRun.CurrentRunChallenges = challenges.Select(challenge => challenge.Id).ToList();
            _runDataService.LoadedRun.EpilogueLevel = challenges.Count;
        }
    }
}
