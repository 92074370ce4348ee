/*
 * Builds a rounded-rectangle outline and lays out text inside it. The path method sets the
 * cornerRadius field, which DrawContent then reads to offset the text for some shape kinds. The
 * path must therefore be built before DrawContent runs, or the text offset will not match the
 * drawn corners.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedRectangleShape : ShapePainter2 {
    /// <summary>
    /// Set only by the path method, so it stays zero until that method has run.
    /// </summary>
    private float cornerRadius;

    internal RoundedRectangleShape(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style) {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds) {
        GraphicsPath path = new GraphicsPath();
        // Radius defaults to 20 percent of the shorter side and can be replaced by hex.armr.mmn[0]
        // / 100000 of it. On a 200 by 100 box the default is 20, and a value of 50000 gives 50, a
        // fully rounded end.
        cornerRadius = Math.Min(bounds.Width, bounds.Height) * 0.2f;
        
        if (hex.armr != null)
        {
            if (hex.armr.mmn.Count > 0)
            {
                cornerRadius = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(hex.armr.mmn[0]) / 100000f;
            }
        }

        if (cornerRadius <= 0f)
        {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }

        float diameter = cornerRadius * 2f;
        SizeF size = new SizeF(diameter, diameter);
        RectangleF rect = new RectangleF(bounds.Location, size);

        // Arcs are added clockwise, starting at the top-left corner (180 to 270 degrees), with the
        // square moved to each corner in turn. GraphicsPath joins consecutive arcs with straight
        // edges.
        path.AddArc(rect, 180f, 90f);
        rect.X = bounds.Right - diameter;
        path.AddArc(rect, 270f, 90f);

        rect.Y = bounds.Bottom - diameter;
        path.AddArc(rect, 0f, 90f);

        rect.X = bounds.Left;
        path.AddArc(rect, 90f, 90f);

        path.CloseFigure();
        return path;
    }

    internal override void DrawContent() {
        RectangleF rectangleF = hex.arnm();
        if (!hex.arno().akxz())
        {
            // Pulls the text area in by half of hex.arno().akyf() on every side.
            float inset = hex.arno().akyf() / 2f;
            rectangleF.Inflate(-inset, -inset);
        }
        float lineSpacing = LabelLayout3.LineSpacing(hex.arnp());
        ShapeKind2 kind = hex.arnr();
        if (kind == (ShapeKind2)7 || kind == (ShapeKind2)9)
        {
            // Kinds 7 and 9 shift the text right and down by a fraction of the corner radius plus
            // the line spacing. Kinds 0 and 8 only narrow it by the line spacing.
            rectangleF.X += cornerRadius * 0.25f + lineSpacing;
            rectangleF.Y += cornerRadius * 0.28f + lineSpacing;
        }
        else
        {
            if (kind == (ShapeKind2)0 || kind == (ShapeKind2)8)
            {
                rectangleF.Width -= lineSpacing;
            }
        }
        if (rectangleF.Height < hex.arnp().Height)
        {
            // An area shorter than hex.arnp().Height is grown to that height about its vertical
            // centre. For example, height 10 against 20 moves Y up by 5.
            float height = (hex.arnp().Height - rectangleF.Height) / 2f;
            rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - height, rectangleF.Width, hex.arnp().Height);
        }
        LabelLayout3.DrawRotatedText(Graphics, 
            hex, 
            rectangleF, 
            hex.arob(), 
            hex.arnv(), 
            hex.arnp(), 
            hex.arnq(), 
            hex.arnr(), 
            hex.arnt());
    }
}
