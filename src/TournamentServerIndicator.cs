/*
 * Appends the current tournament server name and the redirect version to the game's on-screen
 * version label. Update finds the label lazily, remembers its original text, and rewrites the
 * label only when the combined text differs, so it can be called repeatedly.
 */
using System.Reflection;
using Abrakam.Common.UI.VersionNumber;
using TMPro;
using UnityEngine;

namespace RoguebookTournamentRedirect
{
    internal sealed class TournamentServerIndicator
    {
        private readonly TournamentUrlRedirector _redirector;
        private readonly TournamentServerStore _store;
        private readonly TournamentUpdateService _updateService;
        private TMP_Text _versionText;
        private string _baseVersionText;

        public TournamentServerIndicator(TournamentUrlRedirector redirector, TournamentServerStore store, TournamentUpdateService updateService)
        {
            _redirector = redirector;
            _store = store;
            _updateService = updateService;
        }

        /// <summary>
        /// Does nothing until a VersionNumberLayout exists (inactive ones included) and its text
        /// field is readable, or while the server URL is blank. A URL not in the store shows as
        /// Custom, and an available update adds an asterisk, giving for example base + "  |
        /// Tournament: Custom  |  Redirect: 1.1.1*".
        /// </summary>
        public void Update()
        {
            if (_versionText == null)
            {
                var layout = Object.FindObjectOfType<VersionNumberLayout>(true);
                if (layout == null)
                {
                    return;
                }

                _versionText = GetVersionText(layout);
                if (_versionText == null)
                {
                    return;
                }

                _baseVersionText = _versionText.text;
            }

            // If the label was blank when first found, the base text is captured again on later
            // calls.
            if (string.IsNullOrWhiteSpace(_baseVersionText))
            {
                _baseVersionText = _versionText.text;
            }

            var url = _redirector.CurrentServerUrl;
            if (string.IsNullOrWhiteSpace(url))
            {
                return;
            }

            var entry = _store.FindByUrl(url);
            var name = entry != null ? entry.Name : "Custom";
            var updateMark = _updateService != null && _updateService.UpdateAvailable ? "*" : "";
            var redirectVersion = "1.1.1" + updateMark;
            var targetText = _baseVersionText + "  |  Tournament: " + name + "  |  Redirect: " + redirectVersion;
            if (_versionText.text != targetText)
            {
                _versionText.text = targetText;
            }
        }

        /// <summary>
        /// Reads the layout's private _versionNumberText field by reflection; returns null if that
        /// field is missing or does not hold a TMP_Text.
        /// </summary>
        private static TMP_Text GetVersionText(VersionNumberLayout layout)
        {
            var field = typeof(VersionNumberLayout).GetField("_versionNumberText", BindingFlags.NonPublic | BindingFlags.Instance);
            return field == null ? null : field.GetValue(layout) as TMP_Text;
        }
    }
}
