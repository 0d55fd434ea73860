/*
 * Relaxes tournament run rules whenever the active server is not the official one. Apply finds the
 * layout's run-status setter and the launch-setup callback on the mediator's nested type, throws
 * if either is missing, and installs a prefix on each. The status prefix hides any run except one
 * pending user confirmation. The launch prefix replaces the stock launch: it fetches the epilogue
 * config, stores it as the pending launch, then builds and starts the run through the mediator's
 * private methods.
 */
using System;
using BepInEx.Logging;
using HarmonyLib;
using Abrakam.Common.Tournament.Dtos;
using Abrakam.MainMenu.Tournament.Menu;

namespace RoguebookTournamentRedirect
{
    public static class TournamentConstraintPatches
    {
        private const string LaunchSetupClosureTypeName = "Abrakam.MainMenu.Tournament.Menu.TournamentMenuMediator+<>c__DisplayClass54_0";
        private const string OriginalServerUrl = "https://tournament.roguebook.net";

        public static void Apply(Harmony harmony, ManualLogSource logger)
        {
            var setRunStatus = AccessTools.Method(typeof(TournamentMenuLayout), nameof(TournamentMenuLayout.SetRunStatus));
            var setupClosureType = AccessTools.TypeByName(LaunchSetupClosureTypeName);
            // A missing nested type leaves launchSetup null, which the check below reports as a
            // missing method.
            var launchSetup = setupClosureType == null ? null : AccessTools.Method(setupClosureType, "<LaunchTournamentRunSetup>b__0");
            if (setRunStatus == null)
            {
                throw new MissingMethodException(typeof(TournamentMenuLayout).FullName, nameof(TournamentMenuLayout.SetRunStatus));
            }
            if (launchSetup == null)
            {
                throw new MissingMethodException(LaunchSetupClosureTypeName, "<LaunchTournamentRunSetup>b__0");
            }
            harmony.Patch(setRunStatus, prefix: new HarmonyMethod(typeof(TournamentConstraintPatches), nameof(SetRunStatusPrefix)));
            harmony.Patch(launchSetup, prefix: new HarmonyMethod(typeof(TournamentConstraintPatches), nameof(LaunchSetupPrefix)));
            logger.LogInfo("Custom-server tournament join constraints patched.");
        }

        /// <summary>
        /// On a custom server a status other than UserPendingConfirmation is replaced by null and
        /// the retry flag is cleared, so SetRunStatus sees no run and no retry in progress; a null
        /// status passes through unchanged.
        /// </summary>
        private static void SetRunStatusPrefix(ref RunStatus? runStatus, ref bool isRetryRunInProgress)
        {
            if (IsOfficialServer() || !runStatus.HasValue)
            {
                return;
            }
            if (runStatus.Value == RunStatus.UserPendingConfirmation)
            {
                return;
            }
            runStatus = null;
            isRetryRunInProgress = false;
        }

        /// <summary>
        /// Returning false skips the original callback on a custom server. The run is then launched
        /// inside Fetch's callbacks, once the cache is hit or the request succeeds or fails.
        /// </summary>
        private static bool LaunchSetupPrefix(object __instance)
        {
            if (IsOfficialServer())
            {
                return true;
            }
            // The mediator is read from the instance's <>4__this field, and the launch cannot go
            // on without it, so its absence throws.
            var mediatorField = AccessTools.Field(__instance.GetType(), "<>4__this");
            if (!(mediatorField?.GetValue(__instance) is TournamentMenuMediator mediator))
            {
                throw new InvalidOperationException("Tournament launch mediator is unavailable.");
            }
            var runTypeField = AccessTools.Field(typeof(TournamentMenuMediator), "_tournamentRunType");
            var buildConfig = AccessTools.Method(typeof(TournamentMenuMediator), "BuildRunLaunchConfig");
            var launchRun = AccessTools.Method(typeof(TournamentMenuMediator), "LaunchTournamentRun");
            if (runTypeField == null || buildConfig == null || launchRun == null)
            {
                throw new MissingMemberException("Tournament launch members changed.");
            }
            var tournamentField = AccessTools.Field(typeof(TournamentMenuMediator), "_tournamentDto");
            var tournament = tournamentField?.GetValue(mediator) as TournamentDto;
            if (tournament == null)
            {
                throw new InvalidOperationException("Tournament launch data is unavailable.");
            }
            // The run type is read once here, so either callback passes the same value to
            // BuildRunLaunchConfig.
            var runType = runTypeField.GetValue(mediator);
            TournamentEpilogueApi.Fetch(
                tournament,
                epilogueConfig =>
                {
                    TournamentEpilogueRuntime.SetPendingLaunch(epilogueConfig);
                    var preparedConfig = buildConfig.Invoke(mediator, new[] { runType });
                    launchRun.Invoke(mediator, new[] { preparedConfig, true });
                },
                () =>
                {
                    // On failure the run still launches, with the empty config as its pending
                    // epilogue.
                    TournamentEpilogueRuntime.SetPendingLaunch(TournamentEpilogueConfig.Empty);
                    var preparedConfig = buildConfig.Invoke(mediator, new[] { runType });
                    launchRun.Invoke(mediator, new[] { preparedConfig, true });
                });
            return false;
        }

        private static bool IsOfficialServer()
        {
            // Both URLs pass through Normalize and are compared ignoring case, so normalized forms
            // that differ only in letter case still count as the official server.
            return string.Equals(TournamentUrlConfig.Normalize(TournamentUrlRuntime.ServerBaseUrl), TournamentUrlConfig.Normalize(OriginalServerUrl), StringComparison.OrdinalIgnoreCase);
        }
    }
}
