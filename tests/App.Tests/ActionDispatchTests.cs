/*
 * Drives commands through an ActionDispatcher that shares its ActionValidator with the tests, then
 * checks the reply envelopes and the lines the desktop layer writes to the stub log. Each test
 * starts from fresh data. The Run helper first authorizes the exact command by putting it on a
 * button of a one-page profile, then dispatches it in an envelope whose CommandId is c1, so
 * authorization always comes before dispatch. Error replies are read through the code property of
 * their payload.
 */
using System.Collections.Generic;
using System.Text.Json;
using App.Tests.Support;
using MacroDeck.Windows.Execution;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Services;
using Xunit;

namespace App.Tests;

/// <summary>
/// Commands through the ActionDispatcher, as the server and the virtual deck run them, with the
/// desktop's stand-ins recording what Windows was asked to do.
/// </summary>
public class ActionDispatchTests
{
    /// <summary>
    /// The dispatcher is built over this same instance, so the profiles fed to it here decide what
    /// the dispatcher accepts.
    /// </summary>
    private readonly ActionValidator _validator = new();
    private readonly ActionDispatcher _dispatcher;

    public ActionDispatchTests()
    {
        // Each test gets fresh data before the dispatcher is built.
        TestEnv.FreshData();
        _dispatcher = new ActionDispatcher(_validator);
    }

    /// <summary>
    /// Registers a profile whose Id joins the command type and payload values, so each call adds
    /// its own profile instead of replacing an earlier one. For example, LAUNCH_APP with path
    /// notepad.exe gives p-LAUNCH_APPnotepad.exe. With authorize false the validator is left as it
    /// is. The same dictionary is serialized as the envelope payload, so the authorized payload and
    /// the dispatched one match key for key.
    /// </summary>
    private Envelope Run(string commandType, Dictionary<string, string> payload, bool authorize = true)
    {
        if (authorize)
        {
            var page = new Page();
            page.Buttons.Add(new Button { Action = new ActionItem { CommandType = commandType, Payload = payload } });
            _validator.UpdateAuthorizedActions(new Profile { Id = "p-" + commandType + string.Join(",", payload.Values), Pages = { page } });
        }
        return _dispatcher.Dispatch(new Envelope { CommandId = "c1", CommandType = commandType, Payload = JsonSerializer.SerializeToElement(payload) });
    }

    /// <summary>
    /// Reads payload.code from a reply. It throws if the reply has no payload or no code property.
    /// </summary>
    private static string Code(Envelope reply) => reply.Payload!.Value.GetProperty("code").GetString()!;

    [Fact]
    public void UnknownUnauthorizedAndPayloadlessCommandsGetTheirErrors()
    {
        // TELEPORT is authorized by Run, yet it still gets ERR_UNKNOWN_COMMAND, and the reply
        // carries the request's CommandId as ReplyToId.
        var unknown = Run("TELEPORT", new() { ["to"] = "mars" });
        Assert.Equal(("ERROR", "ERR_UNKNOWN_COMMAND", "c1"), (unknown.Status, Code(unknown), unknown.ReplyToId));

        // Only the notepad.exe payload is authorized. The same command type with the evil.exe
        // payload is then refused.
        Run("LAUNCH_APP", new() { ["path"] = "notepad.exe" });
        var other = Run("LAUNCH_APP", new() { ["path"] = "evil.exe" }, authorize: false);
        Assert.Equal("ERR_UNAUTHORIZED", Code(other));

        // An envelope with no payload at all gets ERR_INVALID_PAYLOAD, and the refused launch
        // never shows up in the stub log.
        var missing = _dispatcher.Dispatch(new Envelope { CommandType = "LAUNCH_APP" });
        Assert.Equal("ERR_INVALID_PAYLOAD", Code(missing));
        Assert.DoesNotContain("evil.exe", TestEnv.StubLog());
    }

