/*
 * Checks AdbManager against an adb stub whose device list comes from the ADB_STUB_DEVICES
 * variable. A listed serial is returned and has port 9001 reversed for it. Repeated listing and
 * forwarding on the UI thread keep working while six device watchers poll adb. A malformed serial
 * produces no reverse command.
 */
using System;
using System.Threading;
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

            // DevicesView calls both on the UI thread. With watchers polling adb meanwhile, adb
            // often exits before its exit is awaited.
            using var watching = new CancellationTokenSource();
            // Six watchers poll adb in the background until the token is cancelled in the finally
            // block below.
            for (int i = 0; i < 6; i++) adb.WatchForDeviceAsync(() => { }, watching.Token, 9001, 0);
            try
            {
                for (int i = 0; i < 20; i++) Ui.Run(() => { adb.GetConnectedDevices(); adb.SetupPortForwarding("SER-1", 9001); });
            }
            finally
            {
                watching.Cancel();
            }
        }
        finally
        {
            // The variable is cleared in finally, so later tests see no listed device even if an
            // assert fails.
            Environment.SetEnvironmentVariable("ADB_STUB_DEVICES", null);
        }
    }

    [Fact]
    public void AnInvalidSerialIsRefused()
    {
        // The serial carries characters beyond a plain serial, so no reverse command may reach the
        // stub log.
        new AdbManager().SetupPortForwarding("SER-1; rm -rf /", 9001);

        Assert.DoesNotContain("reverse", TestEnv.StubLog());
    }
}
