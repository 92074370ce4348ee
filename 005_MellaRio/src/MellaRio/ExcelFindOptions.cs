/*
 * Find options are valued zero to two; None is zero and the default.
 */
namespace MellaRio;

public enum ExcelFindOptions
{
	None,
	MatchCase,
	MatchEntireCellContent
}
