/*
 * The positions are declared in reverse order but valued First 0, Second 1 and Third 2.
 */
namespace MellaRio;

public enum ConditionValuePosition
{
	Third = 2,
	Second = 1,
	First = 0
}
