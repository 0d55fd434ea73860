/*
 * Picks the server that all tournament traffic uses: the configured URL after normalizing, or the
 * official one when Normalize rejects it with a FormatException. The result is published in
 * TournamentUrlRuntime, where the API patch and the update check read it.
 */
using System;
using BepInEx.Logging;

namespace RoguebookTournamentRedirect
{
    public sealed class TournamentUrlRedirector
    {
        private readonly ManualLogSource _logger;

        public TournamentUrlRedirector(ManualLogSource logger)
        {
            _logger = logger;
        }

        public string CurrentServerUrl { get; private set; }

        public void Apply(string serverUrl)
        {
            try
            {
                CurrentServerUrl = TournamentUrlConfig.Normalize(serverUrl);
            }
            catch (FormatException exception)
            {
                _logger.LogWarning("Configured tournament server '" + serverUrl + "' is invalid, using the official one: " + exception.Message);
                CurrentServerUrl = TournamentUrlConfig.OfficialServerUrl;
            }
            // Set after either branch, so the runtime base equals CurrentServerUrl once Apply
            // returns.
            TournamentUrlRuntime.ServerBaseUrl = CurrentServerUrl;
            _logger.LogInfo("Tournament requests redirected to " + CurrentServerUrl + ".");
        }
    }
}
