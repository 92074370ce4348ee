/// <summary>
/// Conditional format kinds counted on from Default = 2, so Expression is 3 and NotContainsText is
/// 19.
/// </summary>
internal enum ConditionalFormats : int
{
	Default = 2,
	Expression,
	CellValue,
	ColorScale,
	DataBar,
	IconSet,
	Top10,
	UniqueValues,
	ContainsText,
	ContainsBlanks,
	NotContainsBlanks,
	ContainsErrors,
	NotContainsErrors,
	TimePeriod,
	AboveAverage,
	BelowAverage,
	Duplicate,
	NotContainsText,
}
