using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MacroDeck.Windows.Services
{
    /// <summary>
    /// Thread-safe application log, appended to logs/app.log under the app's data folder. Write
    /// failures are swallowed so logging never breaks the caller.
    /// </summary>
    public static class AppLogger
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<string, int> _eventCounts = new Dictionary<string, int>();

        public static string LogPath { get; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MacroDeck", "logs", "app.log");

        public static void Log(string source, string message, string level)
        {
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {source}: {message}";
            lock (_lock)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogPath)!);
                    File.AppendAllText(LogPath, line + Environment.NewLine);
                }
                catch
                {
                    // Logging must never throw into the caller.
                }
            }
        }

        /// <summary>
        /// Counts how often a named event happened; LogSnapshot writes the counts out.
        /// </summary>
        public static void IncrementEventCount(string eventName)
        {
            lock (_lock)
            {
                _eventCounts.TryGetValue(eventName, out var count);
                _eventCounts[eventName] = count + 1;
            }
        }

        /// <summary>
        /// Logs the event counts and the managed memory in use, labelled with the given moment.
        /// </summary>
        public static void LogSnapshot(string source, string label)
        {
            string counts;
            lock (_lock)
            {
                counts = string.Join(", ", _eventCounts.Select(p => $"{p.Key}={p.Value}"));
            }
            Log(source, $"{label}: memory={GC.GetTotalMemory(false) / 1024} KB; events: {counts}", "DEBUG");
        }
    }
}
