/*
 * Manages per-device HMAC-SHA256 secrets and signs and verifies envelopes with them.
 * GeneratePairingToken keeps a random secret pending under a new key id for five minutes.
 * TryBindDevice moves it to the bound set by device id and persists the bound set to
 * paired_devices.json. VerifyEnvelope and SignEnvelope find the bound secret by device id and hash
 * the same pipe-joined canonical string. Both dictionaries are guarded by one lock, and the file
 * is loaded in the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Services;

namespace MacroDeck.Windows.Security
{
    public class SecurityManager
    {
        /// <summary>
        /// Resolves to the roaming AppData folder under a MacroDeck subfolder.
        /// </summary>
        private static readonly string StoragePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), 
            "MacroDeck", 
            "paired_devices.json");

        // Maps DeviceID -> DeviceSecret
        private readonly Dictionary<string, DeviceSecret> _boundDevices = new Dictionary<string, DeviceSecret>();
        
        // Temporary storage for active token before binding
        private readonly Dictionary<string, DeviceSecret> _pendingPairings = new Dictionary<string, DeviceSecret>();
        /// <summary>
        /// One lock guards both dictionaries. C# locks are reentrant, so SaveSecrets can lock again
        /// when called from LoadSecrets, TryBindDevice or RemoveDeviceSecret.
        /// </summary>
        private readonly object _lock = new object();

        public SecurityManager()
        {
            LoadSecrets();
        }

        private void LoadSecrets()
        {
            lock (_lock)
            {
                try
                {
                    if (File.Exists(StoragePath))
                    {
                        var json = File.ReadAllText(StoragePath);
                        // Deserializing calls the ProtectedSecretBase64 setter, which decrypts
                        // each secret. Entries in the old format fill LegacySecretBase64 instead.
                        var secrets = JsonSerializer.Deserialize<List<DeviceSecret>>(json);
                        if (secrets != null)
                        {
                            bool migrated = false;
                            foreach (var s in secrets)
                            {
                                // The plaintext legacy value is used only when decryption produced
                                // nothing. It is then cleared so the rewrite omits the plaintext
                                // key.
                                if (!string.IsNullOrEmpty(s.LegacySecretBase64))
                                {
                                    if (string.IsNullOrEmpty(s.SecretBase64))
                                    {
                                        s.SecretBase64 = s.LegacySecretBase64;
                                    }
                                    s.LegacySecretBase64 = null;
                                    migrated = true;
                                }

                                // Entries lacking a secret or a device id are not kept, and they
                                // vanish from the file on the next save. With duplicate device
                                // ids, the last entry wins.
                                if (!string.IsNullOrEmpty(s.SecretBase64) && !string.IsNullOrEmpty(s.BoundDeviceId))
                                {
                                    _boundDevices[s.BoundDeviceId] = s;
                                }
                            }

                            if (migrated)
                            {
                                // The file is rewritten only when a legacy entry was found, which
                                // re-encrypts the migrated secrets.
                                SaveSecrets();
                            }
                        }
                    }
                }
                catch
                {
                    // If loading fails, start with empty storage to be safe
                }
            }
        }

        private void SaveSecrets()
        {
            lock (_lock)
            {
                try
                {
                    var dir = Path.GetDirectoryName(StoragePath);
                    if (dir != null && !Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    
                    // Only bound devices are written, so pending pairings exist only in memory and
                    // are lost on restart. Each secret's getter encrypts it during serialization.
                    var json = JsonSerializer.Serialize(_boundDevices.Values, new JsonSerializerOptions { WriteIndented = true });
                    File.WriteAllText(StoragePath, json);
                }
                catch
                {
                    // Ignore save errors
                }
            }
        }

        public PairingToken GeneratePairingToken(string ip, int port)
        {
            // Expiry is five minutes from now in Unix milliseconds, and the GUID key id identifies
            // this pairing attempt.
            var token = new PairingToken
            {
                Ip = ip,
                Port = port,
                KeyId = Guid.NewGuid().ToString(),
                Expiry = DateTimeOffset.UtcNow.AddMinutes(5).ToUnixTimeMilliseconds()
            };

            // The 32 random bytes give a 44-character Base64 secret.
            var secretBytes = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(secretBytes);
            }
            token.Secret = Convert.ToBase64String(secretBytes);

            lock (_lock)
            {
                // Pending entries are keyed by key id, because no device id is known until
                // binding.
                _pendingPairings[token.KeyId] = new DeviceSecret
                {
                    KeyId = token.KeyId,
                    SecretBase64 = token.Secret,
                    Expiry = token.Expiry
                };
            }

            return token;
        }

        public void InvalidatePairingToken(string keyId)
        {
            if (string.IsNullOrEmpty(keyId)) return;
            lock (_lock)
            {
                _pendingPairings.Remove(keyId);
            }
        }

        public event EventHandler<string> DeviceBound;

        /// <summary>
        /// An unknown key id returns false. An expired one is removed and returns false. Otherwise
        /// the secret moves to the bound set under deviceId, replacing any earlier secret for that
        /// device, and the token cannot be used again. DeviceBound fires with the key id while the
        /// lock is still held.
        /// </summary>
        public bool TryBindDevice(string keyId, string deviceId)
        {
            lock (_lock)
            {
                if (_pendingPairings.TryGetValue(keyId, out var secret))
                {
                    // The comparison is strict, so a bind at exactly the expiry millisecond is
                    // still accepted.
                    if (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() > secret.Expiry)
                    {
                        _pendingPairings.Remove(keyId);
                        return false;
                    }

                    secret.BoundDeviceId = deviceId;
                    _boundDevices[deviceId] = secret;
                    _pendingPairings.Remove(keyId);
                    
                    SaveSecrets();
                    DeviceBound?.Invoke(this, keyId);
                    return true;
                }
                return false;
            }
        }

        public DeviceSecret? GetDeviceSecret(string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId)) return null;
            lock (_lock)
            {
                return _boundDevices.TryGetValue(deviceId, out var secret) ? secret : null;
            }
        }

        /// <summary>
        /// A bound secret is returned only when its key id matches. Otherwise a pending secret with
        /// that key id is returned for any deviceId, without checking its expiry. deviceId must not
        /// be null, because Dictionary throws on a null key.
        /// </summary>
        public DeviceSecret? GetDeviceSecret(string keyId, string deviceId)
        {
            lock (_lock)
            {
                if (_boundDevices.TryGetValue(deviceId, out var secret) && secret.KeyId == keyId)
                {
                    return secret;
                }
                if (_pendingPairings.TryGetValue(keyId, out var pendingSecret))
                {
                    return pendingSecret;
                }
                return null;
            }
        }

        public bool IsDeviceBound(string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId)) return false;
            lock (_lock)
            {
                return _boundDevices.ContainsKey(deviceId);
            }
        }

        public void RemoveDeviceSecret(string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId)) return;
            lock (_lock)
            {
                if (_boundDevices.Remove(deviceId))
                {
                    SaveSecrets();
                }
            }
        }

        /// <summary>
        /// Ten fields are joined by '|', with nulls as empty strings and Timestamp as a number. For
        /// example, AuthVersion "1.0", Timestamp 42 and Nonce "n" with the rest null give
        /// "1.0|42|n|||||||". Payload is not part of the string, only SecurePayload.
        /// </summary>
        public static string BuildCanonicalString(Envelope envelope)
        {
            return $"{envelope.AuthVersion ?? ""}|{envelope.Timestamp}|{envelope.Nonce ?? ""}|{envelope.DeviceId ?? ""}|{envelope.KeyId ?? ""}|{envelope.CommandId ?? ""}|{envelope.CommandType ?? ""}|{envelope.ReplyToId ?? ""}|{envelope.Status ?? ""}|{envelope.SecurePayload ?? ""}";
        }

        /// <summary>
        /// The secret is Base64-decoded into the HMAC key, and a malformed secret throws
        /// FormatException. The result is the 32-byte hash in Base64.
        /// </summary>
        public static string GenerateHmac(string base64Secret, string canonicalString)
        {
            var secretBytes = Convert.FromBase64String(base64Secret);
            var messageBytes = Encoding.UTF8.GetBytes(canonicalString);
            
            using (var hmac = new HMACSHA256(secretBytes))
            {
                var hash = hmac.ComputeHash(messageBytes);
                return Convert.ToBase64String(hash);
            }
        }

        /// <summary>
        /// Only bound devices pass this check, because the one-argument lookup ignores pending
        /// pairings. The envelope's key id must also match the bound secret.
        /// </summary>
        public bool VerifyEnvelope(Envelope envelope)
        {
            if (string.IsNullOrEmpty(envelope.Hmac) || string.IsNullOrEmpty(envelope.KeyId) || string.IsNullOrEmpty(envelope.DeviceId))
            {
                return false;
            }

            var secret = GetDeviceSecret(envelope.DeviceId);
            if (secret == null || secret.KeyId != envelope.KeyId)
            {
                return false;
            }

            var canonicalString = BuildCanonicalString(envelope);
            var expectedHmac = GenerateHmac(secret.SecretBase64, canonicalString);
            
            try 
            {
                // A malformed received Hmac throws FormatException and yields false.
                // FixedTimeEquals takes time independent of the content and returns false for
                // different lengths.
                var expectedHashBytes = Convert.FromBase64String(expectedHmac);
                var receivedHashBytes = Convert.FromBase64String(envelope.Hmac);
                return CryptographicOperations.FixedTimeEquals(receivedHashBytes, expectedHashBytes);
            } 
            catch (FormatException) 
            {
                return false;
            }
        }

        /// <summary>
        /// The envelope is changed in place. The listed command types, envelopes without a device
        /// id and devices with no bound secret are all returned unchanged and unsigned.
        /// </summary>
        public void SignEnvelope(Envelope envelope)
        {
            // Skip signing for initial handshake and almost-ready bind commands
            if (envelope.CommandType == "HANDSHAKE" || 
                envelope.CommandType == "BIND_DEVICE" || 
                envelope.CommandType == "BIND_SUCCESS" ||
                envelope.CommandType == "PING" ||
                envelope.CommandType == "PONG")
            {
                return;
            }

            if (string.IsNullOrEmpty(envelope.DeviceId))
            {
                return;
            }

            var secret = GetDeviceSecret(envelope.DeviceId);
            if (secret == null)
            {
                return;
            }

            envelope.AuthVersion = "1.0";
            envelope.KeyId = secret.KeyId;
            // Each signing gets a fresh nonce, so two signatures of the same content differ.
            envelope.Nonce = Guid.NewGuid().ToString();

            // Convert Payload JSON element to SecurePayload string before signing
            if (envelope.Payload.HasValue)
            {
                // The payload moves into the SecurePayload string and Payload is cleared, so the
                // signed text is the payload text sent in the envelope.
                envelope.SecurePayload = envelope.Payload.Value.GetRawText();
                envelope.Payload = null;
            }

            var canonicalString = BuildCanonicalString(envelope);
            envelope.Hmac = GenerateHmac(secret.SecretBase64, canonicalString);

            AppLogger.Log("SecurityManager", $"[DIAGNOSTIC] Sign: cmd={envelope.CommandType}, sessionDeviceId={envelope.DeviceId}, selectedKeyId={envelope.KeyId}", "DEBUG");
        }
    }
}
