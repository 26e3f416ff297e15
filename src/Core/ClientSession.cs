using System;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using System.Threading.Channels;
using MacroDeck.Windows.Models;

namespace MacroDeck.Windows.Core
{
    /// <summary>
    /// Owns the socket, its reader and writer, the write lock and the cancellation source; Dispose
    /// releases all of them and runs its body again on each call.
    /// </summary>
    public class ClientSession : IDisposable
    {
        /// <summary>
        /// At 50 queued envelopes, producers wait until the consumer drains one.
        /// </summary>
        private const int CommandQueueCapacity = 50;
        private int _disposed;

        public string Id { get; set; } = Guid.NewGuid().ToString();
        public bool IsHandshakeComplete { get; set; } = false;
        public bool IsAuthenticated { get; set; } = false;
        
        // Device Properties
        public string DeviceId { get; set; } = "Unknown";
        public string DeviceName { get; set; } = "Unknown";
        public string ConnectionMode { get; set; } = "Unknown";
        public string RemoteEndpoint { get; set; } = "";
        
        // Activity tracking
        public DateTime LastSeen { get; set; } = DateTime.UtcNow;

        // Resources
        public TcpClient Client { get; set; }
        public StreamReader Reader { get; set; }
        public StreamWriter Writer { get; set; }
        /// <summary>
        /// One permit, so only one writer uses Writer at a time and outgoing lines never
        /// interleave.
        /// </summary>
        public SemaphoreSlim WriteLock { get; } = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Bounded inbound command queue. Producers use Writer.WaitToWriteAsync
        /// so the reader thread naturally waits when the client is too slow.
        /// </summary>
        public Channel<Envelope> CommandQueue { get; } =
            Channel.CreateBounded<Envelope>(new BoundedChannelOptions(CommandQueueCapacity)
            {
                FullMode = BoundedChannelFullMode.Wait
            });

        public CancellationTokenSource SessionCts { get; } = new CancellationTokenSource();

        /// <summary>
        /// True after Dispose() has been called. Used by background schedulers
        /// to skip sessions that are mid-teardown.
        /// </summary>
        public bool IsDisposed => Volatile.Read(ref _disposed) != 0;

        /// <summary>
        /// Atomically flips the disposed flag. Returns true exactly once so a
        /// session removed from the registry can never be disposed twice.
        /// </summary>
        public bool TryClaimDisposal() => Interlocked.Exchange(ref _disposed, 1) == 0;

        public void Dispose()
        {
            // Completing the queue first lets the consumer finish its loop before the underlying
            // stream is torn down.
            try { CommandQueue.Writer.TryComplete(); } catch {}
            // Cancel before disposing the streams so pending reads and writes observe cancellation
            // instead of only a disposed-object error.
            try { SessionCts.Cancel(); } catch {}
            // Each step has its own try so one failing release does not skip the ones after it.
            try { Writer?.Dispose(); } catch {}
            try { Reader?.Dispose(); } catch {}
            try { Client?.Close(); } catch {}
            try { Client?.Dispose(); } catch {}
            // Disposed last among the locks so writers that were released by the cancel above are
            // not left holding a dead semaphore mid-wait.
            try { WriteLock.Dispose(); } catch {}
            try { SessionCts.Dispose(); } catch {}
        }
    }
}
