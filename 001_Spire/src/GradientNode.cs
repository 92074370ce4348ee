/*
 * Holds a start colour, an end colour and a reversal flag, all set once in the constructor and
 * exposed read-only; nothing here computes or applies the gradient.
 */
using System.Drawing;
using Spire.Presentation.Drawing;

internal class GradientNode : EffectNode
{
    Color startColor, endColor;
    bool reversed;

    internal GradientNode(Color startColor, Color endColor, bool reversed)
    {
        this.startColor = startColor;
        this.endColor = endColor;
        this.reversed = reversed;
    }

    public Color StartColor
    {
        get { return startColor; }
    }

    public Color EndColor
    {
        get { return endColor; }
    }

    public bool IsReversed
    {
        get { return reversed; }
    }
}
