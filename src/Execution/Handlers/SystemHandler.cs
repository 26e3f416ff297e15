using System;
using System.Diagnostics;
using System.Text.Json;
using System.Windows.Forms;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Services;

namespace MacroDeck.Windows.Execution.Handlers;

/// <summary>
/// Maps a "command" string to a power, session or shell action.
/// </summary>
public class SystemHandler : ICommandHandler
{
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool LockWorkStation();

    [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
    private static extern bool ExitWindowsEx(uint uFlags, uint dwReason);

    [System.Runtime.InteropServices.DllImport("powrprof.dll")]
    private static extern bool SetSuspendState(bool hibernate, bool forceCritical, bool disableWakeEvent);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);

    private const int KEYEVENTF_EXTENDEDKEY = 0x0001;
    private const int KEYEVENTF_KEYUP = 0x0002;

    public Envelope Handle(Envelope request)
    {
        try
        {
            var payloadText = request.Payload.HasValue ? request.Payload.Value.GetRawText() : null;
            if (string.IsNullOrEmpty(payloadText)) return EnvelopeHelper.CreateError(request, "ERR_INVALID_PAYLOAD", "Missing payload.");

            using var doc = JsonDocument.Parse(payloadText);
            var root = doc.RootElement;

            if (!root.TryGetProperty("command", out var cmdElem))
                return EnvelopeHelper.CreateError(request, "ERR_INVALID_PAYLOAD", "Missing 'command' in payload.");

            // Lowercased invariantly. A JSON null becomes "" and falls to the default case; a
            // non-string value throws into the catch.
            var cmd = cmdElem.GetString()?.ToLowerInvariant() ?? "";
            AppLogger.Log("SystemHandler", "Executing system command action.", "DEBUG");

            switch (cmd)
            {
                case "shutdown":
                    // "/s" shuts down, "/r" restarts, and "/t 0" means no delay. Process.Start
                    // returns once the tool starts, so SUCCESS does not confirm the shutdown
                    // happened.
                    Process.Start(new ProcessStartInfo("shutdown", "/s /t 0") { CreateNoWindow = true });
                    break;
                case "restart":
                    Process.Start(new ProcessStartInfo("shutdown", "/r /t 0") { CreateNoWindow = true });
                    break;
                case "sleep":
                    // A false first argument requests sleep, not hibernation. The returned bool is
                    // not examined, so the reply is SUCCESS either way.
                    SetSuspendState(false, true, false);
                    break;
                case "lock":
                    LockWorkStation();
                    break;
                case "sign_out":
                    // Flags 0 is a plain log-off of the current session, with reason code 0. The
                    // result is not examined.
                    ExitWindowsEx(0, 0);
                    break;
                case "task_manager":
                    Process.Start(new ProcessStartInfo("taskmgr") { UseShellExecute = true });
                    break;
                case "control_panel":
                    Process.Start(new ProcessStartInfo("control") { UseShellExecute = true });
                    break;
                case "settings":
                    // "ms-settings:" is a URI, not a file, so it only opens through the shell.
                    Process.Start(new ProcessStartInfo("ms-settings:") { UseShellExecute = true });
                    break;
                case "file_explorer":
                    Process.Start(new ProcessStartInfo("explorer.exe") { UseShellExecute = true });
                    break;
                case "show_desktop":
                    // Simulate WIN + D
                    keybd_event((byte)Keys.LWin, 0, KEYEVENTF_EXTENDEDKEY, 0); // LWin Down
                    // D goes down and up while Win is still held, so the system sees the Win+D
                    // shortcut. Win is released last.
                    keybd_event((byte)Keys.D, 0, KEYEVENTF_EXTENDEDKEY, 0); // D Down
                    keybd_event((byte)Keys.D, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0); // D Up
                    keybd_event((byte)Keys.LWin, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0); // LWin Up
                    break;
                default: return EnvelopeHelper.CreateError(request, "ERR_UNKNOWN_COMMAND", $"Unknown system command '{cmd}'.");
            }

            return new Envelope
            {
                ProtocolVersion = "1.0",
                CommandId = "res-" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                Timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                CommandType = request.CommandType,
                ReplyToId = request.CommandId,
                Status = "SUCCESS"
            };
        }
        catch (Exception ex)
        {
            AppLogger.Log("SystemHandler", $"Error: {ex.GetType().Name}", "ERROR");
            return EnvelopeHelper.CreateError(request, "ERR_EXECUTION_FAILED", "An error occurred during execution.");
        }
    }
}
