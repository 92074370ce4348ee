/*
 * Empty-point plotting modes; NotPlotted is zero and therefore the default.
 */
namespace MellaRio;

public enum ChartPlotEmptyType
{
	NotPlotted,
	Zero,
	Interpolated
}
