/*
 * Chart kinds fill 74 to 80, but the declaration order differs from the numeric order.
 */
namespace MellaRio;

public enum Excel2016Charttype
{
	funnel = 74,
	boxWhisker = 76,
	clusteredColumn = 77,
	paretoLine = 78,
	sunburst = 80,
	treemap = 79,
	waterfall = 75
}
