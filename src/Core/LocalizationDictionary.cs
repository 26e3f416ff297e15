/*
 * Case-insensitive string map tagged with a language. Its Add keeps the first value and logs a
 * warning on a repeated key, e.g. "OK" after "ok", but only when called through this type, since
 * new hides Add rather than overriding it.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using MacroDeck.Windows.Services;

namespace MacroDeck.Windows.Core
{
    public class LocalizationDictionary : Dictionary<string, string>
    {
        public new void Add(string key, string value)
        {
            if (ContainsKey(key))
            {
                AppLogger.Log("LocalizationManager", $"Duplicate Key Detected in {Language} dictionary. Key: {key}", "WARN");
                return;
            }
            base.Add(key, value);
        }

        public string Language { get; }

        public LocalizationDictionary(string language) : base(StringComparer.OrdinalIgnoreCase)
        {
            Language = language;
        }
    }
}
