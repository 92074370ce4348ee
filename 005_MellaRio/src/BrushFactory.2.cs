/*
 * Builds GDI+ brushes from a BrushPalette and fills rectangles with them. Gradient palettes become
 * path brushes over a rectangle-shaped GraphicsPath, and all other palettes become solid brushes.
 * PaintWithBrush creates one brush per call and disposes it after the fill, while the CreateBrush
 * overloads hand the brush to the caller to dispose.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct BrushFactory
{
    public static void PaintWithBrush(RenderContext A_0, RectangleF A_1, BrushPalette A_2)
    {
        // A fill type of 0 draws nothing and creates no brush.
        if (A_2.GetFillType() != 0)
        {
            using (Brush val = CreateBrush(A_2, A_1))
            {
                A_0.FillRectangle(val, A_1);
            }
        }
    }

    public static Brush CreateBrush(BrushPalette A_0, RectangleF A_1)
    {
        return CreateBrush(A_0, A_1, false);
    }

    public static Brush CreateBrush(BrushPalette A_0, RectangleF A_1, bool A_2)
    {
        Brush val = null;
        // A gradient palette ignores the flag's color choice here and passes the flag on to the
        // gradient instead.
        if (A_0.IsGradient())
        {
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(A_1);
            val = A_0.GetGradient().CreatePathBrush(path, A_2, 1f);
        }
        else if (A_2)
        {
            val = new SolidBrush(A_0.GetAlternateColor());
        }
        else
        {
            val = new SolidBrush(A_0.GetColor());
        }
        return val;
    }

    public static Brush CreateBrush(BrushPalette A_0, RectangleF A_1, float A_2)
    {
        Brush val = null;
        if (A_0.IsGradient())
        {
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(A_1);
            val = A_0.GetGradient().CreatePathBrush(path, false, A_2);
        }
        else
        {
            // Each RGB channel is scaled by A_2, e.g. red 200 at 0.5 gives 100; FromArgb with
            // three channels makes the color opaque and throws if a scaled channel passes 255.
            Color val3 = Color.FromArgb((int)(ColorUtil.GetRed(A_0.GetColor()) * A_2), (int)(ColorUtil.GetGreen(A_0.GetColor()) * A_2), (int)(ColorUtil.GetBlue(A_0.GetColor()) * A_2));
            // An empty palette color yields Color.Empty rather than the scaled channels.
            if (ColorUtil.IsEmpty(A_0.GetColor()))
            {
                val3 = Color.Empty;
            }
            val = new SolidBrush(val3);
        }
        return val;
    }
}
