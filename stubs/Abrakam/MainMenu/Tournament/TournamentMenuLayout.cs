// Roguebook stand-in: the tournament menu's texts and PLAY, enabled only while the player has no run status.
using System.Runtime.CompilerServices;
using Abrakam.Common.Tournament.Dtos;
using Abrakam.GameCore.Navigation;
using TMPro;
using UnityEngine;

namespace Abrakam.MainMenu.Tournament.Menu
{
    public class TournamentMenuLayout : MonoBehaviour
    {
        internal TMP_Text _nameText;
        internal TMP_Text _statusText;
        internal InteractableItem _playButton;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRunStatus(RunStatus? runStatus, bool isRetryRunInProgress)
        {
            _statusText.text = "Run status: " + (runStatus?.ToString() ?? "none") + (isRetryRunInProgress ? ", retry in progress" : "");
            _playButton.interactable = runStatus == null && !isRetryRunInProgress;
        }
    }
}
