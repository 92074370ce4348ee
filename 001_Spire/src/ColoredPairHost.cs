/*
 * Creates a fill and a border from one chart model, both centered with an empty color, and returns
 * these same two objects as the interface's primary and secondary values.
 */
using System.Drawing;
#pragma warning disable 1591
internal class ColoredPairHost : IPrimaryAndSecondaryPair
{
    private PathStyle border;
    private AxisOwner fill;
    internal ColoredPairHost(ChartModel A_0)
    {
        this.fill = new AxisOwner(A_0, ExtendedIndex.Fifth);
        // Unlike the fill, the border is also given this host itself and the bottom side.
        this.border = new PathStyle(A_0, this, BorderSide.Bottom);
        this.border.SetAlignment(SixAlignment.Center);
        this.border.SetColor(Color.Empty);
        this.fill.SetAlignment(SixAlignment.Center);
        this.fill.SetColor(Color.Empty);
    }
    internal AxisOwner GetFill() {
        return this.fill;
    }
    public IFormatSettings Primary() {
        return this.fill;
    }
    internal PathStyle GetBorder() {
        return this.border;
    }
    public IColorFill Secondary() {
        return this.border;
    }
}
