// Roguebook stand-in: the tournament as <api>/current answers it.
namespace Abrakam.Common.Tournament.Dtos
{
    public class TournamentDto
    {
        public long id;
        public string name;
        public RunStatus? runStatus;
    }
}
