// Roguebook stand-in: the game's own button.
using UnityEngine.UI;

namespace Abrakam.GameCore.Navigation
{
    public class InteractableItem : Button
    {
    }
}
