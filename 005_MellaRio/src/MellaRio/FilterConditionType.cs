/*
 * The values compose bitwise: Less (1) | Equal (2) = LessOrEqual (3), Greater (4) | Equal =
 * GreaterOrEqual (6), and Less | Greater = NotEqual (5).
 */
namespace MellaRio;

public enum FilterConditionType
{
	Less = 1,
	Equal,
	LessOrEqual,
	Greater,
	NotEqual,
	GreaterOrEqual
}
