namespace MacroDeck.Windows.Security
{
    /// <summary>
    /// What the pairing QR code carries: where to connect, and the one-time key id and secret.
    /// Expiry is in Unix milliseconds.
    /// </summary>
    public class PairingToken
    {
        public string Ip { get; set; } = string.Empty;
        public int Port { get; set; }
        public string KeyId { get; set; } = string.Empty;
        public string Secret { get; set; } = string.Empty;
        public long Expiry { get; set; }
    }
}
