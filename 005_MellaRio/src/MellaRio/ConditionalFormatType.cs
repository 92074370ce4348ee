/*
 * Rule kinds are numbered consecutively from CellValue at 1 to UniqueValues at 18, so the default
 * zero value has no name.
 */
namespace MellaRio;

public enum ConditionalFormatType
{
	CellValue = 1,
	Formula,
	DataBar,
	IconSet,
	ColorScale,
	BeginsWith,
	ContainsText,
	EndsWith,
	NotContainsText,
	TopBottom,
	Average,
	ContainsBlanks,
	ContainsErrors,
	DuplicateValues,
	NotContainsBlanks,
	NotContainsErrors,
	TimePeriod,
	UniqueValues
}
