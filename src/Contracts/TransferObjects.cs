using System.Collections.Generic;

namespace Pegasus.Common.Contracts.Instrument.TransferObjects
{
    /// <summary>
    /// The state of an instrument workflow, with the arguments that it was started with.
    /// </summary>
    public class WorkflowProgressTO
    {
        public string WorkflowName { get; set; }
        public string State { get; set; }
        public Dictionary<string, string> InputArgs { get; set; } = new Dictionary<string, string>();
    }

    public class WorkflowUserInteractionTO
    {
        public string InteractionType { get; set; }
    }
}
