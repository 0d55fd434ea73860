// Roguebook stand-in: makes the stand-in game's objects, texts and buttons.
using Abrakam.GameCore.Navigation;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Abrakam.GameCore
{
    public static class Widgets
    {
        public static GameObject Node(Transform parent, string name)
        {
            var node = new GameObject(name);
            node.transform.SetParent(parent, false);
            return node;
        }

        public static TMP_Text Text(Transform parent, string name, string text)
        {
            var label = Node(parent, name).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        public static InteractableItem Button(Transform parent, string name, string label, UnityAction onClick)
        {
            var button = Node(parent, name).AddComponent<InteractableItem>();
            Text(button.transform, "Label", label);
            button.onClick.AddListener(onClick);
            return button;
        }
    }
}
