/*
 * Plugin entry point that wires everything at startup: Awake builds the config, installs the
 * Harmony patches, points the redirector at the configured server URL, then creates the store,
 * update service, status indicator and native UI, which share the redirector and store. Update
 * forwards each frame to the UI and the indicator, and OnDestroy clears the epilogue runtime state
 * and removes this plugin's patches.
 */
using BepInEx;
using HarmonyLib;

namespace RoguebookTournamentRedirect
{
    [BepInPlugin("local.roguebook.tournamentredirect", "Roguebook Tournament Redirect", "1.1.1")]
    public sealed class Plugin : BaseUnityPlugin
    {
        private TournamentUrlConfig? _config;
        private TournamentUrlRedirector? _redirector;
        private TournamentServerStore? _store;
        private TournamentServerIndicator? _serverIndicator;
        private TournamentServerNativeUi? _nativeUi;
        private TournamentUpdateService? _updateService;
        private Harmony? _harmony;

        private void Awake()
        {
            _config = new TournamentUrlConfig(Config);
            _redirector = new TournamentUrlRedirector(Logger);
            _harmony = new Harmony("local.roguebook.tournamentredirect");
            TournamentEpilogueApi.Initialize(Logger);
            TournamentUrlPatches.Apply(_harmony, Logger);
            TournamentConstraintPatches.Apply(_harmony, Logger);
            TournamentEpilogueRunPatches.Apply(_harmony, Logger);
            _redirector.Apply(_config.ServerUrl);
            _store = new TournamentServerStore(_config);
            _updateService = new TournamentUpdateService(Logger, Info.Metadata.Version);
            _serverIndicator = new TournamentServerIndicator(_redirector, _store, _updateService);
            _nativeUi = new TournamentServerNativeUi(Logger, _config, _redirector, _store, _updateService);
            _updateService.Begin(this);
            Logger.LogInfo("Roguebook Tournament Redirect initialized.");
        }

        private void Update()
        {
            // The null-conditional calls keep Update harmless when Awake threw before these
            // objects were created.
            _nativeUi?.Update();
            _serverIndicator?.Update();
        }

        private void OnDestroy()
        {
            TournamentEpilogueRuntime.Clear();
            // UnpatchSelf removes only the patches registered under this plugin's Harmony id.
            _harmony?.UnpatchSelf();
        }
    }
}
