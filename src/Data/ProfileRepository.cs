/*
 * Stores each profile as its own JSON file named by profile id in a profiles folder, plus one
 * config.json beside that folder. Both sit under a data directory chosen once in the constructor:
 * a registry-supplied path if it passes the checks and already exists, otherwise a fixed folder
 * under roaming application data. The constructor also creates the folder and, when it holds no
 * JSON files, writes a seeded profile and marks it active. File access in the public methods takes
 * one shared lock, and saves write a .tmp file and then move it over the target. Loads and imports
 * log bad files and return null or skip them, while saves, delete and export let I/O errors reach
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Services;
using MacroDeck.Windows.Models;
using Microsoft.Win32;

namespace MacroDeck.Windows.Data
{
    /// <summary>
    /// Persists profiles and user configuration as JSON files.
    ///
    /// Default location: %APPDATA%\MacroDeck (e.g. C:\Users\&lt;you&gt;\AppData\Roaming\MacroDeck).
    /// An alternative location can be stored in HKCU\Software\PocketDeck ⇒ DataDirectory.
    /// </summary>
    public class ProfileRepository
    {
        /// <summary>
        /// These paths are fixed once the constructor finishes; it assigns them a second time when
        /// it falls back to the default directory.
        /// </summary>
        private readonly string _baseDir;
        private readonly string _profilesDir;
        private readonly string _configPath;

        public string BaseDirectory => _baseDir;

        // Simple synchronization lock for file I/O
        private readonly object _fileLock = new object();

        public ProfileRepository()
        {
            string defaultDir = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MacroDeck");

            // Optional user-selected location from the registry.
            string? custom = null;
            try
            {
                // GetValue yields null when the key or value is missing, and the as cast turns a
                // non-string value into null, so in all of these cases custom stays unset.
                string? regValue = Registry.GetValue(@"HKEY_CURRENT_USER\Software\PocketDeck", "DataDirectory", null) as string;
                if (!string.IsNullOrWhiteSpace(regValue))
                {
                    // GetFullPath turns a relative value into an absolute one before the prefix
                    // checks. A value it cannot resolve throws and lands in the catch, which
                    // leaves the default in use.
                    string fullPath = Path.GetFullPath(regValue);
                    // Reject UNC paths and suspicious system locations
                    if (fullPath.StartsWith(@"\\") || fullPath.StartsWith(Path.GetTempPath(), StringComparison.OrdinalIgnoreCase))
                    {
                        AppLogger.Log("ProfileRepository", $"Rejected unsafe custom DataDirectory: {regValue}", "WARN");
                    }
                    else
                    {
                        custom = fullPath;
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogger.Log("ProfileRepository", "Could not read DataDirectory from registry: " + ex.Message, "WARN");
            }

            // A custom path is used only if it already exists and is never created here, so a
            // value naming a missing folder selects the default without logging anything.
            _baseDir = (!string.IsNullOrWhiteSpace(custom) && Directory.Exists(custom)) ? custom : defaultDir;
            _profilesDir = Path.Combine(_baseDir, "profiles");
            _configPath = Path.Combine(_baseDir, "config.json");

            // E.g. a custom directory that exists but cannot hold a profiles folder sends the
            // paths back to the default. The second TryPrepareStorage result is ignored, so
            // construction continues even if the default also fails, and later file operations
            // report their own errors.
            if (!TryPrepareStorage())
            {
                // The chosen location is unusable — fall back to the well-known default so the app at least loads.
                AppLogger.Log("ProfileRepository", $"Data directory '{_baseDir}' is unusable. Falling back to '{defaultDir}'.", "ERROR");
                _baseDir = defaultDir;
                _profilesDir = Path.Combine(_baseDir, "profiles");
                _configPath = Path.Combine(_baseDir, "config.json");
                TryPrepareStorage();
            }

            try
            {
                // Seeding runs only when the folder exists and contains no .json file; stray .tmp
                // files do not count. A seeding failure is logged and does not stop construction.
                if (Directory.Exists(_profilesDir) && Directory.GetFiles(_profilesDir, "*.json").Length == 0)
                {
                    GenerateDefaultProfile();
                }
            }
            catch (Exception ex)
            {
                AppLogger.Log("ProfileRepository", "Failed to seed the default profile: " + ex.Message, "ERROR");
            }
        }

        /// <summary>
        /// Ensures the profiles directory exists. Returns false if it cannot be created.
        /// </summary>
        private bool TryPrepareStorage()
        {
            try
            {
                // CreateDirectory also creates a missing base directory and does nothing when the
                // folder already exists.
                Directory.CreateDirectory(_profilesDir);
                return true;
            }
            catch (Exception ex)
            {
                AppLogger.Log("ProfileRepository", $"Cannot create '{_profilesDir}': {ex.Message}", "WARN");
                return false;
            }
        }

        /// <summary>
        /// Builds four pages with four buttons each, filling rows 0-1 and columns 0-1 of a 4 by 2
        /// grid. It then saves the profile and makes it active. Names and labels are read from
        /// LocalizationManager at seeding time and stored as plain strings, so they stay in the
        /// language loaded then.
        /// </summary>
        private void GenerateDefaultProfile()
        {
            var profile = new Profile
            {
                Id = Guid.NewGuid().ToString(),
                Name = LocalizationManager.GetString("Seed_DefaultProfile"),
                SchemaVersion = 1,
                Pages = new List<Page>()
            };

            // Antigravity
            var pageAg = new Page { Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Seed_Antigravity"), Rows = 4, Columns = 2 };
            pageAg.Buttons.Add(CreateMacroBtn(LocalizationManager.GetString("Seed_FocusChat"), "^l", 0, 0, "#007ACC"));
            pageAg.Buttons.Add(CreateMacroBtn(LocalizationManager.GetString("Seed_InlineEdit"), "^i", 0, 1, "#007ACC"));
            pageAg.Buttons.Add(CreateMacroBtn(LocalizationManager.GetString("Seed_AcceptDiff"), "^{ENTER}", 1, 0, "#4CAF50"));
            pageAg.Buttons.Add(CreateMacroBtn(LocalizationManager.GetString("Seed_RejectDiff"), "^{BACKSPACE}", 1, 1, "#F44336"));
            profile.Pages.Add(pageAg);

            // Warp AI
            var pageWarp = new Page { Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Seed_WarpAI"), Rows = 4, Columns = 2 };
            pageWarp.Buttons.Add(CreateMacroBtn(LocalizationManager.GetString("Seed_NewTab"), "^t", 0, 0, "#FF9800"));
            pageWarp.Buttons.Add(CreateMacroBtn(LocalizationManager.GetString("Seed_CloseTab"), "^w", 0, 1, "#FF9800"));
            pageWarp.Buttons.Add(CreateMacroBtn(LocalizationManager.GetString("Seed_AICommand"), "^ ", 1, 0, "#9C27B0"));
            pageWarp.Buttons.Add(CreateMacroBtn(LocalizationManager.GetString("Seed_ClearTerm"), "^l", 1, 1, "#607D8B"));
            profile.Pages.Add(pageWarp);

            // Android Studio
            var pageAs = new Page { Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Seed_AndroidStudio"), Rows = 4, Columns = 2 };
            pageAs.Buttons.Add(CreateMacroBtn(LocalizationManager.GetString("Seed_RunApp"), "+{F10}", 0, 0, "#4CAF50"));
            pageAs.Buttons.Add(CreateMacroBtn(LocalizationManager.GetString("Seed_DebugApp"), "+{F9}", 0, 1, "#2196F3"));
            pageAs.Buttons.Add(CreateMacroBtn(LocalizationManager.GetString("Seed_FindClass"), "^n", 1, 0, "#FFC107"));
            pageAs.Buttons.Add(CreateMacroBtn(LocalizationManager.GetString("Seed_FormatCode"), "^%l", 1, 1, "#9E9E9E"));
            profile.Pages.Add(pageAs);

            // Visual Studio
            var pageVs = new Page { Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Seed_VisualStudio"), Rows = 4, Columns = 2 };
            pageVs.Buttons.Add(CreateMacroBtn(LocalizationManager.GetString("Seed_Build"), "^+b", 0, 0, "#673AB7"));
            pageVs.Buttons.Add(CreateMacroBtn(LocalizationManager.GetString("Seed_Debug"), "{F5}", 0, 1, "#2196F3"));
            pageVs.Buttons.Add(CreateMacroBtn(LocalizationManager.GetString("Seed_StepOver"), "{F10}", 1, 0, "#00BCD4"));
            pageVs.Buttons.Add(CreateMacroBtn(LocalizationManager.GetString("Seed_StepInto"), "{F11}", 1, 1, "#00BCD4"));
            profile.Pages.Add(pageVs);

            // The profile is saved before the config, so if that save throws, no active id is
            // written. LoadConfig keeps any existing settings, and only ActiveProfileId is
            // replaced.
            SaveProfile(profile);
            var cfg = LoadConfig();
            cfg.ActiveProfileId = profile.Id;
            SaveConfig(cfg);
        }

        /// <summary>
        /// Each seeded button has a fresh id and a KEYBOARD_MACRO action whose payload holds one
        /// keys entry with the key string as given.
        /// </summary>
        private Button CreateMacroBtn(string label, string keys, int row, int col, string color)
        {
            return new Button
            {
                Id = Guid.NewGuid().ToString(),
                Row = row,
                Col = col,
                Label = label,
                BgColor = color,
                Action = new ActionItem
                {
                    CommandType = "KEYBOARD_MACRO",
                    Payload = new Dictionary<string, string> { { "keys", keys } }
                }
            };
        }

        public ProfileConfig LoadConfig()
        {
            lock (_fileLock)
            {
                // A missing, unreadable or malformed file, or a JSON null, all yield a default
                // ProfileConfig. Callers always get an object, but they cannot tell a corrupt file
                // from a first run.
                if (!File.Exists(_configPath)) return new ProfileConfig();
                try
                {
                    var json = File.ReadAllText(_configPath);
                    return JsonSerializer.Deserialize<ProfileConfig>(json) ?? new ProfileConfig();
                }
                catch { return new ProfileConfig(); }
            }
        }

        public void SaveConfig(ProfileConfig config)
        {
            lock (_fileLock)
            {
                // Writing to a .tmp file and then moving it over config.json keeps half-written
                // data in the .tmp file if serialization or writing fails. SaveProfile uses the
                // same pattern.
                string tempPath = _configPath + ".tmp";
                File.WriteAllText(tempPath, JsonSerializer.Serialize(config, new JsonSerializerOptions { WriteIndented = true }));
                File.Move(tempPath, _configPath, true);
            }
        }

        public List<Profile> LoadAllProfiles()
        {
            var result = new List<Profile>();
            lock (_fileLock)
            {
                if (!Directory.Exists(_profilesDir)) return result;

                // The *.json pattern leaves out .tmp leftovers. A file that fails to read or parse
                // is logged and skipped while the rest still load. Unlike LoadProfile, pages here
                // are not sorted by OrderIndex.
                var files = Directory.GetFiles(_profilesDir, "*.json");

                foreach (var file in files)
                {
                    try
                    {
                        string json = File.ReadAllText(file);
                        var p = JsonSerializer.Deserialize<Profile>(json);
                        if (p != null) result.Add(p);
                    }
                    catch (Exception ex)
                    {
                        AppLogger.Log("ProfileRepository", $"Failed to load {file}: {ex.Message}", "ERROR");
                    }
                }
            }
            return result;
        }

        public Profile? LoadProfile(string id)
        {
            // E.g. an id of ..\config resolves to config.json in the base directory, fails the
            // prefix test below and returns null.
            string path = Path.Combine(_profilesDir, id + ".json");
            // Path traversal protection
            string fullPath = Path.GetFullPath(path);
            string fullProfilesDir = Path.GetFullPath(_profilesDir);
            // The separator keeps a sibling folder whose name starts with "profiles" out.
            if (!fullPath.StartsWith(fullProfilesDir + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                AppLogger.Log("ProfileRepository", $"Path traversal detected for profile ID: {id}", "WARN");
                return null;
            }
            
            lock (_fileLock)
            {
                if (!File.Exists(fullPath)) return null;
                try 
                { 
                    string json = File.ReadAllText(fullPath);
                    var profile = JsonSerializer.Deserialize<Profile>(json); 
                    if (profile != null && profile.Pages != null)
                    {
                        // OrderBy is a stable sort, so pages with equal OrderIndex keep the order
                        // they have in the file.
                        profile.Pages = profile.Pages.OrderBy(p => p.OrderIndex).ToList();
                    }
                    return profile;
                }
                catch (Exception ex) 
                { 
                    AppLogger.Log("ProfileRepository", $"Failed to load profile {id}: {ex.Message}", "ERROR");
                    return null; 
                }
            }
        }

        public void SaveProfile(Profile profile)
        {
            // The file name is the profile id, so saving a profile whose id already has a file
            // overwrites it; edits are stored this way.
            string path = Path.Combine(_profilesDir, profile.Id + ".json");
            string tempPath = path + ".tmp";
            lock (_fileLock)
            {
                string json = JsonSerializer.Serialize(profile, new JsonSerializerOptions { WriteIndented = true });
                File.WriteAllText(tempPath, json);
                File.Move(tempPath, path, true);
            }
        }

        public void DeleteProfile(string id)
        {
            string path = Path.GetFullPath(Path.Combine(_profilesDir, id + ".json"));
            // The same traversal check as LoadProfile: only a file inside the profiles folder goes.
            if (!path.StartsWith(Path.GetFullPath(_profilesDir) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                AppLogger.Log("ProfileRepository", $"Path traversal detected for profile ID: {id}", "WARN");
                return;
            }
            lock (_fileLock)
            {
                // Deleting an id with no file does nothing, while errors from File.Delete, such as
                // a locked file, reach the caller.
                if (File.Exists(path)) File.Delete(path);
            }
        }

        /// <summary>
        /// LoadProfile takes and releases the lock itself, and the write below locks again. The
        /// lock therefore does not cover the gap between reading and writing. The exported pages
        /// come out already sorted by OrderIndex, and a missing or unreadable profile throws a
        /// plain Exception.
        /// </summary>
        public void ExportProfile(string id, string targetFilePath)
        {
            var profile = LoadProfile(id);
            if (profile == null) throw new Exception("Profile not found.");

            lock (_fileLock)
            {
                string json = JsonSerializer.Serialize(profile, new JsonSerializerOptions { WriteIndented = true });
                File.WriteAllText(targetFilePath, json);
            }
        }

        public Profile? ImportProfile(string sourceFilePath)
        {
            lock (_fileLock)
            {
                if (!File.Exists(sourceFilePath)) return null;

                try
                {
                    string json = File.ReadAllText(sourceFilePath);
                    var profile = JsonSerializer.Deserialize<Profile>(json);
                    // A file whose JSON is the literal null deserializes to null and is rejected
                    // here.
                    if (profile == null) return null;

                    // Ensure unique ID to allow multiple imports or updates
                    profile.Id = Guid.NewGuid().ToString();

                    // Also assign new IDs to pages and buttons to avoid ID collision in other profiles
                    if (profile.Pages == null) profile.Pages = new List<Page>();
                    foreach (var page in profile.Pages)
                    {
                        page.Id = Guid.NewGuid().ToString();
                        if (page.Buttons == null) page.Buttons = new List<Button>();
                        foreach (var btn in page.Buttons)
                        {
                            btn.Id = Guid.NewGuid().ToString();
                        }
                    }

                    // SaveProfile takes _fileLock again while this thread already holds it. C#
                    // lock is reentrant for the owning thread, so this does not deadlock. A failed
                    // save is caught below like a parse error and returns null.
                    SaveProfile(profile);
                    return profile;
                }
                catch (Exception ex)
                {
                    AppLogger.Log("ProfileRepository", $"Failed to import {sourceFilePath}: {ex.Message}", "ERROR");
                    return null;
                }
            }
        }
    }
}
