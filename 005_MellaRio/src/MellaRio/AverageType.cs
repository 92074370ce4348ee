/*
 * Average comparisons start at 1, so the default zero value matches no member.
 */
namespace MellaRio;

public enum AverageType
{
	Above = 1,
	AboveEqual,
	Below,
	BelowEqual,
	AboveStdDev1,
	AboveStdDev2,
	AboveStdDev3,
	BelowStdDev1,
	BelowStdDev2,
	BelowStdDev3
}
