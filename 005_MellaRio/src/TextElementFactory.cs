/*
 * Returns a ChartSeries for ShapeKind.nValue and a ChartArea otherwise, both built from the font
 * and colour.
 */
using System.Drawing;

internal class TextElementFactory
{
	public static ItemCollection2 CreateTextPainter(ShapeKind kind, Font font, Color color)
	{
		if (kind != ShapeKind.nValue)
		{
			return new ChartArea(font, color);
		}
		return new ChartSeries(font, color);
	}
}
