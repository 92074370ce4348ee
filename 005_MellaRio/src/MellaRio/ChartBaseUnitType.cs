/*
 * Time base units are valued zero to two, from Day up to Year.
 */
namespace MellaRio;

public enum ChartBaseUnitType
{
	Day,
	Month,
	Year
}
