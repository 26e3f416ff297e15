/*
 * Contract that maps one request Envelope to a returned Envelope.
 */
using MacroDeck.Windows.Models;

namespace MacroDeck.Windows.Execution;

public interface ICommandHandler
{
    Envelope Handle(Envelope request);
}
