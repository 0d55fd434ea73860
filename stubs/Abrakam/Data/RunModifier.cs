// Roguebook stand-in: one run modifier and its value.
using System.Globalization;

namespace Abrakam.Data.Runs
{
    public class RunModifier
    {
        public RunModifier(RunModifierType type, object value)
        {
            Type = type;
            Value = value;
        }

        public RunModifierType Type { get; }
        public object Value { get; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}={1:0.###}", Type, Value);
        }
    }
}
