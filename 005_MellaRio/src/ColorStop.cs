using System.Drawing;

internal partial class ColorStop
{
    private System.Drawing.Color tint;
    private float opacity;

    public System.Drawing.Color Tint
    {
        get { return this.tint; }
        set { this.tint = value; }
    }

    public float Opacity
    {
        get { return this.opacity; }
        set { this.opacity = value; }
    }

    /// <summary>
    /// A_0 must not be null. Opacity must be exactly equal as a float, so values differing only by
    /// rounding do not match.
    /// </summary>
    internal bool MatchesStyle(ColorStop A_0)
    {
        if (this.Opacity != A_0.Opacity)
        {
            return false;
        }
        // Channels are compared instead of using Color.Equals, so a named colour matches an
        // unnamed one with the same ARGB values.
        Color color = this.Tint;
        if (color.A != A_0.Tint.A)
        {
            return false;
        }
        Color color3 = this.Tint;
        if (color3.R != A_0.Tint.R)
        {
            return false;
        }
        Color color4 = this.Tint;
        if (color4.G != A_0.Tint.G)
        {
            return false;
        }
        Color color2 = this.Tint;
        if (color2.B != A_0.Tint.B)
        {
            return false;
        }
        return true;
    }
}
