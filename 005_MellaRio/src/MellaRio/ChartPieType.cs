/*
 * Pie chart variants: Normal is zero, Pie is one and Bar is two.
 */
namespace MellaRio;

public enum ChartPieType
{
	Normal,
	Pie,
	Bar
}
