/*
 * Comparison operators are valued 0 to 8, with None at zero as the default.
 */
namespace MellaRio;

public enum ComparisonOperatorType
{
	None,
	Between,
	NotBetween,
	Equal,
	NotEqual,
	Greater,
	Less,
	GreaterOrEqual,
	LessOrEqual
}
