// Roguebook stand-in: holds the loaded run and the run's modifiers.
using System.Runtime.CompilerServices;

namespace Abrakam.Common.Runs
{
    public class RunDataService
    {
        internal readonly RunModifierDataService _runModifierDataService;

        public RunDataService(RunModifierDataService runModifierDataService)
        {
            _runModifierDataService = runModifierDataService;
        }

        public Run LoadedRun { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitializeNewRun(long tournamentId)
        {
            LoadedRun = new Run(tournamentId);
        }
    }
}
