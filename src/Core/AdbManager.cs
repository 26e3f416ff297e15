/*
 * Runs the adb command-line tool as a child process to list attached Android devices and to map a
 * device-side TCP port back to the same port on this machine. Every adb call goes through
 * RunAdbCommandAsync, which returns the exit code and trimmed output and lets a Win32Exception
 * escape when adb cannot be launched; each public caller catches that exception.
 * WatchForDeviceAsync polls GetConnectedDevicesAsync and calls SetupPortForwardingAsync for each
 * newly seen serial. The synchronous methods block on their async counterparts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using MacroDeck.Windows.Services;

namespace MacroDeck.Windows.Core
{
    /// <summary>
    /// Manages the ADB bridge between the Windows host and Android devices.
    /// Uses `adb reverse tcp:{port} tcp:{port}` so the Android app can connect
    /// to 127.0.0.1:{port} and have USB traffic routed to the Windows server.
    /// </summary>
    public class AdbManager
    {
        /// <summary>
        /// A launch failure other than Win32Exception and a timeout both come back as exit code -1
        /// with the message in the stderr slot, so the exit code alone does not tell them apart.
        /// </summary>
        private async Task<(int ExitCode, string Stdout, string Stderr)> RunAdbCommandAsync(string arguments, int timeoutMs)
        {
            var startInfo = new ProcessStartInfo
            {
                FileName = "adb",
                Arguments = arguments,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            using var process = new Process { StartInfo = startInfo };
            try
            {
                if (!process.Start()) return (-1, "", "Failed to start process.");
            }
            catch (System.ComponentModel.Win32Exception) { throw; } // ADB not found — let caller handle
            catch (Exception ex) { return (-1, "", ex.Message); }

            // Both streams start draining before the wait, because a child that fills a redirected
            // pipe nobody reads would block and never exit, turning the call into a timeout.
            var stdoutTask = process.StandardOutput.ReadToEndAsync();
            var stderrTask = process.StandardError.ReadToEndAsync();
            
            using var cts = new CancellationTokenSource(timeoutMs);
            try
            {
                await process.WaitForExitAsync(cts.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // On timeout the whole process tree is killed. An error from Kill, e.g. the
                // process having just exited, is swallowed so the caller still gets the Timeout
                // result.
                try { process.Kill(entireProcessTree: true); } catch { }
                return (-1, "", "Timeout");
            }

            string stdout = await stdoutTask.ConfigureAwait(false);
            string stderr = await stderrTask.ConfigureAwait(false);

            return (process.ExitCode, stdout.Trim(), stderr.Trim());
        }

        /// <summary>
        /// Removes any stale reverse mapping then sets up a new one.
        /// Call this on startup and whenever a phone is plugged in.
        /// </summary>
        public async Task SetupPortForwardingAsync(string serial, int port = 8080)
        {
            // The serial is placed into the argument string unquoted, so only letters, digits,
            // underscore, dot and hyphen pass; anything else is logged and no adb command runs.
            if (string.IsNullOrWhiteSpace(serial) || !Regex.IsMatch(serial, @"^[A-Za-z0-9_.-]+$"))
            {
                AppLogger.Log("AdbManager", $"[AdbManager] Invalid serial format: {serial}", "DEBUG");
                return;
            }

            try
            {
                // Remove stale mapping first (errors are ignored — mapping may not exist)
                AppLogger.Log("AdbManager", $"[AdbManager] Executing: adb -s {serial} reverse --remove tcp:{port} at {DateTime.UtcNow:O}", "DEBUG");
                // Removing first means a repeat call for the same serial and port, as the watcher
                // makes when a device reappears, starts from no mapping.
                await RunAdbCommandAsync($"-s {serial} reverse --remove tcp:{port}", 2000).ConfigureAwait(false);

                // Set up new forward: phone port → Windows port
                AppLogger.Log("AdbManager", $"[AdbManager] Executing: adb -s {serial} reverse tcp:{port} tcp:{port} at {DateTime.UtcNow:O}", "DEBUG");
                var (exitCode, stdout, stderr) = await RunAdbCommandAsync($"-s {serial} reverse tcp:{port} tcp:{port}", 5000).ConfigureAwait(false);
                
                if (exitCode == 0)
                {
                    AppLogger.Log("AdbManager", $"[AdbManager] Port forwarding established for {serial}. ({stdout})", "DEBUG");
                    
                    AppLogger.Log("AdbManager", $"[AdbManager] Executing: adb -s {serial} reverse --list", "DEBUG");
                    // The listing only feeds the log; if it fails, the outcome does not change.
                    var (lExit, lOut, lErr) = await RunAdbCommandAsync($"-s {serial} reverse --list", 2000).ConfigureAwait(false);
                    if (lExit == 0) AppLogger.Log("AdbManager", $"[AdbManager] adb reverse --list for {serial}:\n{lOut}", "DEBUG");
                }
                else
                {
                    AppLogger.Log("AdbManager", $"[AdbManager] adb forward failed for {serial} (exit {exitCode}): {stderr}", "DEBUG");
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // Reached when RunAdbCommandAsync cannot launch adb. Like every other failure here
                // it is only logged, so the caller gets no error back.
                AppLogger.Log("AdbManager", "[AdbManager] 'adb' not found on PATH. Install Android Platform Tools and ensure a device is connected.", "DEBUG");
            }
            catch (Exception ex)
            {
                AppLogger.Log("AdbManager", $"[AdbManager] Unexpected error running adb: {ex.Message}", "DEBUG");
            }
        }

        /// <summary>
        /// Runs the async method on a thread-pool thread and blocks until it ends, so a caller
        /// holding a synchronization context, such as a UI thread, does not deadlock on its own
        /// continuation.
        /// </summary>
        public void SetupPortForwarding(string serial, int port = 8080) => Task.Run(() => SetupPortForwardingAsync(serial, port)).GetAwaiter().GetResult();

        /// <summary>
        /// Returns the list of serial numbers for all currently authorised Android devices.
        /// Non-authorized devices (status != "device") are excluded.
        /// </summary>
        public async Task<List<string>> GetConnectedDevicesAsync()
        {
            var devices = new List<string>();
            try
            {
                AppLogger.Log("AdbManager", "[AdbManager] Executing: adb devices", "DEBUG");
                var (exitCode, stdout, stderr) = await RunAdbCommandAsync("devices", 3000).ConfigureAwait(false);
                
                if (exitCode != 0) return devices;
                AppLogger.Log("AdbManager", $"[AdbManager] adb devices output:\n{stdout}", "DEBUG");

                // Skip header line; parse lines like "ABC123456\tdevice"
                foreach (var line in stdout.Split('\n', StringSplitOptions.RemoveEmptyEntries).Skip(1))
                {
                    // TrimEnd drops the carriage return left after splitting CRLF output on '\n';
                    // without it EndsWith would fail on every line.
                    var trimmed = line.TrimEnd();
                    // E.g. a line of ABC123, a tab and device yields ABC123, while a line ending
                    // in unauthorized or offline is skipped.
                    if (trimmed.EndsWith("device"))
                    {
                        var parts = trimmed.Split('\t', StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length > 0) devices.Add(parts[0]);
                    }
                }
                return devices;
            }
            catch (System.ComponentModel.Win32Exception)
            {
                return devices; // adb not installed — return empty list
            }
            catch (Exception ex)
            {
                AppLogger.Log("AdbManager", $"[AdbManager] Unexpected error checking devices: {ex.Message}", "DEBUG");
                return devices;
            }
        }

        public List<string> GetConnectedDevices() => Task.Run(GetConnectedDevicesAsync).GetAwaiter().GetResult();

        /// <summary>
        /// Polls every few seconds (5 by default) for new ADB devices and sets up port forwarding whenever one appears.
        /// </summary>
        public async Task WatchForDeviceAsync(Action onDeviceConnected, CancellationToken cancellationToken, int port = 8080, int pollIntervalSeconds = 5)
        {
            // If the token is already cancelled when Task.Run is called, the loop never starts and
            // the returned task ends as cancelled.
            await Task.Run(async () =>
            {
                // Starts empty, so every device attached at the first poll counts as new and gets
                // forwarded.
                var previousDevices = new List<string>();
                while (!cancellationToken.IsCancellationRequested)
                {
                    // The wait comes before the poll, so the first check happens one interval
                    // after the start, 5 s by default; cancelling during the wait ends the loop
                    // without throwing.
                    try { await Task.Delay(TimeSpan.FromSeconds(pollIntervalSeconds), cancellationToken).ConfigureAwait(false); }
                    catch (OperationCanceledException) { break; }

                    var currentDevices = await GetConnectedDevicesAsync().ConfigureAwait(false);

                    foreach (var serial in currentDevices)
                    {
                        if (!previousDevices.Contains(serial))
                        {
                            AppLogger.Log("AdbManager", $"[AdbManager] Device {serial} connected — running port forward.", "DEBUG");
                            await SetupPortForwardingAsync(serial, port).ConfigureAwait(false);
                            // Runs once per new device after forwarding was attempted, whether it
                            // succeeded or not. Exceptions from the callback are discarded so they
                            // cannot end the loop.
                            try { onDeviceConnected(); } catch {}
                        }
                    }

                    foreach (var serial in previousDevices)
                    {
                        if (!currentDevices.Contains(serial))
                            AppLogger.Log("AdbManager", $"[AdbManager] Device {serial} disconnected.", "DEBUG");
                    }

                    // When adb fails or is missing, the current list is empty, so every device is
                    // logged as disconnected and forwarded again on the next successful poll.
                    previousDevices = currentDevices;
                }
            }, cancellationToken);
        }
    }
}
