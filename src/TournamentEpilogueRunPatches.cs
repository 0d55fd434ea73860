/*
 * Hooks the game's run and epilogue code through Harmony so a tournament run on a non-official
 * server carries the epilogue challenges configured for it. When a run is initialized or its
 * tournament stats view loads, a config is found, either from a pending launch or by tournament
 * id. Its challenge ids are written into the run and remembered per run. Before the map is
 * generated, some of those ids install temporary map modifiers. Once map setup completes, or as a
 * fallback when a gate is entered, the real challenges are activated through the epilogue service
 * after its challenge data finishes loading; the temporary modifiers are removed first and an
 * extra page gain modifier may follow. The per-run sets keep each of these steps to once per run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Abrakam.Common;
using Abrakam.Common.Epilogues;
using Abrakam.Common.Runs;
using Abrakam.Data.Runs;
using BepInEx.Logging;
using HarmonyLib;

namespace RoguebookTournamentRedirect
{
    public static class TournamentEpilogueRunPatches
    {
        /// <summary>
        /// Config applied to each run. Later hooks read it through TryGetConfig, and a run that has
        /// no entry here gets no challenge activation.
        /// </summary>
        private static readonly Dictionary<Run, TournamentEpilogueConfig> ConfigByRun = new Dictionary<Run, TournamentEpilogueConfig>();
        /// <summary>
        /// Runs whose native challenges were set. It is checked both before a callback is queued
        /// and inside the deferred callback, so the map-setup and gate hooks firing for the same
        /// run still activate only once.
        /// </summary>
        private static readonly HashSet<Run> NativeChallengesActivated = new HashSet<Run>();
        /// <summary>
        /// Runs that already received the extra page gain modifier, so that modifier is added at
        /// most once per run.
        /// </summary>
        private static readonly HashSet<Run> InferredPageGainApplied = new HashSet<Run>();
        /// <summary>
        /// Map modifiers added before map generation, kept per run so that exactly those modifier
        /// objects can be passed for removal later.
        /// </summary>
        private static readonly Dictionary<Run, List<RunModifier>> PreMapInjectedModifiers = new Dictionary<Run, List<RunModifier>>();

        private static ManualLogSource _logger;
        /// <summary>
        /// Last epilogue service seen by the Initialize postfix. It stays null until that hook
        /// runs, and map-setup activation then does nothing.
        /// </summary>
        private static object _epilogueService;

        /// <summary>
        /// Only InitializeNewRun is required: if it is missing, this throws before anything else is
        /// patched. Every other target is looked up by name and patched only if found, so a missing
        /// type or method just skips that hook.
        /// </summary>
        public static void Apply(Harmony harmony, ManualLogSource logger)
        {
            _logger = logger;
            var initializeNewRun = AccessTools.Method(typeof(RunDataService), "InitializeNewRun");
            if (initializeNewRun == null)
            {
                throw new MissingMethodException(typeof(RunDataService).FullName, "InitializeNewRun");
            }

            harmony.Patch(initializeNewRun,
                postfix: new HarmonyMethod(typeof(TournamentEpilogueRunPatches), nameof(InitializeNewRunPostfix)));

            var epilogueServiceType = AccessTools.TypeByName("Abrakam.Overworld.Epilogue.EpilogueService");
            if (epilogueServiceType != null)
            {
                AccessTools.Method(epilogueServiceType, "SetRunChallenges");
            }

            var getRankDatas = AccessTools.Method(typeof(EpilogueDataService), "GetEpilogueRankDatas");
            if (getRankDatas != null)
            {
                harmony.Patch(getRankDatas,
                    prefix: new HarmonyMethod(typeof(TournamentEpilogueRunPatches), nameof(GetEpilogueRankDatasPrefix)));
            }

            var epilogueInitialize = epilogueServiceType == null ? null : AccessTools.Method(epilogueServiceType, "Initialize");
            if (epilogueInitialize != null)
            {
                harmony.Patch(epilogueInitialize,
                    postfix: new HarmonyMethod(typeof(TournamentEpilogueRunPatches), nameof(EpilogueServiceInitializedPostfix)));
            }

            var mapGridMediatorType = AccessTools.TypeByName("Abrakam.Overworld.Map.MapGridMediator");
            // The map-setup callback is looked up by name in a nested type of the mediator; its
            // postfix reaches the mediator through that type's <>4__this field.
            var mapSetupStateType = mapGridMediatorType == null ? null : AccessTools.Inner(mapGridMediatorType, "<>c__DisplayClass28_0");
            var mapSetupCompleteCallback = mapSetupStateType == null
                ? null
                : AccessTools.Method(mapSetupStateType, "<OnMapSetup>b__0");
            if (mapSetupCompleteCallback != null)
            {
                harmony.Patch(mapSetupCompleteCallback,
                    postfix: new HarmonyMethod(typeof(TournamentEpilogueRunPatches), nameof(MapSetupCompletePostfix)));
            }

            // The constructor is matched by its exact four parameter types.
            var gateEnteredConstructor = AccessTools.TypeByName("Abrakam.Overworld.EventMessages.GateEnteredEventMessage")
                ?.GetConstructor(new[]
                {
                    typeof(Run),
                    typeof(ChallengesDataService),
                    epilogueServiceType,
                    typeof(Action<bool>)
                });
            if (gateEnteredConstructor != null)
            {
                harmony.Patch(gateEnteredConstructor,
                    postfix: new HarmonyMethod(typeof(TournamentEpilogueRunPatches), nameof(GateEnteredPostfix)));
            }

            var statsMediatorType = AccessTools.TypeByName("Abrakam.Overworld.Tournament.TournamentRunStatsMediator");
            var statsInitialize = statsMediatorType == null ? null : AccessTools.Method(statsMediatorType, "InitializeAsync");
            if (statsInitialize != null)
            {
                harmony.Patch(statsInitialize,
                    postfix: new HarmonyMethod(typeof(TournamentEpilogueRunPatches), nameof(TournamentStatsInitializedPostfix)));
            }

            logger.LogInfo("Tournament epilogue run challenge injection patched.");
        }

        /// <summary>
        /// Captures the epilogue service instance so that map-setup activation, which has no direct
        /// reference to the service, can use it.
        /// </summary>
        private static void EpilogueServiceInitializedPostfix(object __instance)
        {
            _epilogueService = __instance;
        }

        /// <summary>
        /// Walks from the callback state to its mediator, then to the mediator's run data service
        /// and loaded run. Any missing link, a run with no stored config or an empty challenge
        /// list, or a mediator that is not yet initialized ends the call with no effect.
        /// </summary>
        private static void MapSetupCompletePostfix(object __instance)
        {
            var mediator = AccessTools.Field(__instance.GetType(), "<>4__this")?.GetValue(__instance);
            if (mediator == null)
            {
                return;
            }

            var runDataService = AccessTools.Field(mediator.GetType(), "_runDataService")?.GetValue(mediator)
                as RunDataService;
            var run = runDataService?.LoadedRun;
            if (!TryGetConfig(run, out var config) || config.challengeIds == null || config.challengeIds.Length == 0)
            {
                return;
            }

            var isInitialized = AccessTools.Method(mediator.GetType(), "IsInitialized");
            if (isInitialized == null || !((bool)isInitialized.Invoke(mediator, null)))
            {
                return;
            }

            ActivateNativeChallenges(run, config, _epilogueService, "MapGrid.OnMapSetup/navmesh-complete");
        }

        /// <summary>
        /// Clamps the requested epilogue into 1..15 before the game looks up rank data, so 20
        /// becomes 15 and 0 becomes 1.
        /// </summary>
        private static void GetEpilogueRankDatasPrefix(ref int epilogue)
        {
            if (epilogue > 15)
            {
                epilogue = 15;
                return;
            }

            if (epilogue < 1)
            {
                epilogue = 1;
            }
        }

        /// <summary>
        /// The pending config is consumed last in the condition, so on an official server, or for a
        /// null or non-tournament run, it stays queued for a later launch. Without a pending
        /// config, the tournament-id lookup is tried instead. Pre-map modifiers come afterwards
        /// because they read the challenge list that was just written.
        /// </summary>
        private static void InitializeNewRunPostfix(RunDataService __instance)
        {
            var run = __instance.LoadedRun;
            if (!IsOfficialServer() && run != null && run.IsTournament() && TournamentEpilogueRuntime.TryConsumePendingLaunch(out var pendingConfig))
            {
                ApplyConfigToRun(run, pendingConfig, "InitializeNewRun/pending");
            }
            else
            {
                ApplyToRun(run);
            }

            ApplyPreMapChallengeModifiers(__instance, run);
        }

        /// <summary>
        /// Runs right after run initialization, before the map is built, and turns certain
        /// challenge ids into map modifiers: id 1 adds three faerie modifiers, 2 adds sight and
        /// tower ones, 8 adds NO_PATH_TO_BOSS, and 11 adds lantern, sight and tower ones. It does
        /// not check the server; it acts on whatever challenge list the run already has.
        /// </summary>
        private static void ApplyPreMapChallengeModifiers(RunDataService runDataService, Run run)
        {
            if (run == null || !run.IsTournament() || run.CurrentRunChallenges == null)
            {
                return;
            }

            try
            {
                RunModifierDataService modifierService = null;
                // The modifier service is found by scanning every instance field of the run data
                // service and taking the first one that holds a RunModifierDataService.
                foreach (var field in runDataService.GetType().GetFields(
                    BindingFlags.Instance |
                    BindingFlags.Public |
                    BindingFlags.NonPublic))
                {
                    modifierService = field.GetValue(runDataService) as RunModifierDataService;
                    if (modifierService != null)
                    {
                        break;
                    }
                }

                if (modifierService == null)
                {
                    _logger?.LogWarning("EPILOGUE-PREMAP: RunModifierDataService unavailable.");
                    return;
                }

                var injected = new List<RunModifier>();
                if (run.CurrentRunChallenges.Contains(1))
                {
                    InjectPreMapModifier(modifierService, injected, new RunModifier(RunModifierType.GOLDEN_FAERIE_TO_ADD, 2), "GOLDEN_FAERIE_TO_ADD=2");
                    InjectPreMapModifier(modifierService, injected, new RunModifier(RunModifierType.MUST_REVEAL_FAERIES, true), "MUST_REVEAL_FAERIES=true");
                    InjectPreMapModifier(modifierService, injected, new RunModifier(RunModifierType.GOLDEN_FAERIE_LOCK_BRUSH_AND_INKS, false), "GOLDEN_FAERIE_LOCK_BRUSH_AND_INKS=false");
                }

                if (run.CurrentRunChallenges.Contains(2))
                {
                    InjectPreMapModifier(modifierService, injected, new RunModifier(RunModifierType.RUNE_OF_SIGHT_MULTIPLIER, 3), "RUNE_OF_SIGHT_MULTIPLIER=3");
                    InjectPreMapModifier(modifierService, injected, new RunModifier(RunModifierType.NO_TOWER, true), "NO_TOWER=true");
                }

                if (run.CurrentRunChallenges.Contains(8))
                {
                    InjectPreMapModifier(modifierService, injected, new RunModifier(RunModifierType.NO_PATH_TO_BOSS, true), "NO_PATH_TO_BOSS=true");
                }

                // With both 2 and 11, NO_TOWER is added twice; both objects are recorded, so both
                // are removed later.
                if (run.CurrentRunChallenges.Contains(11))
                {
                    InjectPreMapModifier(modifierService, injected, new RunModifier(RunModifierType.LANTERN_FAERIES_TO_ADD, 3), "LANTERN_FAERIES_TO_ADD=3");
                    InjectPreMapModifier(modifierService, injected, new RunModifier(RunModifierType.NO_RUNE_OF_SIGHT, true), "NO_RUNE_OF_SIGHT=true");
                    InjectPreMapModifier(modifierService, injected, new RunModifier(RunModifierType.NO_TOWER, true), "NO_TOWER=true");
                }

                // Only a non-empty list is stored, and it replaces any earlier list for the same
                // run.
                if (injected.Count > 0)
                {
                    PreMapInjectedModifiers[run] = injected;
                    _logger?.LogInfo("EPILOGUE-PREMAP: installed " + injected.Count + " native map modifiers before map generation.");
                }
            }
            catch (Exception exception)
            {
                _logger?.LogWarning("EPILOGUE-PREMAP failed: " + exception);
            }
        }

        /// <summary>
        /// Adds the modifier to the service and records the same object, so the later removal
        /// passes exactly what was added.
        /// </summary>
        private static void InjectPreMapModifier(
            RunModifierDataService service,
            List<RunModifier> injected,
            RunModifier modifier,
            string description)
        {
            service.AddRunModifier(modifier, false);
            injected.Add(modifier);
        }

        /// <summary>
        /// Undoes the pre-map modifiers for a run, using the epilogue service's own
        /// _runModifierDataService field. If the run has no record, or that field cannot be read,
        /// nothing is removed and the record stays.
        /// </summary>
        private static void RemovePreMapChallengeModifiers(Run run, object epilogueService)
        {
            if (run == null || epilogueService == null || !PreMapInjectedModifiers.TryGetValue(run, out var injected))
            {
                return;
            }

            var modifierService = AccessTools.Field(epilogueService.GetType(), "_runModifierDataService")?.GetValue(epilogueService)
                as RunModifierDataService;
            if (modifierService == null)
            {
                return;
            }

            foreach (var modifier in injected)
            {
                modifierService.RemoveRunModifier(modifier);
            }

            PreMapInjectedModifiers.Remove(run);
            _logger?.LogInfo("EPILOGUE-PREMAP: removed " + injected.Count + " temporary map modifiers before native challenge activation.");
        }

        /// <summary>
        /// Second entry point for applying a config, run when the tournament stats view
        /// initializes; it reaches the loaded run through the mediator's run data service.
        /// </summary>
        private static void TournamentStatsInitializedPostfix(object __instance)
        {
            var runDataService = AccessTools.Field(__instance.GetType(), "_runDataService")?.GetValue(__instance)
                as RunDataService;
            ApplyToRun(runDataService?.LoadedRun);
        }

        /// <summary>
        /// Looks up a config stored under the run's tournament id. The official server,
        /// non-tournament runs, negative ids and unknown ids all leave the run untouched.
        /// </summary>
        private static void ApplyToRun(Run run)
        {
            if (IsOfficialServer())
            {
                return;
            }

            if (run == null || !run.IsTournament())
            {
                return;
            }

            var tournamentId = run.TournamentId;
            if (tournamentId < 0 || !TournamentEpilogueRuntime.TryGet(tournamentId, out var config))
            {
                return;
            }

            ApplyConfigToRun(run, config, "tournament-id");
        }

        /// <summary>
        /// Records the config for the run and replaces the run's challenge list with a new list
        /// copied from the config's ids; null ids become an empty list. A second call, for example
        /// from stats init after InitializeNewRun, overwrites both.
        /// </summary>
        private static void ApplyConfigToRun(Run run, TournamentEpilogueConfig config, string source)
        {
            if (run == null || config == null)
            {
                return;
            }

            var challengeIds = config.challengeIds ?? new int[0];
            ConfigByRun[run] = config;
            run.CurrentRunChallenges = new List<int>(challengeIds);
            _logger?.LogInfo("Applied tournament epilogue preset " + (config.preset ?? "none") + " to run from " + source + ": challenges=" + challengeIds.Length + ", existing E=" + run.EpilogueLevel + ".");
        }

        /// <summary>
        /// Returns true as soon as an activation callback is queued, not when the challenges are
        /// active; the work runs when the challenges data service reports that loading is done.
        /// False means a missing input, an earlier activation, or no readable challenges data
        /// service.
        /// </summary>
        private static bool ActivateNativeChallenges(Run run, TournamentEpilogueConfig config, object epilogueService, string source)
        {
            if (run == null || config == null || epilogueService == null || NativeChallengesActivated.Contains(run))
            {
                return false;
            }

            var challengesDataService = AccessTools.Field(epilogueService.GetType(), "_challengesDataService")
                ?.GetValue(epilogueService) as ChallengesDataService;
            if (challengesDataService == null)
            {
                return false;
            }

            Action activateChallenges = delegate
            {
                // Checked again because more than one callback may be queued for the run before
                // any of them runs.
                if (NativeChallengesActivated.Contains(run))
                {
                    return;
                }

                var challengeModels = new List<ChallengeModel>();
                foreach (var challengeId in config.challengeIds ?? new int[0])
                {
                    try
                    {
                        challengeModels.Add(challengesDataService.GetChallengeModel(challengeId));
                    }
                    catch (Exception exception)
                    {
                        _logger?.LogWarning("Could not resolve tournament epilogue challenge " + challengeId + ": " + exception.Message);
                    }
                }

                challengeModels.RemoveAll(delegate (ChallengeModel model) { return model == null; });
                // All or nothing: if any id fails to resolve, for example 2 of 3, nothing is
                // activated and the run is not marked, so a later hook can try again.
                if (challengeModels.Count != (config.challengeIds ?? new int[0]).Length)
                {
                    _logger?.LogWarning("Could only resolve " + challengeModels.Count + " of " + (config.challengeIds ?? new int[0]).Length + " tournament epilogue challenges.");
                    return;
                }

                var setRunChallenges = AccessTools.Method(epilogueService.GetType(), "SetRunChallenges");
                if (setRunChallenges == null)
                {
                    return;
                }

                // Order here: the temporary map modifiers are removed first, the run is marked
                // only after SetRunChallenges returns without throwing, and the page gain step
                // comes last.
                RemovePreMapChallengeModifiers(run, epilogueService);
                setRunChallenges.Invoke(epilogueService, new object[] { challengeModels });
                var effectiveEpilogue = run.EpilogueLevel;
                NativeChallengesActivated.Add(run);
                ApplyInferredPageGain(epilogueService, run, config);
                _logger?.LogInfo("Activated " + challengeModels.Count + " native epilogue challenges from " + source + "; Roguebook challenge sum E" + effectiveEpilogue + ".");
            };

            challengesDataService.AddOnLoadingDoneListener(activateChallenges);
            return true;
        }

        /// <summary>
        /// Fallback hook for when a gate is entered. It uses the message's EpilogueService
        /// property, or the captured service if that is null; the activated set prevents a second
        /// activation if map setup already did it.
        /// </summary>
        private static void GateEnteredPostfix(object __instance)
        {
            var run = AccessTools.Property(__instance.GetType(), "Run")?.GetValue(__instance, null) as Run;
            if (!TryGetConfig(run, out var config) || config.challengeIds == null || config.challengeIds.Length == 0)
            {
                return;
            }

            var epilogueService = AccessTools.Property(__instance.GetType(), "EpilogueService")
                ?.GetValue(__instance, null) ?? _epilogueService;
            ActivateNativeChallenges(run, config, epilogueService, "gate-fallback");
        }

        /// <summary>
        /// Adds a PAGE_GAIN_MULTIPLIER modifier of the configured multiplier minus 14.4, but only
        /// for multipliers above about 15.4 and only once per run. For example, 16 gives a delta of
        /// 1.6, while 15 or the default 1 adds nothing.
        /// </summary>
        private static void ApplyInferredPageGain(object epilogueService, Run run, TournamentEpilogueConfig config)
        {
            if (config == null || run == null || config.pageGainMultiplier <= 15.4001f || InferredPageGainApplied.Contains(run))
            {
                return;
            }

            var modifierService = AccessTools.Field(epilogueService.GetType(), "_runModifierDataService")?.GetValue(epilogueService)
                as RunModifierDataService;
            if (modifierService == null)
            {
                return;
            }

            var delta = config.pageGainMultiplier - 14.4f;
            var modifier = new RunModifier(RunModifierType.PAGE_GAIN_MULTIPLIER, delta);
            modifierService.AddRunModifier(modifier, true);
            InferredPageGainApplied.Add(run);
            _logger?.LogInfo("Applied inferred page gain multiplier target: " + config.pageGainMultiplier.ToString("0.###") + "x.");
        }

        /// <summary>
        /// Public lookup of the config recorded by ApplyConfigToRun; it returns false with a null
        /// config for a null run or one never recorded.
        /// </summary>
        public static bool TryGetConfig(Run run, out TournamentEpilogueConfig config)
        {
            config = null;
            return run != null && ConfigByRun.TryGetValue(run, out config);
        }

        /// <summary>
        /// Compares the current and official server URLs after normalizing both, ignoring case.
        /// When they match, configs are not applied to runs.
        /// </summary>
        private static bool IsOfficialServer()
        {
            return string.Equals(TournamentUrlConfig.Normalize(TournamentUrlRuntime.ServerBaseUrl), TournamentUrlConfig.Normalize(TournamentUrlConfig.OfficialServerUrl), StringComparison.OrdinalIgnoreCase);
        }
    }
}
