using System;
using System.Text.Json;
using System.Windows.Forms;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Services;

namespace MacroDeck.Windows.Execution.Handlers;

/// <summary>
/// Runs a "keys" payload. Four exact tokens each press one media key. Any other string goes to
/// SendKeys, and a '#' in it means "hold the Windows key".
/// </summary>
public class MacroHandler : ICommandHandler
{
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);

    private const int KEYEVENTF_EXTENDEDKEY = 0x0001;
    private const int KEYEVENTF_KEYUP = 0x0002;

    /// <summary>
    /// Sends key-down then key-up so the key is never left held, with the extended-key flag set on
    /// both events.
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

            if (root.TryGetProperty("keys", out var keysElem))
            {
                var keys = keysElem.GetString() ?? "";
                AppLogger.Log("MacroHandler", "Executing macro keys action.", "DEBUG");

                // Tokens match exactly and case-sensitively, so "{media_play_pause}" falls through
                // to SendKeys instead.
                if (keys == "{MEDIA_PLAY_PAUSE}") PressMediaKey((byte)Keys.MediaPlayPause);
                else if (keys == "{MEDIA_NEXT_TRACK}") PressMediaKey((byte)Keys.MediaNextTrack);
                else if (keys == "{MEDIA_PREV_TRACK}") PressMediaKey((byte)Keys.MediaPreviousTrack);
                else if (keys == "{VOLUME_MUTE}") PressMediaKey((byte)Keys.VolumeMute);
                else
                {
                    // Every '#' is removed, wherever it appears, and Win is held once for the
                    // whole sequence. Example: "#r" holds Win while sending "r".
                    var hasWin = keys.Contains("#");
                    var finalKeys = hasWin ? keys.Replace("#", "") : keys;

                    var executeKeys = () =>
                    {
                        try
                        {
                            if (hasWin) keybd_event((byte)Keys.LWin, 0, KEYEVENTF_EXTENDEDKEY, 0); // LWin Down
                            if (!string.IsNullOrEmpty(finalKeys))
                                SendKeys.SendWait(finalKeys);
                        }
                        finally
                        {
                            // Runs even when SendWait throws, so a failed send never leaves Win
                            // down.
                            if (hasWin) keybd_event((byte)Keys.LWin, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0); // LWin Up
                        }
                    };

                    // Send blocks this thread until the keys have gone out on the main context's
                    // thread. Without a context, they are sent from the calling thread.
                    if (Program.MainSyncContext != null)
                    {
                        Program.MainSyncContext.Send(_ => executeKeys(), null);
                    }
                    else
                    {
                        executeKeys(); // Fallback
                    }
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

            return EnvelopeHelper.CreateError(request, "ERR_INVALID_PAYLOAD", "Missing 'keys' in payload.");
        }
        catch (Exception ex)
        {
            AppLogger.Log("MacroHandler", $"Error: {ex.GetType().Name}", "ERROR");
            return EnvelopeHelper.CreateError(request, "ERR_EXECUTION_FAILED", "An error occurred during execution.");
        }
    }
}
