/*
 * Keeps a rolling in-memory history of deployment results and reports each new result as it is
 * logged. Log builds a DeploymentRecord and appends it under the lock, dropping the oldest record
 * once the cap is passed. It then writes a line to AppLogger and raises OnLogAdded. GetLogs
 * returns a copy taken under the same lock, so readers never see the list while Log is changing
 * it.
 */
using System;
using System.Collections.Generic;

namespace MacroDeck.Windows.Services
{
    /// <summary>
    /// One layout push to one device, as the dashboard lists it.
    /// </summary>
    public class DeploymentRecord
    {
        public DateTime Timestamp { get; set; } = DateTime.Now;
        public string ProfileId { get; set; } = string.Empty;
        public string DeviceId { get; set; } = string.Empty;
        public bool Success { get; set; }
        public string Message { get; set; } = string.Empty;
        public string ConnectionType { get; set; } = string.Empty;
    }

    /// <summary>
    /// Keeps the recent deployments in memory, newest last, and announces each new one.
    /// </summary>
    public class DeploymentLogger
    {
        /// <summary>
        /// Cap on stored records; the oldest are discarded first.
        /// </summary>
        private const int MaxRecords = 100;
        private readonly List<DeploymentRecord> _records = new List<DeploymentRecord>();
        private readonly object _lock = new object();

        public event EventHandler<DeploymentRecord>? OnLogAdded;

        public void Log(string profileId, string deviceId, bool success, string message, string connectionType)
        {
            var record = new DeploymentRecord
            {
                ProfileId = profileId,
                DeviceId = deviceId,
                Success = success,
                Message = message,
                ConnectionType = connectionType
            };
            lock (_lock)
            {
                _records.Add(record);
                // When the 101st record arrives, index 0 (the oldest) is removed, so the count
                // never stays above 100.
                if (_records.Count > MaxRecords) _records.RemoveAt(0);
            }
            // Runs outside the lock, so the file log and the event handlers do not hold it. A
            // failed push is logged at WARN, a successful one at INFO.
            AppLogger.Log("DeploymentLogger", $"{(success ? "OK" : "FAIL")} profile={profileId} device={deviceId} via {connectionType}: {message}", success ? "INFO" : "WARN");
            OnLogAdded?.Invoke(this, record);
        }

        public IReadOnlyList<DeploymentRecord> GetLogs()
        {
            lock (_lock)
            {
                // Returns a copy, so callers can enumerate it while other threads keep logging.
                return _records.ToArray();
            }
        }
    }
}
