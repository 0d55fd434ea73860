// Roguebook stand-in: challenges 1 to 15; its data is loaded when it is made, so a loading-done listener is called at once.
using System;
using System.Collections.Generic;

namespace Abrakam.Common
{
    public class ChallengesDataService
    {
        public ChallengeModel GetChallengeModel(int id)
        {
            if (id < 1 || id > 15)
            {
                throw new KeyNotFoundException("No challenge " + id + ".");
            }
            return new ChallengeModel(id);
        }

        public void AddOnLoadingDoneListener(Action listener)
        {
            listener();
        }
    }
}
