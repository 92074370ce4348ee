/*
 * Holds the style and geometry values of a shape: a Brush2 source, two colors, sixteen doubles and
 * two flags. Each value is read through a parameterless method and written through a one-argument
 * overload of the same name. Every setter stores its value as given, with no range check or side
 * effect.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Web;
using System.Windows.Forms;

internal partial class ShapeProperties
{

    /// <summary>
    /// Stays null until Source(value) is called.
    /// </summary>
    private Brush2 source;

    private Color strokeColor;

    private Color fillColor;

    private double width;

    private double height;

    private double x;

    private double y;

    private double radius;

    private double gap;

    private double thickness;

    private double angle;

    /// <summary>
    /// Like the other doubles, this starts at 0 and accepts any value, including negative numbers
    /// and NaN.
    /// </summary>
    private double opacity;

    private double offset;

    private double scale;

    private double spacing;

    private double margin;

    private double rotation;

    /// <summary>
    /// Both flags default to false, so a new instance reports itself as not visible until
    /// IsVisible(true) is called.
    /// </summary>
    private bool isVisible;

    private bool isLocked;

    /// <summary>
    /// The getter and setter overloads share one name and differ only in having a parameter, so a
    /// call with no argument reads and a call with one argument writes.
    /// </summary>
    internal Brush2 Source()
    {
        return source;
    }

    internal void Source(Brush2 value)
    {
        source = value;
    }

    internal Color StrokeColor()
    {
        return strokeColor;
    }

    internal void StrokeColor(Color value)
    {
        strokeColor = value;
    }

    internal Color FillColor()
    {
        return fillColor;
    }

    internal void FillColor(Color value)
    {
        fillColor = value;
    }

    internal double Width()
    {
        return width;
    }

    internal void Width(double value)
    {
        width = value;
    }

    internal double Height()
    {
        return height;
    }

    internal void Height(double value)
    {
        height = value;
    }

    internal double X()
    {
        return x;
    }

    internal void X(double value)
    {
        x = value;
    }

    internal double Y()
    {
        return y;
    }

    internal void Y(double value)
    {
        y = value;
    }

    internal double Radius()
    {
        return radius;
    }

    internal void Radius(double value)
    {
        radius = value;
    }

    internal double Gap()
    {
        return gap;
    }

    internal void Gap(double value)
    {
        gap = value;
    }

    internal double Thickness()
    {
        return thickness;
    }

    internal void Thickness(double value)
    {
        thickness = value;
    }

    internal double Angle()
    {
        return angle;
    }

    internal void Angle(double value)
    {
        angle = value;
    }

    internal double Opacity()
    {
        return opacity;
    }

    internal void Opacity(double value)
    {
        opacity = value;
    }

    internal double Offset()
    {
        return offset;
    }

    internal void Offset(double value)
    {
        offset = value;
    }

    internal double Scale()
    {
        return scale;
    }

    internal void Scale(double value)
    {
        scale = value;
    }

    internal double Spacing()
    {
        return spacing;
    }

    internal void Spacing(double value)
    {
        spacing = value;
    }

    internal double Margin()
    {
        return margin;
    }

    internal void Margin(double value)
    {
        margin = value;
    }

    internal double Rotation()
    {
        return rotation;
    }

    internal void Rotation(double value)
    {
        rotation = value;
    }

    internal bool IsVisible()
    {
        return isVisible;
    }

    internal void IsVisible(bool value)
    {
        isVisible = value;
    }

    internal bool IsLocked()
    {
        return isLocked;
    }

    /// <summary>
    /// The lock flag is only stored; nothing here checks it before the other setters change their
    /// values.
    /// </summary>
    internal void IsLocked(bool value)
    {
        isLocked = value;
    }
};
