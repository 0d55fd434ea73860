/*
 * Keeps the server list the user picks from: the official server, marked built-in and always
 * first, then the custom servers from the config in their stored order. Add, Edit and Remove check
 * the name and normalize the URL. Save then writes only the non-built-in entries back to the
 * config, so the official entry is never stored. FindByUrl normalizes its argument the same way,
 * so it matches against the stored form.
 */
using System;
using System.Collections.Generic;

namespace RoguebookTournamentRedirect
{
    public sealed class TournamentServerStore
    {
        private readonly TournamentUrlConfig _config;
        private readonly List<TournamentServerEntry> _servers = new List<TournamentServerEntry>();

        public TournamentServerStore(TournamentUrlConfig config)
        {
            _config = config;
            _servers.Add(new TournamentServerEntry("Official", TournamentUrlConfig.OfficialServerUrl, true));
            _servers.AddRange(config.CustomServers);
        }

        public IReadOnlyList<TournamentServerEntry> Servers
        {
            get { return _servers; }
        }

        public TournamentServerEntry FindByUrl(string url)
        {
            var wanted = TournamentUrlConfig.Normalize(url);
            // Returns the first entry whose URL matches ignoring case, or null; Add does not check
            // whether a URL is already listed.
            return _servers.Find(entry => string.Equals(entry.Url, wanted, StringComparison.OrdinalIgnoreCase));
        }

        public void Add(string name, string url)
        {
            _servers.Add(new TournamentServerEntry(CheckName(name), TournamentUrlConfig.Normalize(url)));
            Save();
        }

        public void Edit(TournamentServerEntry entry, string name, string url)
        {
            CheckEditable(entry);
            // Both checks run before any field changes, so a bad name or a URL that Normalize
            // rejects leaves the entry as it was.
            var checkedName = CheckName(name);
            entry.Url = TournamentUrlConfig.Normalize(url);
            entry.Name = checkedName;
            Save();
        }

        public void Remove(TournamentServerEntry entry)
        {
            CheckEditable(entry);
            _servers.Remove(entry);
            Save();
        }

        private static string CheckName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("Server name cannot be empty.");
            }
            return name.Trim();
        }

        private static void CheckEditable(TournamentServerEntry entry)
        {
            if (entry.IsBuiltIn)
            {
                throw new InvalidOperationException("The built-in " + entry.Name + " server cannot be changed.");
            }
        }

        private void Save()
        {
            _config.CustomServers = _servers.FindAll(entry => !entry.IsBuiltIn);
            _config.Save();
        }
    }
}
