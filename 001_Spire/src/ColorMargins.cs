/*
 * Immutable pairing of a color with margin insets; the shorter constructors default to Color.Empty
 * and all-zero insets.
 */
using System.Drawing;


internal sealed class ColorMargins
{
	private readonly Color color;

	private readonly Insets margins;

	public ColorMargins()
		: this(Color.Empty)
	{
	}

	public ColorMargins(Color color)
		: this(color, new Insets(0.0, 0.0, 0.0, 0.0))
	{
	}

	public ColorMargins(Color color, Insets margins)
	{
		this.color = color;
		this.margins = margins;
	}

	public Color GetColor()
	{
		return color;
	}

	public Insets GetMargins()
	{
		return margins;
	}
}
