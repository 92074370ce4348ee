/*
 * Names four axis-related line targets, valued zero to three; AxisLineItself is the default.
 */
namespace MellaRio;

public enum AxisLineIdentifierType
{
	AxisLineItself,
	MajorGridLine,
	MinorGridLine,
	WallsOrFloor
}
