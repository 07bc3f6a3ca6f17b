/*
 * Declares the analysis alert event, which carries only the correlation id from IMessage.
 */
using Pegasus.Common.Contracts.BaseDefinitions;

namespace Pegasus.Common.Contracts.AnalysisEngine
{
    public interface IAnalysisAlertEvent : IMessage
    {
    }
}
