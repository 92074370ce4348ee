namespace MellaRio;

/// <summary>
/// Where a chart axis sits on the plot area: bottom, left, right or top. The names are the values of the
/// axis position element, which the axis readers parse by name and the writers write back by name.
/// Written from those callers.
/// </summary>
public enum ChartAxisPos
{
	b,
	l,
	r,
	t
}
