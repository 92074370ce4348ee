/// <summary>
/// Links a source ChartSeries to a target ChartSeries with a Hashtable of properties, all set by
/// the constructor.
/// </summary>
internal class SeriesMapping
{
    internal ChartSeries Source;
    internal ChartSeries Target;
    internal System.Collections.Hashtable Properties;
    internal SeriesMapping(ChartSeries source, System.Collections.Hashtable properties, ChartSeries target)
    {
        Source = source;
        Properties = properties;
        Target = target;
    }
}
