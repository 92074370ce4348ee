/*
 * Combo kinds leave gaps at 2, 4 and 8; DataValidation is 6.
 */
namespace MellaRio;

public enum ExcelComboType
{
	Regular,
	PivotTablePageField,
	AutoFilter = 3,
	AutoComplete = 5,
	DataValidation,
	PivotTableRowOrColumn,
	TableTotalRow = 9
}
