using System;
using System.Diagnostics;
using System.Text.Json;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Services;

namespace MacroDeck.Windows.Execution.Handlers
{
    public class BrowserHandler : ICommandHandler
    {
        public Envelope Handle(Envelope request)
        {
            try
            {
                // A missing Payload yields null here, and that is reported as a missing payload.
                var payloadJson = request.Payload?.GetRawText();
                if (string.IsNullOrEmpty(payloadJson))
                    return EnvelopeHelper.CreateError(request, "ERR_INVALID_PAYLOAD", "Missing payload.");

                // The raw text is parsed again into a document that is disposed at the end of the
                // try block.
                using var doc = JsonDocument.Parse(payloadJson);
                var root = doc.RootElement;

                if (!root.TryGetProperty("url", out var urlProp))
                    return EnvelopeHelper.CreateError(request, "ERR_INVALID_PAYLOAD", "Missing 'url' in payload.");

                // GetString throws if "url" is a number or an object, which ends in
                // ERR_EXECUTION_FAILED. A JSON null becomes "".
                var url = urlProp.GetString() ?? "";
                AppLogger.Log("BrowserHandler", "Opening URL action executed.", "DEBUG");

                // A blank or whitespace url skips opening and still falls through to SUCCESS.
                if (!string.IsNullOrWhiteSpace(url))
                {
                    if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) &&
                        !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    {
                        url = "https://" + url;
                    }

                    if (Uri.TryCreate(url, UriKind.Absolute, out var uri) &&
                        (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                    {
                        // UseShellExecute passes the URI to the shell, which opens it with the
                        // handler registered for its scheme.
                        Process.Start(new ProcessStartInfo(uri.ToString())
                        {
                            UseShellExecute = true
                        });
                    }
                    else
                    {
                        return EnvelopeHelper.CreateError(request, "ERR_INVALID_URL", "Invalid URL scheme.");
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
            catch (Exception ex)
            {
                // Only the exception type is logged or returned, never its message.
                AppLogger.Log("BrowserHandler", "Error: " + ex.GetType().Name, "ERROR");
                return EnvelopeHelper.CreateError(request, "ERR_EXECUTION_FAILED", "An error occurred during execution.");
            }
        }
    }
}
