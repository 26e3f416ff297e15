/*
 * Checks LocalizationManager's language choice and lookups. Language codes are lower-cased, and an
 * unsupported or null language falls back to en. An unknown key with no prefix comes back as
 * itself, and format keys take their arguments through string.Format.
 */
using MacroDeck.Windows.Core;
using Xunit;

namespace App.Tests;

public class LocalizationTests
{
    [Fact]
    public void LanguageChoiceFallsBackToEnglishAndToTheKeysLastPart()
    {
        LocalizationManager.SetLanguage("DE");
        Assert.Equal("de", LocalizationManager.GetCurrentLanguage());
        // Even with de selected, Lay_PageN formatted with 3 reads Page 3.
        Assert.Equal("Page 3", string.Format(LocalizationManager.GetString("Lay_PageN"), 3));

        LocalizationManager.SetLanguage("it");
        Assert.Equal("en", LocalizationManager.GetCurrentLanguage());
        LocalizationManager.SetLanguage(null!);
        Assert.Equal("en", LocalizationManager.GetCurrentLanguage());

        Assert.Equal("Auto Start", LocalizationManager.GetString("Settings_AutoStart"));
        // Plain has no entry, so the key itself is returned.
        Assert.Equal("Plain", LocalizationManager.GetString("Plain"));
    }

    [Theory]
    [InlineData("Dev_LogFormat", "[12:00] hello")]
    [InlineData("Dash_StatusMsg", "Status: 12:00")]
    [InlineData("Prof_ImportSuccessNamed", "Imported profile '12:00'.")]
    public void FormatKeysFormat(string key, string expected)
    {
        LocalizationManager.SetLanguage("en");
        // Every key gets the same two arguments, 12:00 and hello. Keys with a single placeholder
        // ignore the second one.
        Assert.Equal(expected, string.Format(LocalizationManager.GetString(key), "12:00", "hello"));
    }
}
