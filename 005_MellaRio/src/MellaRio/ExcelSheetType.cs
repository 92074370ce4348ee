/*
 * Sheet kinds carry Description attributes with display text; the values skip 1, and
 * NormalWorksheet, declared last, is zero.
 */
using System.ComponentModel;

namespace MellaRio;

public enum ExcelSheetType
{
	[Description("ChartSheet")]
	ChartSheet = 2,
	[Description("DialogSheet")]
	DialogSheet = 3,
	[Description("Excel 4.0 International Marcos")]
	Excel4IntlMacroSheet = 4,
	[Description("Excel 4.0 Macros")]
	Excel4MacroSheet = 5,
	[Description("NormalWorksheet")]
	NormalWorksheet = 0
}
