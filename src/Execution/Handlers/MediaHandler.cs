using System;
using System.Text.Json;
using System.Windows.Forms;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Services;

namespace MacroDeck.Windows.Execution.Handlers;

/// <summary>
/// Maps a "command" string to a single media or volume key press.
/// </summary>
public class MediaHandler : ICommandHandler
{
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);

    private const int KEYEVENTF_EXTENDEDKEY = 0x0001;
    private const int KEYEVENTF_KEYUP = 0x0002;

    /// <summary>
    /// Key-down then key-up, both with the extended-key flag, so no key stays held.
    /// </summary>
    private void PressMediaKey(byte keyCode)
    {
        keybd_event(keyCode, 0, KEYEVENTF_EXTENDEDKEY, 0);
        keybd_event(keyCode, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0);
    }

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

            // Lowercased invariantly, so "NEXT" matches "next". A JSON null becomes "" and gets
            // ERR_UNKNOWN_COMMAND. A number or object makes GetString throw, which the catch
            // reports as ERR_EXECUTION_FAILED.
            var cmd = cmdElem.GetString()?.ToLowerInvariant() ?? "";
            AppLogger.Log("MediaHandler", "Executing media command action.", "DEBUG");

            switch (cmd)
            {
                case "play_pause": PressMediaKey((byte)Keys.MediaPlayPause); break;
                case "next": PressMediaKey((byte)Keys.MediaNextTrack); break;
                case "prev": PressMediaKey((byte)Keys.MediaPreviousTrack); break;
                case "vol_up": PressMediaKey((byte)Keys.VolumeUp); break;
                case "vol_down": PressMediaKey((byte)Keys.VolumeDown); break;
                case "mute": PressMediaKey((byte)Keys.VolumeMute); break;
                default: return EnvelopeHelper.CreateError(request, "ERR_UNKNOWN_COMMAND", $"Unknown media command '{cmd}'.");
            }

            // keybd_event returns nothing, so SUCCESS only means the key events were issued.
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
            AppLogger.Log("MediaHandler", $"Error: {ex.GetType().Name}", "ERROR");
            return EnvelopeHelper.CreateError(request, "ERR_EXECUTION_FAILED", "An error occurred during execution.");
        }
    }
}
