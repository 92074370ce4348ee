/*
 * Hairline sits at 65535, outside the 0 to 2 run used by the other weights.
 */
namespace MellaRio;

public enum ChartLineWeightType
{
	Hairline = 65535,
	Narrow = 0,
	Medium = 1,
	Wide = 2
}
