/*
 * Accepts TCP connections and gives each one two tasks: a reader that parses every non-blank line
 * into an envelope and queues it on the session's channel, and a consumer that processes queued
 * envelopes one at a time, so replies keep request order. Sessions sit in a concurrent dictionary
 * keyed by session id, and each add or removal recomputes the status and raises OnClientsUpdated.
 * A second dictionary tracks USB/Wi-Fi switches by device id: StartMigration marks one Switching,
 * a handshake from that device in the target mode marks it Success, and a background timer marks
 * it Failed if it is still Switching. All writes to a session go through its WriteLock, so
 * concurrent senders never interleave lines.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using MacroDeck.Windows.Execution;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Security;
using MacroDeck.Windows.Services;

namespace MacroDeck.Windows.Core
{
    /// <summary>
    /// Listens for phones on the configured port. Each TCP client gets one ClientSession that
    /// speaks newline-delimited JSON envelopes: HANDSHAKE, BIND_DEVICE and PING are answered
    /// directly, every other command must carry a valid signature and runs through the
    /// ActionDispatcher. A peer at 127.0.0.1 arrives through adb reverse (USB), any other over
    /// Wi-Fi.
    /// </summary>
    public class TcpServerManager
    {
        /// <summary>
        /// Used only for outgoing lines, so a reply without a payload has no "payload" key at all;
        /// incoming lines are parsed with default options, so keys must match the JsonPropertyName
        /// names exactly.
        /// </summary>
        private static readonly JsonSerializerOptions WireOptions = new JsonSerializerOptions
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        };

        private readonly ActionDispatcher _dispatcher;
        /// <summary>
        /// Keyed by ClientSession.Id, one entry per TCP connection, so several sessions can carry
        /// the same DeviceId, for example the old and the new connection during a switch.
        /// </summary>
        private readonly ConcurrentDictionary<string, ClientSession> _sessions = new ConcurrentDictionary<string, ClientSession>();
        /// <summary>
        /// Entries are overwritten but not removed here, so GetMigrationState keeps reporting
        /// Success or Failed until the next switch of that device starts.
        /// </summary>
        private readonly ConcurrentDictionary<string, (MigrationState State, string TargetMode)> _migrations = new ConcurrentDictionary<string, (MigrationState, string)>();
        /// <summary>
        /// Guards only the compare-and-set of Status; OnStatusChanged is raised outside it.
        /// </summary>
        private readonly object _statusLock = new object();
        /// <summary>
        /// Lets UpdateStatus tell "no clients yet but listening" (Connecting) from "stopped"
        /// (Disconnected).
        /// </summary>
        private bool _listening;

        public TcpServerManager(ActionValidator validator, int port)
        {
            // The dispatcher keeps the given validator, so later UpdateAuthorizedActions calls on
            // it apply to incoming commands.
            _dispatcher = new ActionDispatcher(validator);
            ServerPort = port;
        }

        public int ServerPort { get; }
        public SecurityManager Security { get; } = new SecurityManager();
        public ConnectionStatus Status { get; private set; } = ConnectionStatus.Disconnected;
        public bool IsConnected => Status == ConnectionStatus.Connected;

        /// <summary>
        /// How long a USB/Wi-Fi switch may take before it counts as failed.
        /// </summary>
        public TimeSpan MigrationTimeout { get; set; } = TimeSpan.FromSeconds(30);

        public event Action<ConnectionStatus, string>? OnStatusChanged;
        public event Action? OnClientsUpdated;
        public event Func<Task>? OnClientConnected;

        /// <summary>
        /// Returns a snapshot list, so callers can enumerate it while sessions come and go.
        /// </summary>
        public List<ClientSession> GetActiveSessions() => _sessions.Values.Where(s => !s.IsDisposed).ToList();

        /// <summary>
        /// None when no switch was ever started for the device.
        /// </summary>
        public MigrationState GetMigrationState(string deviceId) =>
            _migrations.TryGetValue(deviceId, out var migration) ? migration.State : MigrationState.None;

        /// <summary>
        /// The IPv4 address of an active network adapter, the one a phone on the LAN connects to;
        /// with preferWireless a Wi-Fi adapter wins. 127.0.0.1 when there is none.
        /// </summary>
        public string GetLocalIPAddress(bool preferWireless)
        {
            try
            {
                // With preferWireless a Wi-Fi adapter sorts as 0 and the others as 1, so its first
                // IPv4 address wins; without it all sort as 1 and the stable OrderBy keeps
                // enumeration order. IPv6 addresses are dropped.
                var candidates = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .OrderBy(n => preferWireless && n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? 0 : 1)
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Select(a => a.Address)
                    .Where(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
                return candidates.FirstOrDefault()?.ToString() ?? IPAddress.Loopback.ToString();
            }
            catch (Exception ex)
            {
                AppLogger.Log("TcpServerManager", "Could not read network adapters: " + ex.Message, "WARN");
                return IPAddress.Loopback.ToString();
            }
        }

        public async Task StartListeningAsync(CancellationToken cancellationToken)
        {
            // IPAddress.Any accepts on every interface, so loopback (USB) and LAN (Wi-Fi) peers
            // both arrive here.
            var listener = new TcpListener(IPAddress.Any, ServerPort);
            try
            {
                // Start throws when the port cannot be bound; the method then reports the error
                // through the status and returns without listening.
                listener.Start();
            }
            catch (Exception ex)
            {
                AppLogger.Log("TcpServerManager", $"Cannot listen on port {ServerPort}: {ex.Message}", "ERROR");
                SetStatus(ConnectionStatus.Disconnected, $"Error: cannot listen on port {ServerPort}: {ex.Message}");
                return;
            }

            // Set before UpdateStatus so that, with no sessions yet, the status becomes
            // Connecting.
            _listening = true;
            AppLogger.Log("TcpServerManager", $"Listening on port {ServerPort}.", "INFO");
            UpdateStatus();
            // Cancelling stops the listener, which makes the pending AcceptTcpClientAsync throw;
            // the first catch filter treats that as a normal shutdown.
            using var registration = cancellationToken.Register(() => listener.Stop());
            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    var client = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
                    // Not awaited, so the loop goes straight back to accepting the next client.
                    _ = Task.Run(() => HandleClientAsync(client));
                }
            }
            catch (Exception ex) when (cancellationToken.IsCancellationRequested || ex is ObjectDisposedException)
            {
                // Stop() ends the pending accept.
            }
            catch (Exception ex)
            {
                AppLogger.Log("TcpServerManager", "Listener failed: " + ex.Message, "ERROR");
            }
            finally
            {
                _listening = false;
                listener.Stop();
                // Enumerating a ConcurrentDictionary while removing from it is allowed;
                // RemoveSession disposes each session once, even when its reader's finally also
                // calls it.
                foreach (var session in _sessions.Values) RemoveSession(session);
                // Since _listening is already false, the removals above already moved the status
                // to Disconnected, and SetStatus skips an unchanged status, so this message is
                // raised only when no session existed.
                SetStatus(ConnectionStatus.Disconnected, "Server stopped.");
            }
        }

        /// <summary>
        /// Signs the envelope for the device and writes it to each of its sessions; throws when
        /// the device has none.
        /// </summary>
        public async Task SendToDeviceAsync(string deviceId, Envelope envelope)
        {
            // Every live session of the device gets the envelope, not just the newest one.
            var targets = GetActiveSessions().Where(s => s.DeviceId == deviceId).ToList();
            if (targets.Count == 0) throw new InvalidOperationException($"Device {deviceId} is not connected.");
            // Set before signing so the signed envelope names the target device.
            envelope.DeviceId = deviceId;
            Security.SignEnvelope(envelope);
            // Writes go one after another; a failing write throws and skips the remaining
            // sessions.
            foreach (var session in targets) await WriteAsync(session, envelope).ConfigureAwait(false);
        }

        public void StartWifiMigration(string deviceId, string? overrideIp)
        {
            string host = string.IsNullOrWhiteSpace(overrideIp) ? GetLocalIPAddress(true) : overrideIp!.Trim();
            StartMigration(deviceId, "WIFI", host);
        }

        public void StartUsbMigration(string deviceId) => StartMigration(deviceId, "USB", IPAddress.Loopback.ToString());

        /// <summary>
        /// Tells the device where to reconnect; the switch succeeds when the same device comes back
        /// in the target mode, and fails when MigrationTimeout passes first.
        /// </summary>
        private void StartMigration(string deviceId, string targetMode, string host)
        {
            // Replaces any earlier state for the device, so a new switch clears a previous Success
            // or Failed.
            _migrations[deviceId] = (MigrationState.Switching, targetMode);
            OnClientsUpdated?.Invoke();
            AppLogger.Log("TcpServerManager", $"Switching {deviceId} to {targetMode} at {host}:{ServerPort}.", "INFO");

            var envelope = NewEnvelope("MIGRATE_CONNECTION", null, "REQUEST",
                JsonSerializer.SerializeToElement(new Dictionary<string, object> { ["mode"] = targetMode, ["host"] = host, ["port"] = ServerPort }));
            _ = Task.Run(async () =>
            {
                try
                {
                    // If the device has no session, SendToDeviceAsync throws, the delay is skipped
                    // and the state below turns Failed at once.
                    await SendToDeviceAsync(deviceId, envelope).ConfigureAwait(false);
                    // The full timeout always runs; the check after it does nothing if a handshake
                    // already set Success.
                    await Task.Delay(MigrationTimeout).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    AppLogger.Log("TcpServerManager", $"Switch of {deviceId} failed: {ex.Message}", "WARN");
                }
                // TryUpdate compares against the value just read, so if a handshake changed the
                // entry in between, the update fails and the newer state stays.
                if (_migrations.TryGetValue(deviceId, out var current) && current.State == MigrationState.Switching &&
                    _migrations.TryUpdate(deviceId, (MigrationState.Failed, targetMode), current))
                {
                    OnClientsUpdated?.Invoke();
                }
            });
        }

        private async Task HandleClientAsync(TcpClient client)
        {
            var stream = client.GetStream();
            var remote = (IPEndPoint)client.Client.RemoteEndPoint;
            var address = remote.Address.IsIPv4MappedToIPv6 ? remote.Address.MapToIPv4() : remote.Address;
            var session = new ClientSession
            {
                Client = client,
                Reader = new StreamReader(stream, new UTF8Encoding(false)),
                Writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n" },
                RemoteEndpoint = remote.ToString(),
                ConnectionMode = address.Equals(IPAddress.Loopback) ? "USB" : "WIFI"
            };
            // Registered before any handshake, so the status count and GetActiveSessions include
            // clients that have not identified yet.
            _sessions[session.Id] = session;
            AppLogger.Log("TcpServerManager", $"Client connected from {session.RemoteEndpoint} ({session.ConnectionMode}).", "INFO");
            UpdateStatus();
            OnClientsUpdated?.Invoke();

            // Commands run on a separate task, so reading continues while a command is being
            // processed.
            var consumer = Task.Run(() => ConsumeCommandsAsync(session));
            try
            {
                string? line;
                // ReadLineAsync returns null at end of stream, when the peer closes its side.
                while ((line = await session.Reader.ReadLineAsync().ConfigureAwait(false)) != null)
                {
                    if (string.IsNullOrWhiteSpace(line)) continue;
                    // Any non-blank line refreshes LastSeen, even one that fails to parse below.
                    session.LastSeen = DateTime.UtcNow;
                    Envelope? envelope;
                    try
                    {
                        envelope = JsonSerializer.Deserialize<Envelope>(line);
                    }
                    catch (JsonException)
                    {
                        AppLogger.Log("TcpServerManager", $"Malformed envelope from {session.RemoteEndpoint}.", "WARN");
                        continue;
                    }
                    // A line holding JSON null deserializes to null and is dropped; the session
                    // token makes the enqueue throw OperationCanceledException once the session is
                    // cancelled.
                    if (envelope != null) await session.CommandQueue.Writer.WriteAsync(envelope, session.SessionCts.Token).ConfigureAwait(false);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is OperationCanceledException || ex is SocketException)
            {
                // The peer went away.
            }
            finally
            {
                // Completing the writer lets the consumer drain what is queued and stop; waiting
                // for it before RemoveSession keeps the session from being disposed while a
                // command is still running.
                session.CommandQueue.Writer.TryComplete();
                await consumer.ConfigureAwait(false);
                RemoveSession(session);
            }
        }

        private async Task ConsumeCommandsAsync(ClientSession session)
        {
            var reader = session.CommandQueue.Reader;
            try
            {
                // Returns false only once the writer is completed and the queue is empty, which
                // ends the consumer.
                while (await reader.WaitToReadAsync().ConfigureAwait(false))
                {
                    while (reader.TryRead(out var envelope))
                    {
                        try
                        {
                            await ProcessAsync(session, envelope).ConfigureAwait(false);
                        }
                        catch (Exception ex) when (!(ex is ObjectDisposedException))
                        {
                            AppLogger.Log("TcpServerManager", $"Command {envelope.CommandType} failed: {ex.Message}", "ERROR");
                        }
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                // The session closed while a reply was written.
            }
        }

        private async Task ProcessAsync(ClientSession session, Envelope envelope)
        {
            // These three are matched case-sensitively and need no signature; a "ping" in
            // lowercase falls through to the signature check.
            switch (envelope.CommandType)
            {
                case "HANDSHAKE":
                    await HandleHandshakeAsync(session, envelope).ConfigureAwait(false);
                    return;
                case "BIND_DEVICE":
                    await HandleBindAsync(session, envelope).ConfigureAwait(false);
                    return;
                case "PING":
                    await WriteAsync(session, NewEnvelope("PONG", envelope.CommandId, "SUCCESS", null)).ConfigureAwait(false);
                    return;
            }

            Envelope reply;
            // A failed check still produces a signed ERR_UNAUTHORIZED reply rather than silence.
            if (!Security.VerifyEnvelope(envelope))
            {
                AppLogger.Log("TcpServerManager", $"Rejected unverified {envelope.CommandType} from {session.RemoteEndpoint}.", "WARN");
                reply = EnvelopeHelper.CreateError(envelope, "ERR_UNAUTHORIZED", "Signature verification failed.");
            }
            else
            {
                // The signed text replaces any plain Payload, so the dispatcher only sees signed
                // data; unparsable text throws JsonException, which the consumer logs without
                // replying.
                if (envelope.SecurePayload != null)
                {
                    using var doc = JsonDocument.Parse(envelope.SecurePayload);
                    // Clone is needed because the JsonDocument is disposed at the end of this
                    // block, which would invalidate RootElement.
                    envelope.Payload = doc.RootElement.Clone();
                }
                reply = _dispatcher.Dispatch(envelope);
            }

            // The reply names the device bound to this session, not whatever id the request
            // claimed.
            reply.DeviceId = session.DeviceId;
            Security.SignEnvelope(reply);
            await WriteAsync(session, reply).ConfigureAwait(false);
        }

        private async Task HandleHandshakeAsync(ClientSession session, Envelope envelope)
        {
            // An id on the envelope wins over a "deviceId" in the payload; a non-string value
            // there makes GetString throw, and the consumer logs it with no reply.
            string? deviceId = envelope.DeviceId;
            string? deviceName = null;
            if (envelope.Payload is { ValueKind: JsonValueKind.Object } payload)
            {
                if (string.IsNullOrEmpty(deviceId) && payload.TryGetProperty("deviceId", out var idElem)) deviceId = idElem.GetString();
                if (payload.TryGetProperty("deviceName", out var nameElem)) deviceName = nameElem.GetString();
            }
            if (string.IsNullOrWhiteSpace(deviceId))
            {
                await WriteAsync(session, EnvelopeHelper.CreateError(envelope, "ERR_INVALID_PAYLOAD", "Missing device id.")).ConfigureAwait(false);
                return;
            }

            session.DeviceId = deviceId!;
            // The name falls back to the id when the phone sends none or a blank one.
            session.DeviceName = string.IsNullOrWhiteSpace(deviceName) ? deviceId! : deviceName!;
            session.IsHandshakeComplete = true;
            // A handshake itself needs no signature; the session counts as authenticated only if
            // the device was bound earlier.
            session.IsAuthenticated = Security.IsDeviceBound(session.DeviceId);
            AppLogger.Log("TcpServerManager", $"Handshake from {session.DeviceName} ({session.DeviceId}) over {session.ConnectionMode}.", "INFO");

            if (_migrations.TryGetValue(session.DeviceId, out var migration) && migration.State == MigrationState.Switching &&
                migration.TargetMode == session.ConnectionMode)
            {
                _migrations[session.DeviceId] = (MigrationState.Success, migration.TargetMode);
            }

            // Replies with {"paired":true} or {"paired":false}, built from IsAuthenticated as just
            // computed.
            await WriteAsync(session, NewEnvelope("HANDSHAKE", envelope.CommandId, "SUCCESS",
                JsonSerializer.SerializeToElement(new { paired = session.IsAuthenticated }))).ConfigureAwait(false);
            OnClientsUpdated?.Invoke();

            // Each handler is awaited in turn and its errors are logged, so one failing handler
            // does not skip the rest; later commands of this session wait until all are done.
            var handlers = OnClientConnected;
            if (handlers == null) return;
            foreach (Func<Task> handler in handlers.GetInvocationList())
            {
                try
                {
                    await handler().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    AppLogger.Log("TcpServerManager", "Client-connected handler failed: " + ex.Message, "ERROR");
                }
            }
        }

        /// <summary>
        /// The device signs the bind request with the secret from the QR token; it binds only when
        /// that signature matches the pending secret of the token's key id.
        /// </summary>
        private async Task HandleBindAsync(ClientSession session, Envelope envelope)
        {
            // Falls back to the id from the handshake when the bind request carries none.
            string deviceId = !string.IsNullOrEmpty(envelope.DeviceId) ? envelope.DeviceId! : session.DeviceId;
            // Null when there is no key id or no pending secret for it and this device, which
            // leaves signed false.
            var secret = string.IsNullOrEmpty(envelope.KeyId) ? null : Security.GetDeviceSecret(envelope.KeyId!, deviceId);
            bool signed = false;
            if (secret != null && !string.IsNullOrEmpty(envelope.Hmac))
            {
                try
                {
                    // Recomputes the HMAC over the canonical string with the pending secret;
                    // FixedTimeEquals also returns false when the lengths differ, and a non-base64
                    // Hmac throws FormatException, treated as unsigned.
                    var expected = Convert.FromBase64String(SecurityManager.GenerateHmac(secret.SecretBase64, SecurityManager.BuildCanonicalString(envelope)));
                    signed = System.Security.Cryptography.CryptographicOperations.FixedTimeEquals(expected, Convert.FromBase64String(envelope.Hmac));
                }
                catch (FormatException)
                {
                    signed = false;
                }
            }

            // TryBindDevice runs only after the signature matched, and signed being true means
            // KeyId was non-empty, so the null-forgiving access holds.
            if (!signed || !Security.TryBindDevice(envelope.KeyId!, deviceId))
            {
                AppLogger.Log("TcpServerManager", $"Pairing refused for {deviceId}.", "WARN");
                await WriteAsync(session, EnvelopeHelper.CreateError(envelope, "ERR_BIND_FAILED", "Pairing token is invalid or expired.")).ConfigureAwait(false);
                return;
            }

            session.DeviceId = deviceId;
            session.IsAuthenticated = true;
            AppLogger.Log("TcpServerManager", $"Device {deviceId} paired.", "INFO");
            // Written without SignEnvelope, like the handshake and bind error replies.
            await WriteAsync(session, NewEnvelope("BIND_SUCCESS", envelope.CommandId, "SUCCESS", null)).ConfigureAwait(false);
            OnClientsUpdated?.Invoke();
        }

        /// <summary>
        /// Server ids are "srv-" plus 32 hex digits; Timestamp is Unix milliseconds.
        /// </summary>
        private static Envelope NewEnvelope(string commandType, string? replyToId, string status, JsonElement? payload) => new Envelope
        {
            ProtocolVersion = "1.0",
            CommandId = "srv-" + Guid.NewGuid().ToString("N"),
            Timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            CommandType = commandType,
            ReplyToId = replyToId,
            Status = status,
            Payload = payload
        };

        private static async Task WriteAsync(ClientSession session, Envelope envelope)
        {
            // Serialized before taking the lock, so the lock is held only for the I/O.
            var line = JsonSerializer.Serialize(envelope, WireOptions);
            await session.WriteLock.WaitAsync(session.SessionCts.Token).ConfigureAwait(false);
            try
            {
                await session.Writer.WriteLineAsync(line).ConfigureAwait(false);
                // Flushed per line so the phone gets each envelope at once rather than when the
                // buffer fills.
                await session.Writer.FlushAsync().ConfigureAwait(false);
            }
            finally
            {
                // Released in finally so a failed write does not block later writers on this
                // session.
                session.WriteLock.Release();
            }
        }

        private void RemoveSession(ClientSession session)
        {
            // Only the first caller gets past this, e.g. when server shutdown and the reader's
            // finally both remove the same session.
            if (!session.TryClaimDisposal()) return;
            _sessions.TryRemove(session.Id, out _);
            session.Dispose();
            AppLogger.Log("TcpServerManager", $"Client {session.DeviceId} ({session.RemoteEndpoint}) disconnected.", "INFO");
            // Runs after TryRemove, so the new count excludes this session.
            UpdateStatus();
            OnClientsUpdated?.Invoke();
        }

        private void UpdateStatus()
        {
            int count = _sessions.Count;
            if (count > 0) SetStatus(ConnectionStatus.Connected, $"Connected to {count} device(s)");
            else if (_listening) SetStatus(ConnectionStatus.Connecting, $"Listening on port {ServerPort}");
            else SetStatus(ConnectionStatus.Disconnected, "Disconnected");
        }

        private void SetStatus(ConnectionStatus status, string message)
        {
            lock (_statusLock)
            {
                // An unchanged status raises nothing even when the message differs, so going from
                // 1 to 2 devices stays Connected and "Connected to 2 device(s)" is not raised.
                if (Status == status) return;
                Status = status;
            }
            // Raised outside the lock on the calling thread, usually a thread-pool thread, so UI
            // handlers have to marshal to the UI thread themselves.
            OnStatusChanged?.Invoke(status, message);
        }
    }
}