    [Fact]
    public void AnAuthorizedLaunchStartsTheProgram()
    {
        var reply = Run("LAUNCH_APP", new() { ["path"] = "notepad.exe" });

        Assert.Equal("SUCCESS", reply.Status);
        // The stub log is polled, not read once, so the program start may be logged after Dispatch
        // has returned.
        TestEnv.WaitFor(() => TestEnv.StubLog().Contains("notepad.exe"), "the program to start");
    }

    [Fact]
    public void ADeployedProfileKeepsItsButtonsWhenAnotherProfileIsDeployed()
    {
        // Two profiles with different Ids each authorize one media command.
        var pageA = new Page { Buttons = { new Button { Action = new ActionItem { CommandType = "MEDIA_ACTION", Payload = { ["command"] = "mute" } } } } };
        var pageB = new Page { Buttons = { new Button { Action = new ActionItem { CommandType = "MEDIA_ACTION", Payload = { ["command"] = "next" } } } } };
        _validator.UpdateAuthorizedActions(new Profile { Id = "A", Pages = { pageA } });
        _validator.UpdateAuthorizedActions(new Profile { Id = "B", Pages = { pageB } });

        // Both commands stay authorized after B is deployed. Command type matching ignores case,
        // and a payload with an extra key is not a match.
        Assert.True(_validator.IsActionAuthorized("MEDIA_ACTION", JsonSerializer.SerializeToElement(new { command = "mute" })));
        Assert.True(_validator.IsActionAuthorized("media_action", JsonSerializer.SerializeToElement(new { command = "next" })));
        Assert.False(_validator.IsActionAuthorized("MEDIA_ACTION", JsonSerializer.SerializeToElement(new { command = "mute", extra = "1" })));

        // Redeploying A under the same Id with no buttons replaces A's entries, so mute is no
        // longer authorized while B's next remains.
        pageA.Buttons.Clear();
        _validator.UpdateAuthorizedActions(new Profile { Id = "A", Pages = { pageA } });
        Assert.False(_validator.IsActionAuthorized("MEDIA_ACTION", JsonSerializer.SerializeToElement(new { command = "mute" })));
    }

    /// <summary>
    /// Each row pairs a command with a fragment that must appear in the stub log. Multi-line
    /// fragments fix the order of the keyboard events: snap_left expects one line for 0x5B,
    /// followed by two lines for 0x25.
    /// </summary>
    [Theory]
    [InlineData("MEDIA_ACTION", "play_pause", "keybd_event vk=0xB3 scan=0 flags=0x1\nkeybd_event vk=0xB3 scan=0 flags=0x3")]
    [InlineData("MEDIA_ACTION", "next", "vk=0xB0")]
    [InlineData("MEDIA_ACTION", "prev", "vk=0xB1")]
    [InlineData("MEDIA_ACTION", "vol_up", "vk=0xAF")]
    [InlineData("MEDIA_ACTION", "vol_down", "vk=0xAE")]
    [InlineData("MEDIA_ACTION", "mute", "vk=0xAD")]
    [InlineData("WINDOW_ACTION", "minimize", "ShowWindow hwnd=0x1000 cmd=6")]
    [InlineData("WINDOW_ACTION", "maximize", "cmd=3")]
    [InlineData("WINDOW_ACTION", "restore", "cmd=9")]
    [InlineData("WINDOW_ACTION", "close", "PostMessage hwnd=0x1000 msg=0x10")]
    [InlineData("WINDOW_ACTION", "snap_left", "vk=0x5B scan=0 flags=0x1\nkeybd_event vk=0x25 scan=0 flags=0x1\nkeybd_event vk=0x25 scan=0 flags=0x3")]
    [InlineData("WINDOW_ACTION", "snap_right", "vk=0x27 scan=0 flags=0x1")]
    [InlineData("WINDOW_ACTION", "alt_tab", "vk=0x12 scan=0 flags=0x1\nkeybd_event vk=0x09")]
    [InlineData("SYSTEM_ACTION", "shutdown", "shutdown /s /t 0")]
    [InlineData("SYSTEM_ACTION", "restart", "shutdown /r /t 0")]
    [InlineData("SYSTEM_ACTION", "sleep", "SetSuspendState hibernate=0 force=1 disable_wake_event=0")]
    [InlineData("SYSTEM_ACTION", "lock", "LockWorkStation")]
    [InlineData("SYSTEM_ACTION", "sign_out", "ExitWindowsEx flags=0x0")]
    [InlineData("SYSTEM_ACTION", "task_manager", "taskmgr")]
    [InlineData("SYSTEM_ACTION", "control_panel", "control")]
    [InlineData("SYSTEM_ACTION", "file_explorer", "explorer.exe")]
    [InlineData("SYSTEM_ACTION", "show_desktop", "vk=0x5B scan=0 flags=0x1\nkeybd_event vk=0x44 scan=0 flags=0x1\nkeybd_event vk=0x44 scan=0 flags=0x3")]
    public void DesktopCommandsReachTheDesktop(string commandType, string command, string expected)
    {
        var reply = Run(commandType, new() { ["command"] = command });

        Assert.Equal("SUCCESS", reply.Status);
        // Waits for the fragment rather than checking once, so a desktop call logged after the
        // reply still counts.
        TestEnv.WaitFor(() => TestEnv.StubLog().Contains(expected), expected);
    }

