// Roguebook stand-in: the main menu's settings panel, holding CREDITS and CLOSE.
using Abrakam.GameCore.Navigation;
using UnityEngine;

namespace Abrakam.Common.UI.SettingsMenu
{
    public class SettingsLayout : MonoBehaviour
    {
        internal InteractableItem _creditsButton;
        internal InteractableItem _closeButton;
    }
}
