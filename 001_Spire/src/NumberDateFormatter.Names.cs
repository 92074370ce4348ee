// The name that the chart label files give NumberDateFormatter.FormatValue: they call the engine DateFormatter
// (GlobalUsings.Chart.cs) and its step agds.
internal partial struct NumberDateFormatter
{
	internal static string agds(object value, string format, bool useInvariantCulture)
	{
		return FormatValue(value, format, useInvariantCulture);
	}
}
