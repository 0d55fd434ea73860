// Roguebook stand-in: generates the map with the modifiers active at that time; a closure marks it initialized.
// A build step names that closure <>c__DisplayClass28_0, the game's own name for it.
using System;
using Abrakam.Common.Runs;
using TMPro;
using UnityEngine;

namespace Abrakam.Overworld.Map
{
    public class MapGridMediator : MonoBehaviour
    {
        internal RunDataService _runDataService;
        private bool _initialized;

        public bool IsInitialized()
        {
            return _initialized;
        }

        public void OnMapSetup()
        {
            var activeModifiers = _runDataService._runModifierDataService.ToString();
            Action onMapGenerated = () =>
            {
                _initialized = true;
                GetComponent<TMP_Text>().text = "Map generated with modifiers: " + activeModifiers;
            };
            onMapGenerated();
        }
    }
}
