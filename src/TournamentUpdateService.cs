/*
 * Asks the selected server for the newest plugin version and compares it with the running one.
 * CheckComplete turns true on success and on failure alike, so callers test it first. After a
 * failure Latest stays null and UpdateAvailable stays false.
 */
using System;
using BepInEx;
using BepInEx.Logging;
using Proyecto26;

namespace RoguebookTournamentRedirect
{
    public sealed class TournamentUpdateService
    {
        private readonly ManualLogSource _logger;
        private readonly Version _currentVersion;

        public TournamentUpdateService(ManualLogSource logger, Version currentVersion)
        {
            _logger = logger;
            _currentVersion = currentVersion;
        }

        public bool CheckComplete { get; private set; }
        public bool UpdateAvailable { get; private set; }
        public TournamentUpdateInfo Latest { get; private set; }

        public void Begin(BaseUnityPlugin plugin)
        {
            // The address is read when Begin runs, so call it after the redirect has set
            // ServerBaseUrl.
            RestClient
                .Get<TournamentUpdateInfo>(TournamentUrlRuntime.ServerBaseUrl + "/plugin/latest")
                .Then(info =>
                {
                    Latest = info;
                    // A null reply or an unparsable version gives false; 1.2.0 against a running
                    // 1.1.5 gives true.
                    UpdateAvailable = Version.TryParse(info?.pluginVersion, out var latestVersion) && latestVersion > _currentVersion;
                    CheckComplete = true;
                    _logger.LogInfo("Plugin update check: latest " + (info?.pluginVersion ?? "unknown") + (UpdateAvailable ? ", update available." : ", up to date."));
                })
                .Catch(error =>
                {
                    CheckComplete = true;
                    _logger.LogWarning("Plugin update check failed: " + error.Message);
                });
        }
    }
}
