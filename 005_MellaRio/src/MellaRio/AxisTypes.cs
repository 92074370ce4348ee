/*
 * Power-of-two values let members combine bitwise, and None is zero.
 */
namespace MellaRio;

public enum AxisTypes
{
	None = 0,
	Row = 1,
	Column = 2,
	Page = 4,
	Data = 8
}
