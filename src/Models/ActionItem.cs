using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MacroDeck.Windows.Models
{
    /// <summary>
    /// The command a button sends and its string payload; the payload is never null.
    /// </summary>
    public class ActionItem
    {
        private Dictionary<string, string> _payload = new Dictionary<string, string>();

        [JsonPropertyName("commandType")]
        public string CommandType { get; set; } = string.Empty;

        [JsonPropertyName("payload")]
        public Dictionary<string, string> Payload
        {
            get => _payload;
            set => _payload = value ?? new Dictionary<string, string>();
        }
    }
}
