/*
 * Reports whether the scene named MainMenuScene is currently loaded, by looking it up and
 * requiring it to be both valid and loaded.
 */
using UnityEngine.SceneManagement;

namespace RoguebookTournamentRedirect
{
    public static class MainMenuDetector
    {
        private const string MainMenuScene = "MainMenuScene";
        public static bool IsInMainMenu
        {
            get
            {
                var scene = SceneManager.GetSceneByName(MainMenuScene);
                return scene.IsValid() && scene.isLoaded;
            }
        }
    }
}
