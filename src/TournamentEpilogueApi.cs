/*
 * Loads the per-tournament epilogue challenge config from a custom server. Fetch reports failure
 * immediately for a null tournament or the official server, serves a config already cached in
 * TournamentEpilogueRuntime, and otherwise sends a GET to the tournament API, caching the result
 * before calling onSuccess.
 */
using System;
using BepInEx.Logging;
using Abrakam.Common.Tournament.Dtos;
using Proyecto26;

namespace RoguebookTournamentRedirect
{
    public static class TournamentEpilogueApi
    {
        private const string OriginalServerUrl = "https://tournament.roguebook.net";
        private static ManualLogSource _logger;
        public static void Initialize(ManualLogSource logger) { _logger = logger; }
        /// <summary>
        /// This overload only fills the cache and runs no callbacks.
        /// </summary>
        public static void Fetch(TournamentDto tournament) { Fetch(tournament, null, null); }
        public static void Fetch(TournamentDto tournament, Action<TournamentEpilogueConfig> onSuccess,
            Action onFailure)
        {
            if (tournament == null || IsOfficialServer())
            {
                onFailure?.Invoke();
                return;
            }
            if (TournamentEpilogueRuntime.TryGet(tournament.id, out var cachedConfig))
            {
                onSuccess?.Invoke(cachedConfig);
                return;
            }
            RestClient
                .Get<TournamentEpilogueConfig>(
                    $"{TournamentUrlRuntime.TournamentApiUrl}/{tournament.id}/epilogue-challenges")
                .Then(config =>
                {
                    // The raw response is cached even when it is null, while the callback receives
                    // Empty in that case.
                    TournamentEpilogueRuntime.Store(tournament.id, config);
                    _logger?.LogInfo($"Tournament {tournament.id} epilogue preset: {config?.preset ?? "none"}, challenges={config?.challengeIds?.Length ?? 0}");
                    onSuccess?.Invoke(config ?? TournamentEpilogueConfig.Empty);
                })
                .Catch(error =>
                {
                    // Request errors are logged as warnings and passed to onFailure, so the caller
                    // can still go ahead without the extension.
                    _logger?.LogWarning($"Could not load epilogue challenge extension for tournament {tournament.id}: {error.Message}");
                    onFailure?.Invoke();
                });
        }
        private static bool IsOfficialServer()
        {
            return string.Equals(TournamentUrlConfig.Normalize(TournamentUrlRuntime.ServerBaseUrl), TournamentUrlConfig.Normalize(OriginalServerUrl), StringComparison.OrdinalIgnoreCase);
        }
    }
}
