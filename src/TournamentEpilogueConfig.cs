/*
 * Holds one tournament's epilogue settings as serializable fields; Empty hands out a fresh default
 * instance with multiplier 1 and no challenges.
 */
using System;

namespace RoguebookTournamentRedirect
{
    [Serializable]
    public sealed class TournamentEpilogueConfig
    {
        public string preset;
        public int difficulty;
        public int nativeEpilogueDifficulty;
        public float pageGainMultiplier = 1f;
        public int[] challengeIds = new int[0];

        public static TournamentEpilogueConfig Empty
        {
            get { return new TournamentEpilogueConfig(); }
        }
    }
}
