/*
 * Process-wide store of epilogue configs keyed by tournament id, plus one pending config for the
 * next run launch, with every read and write taken under a single lock.
 */
using System.Collections.Generic;

namespace RoguebookTournamentRedirect
{
    public static class TournamentEpilogueRuntime
    {
        private static readonly object Sync = new object();
        private static readonly Dictionary<long, TournamentEpilogueConfig> ByTournament = new Dictionary<long, TournamentEpilogueConfig>();
        /// <summary>
        /// Cleared by the first successful TryConsumePendingLaunch, so a pending config applies to
        /// one run only.
        /// </summary>
        private static TournamentEpilogueConfig PendingLaunchConfig;

        public static void Store(long tournamentId, TournamentEpilogueConfig config)
        {
            lock (Sync)
            {
                // A null config is stored as a fresh empty config, so TryGet never yields null for
                // an id that was stored.
                ByTournament[tournamentId] = config ?? TournamentEpilogueConfig.Empty;
            }
        }

        public static bool TryGet(long tournamentId, out TournamentEpilogueConfig config)
        {
            lock (Sync)
            {
                return ByTournament.TryGetValue(tournamentId, out config);
            }
        }

        public static void SetPendingLaunch(TournamentEpilogueConfig config)
        {
            lock (Sync)
            {
                PendingLaunchConfig = config;
            }
        }

        public static bool TryConsumePendingLaunch(out TournamentEpilogueConfig config)
        {
            lock (Sync)
            {
                config = PendingLaunchConfig;
                PendingLaunchConfig = null;
                return config != null;
            }
        }

        public static void Clear()
        {
            lock (Sync)
            {
                ByTournament.Clear();
                PendingLaunchConfig = null;
            }
        }
    }
}
