/*
 * Tests SecurityManager pairing and envelope signing. A pairing token's KeyId binds one device
 * once. Signing moves the envelope's Payload into SecurePayload as JSON text and sets Hmac.
 * Verification fails once the command type or payload text changes, or when the device is unbound.
 */
using System;
using System.Reflection;
using System.Text.Json;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Security;
using Xunit;

namespace App.Tests;

public class SecurityManagerTests
{
    /// <summary>
    /// xUnit creates a new test class instance per test, so each test starts with a SecurityManager
    /// that has no pairings.
    /// </summary>
    private readonly SecurityManager _security = new();

    [Fact]
    public void ATokenBindsADeviceOnceAndSignedEnvelopesVerify()
    {
        var token = _security.GeneratePairingToken("127.0.0.1", 8080);
        string device = "dev-" + Guid.NewGuid();

        Assert.True(_security.TryBindDevice(token.KeyId, device));
        // The same KeyId cannot be used again for a second device once it has bound the first.
        Assert.False(_security.TryBindDevice(token.KeyId, "another"));
        Assert.True(_security.IsDeviceBound(device));

        var envelope = new Envelope { CommandId = "c1", Timestamp = 42, CommandType = "SYNC_LAYOUT", DeviceId = device, Payload = JsonSerializer.SerializeToElement(new { a = 1 }) };
        _security.SignEnvelope(envelope);
        Assert.Equal("{\"a\":1}", envelope.SecurePayload);
        // Signing serializes the payload compactly, e.g. new { a = 1 } becomes {"a":1}, and clears
        // Payload.
        Assert.Null(envelope.Payload);
        Assert.True(_security.VerifyEnvelope(envelope));

        // CommandType is restored before the payload is altered, so each failed check is caused by
        // exactly one changed field.
        envelope.CommandType = "LAUNCH_APP";
        Assert.False(_security.VerifyEnvelope(envelope));
        envelope.CommandType = "SYNC_LAYOUT";
        envelope.SecurePayload = "{\"a\":2}";
        Assert.False(_security.VerifyEnvelope(envelope));
    }

    [Fact]
    public void AnExpiredOrUnknownTokenDoesNotBind()
    {
        var token = _security.GeneratePairingToken("127.0.0.1", 8080);
        // Reads the private _pendingPairings dictionary by reflection and moves the token's
        // DeviceSecret expiry one second into the past, in Unix milliseconds.
        var pending = (System.Collections.IDictionary)typeof(SecurityManager).GetField("_pendingPairings", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(_security)!;
        ((DeviceSecret)pending[token.KeyId]!).Expiry = DateTimeOffset.UtcNow.AddSeconds(-1).ToUnixTimeMilliseconds();

        Assert.False(_security.TryBindDevice(token.KeyId, "late-device"));
        Assert.False(_security.TryBindDevice(Guid.NewGuid().ToString(), "late-device"));
        Assert.False(_security.IsDeviceBound("late-device"));
    }

    [Fact]
    public void AnEnvelopeOfAnUnboundDeviceIsNeitherSignedNorVerified()
    {
        // "nobody" was never bound, so signing leaves Hmac null and verification fails.
        var envelope = new Envelope { CommandType = "SYNC_LAYOUT", DeviceId = "nobody", Payload = JsonSerializer.SerializeToElement(1) };
        _security.SignEnvelope(envelope);

        Assert.Null(envelope.Hmac);
        Assert.False(_security.VerifyEnvelope(envelope));
    }
}
