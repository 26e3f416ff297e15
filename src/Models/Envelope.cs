/*
 * Carries every message in both directions under these camelCase keys; nullable members may be
 * left unset, and TcpServerManager leaves null ones out when writing. A reply sets ReplyToId to
 * the CommandId of its request. Payload is an optional JsonElement, so any JSON shape passes
 * through unparsed until a handler reads it.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MacroDeck.Windows.Models
{
    /// <summary>
    /// One protocol message, sent as a single JSON line. Signed envelopes carry the payload as
    /// SecurePayload text, covered by Hmac.
    /// </summary>
    public class Envelope
    {
        [JsonPropertyName("protocolVersion")]
        public string ProtocolVersion { get; set; } = "1.0";

        [JsonPropertyName("commandId")]
        public string? CommandId { get; set; }

        /// <summary>
        /// Unix time in milliseconds, as NewEnvelope in TcpServerManager fills it.
        /// </summary>
        [JsonPropertyName("timestamp")]
        public long Timestamp { get; set; }

        [JsonPropertyName("commandType")]
        public string CommandType { get; set; } = string.Empty;

        [JsonPropertyName("replyToId")]
        public string? ReplyToId { get; set; }

        [JsonPropertyName("status")]
        public string? Status { get; set; }

        [JsonPropertyName("payload")]
        public JsonElement? Payload { get; set; }

        [JsonPropertyName("authVersion")]
        public string? AuthVersion { get; set; }

        [JsonPropertyName("nonce")]
        public string? Nonce { get; set; }

        [JsonPropertyName("deviceId")]
        public string? DeviceId { get; set; }

        [JsonPropertyName("keyId")]
        public string? KeyId { get; set; }

        /// <summary>
        /// After the signature checks out, TcpServerManager parses this text and puts the result in
        /// Payload before dispatching.
        /// </summary>
        [JsonPropertyName("securePayload")]
        public string? SecurePayload { get; set; }

        [JsonPropertyName("hmac")]
        public string? Hmac { get; set; }
    }
}
