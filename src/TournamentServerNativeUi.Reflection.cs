using System.Reflection;

namespace RoguebookTournamentRedirect
{
    internal sealed partial class TournamentServerNativeUi
    {
        /// <summary>
        /// Searches the runtime type only; private fields declared on base classes are not found.
        /// Returns null when the field is absent or is not a T.
        /// </summary>
        private static T GetField<T>(object target, string name) where T : class
        {
            var field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return field == null ? null : field.GetValue(target) as T;
        }
    }
}
