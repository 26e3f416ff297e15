using System;
using System.Diagnostics;
using System.Text.Json;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Models.Payloads;
using MacroDeck.Windows.Services;

namespace MacroDeck.Windows.Execution.Handlers;

/// <summary>
/// Launches whatever "path" names through the shell: an executable, a document or a URI.
/// </summary>
public class ProcessHandler : ICommandHandler
{
    public Envelope Handle(Envelope request)
    {
        try
        {
            // Property names bind case-insensitively. A null, empty or whitespace-only path is
            // rejected before anything starts.
            var payloadObj = request.Payload.HasValue ? JsonSerializer.Deserialize<LaunchAppPayload>(request.Payload.Value, new JsonSerializerOptions { PropertyNameCaseInsensitive = true }) : null;
            if (payloadObj == null || string.IsNullOrWhiteSpace(payloadObj.Path)) 
                return EnvelopeHelper.CreateError(request, "ERR_INVALID_PAYLOAD", "Missing or invalid 'path'.");

            AppLogger.Log("ProcessHandler", "Launching process action.", "DEBUG");
            // UseShellExecute lets the shell resolve bare names and file associations. The "runas"
            // verb is only honoured in this mode.
            var psi = new ProcessStartInfo
            {
                FileName = payloadObj.Path,
                UseShellExecute = true
            };

            // RunAsAdmin is a string. Only "true", in any letter case, elevates; null or any other
            // value starts the process normally.
            if (payloadObj.RunAsAdmin?.Equals("true", StringComparison.OrdinalIgnoreCase) == true)
            {
                psi.Verb = "runas";
                AppLogger.Log("ProcessHandler", "Elevating process via runas verb.", "DEBUG");
            }

            Process.Start(psi);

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
        catch (System.ComponentModel.Win32Exception wex)
        {
            // A missing file and a declined elevation prompt both raise Win32Exception. Only here
            // is the system message passed back to the caller.
            AppLogger.Log("ProcessHandler", $"Win32 Error: {wex.GetType().Name}", "ERROR");
            return EnvelopeHelper.CreateError(request, "ERR_EXECUTION_FAILED", $"Application not found or unable to start. Ensure the app is installed and in your PATH. Details: {wex.Message}");
        }
        catch (Exception ex)
        {
            AppLogger.Log("ProcessHandler", $"Error: {ex.GetType().Name}", "ERROR");
            return EnvelopeHelper.CreateError(request, "ERR_EXECUTION_FAILED", "An error occurred during execution.");
        }
    }
}
