/*
 * Three connection states, with Disconnected as the zero default value.
 */
namespace MacroDeck.Windows.Core;

public enum ConnectionStatus
{
    Disconnected,
    Connecting,
    Connected
}
