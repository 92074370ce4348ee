/*
 * Holds a source and a target color, both fixed at construction and read back through two accessor
 * methods.
 */
using System.Drawing;

internal class ColorChangeEffectNode : Spire.Presentation.Drawing.EffectNode
{
	private Color fromColor;

	private Color toColor;

	internal ColorChangeEffectNode(Color source, Color target)
	{
		fromColor = source;
		toColor = target;
	}

	public Color FromColor()
	{
		return fromColor;
	}

	public Color ToColor()
	{
		return toColor;
	}
}
