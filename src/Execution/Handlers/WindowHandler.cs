using System;
using System.Text.Json;
using System.Windows.Forms;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Services;

namespace MacroDeck.Windows.Execution.Handlers;

/// <summary>
/// Acts on the foreground window, either directly through its handle or by sending shortcuts that
/// the system applies to it.
/// </summary>
public class WindowHandler : ICommandHandler
{
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern IntPtr GetForegroundWindow();

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);

    private const int SW_MINIMIZE = 6;
    private const int SW_MAXIMIZE = 3;
    /// <summary>
    /// Restore returns a minimized or maximized window to its normal size and position.
    /// </summary>
    private const int SW_RESTORE = 9;
    /// <summary>
    /// Posted rather than sent, so the call returns at once. The window may still prompt to save or
    /// refuse to close.
    /// </summary>
    private const uint WM_CLOSE = 0x0010;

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

            var cmd = cmdElem.GetString()?.ToLowerInvariant() ?? "";
            AppLogger.Log("WindowHandler", "Executing window command action.", "DEBUG");

            // Read once before the switch. The keystroke cases ignore it; their keys go to
            // whatever has focus when they arrive.
            var hWnd = GetForegroundWindow();

            switch (cmd)
            {
                case "minimize":
                    ShowWindow(hWnd, SW_MINIMIZE);
                    break;
                case "maximize":
                    ShowWindow(hWnd, SW_MAXIMIZE);
                    break;
                case "restore":
                    ShowWindow(hWnd, SW_RESTORE);
                    break;
                case "close":
                    PostMessage(hWnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                    break;
                case "snap_left":
                    // Win+Left and Win+Right are the system snap shortcuts. The arrow goes down
                    // and up while Win is held, and Win is released last.
                    keybd_event((byte)Keys.LWin, 0, KEYEVENTF_EXTENDEDKEY, 0); // LWin Down
                    keybd_event((byte)Keys.Left, 0, KEYEVENTF_EXTENDEDKEY, 0); // Left Down
                    keybd_event((byte)Keys.Left, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0); // Left Up
                    keybd_event((byte)Keys.LWin, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0); // LWin Up
                    break;
                case "snap_right":
                    keybd_event((byte)Keys.LWin, 0, KEYEVENTF_EXTENDEDKEY, 0); // LWin Down
                    keybd_event((byte)Keys.Right, 0, KEYEVENTF_EXTENDEDKEY, 0); // Right Down
                    keybd_event((byte)Keys.Right, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0); // Right Up
                    keybd_event((byte)Keys.LWin, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0); // LWin Up
                    break;
                case "alt_tab":
                    // Keys.Menu is Alt. Releasing Alt right after one Tab switches to the most
                    // recently used window rather than leaving the switcher open.
                    keybd_event((byte)Keys.Menu, 0, KEYEVENTF_EXTENDEDKEY, 0); // Alt Down
                    keybd_event((byte)Keys.Tab, 0, KEYEVENTF_EXTENDEDKEY, 0); // Tab Down
                    keybd_event((byte)Keys.Tab, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0); // Tab Up
                    keybd_event((byte)Keys.Menu, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0); // Alt Up
                    break;
                default: return EnvelopeHelper.CreateError(request, "ERR_UNKNOWN_COMMAND", $"Unknown window command '{cmd}'.");
            }

            // CommandId is the current Unix time in milliseconds after "res-", so replies built in
            // the same millisecond share an id. ReplyToId is what ties a reply to its request.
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
            AppLogger.Log("WindowHandler", $"Error: {ex.GetType().Name}", "ERROR");
            return EnvelopeHelper.CreateError(request, "ERR_EXECUTION_FAILED", "An error occurred during execution.");
        }
    }
}
