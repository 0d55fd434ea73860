// Roguebook stand-in: the one getter that the game's tournament requests take their address from.
using System.Runtime.CompilerServices;

namespace Abrakam.Common.Tournament
{
    public static class TournamentApiConfig
    {
        public static string ApiUrl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return "https://tournament.roguebook.net/api/tournaments"; }
        }
    }
}
