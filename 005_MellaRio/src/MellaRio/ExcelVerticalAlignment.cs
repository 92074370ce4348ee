/*
 * Six vertical alignments valued zero to five; Top is the default.
 */
namespace MellaRio;

public enum ExcelVerticalAlignment
{
	Top,
	Middle,
	Bottom,
	TopCentered,
	MiddleCentered,
	BottomCentered
}
