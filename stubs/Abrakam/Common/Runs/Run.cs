// Roguebook stand-in: a run, here always a tournament's.
using System.Collections.Generic;

namespace Abrakam.Common.Runs
{
    public class Run
    {
        public Run(long tournamentId)
        {
            TournamentId = tournamentId;
        }

        public long TournamentId { get; }
        public List<int> CurrentRunChallenges { get; set; } = new List<int>();
        public int EpilogueLevel { get; set; }

        public bool IsTournament()
        {
            return TournamentId >= 0;
        }
    }
}
