using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MacroDeck.Windows.Models
{
    /// <summary>
    /// A named set of pages, stored as one JSON file and sent to the phone as the layout.
    /// </summary>
    public class Profile
    {
        [JsonPropertyName("id")]
        public string Id { get; set; } = string.Empty;

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("schemaVersion")]
        public int SchemaVersion { get; set; } = 1;

        [JsonPropertyName("language")]
        public string? Language { get; set; }

        [JsonPropertyName("clientSettings")]
        public Dictionary<string, string>? ClientSettings { get; set; }

        [JsonPropertyName("pages")]
        public List<Page> Pages { get; set; } = new List<Page>();
    }
}
