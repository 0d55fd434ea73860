// Host program standing in for Roguebook with BepInEx: builds the main menu and an event system, loads the plugin as the chainloader does,
// then reads one command a line from standard input and runs one frame after each.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Abrakam.MainMenu;
using BepInEx.Bootstrap;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Roguebook
{
    public static class Host
    {
        public static void Main()
        {
            Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Execute(line))
                {
                    return;
                }
            }
            Execute("quit");
        }

        public static void Start()
        {
            MainMenuScreen.Load();
            UnityEngine.Object.DontDestroyOnLoad(new GameObject("EventSystem", typeof(EventSystem)));
            Chainloader.Start(typeof(RoguebookTournamentRedirect.Plugin).Assembly);
            PlayerLoop.RunFrame();
        }

        // Runs one command, then one frame; false once the game has quit.
        public static bool Execute(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            var argument = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "click":
                    var button = Nodes().Select(node => node.GetComponent<Button>())
                        .FirstOrDefault(found => found != null && found.isActiveAndEnabled && found.interactable && (found.name == argument || Label(found.gameObject) == argument));
                    if (button == null)
                    {
                        Console.WriteLine("No button to click: " + argument);
                    }
                    else
                    {
                        button.Select();
                        button.onClick.Invoke();
                    }
                    break;
                case "type":
                    var field = Nodes().Select(node => node.GetComponent<TMP_InputField>()).FirstOrDefault(found => found != null && found.isFocused);
                    if (field == null)
                    {
                        Console.WriteLine("No input field has the focus.");
                    }
                    else
                    {
                        field.text = argument;
                    }
                    break;
                case "key":
                    Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), argument, true));
                    break;
                case "show":
                    Console.Write(Screen());
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("Commands: click TEXT, type TEXT, key NAME, show, quit.");
                    break;
            }
            return PlayerLoop.RunFrame();
        }

        // The active objects with text; buttons in brackets, input fields with their name.
        public static string Screen()
        {
            var screen = new StringBuilder();
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                Print(root, screen);
            }
            return screen.ToString();
        }

        private static void Print(GameObject node, StringBuilder screen)
        {
            if (!node.activeSelf)
            {
                return;
            }
            var button = node.GetComponent<Button>();
            var field = node.GetComponent<TMP_InputField>();
            var text = node.GetComponent<TMP_Text>();
            if (button != null)
            {
                screen.AppendLine("[" + Label(node) + "]" + (button.interactable ? "" : " (disabled)")
                    + (EventSystem.current.currentSelectedGameObject == node ? " (selected)" : ""));
                return;
            }
            if (field != null)
            {
                screen.AppendLine(node.name + ": " + field.text + (field.isFocused ? " (focused)" : ""));
                return;
            }
            if (text != null && text.text != "")
            {
                screen.AppendLine(text.text);
            }
            for (var i = 0; i < node.transform.childCount; i++)
            {
                Print(node.transform.GetChild(i).gameObject, screen);
            }
        }

        private static IEnumerable<GameObject> Nodes()
        {
            return SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(root => root.GetComponentsInChildren<Transform>(false)).Select(node => node.gameObject);
        }

        private static string Label(GameObject node)
        {
            var label = node.GetComponentInChildren<TMP_Text>(false);
            return label == null ? null : label.text;
        }
    }
}
