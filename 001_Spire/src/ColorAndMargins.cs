/*
 * Holds a fixed fill color and margins pair; the shorter constructors default to Color.Empty and
 * margins built from four zeros.
 */
using System.Drawing;

internal sealed class ColorAndMargins
{
	private readonly Color fillColor;

	private readonly sprấ margins;

	public ColorAndMargins()
		: this(Color.Empty)
	{
	}

	public ColorAndMargins(Color color)
		: this(color, new sprấ(0.0, 0.0, 0.0, 0.0))
	{
	}

	public ColorAndMargins(Color color, sprấ pageMargins)
	{
		fillColor = color;
		margins = pageMargins;
	}

	public Color FillColor()
	{
		return fillColor;
	}

	public sprấ Margins()
	{
		return margins;
	}
}