    [Theory]
    [InlineData("MEDIA_ACTION")]
    [InlineData("WINDOW_ACTION")]
    [InlineData("SYSTEM_ACTION")]
    public void AnUnknownDesktopCommandIsRefused(string commandType)
    {
        // Run authorizes dance, so the refusal comes from the command table and not from
        // authorization, and no keyboard event is sent.
        var reply = Run(commandType, new() { ["command"] = "dance" });

        Assert.Equal("ERR_UNKNOWN_COMMAND", Code(reply));
        Assert.DoesNotContain("keybd_event", TestEnv.StubLog());
    }

    /// <summary>
    /// Braced media names and the # prefix reach the desktop as keyboard events. Here the log is
    /// checked right after the reply, with no wait.
    /// </summary>
    [Theory]
    [InlineData("{MEDIA_PLAY_PAUSE}", "keybd_event vk=0xB3 scan=0 flags=0x1")]
    [InlineData("{VOLUME_MUTE}", "keybd_event vk=0xAD scan=0 flags=0x1")]
    [InlineData("#d", "keybd_event vk=0x5B scan=0 flags=0x1\nkeybd_event vk=0x5B scan=0 flags=0x3")]
    public void KeyboardMacrosPressMediaAndWinKeysThroughTheDesktop(string keys, string expected)
    {
        var reply = Run("KEYBOARD_MACRO", new() { ["keys"] = keys });

        Assert.Equal("SUCCESS", reply.Status);
        Assert.Contains(expected, TestEnv.StubLog());
    }

    [Fact]
    public void OtherKeysGoToSendKeysAlone()
    {
        // ^s gives no keyboard event line, so it goes to SendKeys alone.
        var reply = Run("KEYBOARD_MACRO", new() { ["keys"] = "^s" });

        Assert.Equal("SUCCESS", reply.Status);
        Assert.DoesNotContain("keybd_event", TestEnv.StubLog());
    }

    [Fact]
    public void ABrowserActionOpensOnlyWebAddresses()
    {
        // A javascript: address gets ERR_INVALID_URL. A blank URL is not treated as invalid and
        // still gets SUCCESS.
        var bad = Run("BROWSER_ACTION", new() { ["url"] = "javascript:alert(1)" });
        Assert.Equal("ERR_INVALID_URL", Code(bad));

        var empty = Run("BROWSER_ACTION", new() { ["url"] = " " });
        Assert.Equal("SUCCESS", empty.Status);
    }
}
