/*
 * None is -1, so default(ConditionValueType) is Number rather than None.
 */
namespace MellaRio;

public enum ConditionValueType
{
	Max = 2,
	Min = 1,
	None = -1,
	Number = 0,
	Percent = 3,
	Formula = 4,
	Percentile = 5
}
