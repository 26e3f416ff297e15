using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using MacroDeck.Windows.Models;

namespace MacroDeck.Windows.Services
{
    /// <summary>
    /// Allows only the actions that a button of a deployed profile carries. Each profile keeps its
    /// own set, so deploying another profile to one device does not revoke the buttons of a
    /// profile that another device still shows; redeploying a profile replaces its set.
    /// </summary>
    public class ActionValidator
    {
        private readonly Dictionary<string, HashSet<string>> _authorizedByProfile = new Dictionary<string, HashSet<string>>();
        private readonly object _lock = new object();

        public void UpdateAuthorizedActions(Profile profile)
        {
            var actions = new HashSet<string>();
            foreach (var page in profile.Pages ?? new List<Page>())
            {
                foreach (var button in page.Buttons ?? new List<Button>())
                {
                    if (button.Action == null || string.IsNullOrEmpty(button.Action.CommandType)) continue;
                    actions.Add(Signature(button.Action.CommandType, button.Action.Payload));
                }
            }

            lock (_lock)
            {
                _authorizedByProfile[profile.Id ?? string.Empty] = actions;
            }
            AppLogger.Log("ActionValidator", $"Authorized {actions.Count} actions for profile {profile.Id}.", "DEBUG");
        }

        public bool IsActionAuthorized(string commandType, JsonElement payload)
        {
            if (string.IsNullOrEmpty(commandType) || payload.ValueKind != JsonValueKind.Object) return false;

            var values = new Dictionary<string, string>();
            foreach (var property in payload.EnumerateObject())
            {
                values[property.Name] = property.Value.ValueKind == JsonValueKind.String
                    ? property.Value.GetString() ?? string.Empty
                    : property.Value.GetRawText();
            }

            var signature = Signature(commandType, values);
            lock (_lock)
            {
                return _authorizedByProfile.Values.Any(set => set.Contains(signature));
            }
        }

        /// <summary>
        /// The command type (case-insensitive, as the dispatcher routes it) and the payload's
        /// pairs in key order.
        /// </summary>
        private static string Signature(string commandType, Dictionary<string, string> payload)
        {
            var pairs = payload.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => JsonSerializer.Serialize(p.Key) + ":" + JsonSerializer.Serialize(p.Value ?? string.Empty));
            return commandType.ToUpperInvariant() + "|" + string.Join(",", pairs);
        }
    }
}
