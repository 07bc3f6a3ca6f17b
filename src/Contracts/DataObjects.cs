/*
 * Holds the colorimetrics standard record, identified by StandardDataId, that the data-engine
 * standard messages carry.
 */
using System;

namespace Pegasus.Backend.Core.DataObjects
{
    public class ColorimetricsStandardData
    {
        public Guid StandardDataId { get; set; }
    }
}
