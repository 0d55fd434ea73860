/*
 * Holds the shared base address, which is the official server until changed, and appends
 * /api/tournaments to it for the API URL.
 */
namespace RoguebookTournamentRedirect
{
    public static class TournamentUrlRuntime
    {
        public static string ServerBaseUrl { get; set; } = TournamentUrlConfig.OfficialServerUrl;

        public static string TournamentApiUrl
        {
            get { return ServerBaseUrl + "/api/tournaments"; }
        }
    }
}
