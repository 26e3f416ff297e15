/*
 * Four migration states; None is the default value, numbered zero.
 */
namespace MacroDeck.Windows.Core;

public enum MigrationState
{
    None,
    Switching,
    Success,
    Failed
}
