using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using App.Tests.Support;
using MacroDeck.Windows.Core;
using Xunit;

namespace App.Tests;

public class AdbManagerTests
{
    public AdbManagerTests() => TestEnv.FreshData();

    [Fact]
    public void AListedDeviceIsSeenAndItsPortIsReversed()
    {
        Environment.SetEnvironmentVariable("ADB_STUB_DEVICES", "SER-1");
        try
        {
            var adb = new AdbManager();
            Assert.Equal(new[] { "SER-1" }, adb.GetConnectedDevices());

            adb.SetupPortForwarding("SER-1", 9001);
            Assert.Contains("adb -s SER-1 reverse tcp:9001 tcp:9001", TestEnv.StubLog());

            // DevicesView calls both from the UI thread; callers on threads with a Windows Forms
            // context, side by side, make adb often exit before its exit is awaited.
            var callers = Enumerable.Range(0, 8).Select(_ => new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                for (int i = 0; i < 10; i++)
                {
                    adb.GetConnectedDevices();
                    adb.SetupPortForwarding("SER-1", 9001);
                }
            }) { IsBackground = true }).ToList();
            callers.ForEach(t => t.Start());
            Assert.True(callers.All(t => t.Join(30000)), "adb's sync calls froze a UI thread");
        }
        finally
        {
            Environment.SetEnvironmentVariable("ADB_STUB_DEVICES", null);
        }
    }

    [Fact]
    public void AnInvalidSerialIsRefused()
    {
        new AdbManager().SetupPortForwarding("SER-1; rm -rf /", 9001);

        Assert.DoesNotContain("reverse", TestEnv.StubLog());
    }
}
