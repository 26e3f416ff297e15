/*
 * Three display sizes that System.Text.Json reads and writes as names.
 */
using System.Text.Json.Serialization;

namespace MacroDeck.Windows.Models;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum DisplaySize
{
    Small,
    Medium,
    Large
}
