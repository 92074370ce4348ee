/*
 * Holds one Color, fixed at construction, as an effect node that returns it unchanged.
 */
using System.Drawing;
using Spire.Presentation.Drawing;

internal class ColorEffectNode : EffectNode
{
    private Color color;

    public ColorEffectNode(Color color)
    {
        this.color = color;
    }

    public Color GetColor()
    {
        return color;
    }
}
