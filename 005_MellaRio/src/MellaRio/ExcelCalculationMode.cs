/*
 * Calculation modes: Manual is zero, so it is the default.
 */
namespace MellaRio;

public enum ExcelCalculationMode
{
	Manual,
	Auto,
	AutoNoTable
}
