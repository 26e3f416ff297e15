using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests.Support;

/// <summary>
/// Per-test data folder, the stand-ins' log and small waiting and reflection helpers.
/// </summary>
public static class TestEnv
{
    public static string Root { get; } = FindRoot();

    private static string FindRoot()
    {
        var dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, ".gitignore"))) dir = Path.GetDirectoryName(dir)!;
        return dir;
    }

    /// <summary>
    /// Points the app's data folder (ApplicationData) and the stand-ins' log at a new folder;
    /// fails unless the stand-ins come first on PATH, so no test reaches a real program.
    /// </summary>
    public static string FreshData()
    {
        Assert.True(Environment.GetEnvironmentVariable("PATH")!.StartsWith(Path.Combine(Root, "stubs", "bin")), "run the tests through tests/run: the stand-ins must be first on PATH");
        var dir = Path.Combine(Path.GetTempPath(), "apptest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
        Environment.SetEnvironmentVariable("STUB_LOG", Path.Combine(dir, "stub.log"));
        return dir;
    }

    public static string DataDir => Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME")!, "MacroDeck");

    /// <summary>
    /// What the stand-ins recorded since FreshData.
    /// </summary>
    public static string StubLog()
    {
        var path = Environment.GetEnvironmentVariable("STUB_LOG")!;
        return File.Exists(path) ? File.ReadAllText(path) : "";
    }

    /// <summary>
    /// A port free on every address, as the server binds it: a phone's socket on 127.0.0.2 would
    /// leave the port free on loopback alone.
    /// </summary>
    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Any, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public static void WaitFor(Func<bool> condition, string what, int timeoutMs = 10000)
    {
        var watch = Stopwatch.StartNew();
        while (!condition())
        {
            if (watch.ElapsedMilliseconds > timeoutMs) throw new TimeoutException("Waited in vain for: " + what);
            Thread.Sleep(50);
        }
    }

    public static T Field<T>(object target, string name)
    {
        var field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            ?? throw new MissingFieldException(target.GetType().Name, name);
        return (T)field.GetValue(target)!;
    }

    public static object? Call(object target, string method, params object?[] args)
    {
        var info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            ?? throw new MissingMethodException(target.GetType().Name, method);
        return info.Invoke(target, args);
    }
}
