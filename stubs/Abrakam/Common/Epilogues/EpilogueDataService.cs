// Roguebook stand-in: rank data of epilogues 1 to 15.
using System;
using System.Runtime.CompilerServices;

namespace Abrakam.Common.Epilogues
{
    public class EpilogueDataService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string[] GetEpilogueRankDatas(int epilogue)
        {
            if (epilogue < 1 || epilogue > 15)
            {
                throw new ArgumentOutOfRangeException(nameof(epilogue), epilogue, "Epilogues run from 1 to 15.");
            }
            return new[] { "E" + epilogue + " bronze", "E" + epilogue + " silver", "E" + epilogue + " gold" };
        }
    }
}
