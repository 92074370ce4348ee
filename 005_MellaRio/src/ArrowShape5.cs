/*
 * Builds a twelve-point arrow polygon inside the given bounds, and its constructor first hands the
 * canvas a mirroring matrix chosen by Shape.ausl. Up to three adjustment values from
 * Shape.ausx.agtn are read on a 21600-unit scale. Each value is scaled once by the width and once
 * by the height. Any value not supplied falls back to a fixed default, so the same point list
 * serves every adjustment count.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Arrow shape
/// </summary>
internal class ArrowShape5 : ShapeRenderer3
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="context">Render context</param>
    /// <param name="left">left edge</param>
    /// <param name="top">top edge</param>
    /// <param name="style">Shape style</param>
    internal ArrowShape5(RenderContext2 context, float left, float top, ShapeStyle style)
        : base(context, left, top, style)
    {
        // Only ausl values 2, 3 and 4 change the canvas; any other value leaves the drawing
        // unmirrored.
        switch (this.Shape.ausl)
        {
            case 2:
                // Maps y to autj() - y, flipping the drawing top to bottom within a span of
                // autj().
                this.Canvas.__n6b86b273ff34fce19d6b804e(new Matrix(1, 0, 0, -1, 0, this.Shape.autj()));
                break;
            case 4:
                // Maps x to auth() - x, flipping the drawing left to right within a span of
                // auth().
                this.Canvas.__n6b86b273ff34fce19d6b804e(new Matrix(-1, 0, 0, 1, this.Shape.auth(), 0));
                break;
            case 3:
                // Negates both axes and shifts by auth() and autj(), which combines the two flips
                // above.
                this.Canvas.__n6b86b273ff34fce19d6b804e(new Matrix(-1, 0, 0, -1, this.Shape.auth(), this.Shape.autj()));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// convert from shapetype to GraphicsPath object
    /// </summary>
    /// <returns>GraphicsPath object</returns>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {

        float left = bounds.X, top = bounds.Y, width = bounds.Width, height = bounds.Height;
        // adj0 to adj2 are horizontal offsets and adj3 to adj5 the matching vertical ones; in
        // every branch adj3 uses the same source as adj0, adj4 as adj1 and adj5 as adj2.
        float adj0 = 0, adj1 = 0, adj2 = 0, adj3 = 0, adj4 = 0, adj5 = 0;
        if (this.Shape.ausx.agtn.Count == 2)
        {
            // With two adjustments the first offset keeps its fixed default and the list supplies
            // the second and third; for example, width 216 gives adj0 = 216 * 9146 / 21600 =
            // 91.46.
            adj0 = width * 9146 / 21600;
            adj1 = width * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600;
            adj2 = width * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[1]).xzz()) / 21600;
            adj3 = height * 9146 / 21600;
            adj4 = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600;
            adj5 = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[1]).xzz()) / 21600;
        }
        else if (this.Shape.ausx.agtn.Count==3)
        {
            // Three adjustments set all three offsets from the list, in list order.
            adj0 = width * (Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600);
            adj1 = width * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[1]).xzz()) / 21600;
            adj2 = width * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[2]).xzz()) / 21600;
            adj3 = height * (Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600);
            adj4 = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[1]).xzz()) / 21600;
            adj5 = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[2]).xzz()) / 21600;
        }
        else if (this.Shape.ausx.agtn.Count == 1)
        {
            // A single adjustment replaces only the first offset; the other two keep their
            // defaults.
            adj0 = width * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600;
            adj1 = width * 18486 / 21600;
            adj2 = width * 6314 / 21600;

            adj3 = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600;
            adj4 = height * 18486 / 21600;
            adj5 = height * 6314 / 21600;
        }
        else
        {
            // No adjustments, or more than three, give the defaults for all six offsets.
            adj0 = width * 9146 / 21600;
            adj1 = width * 18486 / 21600;
            adj2 = width * 6314 / 21600;
            adj3 = height * 9146/ 21600;
            adj4 = height * 18486 / 21600;
            adj5 = height * 6314 / 21600;
        }            
        GraphicsPath path = new GraphicsPath();

        // Point 6 is the apex, on the top edge halfway between adj0 and the right edge; with width
        // 216 and the default adj0 of 91.46 it lies 153.73 to the right of left.
        PointF[] points = new PointF[] {  
            new PointF(left, top + (height - adj3) / 2 + adj3),
            new PointF(left + adj2, top + adj3),
            new PointF(left + adj2, top + (height - adj4) + adj3),
            new PointF(left + adj0 + (width - adj1), top + (height - adj4) + adj3),
            new PointF(left + adj0 + (width - adj1), top + adj5),
            new PointF(left + adj0, top + adj5),
            new PointF(left + adj0 + (width - adj0) / 2, top),
            new PointF(left + adj0 + (width - adj0), top + adj5),
            new PointF(left + adj1, top + adj5),
            new PointF(left + adj1, top + adj4),
            new PointF(left + adj2, top + adj4),
            new PointF(left + adj2, top + height)
        };
        // AddPolygon joins the last point back to the first, so the outline closes without
        // repeating point 0.
        path.AddPolygon(points);
        return path;
    }
}
