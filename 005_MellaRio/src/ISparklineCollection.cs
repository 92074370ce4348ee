/*
 * Mutable list of sparkline groups that adds an adder taking the concrete SparklineGroup type and
 * a getter for the last group.
 */
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet;

internal interface ISparklineCollection : IList<ISparklineGroup>, ICollection<ISparklineGroup>, IEnumerable<ISparklineGroup>, IEnumerable
{
    // Methods
    void AddSparklineGroup(SparklineGroup sparklineGroup);
    SparklineGroup GetLastSparkline();
}
