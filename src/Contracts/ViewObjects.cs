/*
 * A view object for an experiment with plain auto-properties; Tags stays null unless a caller
 * assigns a list.
 */
using System;
using System.Collections.Generic;

namespace Pegasus.Client.Core.ViewObjects
{
    public class Experiment
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public DateTime FirstMeasurementTime { get; set; }
        public DateTime LastMeasurementTime { get; set; }
        public int MeasurementCount { get; set; }
        public List<string> Tags { get; set; }
    }
}
