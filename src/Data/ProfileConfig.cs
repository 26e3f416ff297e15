using System.Collections.Generic;

namespace MacroDeck.Windows.Data;

/// <summary>
/// Settings root. Every property starts with a default value, so a freshly constructed instance is
/// fully usable without further setup.
/// </summary>
public class ProfileConfig
{
    public string ActiveProfileId { get; set; } = string.Empty;
    public int ServerPort { get; set; } = 8080;
    public bool StartMinimized { get; set; } = false;
    public bool AutoDeployOnConnection { get; set; } = true;
    public string Language { get; set; } = "system";
    public string AppTheme { get; set; } = "dark";
    public AndroidClientConfig AndroidClient { get; set; } = new AndroidClientConfig();
    /// <summary>
    /// Both dictionaries start empty rather than null, so callers can look up or add entries
    /// without a null check.
    /// </summary>
    public Dictionary<string, string> DeviceProfiles { get; set; } = new Dictionary<string, string>();
    public bool HideOnboarding { get; set; } = false;
    public Dictionary<string, DeviceExperienceConfig> DeviceExperiences { get; set; } = new Dictionary<string, DeviceExperienceConfig>();
}

public class DeviceExperienceConfig
{
    public string ThemeMode { get; set; } = "system";
    public string PageNavMode { get; set; } = "swipe";
    public string HeaderMode { get; set; } = "visible";
    public string IndicatorStyle { get; set; } = "dot";
    public string Haptics { get; set; } = "Standard";
    public string ShortcutTapAnimation { get; set; } = "Standard";
    public string PageTransitionAnimation { get; set; } = "Slide";
    public string AnimationSpeed { get; set; } = "Normal";
}

public class AndroidClientConfig
{
    public string ThemeMode { get; set; } = "system";
    /// <summary>
    /// These defaults differ from DeviceExperienceConfig, which uses "swipe" and "dot".
    /// </summary>
    public string PageNavMode { get; set; } = "buttons";
    public string IndicatorStyle { get; set; } = "text";
}
