namespace MacroDeck.Windows.Models.Payloads
{
    /// <summary>
    /// LAUNCH_APP payload; RunAsAdmin is the text "true" to elevate.
    /// </summary>
    public class LaunchAppPayload
    {
        public string Path { get; set; } = string.Empty;
        public string? RunAsAdmin { get; set; }
    }
}
