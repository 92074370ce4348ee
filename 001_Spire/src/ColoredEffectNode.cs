/*
 * EffectNode subtype constructed from a System.Drawing.Color, with no other members.
 */
using System.Drawing;
using Spire.Presentation.Drawing;

internal class ColoredEffectNode : EffectNode
{
	internal ColoredEffectNode(System.Drawing.Color color)
	{

	}
}
