/*
 * Looks up UI text by key in one of five languages, chosen by SetLanguage and held in shared
 * static state that GetString reads on every call. A lookup tries the selected dictionary, then
 * English, then builds readable text from the key itself, logging each missing key once. The
 * static constructor fills English and then checks the dictionaries against one another, writing
 * warnings for keys that exist only in a translation and for English keys a translation lacks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using MacroDeck.Windows.Services;

namespace MacroDeck.Windows.Core
{
    public static class LocalizationManager
    {
        /// <summary>
        /// Stays "en" until SetLanguage runs, and SetLanguage only ever stores one of the five
        /// codes that match the dictionaries below, so GetString's switch always resolves to a
        /// dictionary.
        /// </summary>
        private static string _currentLanguage = "en";

        private static readonly LocalizationDictionary _en = new LocalizationDictionary("en");
        private static readonly LocalizationDictionary _pt = new LocalizationDictionary("pt");
        private static readonly LocalizationDictionary _es = new LocalizationDictionary("es");
        private static readonly LocalizationDictionary _de = new LocalizationDictionary("de");
        private static readonly LocalizationDictionary _fr = new LocalizationDictionary("fr");

        // Missing-key telemetry must not turn into per-frame I/O.
        private static readonly HashSet<string> _loggedMissingKeys = new HashSet<string>();

        /// <summary>
        /// English holds the texts that code formats, filters files with or stores in names; every
        /// other key takes GetString's fallback. The translations start empty and fall back to
        /// English.
        /// </summary>
        static LocalizationManager()
        {
            _en.Add("Dash_AssignedMsg", "Profile: {0} {1}");
            _en.Add("Dash_ConnectedNum", "Connected ({0})");
            _en.Add("Dash_Status", "Status: {0}");
            _en.Add("Dash_StatusMsg", "Status: {0}");
            _en.Add("Dev_AdbPortTrigger", "adb reverse finished with exit code {0}.");
            _en.Add("Dev_AdbReverse", "Running adb reverse for port {0}...");
            _en.Add("Dev_DeployFailed", "Deploy to {0} failed.");
            _en.Add("Dev_DeploySuccessNamed", "Deployed to {0}.");
            _en.Add("Dev_LastDeploy", "Last Deploy: {0} ({1})");
            _en.Add("Dev_LogAdbFailed", "ADB failed: {0}");
            _en.Add("Dev_LogAssigned", "Profile assigned to {0}.");
            _en.Add("Dev_LogDeploying", "Deploying to {0}...");
            _en.Add("Dev_LogFormat", "[{0}] {1}");
            _en.Add("Dev_LogRemoved", "Profile assignment removed from {0}.");
            _en.Add("Dev_LogUsbMigrate", "Switching {0} to USB...");
            _en.Add("Dev_LogWifiMigrate", "Switching {0} to Wi-Fi...");
            _en.Add("Dev_Mode", "Mode: {0}");
            _en.Add("Dev_PagesCount", "{0} pages");
            _en.Add("Gen_ActiveSuffix", " (Active)");
            _en.Add("Gen_CopySuffix", " (Copy)");
            _en.Add("Gen_DuplicateItemSuffix", "{0} ({1})");
            _en.Add("Filter_Image", "Image files (*.png;*.jpg;*.jpeg;*.bmp;*.ico)|*.png;*.jpg;*.jpeg;*.bmp;*.ico|All files (*.*)|*.*");
            _en.Add("Filter_Json", "JSON files (*.json)|*.json|All files (*.*)|*.*");
            _en.Add("Filter_JsonOnly", "JSON files (*.json)|*.json");
            _en.Add("Lay_DevTab", "Device: {0}");
            _en.Add("Lay_ExeNotFound", "Program not found: {0}");
            _en.Add("Lay_ImportPageFailed", "Could not import the page: {0}");
            _en.Add("Lay_MsgDeployError", "Deploy failed: {0}");
            _en.Add("Lay_MsgExeNotFound", "Program not found: {0}");
            _en.Add("Lay_MsgExtractFailed", "Could not extract the icon: {0}");
            _en.Add("Lay_MsgLoadImageFailed", "Could not load the image: {0}");
            _en.Add("Lay_PageN", "Page {0}");
            _en.Add("Pre_MsgCreateProfile", "Create {0} Profile?");
            _en.Add("Pre_MsgInsert", "Insert {0} into {1}?");
            _en.Add("Pre_ProfileSuffix", "{0} Profile");
            _en.Add("Prof_AssignedToMultiple", "Assigned to {0} devices");
            _en.Add("Prof_DeleteConfirm", "Are you sure you want to delete profile '{0}'?");
            _en.Add("Prof_DeployError", "Deploy failed: {0}");
            _en.Add("Prof_ExportFailed", "Export failed: {0}");
            _en.Add("Prof_ImportSuccessNamed", "Imported profile '{0}'.");
            _en.Add("Set_DataDirError", "Could not change the data directory: {0}");
            _en.Add("Set_ImportError", "Could not import the configuration: {0}");
            _en.Add("Set_StartupError", "Could not change the Windows startup setting: {0}");
            _en.Add("Sim_ErrorFormat", "Action failed: {0}");
            _en.Add("Sim_ExecutionFailed", "Execution failed: {0}");
            _en.Add("Status_Connected", "Connected to {0} device(s)");
            ValidateKeys();
        }

        private static void ValidateKeys()
        {
            var missing = new List<string>();
            // First pass: a key present in a translation but absent from English would have no
            // fallback text, so each such key is collected as "language:key", for example
            // "de:Foo".
            foreach (var pair in new[] { ("pt", _pt), ("es", _es), ("de", _de), ("fr", _fr) })
            {
                foreach (var key in pair.Item2.Keys)
                {
                    if (!_en.ContainsKey(key))
                    {
                        missing.Add(pair.Item1 + ":" + key);
                    }
                }
            }

            if (missing.Count > 0)
            {
                AppLogger.Log("LocalizationManager", "Keys missing from the English fallback dictionary: " + string.Join(", ", missing), "WARN");
            }

            // Second pass counts how many English keys each translation covers and reports the
            // remainder; with 40 English keys of which 10 are translated, it warns that 30 are
            // missing.
            foreach (var pair in new[] { ("pt", _pt), ("es", _es), ("de", _de), ("fr", _fr) })
            {
                int translated = 0;
                foreach (var key in _en.Keys)
                {
                    if (pair.Item2.ContainsKey(key)) translated++;
                }
                int untranslated = _en.Count - translated;
                if (untranslated > 0)
                {
                    AppLogger.Log("LocalizationManager", $"Dictionary '{pair.Item1}' is missing {untranslated} of {_en.Count} keys; those will fall back to English.", "WARN");
                }
            }
        }

        private static void LogMissingKeyOnce(string key, string message)
        {
            lock (_loggedMissingKeys)
            {
                // HashSet.Add returns false for a key already recorded, so each key is logged at
                // most once per process, whatever the language. A key that fell back while "pt"
                // was selected is not logged again after switching to "es". The log write runs
                // after the lock is released, so other callers are not held while it happens.
                if (!_loggedMissingKeys.Add(key)) return;
            }
            AppLogger.Log("Localization", message, "INFO");
        }

        public static void SetLanguage(string languageSetting)
        {
            // Null, blank and "system" in any letter case all mean the operating system's UI
            // language; a German UI culture, for example, yields "de".
            var lang = languageSetting ?? "system";
            if (string.IsNullOrWhiteSpace(lang) || string.Equals(lang, "system", StringComparison.OrdinalIgnoreCase))
            {
                lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToLowerInvariant();
            }
            else
            {
                // Only lowercasing is done here, so "PT" becomes "pt", but a region tag such as
                // "pt-BR" becomes "pt-br" and falls to English in the switch below.
                lang = lang.ToLowerInvariant();
            }

            // Any code without a dictionary, such as "it", selects English.
            switch (lang)
            {
                case "pt": _currentLanguage = "pt"; break;
                case "es": _currentLanguage = "es"; break;
                case "de": _currentLanguage = "de"; break;
                case "fr": _currentLanguage = "fr"; break;
                default: _currentLanguage = "en"; break;
            }
        }

        public static string GetCurrentLanguage()
        {
            return _currentLanguage;
        }

        public static string GetString(string key)
        {
            // The default arm covers "en" itself as well as any other value.
            LocalizationDictionary? current = _currentLanguage switch
            {
                "pt" => _pt,
                "es" => _es,
                "de" => _de,
                "fr" => _fr,
                _ => _en
            };

            // LocalizationDictionary compares keys ignoring case.
            if (current.TryGetValue(key, out var translation)) return translation;
            
            // Fallback to EN
            if (_en.TryGetValue(key, out var enTranslation))
            {
                // Reached only when a non-English language is selected; with English selected,
                // current is already _en, so a missing key skips straight to the last-resort path.
                LogMissingKeyOnce(key, $"Missing '{_currentLanguage}' translation for key: {key}. Falling back to EN.");
                return enTranslation;
            }

            LogMissingKeyOnce(key, $"Missing localization key entirely: {key}");

            // Last resort: take the text after the final underscore and put a space before each
            // capital A–Z, then trim the leading space. "Prof_SaveAsButton" gives "Save As
            // Button", "OkButton" with no underscore gives "Ok Button", and "Foo_" gives an empty
            // string.
            var parts = key.Split('_');
            var lastPart = parts.Length > 1 ? parts[^1] : key;
            return Regex.Replace(lastPart, "([A-Z])", " $1").Trim();
        }
    }
}
