/*
 * Named tournament server address. The name and URL can be edited after creation, while the
 * built-in flag is fixed, and ToString returns the name.
 */
namespace RoguebookTournamentRedirect
{
    public sealed class TournamentServerEntry
    {
        public TournamentServerEntry(string name, string url, bool isBuiltIn = false)
        {
            Name = name;
            Url = url;
            IsBuiltIn = isBuiltIn;
        }

        public string Name { get; set; }
        public string Url { get; set; }
        public bool IsBuiltIn { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
