using System;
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
