/*
 * Serializable layout of one page. It holds a grid size, icon and label display settings, its
 * buttons and a sort position, with fixed camelCase JSON keys. Keys absent from the JSON keep the
 * defaults: a 3×3 grid, icons and labels shown at medium size, and an empty button list.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MacroDeck.Windows.Models
{
    public class Page
    {
        [JsonPropertyName("id")]
        public string Id { get; set; } = string.Empty;

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("rows")]
        public int Rows { get; set; } = 3;

        [JsonPropertyName("columns")]
        public int Columns { get; set; } = 3;

        [JsonPropertyName("showIcons")]
        public bool ShowIcons { get; set; } = true;

        [JsonPropertyName("iconSize")]
        public DisplaySize IconSize { get; set; } = DisplaySize.Medium;

        [JsonPropertyName("showLabels")]
        public bool ShowLabels { get; set; } = true;

        [JsonPropertyName("labelSize")]
        public DisplaySize LabelSize { get; set; } = DisplaySize.Medium;

        [JsonPropertyName("buttons")]
        public List<Button> Buttons { get; set; } = new List<Button>();

        /// <summary>
        /// Defaults to 0 when absent, so pages without this key sort together at the front.
        /// </summary>
        [JsonPropertyName("orderIndex")]
        public int OrderIndex { get; set; }
    }
}
