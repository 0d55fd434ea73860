/*
 * Body of the latest-plugin reply; the field names match its JSON keys.
 */
using System;

namespace RoguebookTournamentRedirect
{
    [Serializable]
    public sealed class TournamentUpdateInfo
    {
        public string pluginVersion;
        public string downloadUrl;
    }
}
