/*
 * Commands arrive as envelopes and are routed by their command type. Any envelope with a payload
 * must first pass the validator against the active profile. The command type then selects one of a
 * fixed set of handlers, with letter case ignored. Handler exceptions, rejected payloads and
 * unknown types all become error envelopes built by EnvelopeHelper, which the handlers use for
 * their own errors as well.
 */
using System;
using System.Collections.Generic;
using MacroDeck.Windows.Execution.Handlers;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Services;

namespace MacroDeck.Windows.Execution
{
    /// <summary>
    /// Routes incoming commands to the appropriate handler
    /// using a dictionary-based command-to-handler mapping.
    /// </summary>
    public class ActionDispatcher
    {
        private readonly Dictionary<string, ICommandHandler> _handlers;
        private readonly ActionValidator _validator;

        public ActionDispatcher(ActionValidator validator)
        {
            _validator = validator;
            // Lookups ignore case, so "launch_app" finds the ProcessHandler. Each handler is
            // created once here and reused for every dispatch.
            _handlers = new Dictionary<string, ICommandHandler>(StringComparer.OrdinalIgnoreCase)
            {
                { "LAUNCH_APP",      new ProcessHandler() },
                { "KEYBOARD_MACRO",  new MacroHandler() },
                { "SYSTEM_ACTION",   new SystemHandler() },
                { "WINDOW_ACTION",   new WindowHandler() },
                { "MEDIA_ACTION",    new MediaHandler() },
                { "BROWSER_ACTION",  new BrowserHandler() }
            };
        }

        /// <summary>
        /// Dispatches a command envelope to the matching handler.
        /// Returns an error envelope for unknown commands.
        /// </summary>
        public Envelope Dispatch(Envelope envelope)
        {
            AppLogger.Log("ActionDispatcher", "Received command: " + envelope.CommandType, "DEBUG");

            // The validator only runs when a payload is present; an envelope with no payload goes
            // straight to the handler lookup.
            if (envelope.Payload.HasValue && !_validator.IsActionAuthorized(envelope.CommandType, envelope.Payload.Value))
            {
                AppLogger.Log("ActionDispatcher", "SECURITY REJECTION: Unauthorized action payload for " + envelope.CommandType, "WARN");
                return EnvelopeHelper.CreateError(envelope, "ERR_UNAUTHORIZED", "Command and payload do not match active profile.");
            }

            // Handler exceptions become ERR_INTERNAL holding only the exception type name, so no
            // exception text reaches the phone. A missing command type is an unknown command.
            if (envelope.CommandType != null && _handlers.TryGetValue(envelope.CommandType, out var handler))
            {
                try
                {
                    return handler.Handle(envelope);
                }
                catch (Exception ex)
                {
                    AppLogger.Log("ActionDispatcher", "Handler crashed: " + ex.GetType().Name, "ERROR");
                    return EnvelopeHelper.CreateError(envelope, "ERR_INTERNAL", "An error occurred during execution.");
                }
            }

            // Both a null command type and an unregistered one reach this point. A null type
            // appears as an empty name, giving "Command '' is not supported."
            AppLogger.Log("ActionDispatcher", "Unknown command: " + envelope.CommandType, "WARN");
            return EnvelopeHelper.CreateError(envelope, "ERR_UNKNOWN_COMMAND", "Command '" + envelope.CommandType + "' is not supported.");
        }
    }

    public static class EnvelopeHelper
    {
        public static Envelope CreateError(Envelope request, string code, string message)
        {
            // The anonymous type keeps the lowercase names, so the payload is
            // {"code":"...","message":"..."}.
            var payloadElement = System.Text.Json.JsonSerializer.SerializeToElement(new { code, message });
            // CommandId and Timestamp each read the clock separately, so they can differ by a
            // millisecond. With a null request the type is "UNKNOWN" and ReplyToId is null.
            return new Envelope
            {
                ProtocolVersion = "1.0",
                CommandId = "res-" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                Timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                CommandType = request?.CommandType ?? "UNKNOWN",
                ReplyToId = request?.CommandId,
                Status = "ERROR",
                Payload = payloadElement
            };
        }
    }
}
