/*
 * Points the game's tournament API at the chosen server by patching the getter of
 * TournamentApiConfig.ApiUrl with a Harmony prefix.
 */
using System;
using Abrakam.Common.Tournament;
using BepInEx.Logging;
using HarmonyLib;

namespace RoguebookTournamentRedirect
{
    public static class TournamentUrlPatches
    {
        public static void Apply(Harmony harmony, ManualLogSource logger)
        {
            var apiUrlGetter = AccessTools.PropertyGetter(typeof(TournamentApiConfig), nameof(TournamentApiConfig.ApiUrl));
            if (apiUrlGetter == null)
            {
                // Throws rather than silently leaving the game on its own API address.
                throw new MissingMethodException(typeof(TournamentApiConfig).FullName, nameof(TournamentApiConfig.ApiUrl));
            }
            harmony.Patch(apiUrlGetter, prefix: new HarmonyMethod(typeof(TournamentUrlPatches), nameof(ApiUrlPrefix)));
            logger.LogInfo("Tournament API URL patched.");
        }

        private static bool ApiUrlPrefix(ref string __result)
        {
            __result = TournamentUrlRuntime.TournamentApiUrl;
            // Returning false skips the original getter, and the URL is read on every call, so
            // later ServerBaseUrl changes apply.
            return false;
        }
    }
}
