using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace App.Tests.Support;

/// <summary>
/// Runs the stand-in phone (stubs/phone/phone.py) against the console and collects what it prints.
/// </summary>
public sealed class Phone : IDisposable
{
    private readonly Process _process;
    private readonly List<string> _lines = new();

    public Phone(int port, params string[] args)
    {
        var script = Path.Combine(TestEnv.Root, "stubs", "phone", "phone.py");
        // The -u flag turns off Python's output buffering, so each line reaches the handlers as
        // soon as it is printed.
        var info = new ProcessStartInfo("python3", $"-u \"{script}\" 127.0.0.1 {port} " + string.Join(" ", args.Select(Quote)))
        {
            // Redirecting standard output and error requires UseShellExecute to be false.
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        _process = new Process { StartInfo = info };
        // The handlers run on thread-pool threads, hence the lock; null Data marks the end of the
        // stream.
        _process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_lines) _lines.Add(e.Data); };
        _process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (_lines) _lines.Add("STDERR " + e.Data); };
        _process.Start();
        _process.BeginOutputReadLine();
        _process.BeginErrorReadLine();
    }

    /// <summary>
    /// Backslashes are doubled before quotes are escaped, so the backslash added before a quote is
    /// not doubled again: a"b becomes "a\"b".
    /// </summary>
    private static string Quote(string arg) => "\"" + arg.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";

    public List<string> Lines
    {
        // Returns a copy, so callers can enumerate it while the handlers keep appending.
        get { lock (_lines) return _lines.ToList(); }
    }

    /// <summary>
    /// The first printed line that starts with the prefix, once it is there.
    /// </summary>
    public string WaitLine(string prefix, int timeoutMs = 15000)
    {
        string? found = null;
        TestEnv.WaitFor(() => (found = Lines.FirstOrDefault(l => l.StartsWith(prefix))) != null,
            $"the phone to print '{prefix}'; it printed: {string.Join(" | ", Lines)}", timeoutMs);
        return found!;
    }

    public int WaitExit(int timeoutMs = 20000)
    {
        // WaitForExit with a timeout can return before the redirected output has been handed to
        // the handlers; the call without a timeout waits for that, so Lines is complete.
        if (!_process.WaitForExit(timeoutMs)) throw new TimeoutException("the phone did not finish: " + string.Join(" | ", Lines));
        _process.WaitForExit();
        return _process.ExitCode;
    }

    public void Dispose()
    {
        // Kill throws InvalidOperationException if the process ends between the check and the
        // call; that case is ignored.
        try { if (!_process.HasExited) _process.Kill(); } catch (InvalidOperationException) { }
        _process.Dispose();
    }
}
