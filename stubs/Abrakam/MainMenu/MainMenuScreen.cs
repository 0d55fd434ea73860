// Roguebook stand-in: builds MainMenuScene: version number, SETTINGS with its panel, TOURNAMENT with its menu.
using System;
using Abrakam.Common.UI.SettingsMenu;
using Abrakam.Common.UI.VersionNumber;
using Abrakam.GameCore;
using Abrakam.MainMenu.Tournament.Menu;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Abrakam.MainMenu
{
    public static class MainMenuScreen
    {
        public static void Load()
        {
            SceneManager.LoadScene("MainMenuScene");
            var root = new GameObject("MainMenu").transform;
            var version = Widgets.Node(root, "VersionNumber").AddComponent<VersionNumberLayout>();
            version._versionNumberText = Widgets.Text(version.transform, "VersionText", "Roguebook v1.0.0");

            var settings = Widgets.Node(root, "Settings").AddComponent<SettingsLayout>();
            var panel = Widgets.Node(settings.transform, "SettingsPanel");
            settings._creditsButton = Widgets.Button(panel.transform, "CreditsButton", "CREDITS", () => Console.WriteLine("Roguebook, by Abrakam."));
            settings._closeButton = Widgets.Button(panel.transform, "CloseButton", "CLOSE", () => panel.SetActive(false));
            Widgets.Node(settings._closeButton.transform, "GameMenuShortcutImage").AddComponent<Image>();
            panel.SetActive(false);

            var menu = Widgets.Node(root, "TournamentMenu");
            var layout = menu.AddComponent<TournamentMenuLayout>();
            var mediator = menu.AddComponent<TournamentMenuMediator>();
            mediator._layout = layout;
            layout._nameText = Widgets.Text(menu.transform, "TournamentName", "");
            layout._statusText = Widgets.Text(menu.transform, "RunStatus", "");
            layout._playButton = Widgets.Button(menu.transform, "PlayButton", "PLAY", mediator.LaunchTournamentRunSetup);
            layout._playButton.interactable = false;
            menu.SetActive(false);

            Widgets.Button(root, "SettingsButton", "SETTINGS", () => panel.SetActive(true));
            Widgets.Button(root, "TournamentButton", "TOURNAMENT", mediator.Open);
        }
    }
}
