namespace MellaRio;

/// <summary>
/// The calculation of a table column's totals row cell. The table readers parse the file's
/// totalsRowFunction attribute into it by name (ignoring case), so the names follow that attribute.
/// </summary>
public enum ExcelTotalsCalculation
{
	None,
	Sum,
	Min,
	Max,
	Average,
	Count,
	CountNums,
	StdDev,
	Var,
	Custom
}
