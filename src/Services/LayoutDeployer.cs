/*
 * Pushes profile layouts to connected devices through the TCP manager. Each of the four public
 * entry points first checks the connection, then chooses target devices and a profile, and hands
 * off to one private method. Targets are either one session or every session except those whose
 * DeviceId is "Unknown". The profile is either the device's assignment from config, falling back
 * to the active profile, or an explicit profile id. The private method merges experience settings
 * into a copy of the client settings, updates the validator's authorized actions, wraps the
 * profile in a SYNC_LAYOUT envelope, sends it, and records the outcome with the deployment logger.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Data;
using MacroDeck.Windows.Models;

namespace MacroDeck.Windows.Services
{
    public class LayoutDeployer
    {
        private readonly ProfileRepository _repo;
        private readonly ActionValidator _validator;
        private readonly TcpServerManager _tcpManager;
        private readonly DeploymentLogger _logger;

        public LayoutDeployer(ProfileRepository repo, ActionValidator validator, TcpServerManager tcpManager, DeploymentLogger logger)
        {
            _repo = repo;
            _validator = validator;
            _tcpManager = tcpManager;
            _logger = logger;
        }

        // Per-device target resolution: deploys the profile assigned to the device,
        // falling back to the active profile.
        public async Task<(bool Success, string Message)> DeployToDeviceAsync(string deviceId)
        {
            // This is a manager-wide connection check; whether this particular device has a
            // session is checked separately below.
            if (!_tcpManager.IsConnected)
            {
                AppLogger.Log(nameof(LayoutDeployer), "Cannot deploy: Device is not connected.", "WARN");
                return (false, "Device is not connected.");
            }

            // Confirm the device has an active session
            var session = _tcpManager.GetActiveSessions().FirstOrDefault(s => s.DeviceId == deviceId);
            if (session == null)
            {
                AppLogger.Log(nameof(LayoutDeployer), $"Cannot deploy to {deviceId}: No active session found.", "WARN");
                return (false, $"No active session found for {deviceId}.");
            }

            // Resolve the profile assigned to this device
            var config = _repo.LoadConfig();
            // fallbackUsed starts true, so a null DeviceProfiles map or a missing entry keeps the
            // active profile. For example, with ActiveProfileId "p1" and DeviceProfiles {"tablet":
            // "p2"}, "tablet" resolves to p2 with fallback false, and "phone" resolves to p1 with
            // fallback true.
            string targetProfileId = config.ActiveProfileId;
            bool fallbackUsed = true;

            if (config.DeviceProfiles != null && config.DeviceProfiles.TryGetValue(deviceId, out var assignedProfileId))
            {
                targetProfileId = assignedProfileId;
                fallbackUsed = false;
            }

            AppLogger.Log(nameof(LayoutDeployer), $"Deploying to {deviceId}. Assigned: {(fallbackUsed ? "None" : targetProfileId)}. Resolved: {targetProfileId}. Fallback to Active: {fallbackUsed}", "INFO");

            // Load the resolved profile
            var profile = _repo.LoadProfile(targetProfileId);
            if (profile == null)
            {
                AppLogger.Log(nameof(LayoutDeployer), $"Profile '{targetProfileId}' not found, sending empty layout.", "WARN");
                // A missing profile does not fail the deploy; the device is sent a profile with
                // zero pages instead.
                profile = new Profile { Id = "empty", Pages = new System.Collections.Generic.List<Page>() };
            }

            return await DeployProfileToDeviceAsync(profile, deviceId, config);
        }

        public async Task<(bool Success, string Message)> DeployActiveProfileAsync()
        {
            if (!_tcpManager.IsConnected)
            {
                AppLogger.Log(nameof(LayoutDeployer), "Cannot deploy: Device is not connected.", "WARN");
                return (false, "Device is not connected.");
            }

            var config = _repo.LoadConfig();
            var sessions = _tcpManager.GetActiveSessions();
            bool success = false;

            foreach (var session in sessions)
            {
                // Sessions reporting "Unknown" are skipped because their DeviceId cannot be
                // matched to a device assignment or experience entry.
                if (session.DeviceId == "Unknown") continue;

                string targetProfileId = config.ActiveProfileId;
                bool fallbackUsed = true;

                if (config.DeviceProfiles != null && config.DeviceProfiles.TryGetValue(session.DeviceId, out var assignedProfileId))
                {
                    targetProfileId = assignedProfileId;
                    fallbackUsed = false;
                }

                AppLogger.Log(nameof(LayoutDeployer), $"Global deploy -> target {session.DeviceId}. Assigned: {(fallbackUsed ? "None" : targetProfileId)}. Resolved: {targetProfileId}. Fallback to Active: {fallbackUsed}", "INFO");

                var profile = _repo.LoadProfile(targetProfileId);
                if (profile == null)
                {
                    // Same empty-profile substitution as the single-device path, but without the
                    // warning log.
                    profile = new Profile { Id = "empty", Pages = new System.Collections.Generic.List<Page>() };
                }

                var result = await DeployProfileToDeviceAsync(profile, session.DeviceId, config);
                // The overall result is success if at least one device succeeded, even when others
                // failed. With no eligible sessions the result is failure.
                if (result.Success) success = true;
            }

            return success ? (true, "Deployed successfully to connected devices.") : (false, "Failed to deploy to any connected devices.");
        }

        public async Task<(bool Success, string Message)> DeploySpecificProfileToDeviceAsync(string profileId, string deviceId)
        {
            // Unlike DeployToDeviceAsync, this bypasses the device's assignment, returns silently
            // without logging, and fails on a missing profile instead of sending an empty one.
            if (!_tcpManager.IsConnected) return (false, "Device is not connected.");
            
            var session = _tcpManager.GetActiveSessions().FirstOrDefault(s => s.DeviceId == deviceId);
            if (session == null) return (false, "No active session found.");

            var profile = _repo.LoadProfile(profileId);
            if (profile == null) return (false, "Profile not found.");

            var config = _repo.LoadConfig();
            AppLogger.Log(nameof(LayoutDeployer), $"Deploying specific profile '{profileId}' explicitly to {deviceId}", "INFO");

            return await DeployProfileToDeviceAsync(profile, deviceId, config);
        }

        public async Task<(bool Success, string Message)> DeploySpecificProfileToAllAsync(string profileId)
        {
            if (!_tcpManager.IsConnected) return (false, "Device is not connected.");

            var config = _repo.LoadConfig();
            // The profile is loaded once and the same instance is passed for every session, so the
            // per-device method must not modify it.
            var targetProfile = _repo.LoadProfile(profileId);
            if (targetProfile == null) return (false, "Profile not found.");

            var sessions = _tcpManager.GetActiveSessions();
            bool success = false;

            foreach (var session in sessions)
            {
                // The same "Unknown" filtering as DeployActiveProfileAsync. The success flag also
                // follows the same any-device-succeeded rule.
                if (session.DeviceId == "Unknown") continue;

                AppLogger.Log(nameof(LayoutDeployer), $"Deploying specific profile '{profileId}' explicitly to {session.DeviceId}", "INFO");
                var result = await DeployProfileToDeviceAsync(targetProfile, session.DeviceId, config);
                if (result.Success) success = true;
            }

            return success ? (true, "Deployed specific profile successfully.") : (false, "Failed to deploy specific profile.");
        }

        // Serializes the profile into an Envelope and sends it to the client
        private async Task<(bool Success, string Message)> DeployProfileToDeviceAsync(Profile profile, string deviceId, ProfileConfig config)
        {
            // Failures anywhere below are caught and turned into a failed result, so callers
            // looping over several devices keep going.
            try 
            {
                // Copy the profile's client settings so defaults can be added.
                var clientSettings = new Dictionary<string, string>(profile.ClientSettings ?? new Dictionary<string, string>());
                
                // Apply the device's experience settings, otherwise fill in defaults from the client configuration
                if (config.DeviceExperiences != null && config.DeviceExperiences.TryGetValue(deviceId, out var exp))
                {
                    // A device experience entry overwrites these keys unconditionally, even if the
                    // profile already set them. The else branch only fills keys the profile left
                    // unset.
                    clientSettings["theme"] = exp.ThemeMode;
                    clientSettings["pageNavMode"] = exp.PageNavMode;
                    clientSettings["headerMode"] = exp.HeaderMode;
                    clientSettings["indicatorStyle"] = exp.IndicatorStyle;
                    clientSettings["haptics"] = exp.Haptics;
                    clientSettings["tapAnim"] = exp.ShortcutTapAnimation;
                    clientSettings["pageAnim"] = exp.PageTransitionAnimation;
                    clientSettings["animSpeed"] = exp.AnimationSpeed;
                }
                else
                {
                    if (!clientSettings.ContainsKey("theme")) clientSettings["theme"] = config.AndroidClient.ThemeMode;
                    if (!clientSettings.ContainsKey("pageNavMode")) clientSettings["pageNavMode"] = config.AndroidClient.PageNavMode;
                    // headerMode, haptics, tapAnim, pageAnim and animSpeed use fixed literal
                    // defaults, while theme, pageNavMode and indicatorStyle come from the
                    // AndroidClient section of the config.
                    if (!clientSettings.ContainsKey("headerMode")) clientSettings["headerMode"] = "visible";
                    if (!clientSettings.ContainsKey("indicatorStyle")) clientSettings["indicatorStyle"] = config.AndroidClient.IndicatorStyle;
                    if (!clientSettings.ContainsKey("haptics")) clientSettings["haptics"] = "Standard";
                    if (!clientSettings.ContainsKey("tapAnim")) clientSettings["tapAnim"] = "Standard";
                    if (!clientSettings.ContainsKey("pageAnim")) clientSettings["pageAnim"] = "Slide";
                    if (!clientSettings.ContainsKey("animSpeed")) clientSettings["animSpeed"] = "Normal";
                }

                // A separate Profile is built so the merged settings and the global language are
                // sent without altering the stored profile. Pages is the same list reference as
                // the source profile.
                var syncProfile = new Profile
                {
                    Id = profile.Id,
                    Name = profile.Name,
                    SchemaVersion = profile.SchemaVersion,
                    Language = config.Language, // Use the global language setting
                    ClientSettings = clientSettings,
                    Pages = profile.Pages
                };

                // The camelCase policy applies only to the serialized payload, not to the envelope
                // itself.
                var options = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };

                // Authorized actions are updated from the outgoing profile before it is sent. If
                // this throws, the catch block reports it like a send failure.
                _validator.UpdateAuthorizedActions(syncProfile);

                // Construct Sync Envelope
                var envelope = new Envelope
                {
                    ProtocolVersion = "1.0",
                    CommandId = $"sync-{DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()}",
                    Timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                    CommandType = "SYNC_LAYOUT",
                    Payload = JsonSerializer.SerializeToElement(syncProfile, options)
                };

                // Determine the connection mode for the deployment log
                var session = _tcpManager.GetActiveSessions().FirstOrDefault(s => s.DeviceId == deviceId);
                // The session is looked up again here. If the device disconnected since the
                // caller's check, the log records "Unknown".
                string connMode = session?.ConnectionMode ?? "Unknown";

                // Send to specific Android client
                await _tcpManager.SendToDeviceAsync(deviceId, envelope);

                // Success is logged once SendToDeviceAsync completes without throwing.
                _logger.Log(profile.Id, deviceId, true, "Deployed profile successfully.", connMode);

                return (true, "Success");
            }
            catch(Exception ex)
            {
                // Any exception from the try block gets the "Network error" prefix, including
                // serialization or validation errors.
                string connMode = _tcpManager.GetActiveSessions().FirstOrDefault(s => s.DeviceId == deviceId)?.ConnectionMode ?? "Unknown";
                _logger.Log(profile.Id, deviceId, false, $"Network error: {ex.Message}", connMode);
                return (false, $"Network error: {ex.Message}");
            }
        }
    }
}
