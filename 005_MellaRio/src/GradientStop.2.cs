/*
 * Holds one gradient stop's colour and position through get and set method pairs and compares two
 * stops by value.
 */
using System.Drawing.Imaging;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class GradientStop
{
    private System.Drawing.Color color;
    private float position;
    public System.Drawing.Color Color()
    {
        return color;
    }
    public void Color(System.Drawing.Color value)
    {
        color = value;
    }
    public float Position()
    {
        return position;
    }
    public void Position(float value)
    {
        position = value;
    }
    /// <summary>
    /// Compares the position exactly and then the A, R, G and B bytes, so Color.Red and
    /// Color.FromArgb(255, 255, 0, 0) count as the same even though Color.Equals tells them apart.
    /// A NaN position never matches, and a null other throws NullReferenceException.
    /// </summary>
    internal bool IsSameAs(GradientStop other)
    {
        if (Position() != other.Position())
        {
            return false;
        }
        System.Drawing.Color alphaSource = Color();
        if (alphaSource.A != other.Color().A)
        {
            return false;
        }
        System.Drawing.Color redSource = Color();
        if (redSource.R != other.Color().R)
        {
            return false;
        }
        System.Drawing.Color greenSource = Color();
        if (greenSource.G != other.Color().G)
        {
            return false;
        }
        System.Drawing.Color blueSource = Color();
        if (blueSource.B != other.Color().B)
        {
            return false;
        }
        return true;
    }
}
