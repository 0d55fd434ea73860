// Roguebook stand-in: the run's active modifiers.
using System.Collections.Generic;
using Abrakam.Data.Runs;

namespace Abrakam.Common.Runs
{
    public class RunModifierDataService
    {
        private readonly List<RunModifier> _modifiers = new List<RunModifier>();

        public void AddRunModifier(RunModifier modifier, bool notify)
        {
            _modifiers.Add(modifier);
        }

        public void RemoveRunModifier(RunModifier modifier)
        {
            _modifiers.Remove(modifier);
        }

        public override string ToString()
        {
            return _modifiers.Count == 0 ? "none" : string.Join(", ", _modifiers);
        }
    }
}
