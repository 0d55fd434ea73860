// Roguebook stand-in: the main menu's version number.
using TMPro;
using UnityEngine;

namespace Abrakam.Common.UI.VersionNumber
{
    public class VersionNumberLayout : MonoBehaviour
    {
        internal TMP_Text _versionNumberText;
    }
}
