/*
 * Sequential values zero to four, so members cannot be OR-combined.
 */
namespace MellaRio;

public enum ExcelClearOptions
{
	ClearFormat,
	ClearContent,
	ClearComment,
	ClearAll,
	ClearConditionalFormats
}
