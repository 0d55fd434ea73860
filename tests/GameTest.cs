/*
 * Base for the tests. The constructor moves into a new temporary folder and captures the console.
 * Start optionally writes a config and starts the static Host, Play sends text commands and
 * returns the rendered screen, and Dispose quits the host and restores the console and folder.
 * Tests run one at a time because the working directory, Console.Out and Host are shared by the
 * whole process.
 */
using System;
using System.IO;
using Roguebook;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RoguebookTournamentRedirect.Tests
{
    // Plays the host program in a fresh working folder, its console output kept in Log.
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// This path is relative, so it lands in each test's own temporary folder.
        /// </summary>
        protected const string ConfigPath = "BepInEx/config/local.roguebook.tournamentredirect.cfg";
        private readonly string _previousDirectory = Directory.GetCurrentDirectory();
        private readonly TextWriter _previousOut = Console.Out;
        protected readonly StringWriter Log = new StringWriter();

        protected GameTest()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rtr-" + Guid.NewGuid().ToString("N")));
            Directory.SetCurrentDirectory(folder.FullName);
            Console.SetOut(Log);
        }

        protected void Start(string serverUrl = null)
        {
            // Without a url no config file is written.
            if (serverUrl != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
                File.WriteAllText(ConfigPath, "[Tournament]\nServerUrl = " + serverUrl + "\n");
            }
            Host.Start();
        }

        /// <summary>
        /// With no commands it only returns the current screen.
        /// </summary>
        protected static string Play(params string[] commands)
        {
            foreach (var command in commands)
            {
                Host.Execute(command);
            }
            return Host.Screen();
        }

        public void Dispose()
        {
            Host.Execute("quit");
            Console.SetOut(_previousOut);
            Directory.SetCurrentDirectory(_previousDirectory);
        }
    }
}
