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
    /// other must not be null. Opacity must be exactly equal as a float, so values differing only by
    /// rounding do not match.
    /// </summary>
    internal bool MatchesStyle(ColorStop other)
    {
        if (this.Opacity != other.Opacity)
        {
            return false;
        }
        // Channels are compared instead of using Color.Equals, so a named colour matches an
        // unnamed one with the same ARGB values.
        if (this.Tint.A != other.Tint.A)
        {
            return false;
        }
        if (this.Tint.R != other.Tint.R)
        {
            return false;
        }
        if (this.Tint.G != other.Tint.G)
        {
            return false;
        }
        if (this.Tint.B != other.Tint.B)
        {
            return false;
        }
        return true;
    }
}
