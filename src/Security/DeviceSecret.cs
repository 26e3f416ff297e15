/*
 * Holds one pairing secret and the device it is bound to. On serialization the raw SecretBase64
 * and Expiry are excluded, so KeyId, BoundDeviceId and the DPAPI-encrypted ProtectedSecretBase64
 * are written. A null LegacySecretBase64 is also skipped. On reading, the old plaintext
 * "SecretBase64" key lands in LegacySecretBase64 for SecurityManager to migrate.
 * ProtectedSecretBase64 decrypts back into SecretBase64.
 */
using System;
using System.Text.Json.Serialization;
using System.Security.Cryptography;

namespace MacroDeck.Windows.Security
{
    public class DeviceSecret
    {
        public string KeyId { get; set; } = string.Empty;

        [JsonIgnore]
        public string SecretBase64 { get; set; } = string.Empty;

        public string BoundDeviceId { get; set; } = string.Empty;

        [JsonIgnore]
        public long Expiry { get; set; }

        // Legacy plaintext payload for migration only; ignored when writing new tokens.
        [JsonPropertyName("SecretBase64")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? LegacySecretBase64 { get; set; }

        // Secure DPAPI wrapper (saved to disk)
        public string ProtectedSecretBase64
        {
            get
            {
                // The getter runs on each serialization and encrypts again each time. An empty
                // secret writes an empty string.
                if (string.IsNullOrEmpty(SecretBase64)) return string.Empty;
                try
                {
                    var data = Convert.FromBase64String(SecretBase64);
                    var protectedData = ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser);
                    return Convert.ToBase64String(protectedData);
                }
                catch
                {
                    return string.Empty; // Fail closed if encryption fails
                }
            }
            set
            {
                // The setter runs during deserialization. Only the same Windows user can unprotect
                // the data. If that fails, SecretBase64 stays empty, and
                // SecurityManager.LoadSecrets then drops the entry.
                if (string.IsNullOrEmpty(value)) return;
                try
                {
                    var protectedData = Convert.FromBase64String(value);
                    var unprotectedData = ProtectedData.Unprotect(protectedData, null, DataProtectionScope.CurrentUser);
                    SecretBase64 = Convert.ToBase64String(unprotectedData);
                }
                catch
                {
                    // Fail silently, secret will just be empty and verification will fail
                }
            }
        }
    }
}
