/*
 * Bundles a graphics path with the brush and pen used to draw it, plus a flag the constructor
 * stores as Filled.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

sealed class ShapeStyle4
{
    internal GraphicsPath Path;
    internal Brush brush;
    internal Pen Outline;
    internal bool Filled;
    internal ShapeStyle4(GraphicsPath gpp,Brush b,Pen p,bool valid)
    {
        Path =gpp;
        brush =b;
        Outline =p;
        Filled =valid;
    }
    public GraphicsPath GetPath()
    {
        return Path;
    }
}
