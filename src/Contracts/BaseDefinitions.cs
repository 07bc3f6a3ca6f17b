using System;

namespace Pegasus.Common.Contracts.BaseDefinitions
{
    /// <summary>
    /// Every message on the bus carries the correlation id of the request that it belongs to.
    /// </summary>
    public interface IMessage
    {
        Guid CorrelationId { get; }
    }

    public class Message : IMessage
    {
        public Guid CorrelationId { get; set; }
    }

    public class ErrorInfo
    {
        public string ErrorMessage { get; set; }
    }

    public class SignatureEntry
    {
    }
}
