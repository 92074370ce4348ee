/*
 * Axis text directions are valued zero to two, so Context is the default.
 */
namespace MellaRio;

public enum AxisTextDirectionType
{
	Context,
	LeftToRight,
	RightToLeft
}
