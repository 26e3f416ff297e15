/*
 * Declares two enums: SystemAction lists editing, browser, media, device, capture and status
 * actions, and ThemeRole lists colour roles for backgrounds, surfaces, buttons, text, badges and
 * navigation.
 */
using MacroDeck.Windows.Models;

namespace MacroDeck.Windows.UI.Themes;

/// <summary>
/// Members take implicit values from zero in declaration order, so inserting one shifts every later
/// number, and any value stored as a number would then map to a different action.
/// </summary>
public enum SystemAction
{
    New, Open, Save, SaveAs, Cut, Copy, Paste, Delete, Undo, Redo,
    Settings, Help, Publish, Sync, Add, Remove, Edit, Search, Run,
    Up, Down, MediaPlayPauseToggle, MediaPrevious, MediaNext,
    VolumeMute, VolumeUp, VolumeDown, Lock, Power, Sleep, Folder,
    Close, Minimize, Maximize, Restore, Print, SelectAll,
    Bold, Italic, Underline, AlignLeft, AlignCenter, AlignRight, ClearFormatting,
    Replace, Bullets, Numbering, IncreaseIndent, DecreaseIndent, Highlight,
    FindNext, FindPrevious, Comment, Review, Link, Unlink, Table,
    Back, Forward, Home, Refresh, NewTab, CloseTab, Bookmark, Download, Upload,
    ZoomIn, ZoomOut, Fullscreen, Calculator, Calendar, Camera, Chat, Messages,
    Terminal, Code, Network, WiFi, Bluetooth, Microphone, Headset, Headphones,
    Gamepad, Screenshot, Snip, CaptureWindow, ScreenRecording,
    Build, Debug, StepOver, StepInto, NextTab, PreviousTab, ReopenTab,
    Accept, Reject, Clear, Alert, Attach, Checkmark, Person, PersonAdd,
    Pause, Stop, Record, Video, LockClosed, Warning, Info, Share, MicOff
}

/// <summary>
/// None is zero, the default for an unassigned role.
/// </summary>
public enum ThemeRole
{
    None, Background, Surface, SurfaceHighlight, PrimaryBtn, SecondaryBtn, 
    DestructiveBtn, TextMuted, TextAccent, Badge, NavBtn
}
