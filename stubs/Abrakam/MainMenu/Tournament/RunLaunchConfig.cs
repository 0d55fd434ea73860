// Roguebook stand-in: what a tournament run is launched with.
namespace Abrakam.MainMenu.Tournament.Menu
{
    public class RunLaunchConfig
    {
        public RunLaunchConfig(long tournamentId, string runType)
        {
            TournamentId = tournamentId;
            RunType = runType;
        }

        public long TournamentId { get; }
        public string RunType { get; }
    }
}
