/*
 * Holds one button's look, grid placement and optional action, under the camelCase keys set by the
 * JsonPropertyName attributes. RowSpan and ColSpan default to 1, so a button read from JSON
 * without those keys covers one cell.
 */
using System.Text.Json.Serialization;

namespace MacroDeck.Windows.Models
{
    /// <summary>
    /// One cell of a page grid; Row and Col are zero-based and a button covers RowSpan by ColSpan
    /// cells.
    /// </summary>
    public class Button
    {
        [JsonPropertyName("id")]
        public string Id { get; set; } = string.Empty;

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("label")]
        public string Label { get; set; } = string.Empty;

        [JsonPropertyName("bgColor")]
        public string BgColor { get; set; } = string.Empty;

        [JsonPropertyName("textColor")]
        public string TextColor { get; set; } = string.Empty;

        [JsonPropertyName("iconRef")]
        public string IconRef { get; set; } = string.Empty;

        [JsonPropertyName("row")]
        public int Row { get; set; }

        [JsonPropertyName("col")]
        public int Col { get; set; }

        [JsonPropertyName("rowSpan")]
        public int RowSpan { get; set; } = 1;

        [JsonPropertyName("colSpan")]
        public int ColSpan { get; set; } = 1;

        /// <summary>
        /// A null Action, or one with an empty CommandType, adds nothing to ActionValidator's
        /// allowed set, so pressing such a button cannot run anything.
        /// </summary>
        [JsonPropertyName("action")]
        public ActionItem? Action { get; set; }
    }
}
