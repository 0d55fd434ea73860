// Roguebook stand-in: the message sent when the player enters a gate.
using System;
using System.Runtime.CompilerServices;
using Abrakam.Common;
using Abrakam.Common.Runs;
using Abrakam.Overworld.Epilogue;

namespace Abrakam.Overworld.EventMessages
{
    public class GateEnteredEventMessage
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GateEnteredEventMessage(Run run, ChallengesDataService challengesDataService, EpilogueService epilogueService, Action<bool> onDone)
        {
            Run = run;
            EpilogueService = epilogueService;
        }

        public Run Run { get; }
        public EpilogueService EpilogueService { get; }
    }
}
