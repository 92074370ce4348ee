/*
 * Builds a seven-point arrow outline inside the given bounds: a rectangular shaft of thickness
 * right, centred vertically, ending in a triangular head. Values in element.arlw set the shaft
 * thickness and head length, and 50000 is used for each when arlw is null or its list is empty.
 * Cases 1 and 2 of element.arlj point the head at the right edge, and cases 3 and 4 point it at
 * the left edge. A shaft thickness of zero or less, combined with a zero head length or one at
 * least as long as the box, produces a simpler line or triangle figure instead.
 */
using System;

using System.Drawing.Drawing2D;

internal class SevenPointPolygonShape : ShapeElement
{
    
    internal SevenPointPolygonShape(RenderContext context, float originX, float originY, ShapeStyle3 style)
        : base(context, originX, originY, style)
    {
        
    }
    
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
    {
        // right holds the shaft thickness and bottom the x offset where the head starts for a
        // right-pointing arrow; every branch below overwrites both starting values.
        float right = 1f;
        float bottom = 1f;
        System.Drawing.PointF[] pTs = new System.Drawing.PointF[7];
        GraphicsPath path = new GraphicsPath();
        // The head length is divided by this width-to-height ratio, so for wide boxes the head is
        // measured against the height; the ratio is reset to 1 when the box is taller than wide.
        float ratio = bounds.Width / bounds.Height;
        
        if (this.element.arlw != null)
        {
            
            // An empty adjustment list is treated exactly like a missing one.
            if (this.element.arlw.mls.Count <= 0)
            {
                
                right = bounds.Height * 0.5f;
                if (bounds.Width < bounds.Height)
                {
                    ratio = 1f;
                }
                // For a 200x100 box with defaults, right = 50, ratio = 2 and bottom = 200 * (1 -
                // 50000 / 200000) = 150, so the head spans x 150 to 200 and the shaft y 25 to 75.
                bottom = bounds.Width * (1f - 50000f / (100000f * ratio));
            }
            else
            {
                // With explicit adjustments, index 0 sets the shaft thickness and index 1 the head
                // length. A list with only one entry keeps the default head length of 50000.
                right = bounds.Height * Convert.ToSingle(this.element.arlw.mls[0]) / 100000f;
                if (bounds.Width < bounds.Height)
                {
                    ratio = 1f;
                }
                bottom = bounds.Width * (1f - (this.element.arlw.mls.Count > 1 ? Convert.ToSingle(this.element.arlw.mls[1]) : 50000f) / (100000f * ratio));
            }
        }
        else
        {
            right = bounds.Height * 0.5f;
            if (bounds.Width < bounds.Height)
            {
                ratio = 1f;
            }
            bottom = bounds.Width * (1f - 50000f / (100000f * ratio));
        }
        
        // With no shaft, two figures are tried that return early, and both point right whatever
        // arlj holds; any other head length falls through to the normal outline.
        if (right <= 0f)
        {
            // With a zero head length, the path is a horizontal line from the left middle to the
            // right middle plus a full-height line on the right edge, left open.
            if (bottom == bounds.Width)
            {
                pTs[0] = new System.Drawing.PointF(bounds.X, bounds.Height / 2 + bounds.Y);
                pTs[1] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Y);
                pTs[2] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height / 2 + bounds.Y);
                pTs[3] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
                path.AddLine(pTs[0], pTs[2]);
                path.AddLine(pTs[1], pTs[2]);
                path.AddLine(pTs[2], pTs[3]);
                return path;
            }
            
            // When the head length is at least the box width, the path is a closed triangle from
            // the two left corners to the right middle.
            if (bottom <= 0f)
            {
                pTs[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
                pTs[1] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height / 2 + bounds.Y);
                pTs[2] = new System.Drawing.PointF(bounds.X, bounds.Height + bounds.Y);
                
                path.AddLine(pTs[0], pTs[1]);
                path.AddLine(pTs[1], pTs[2]);
                path.AddLine(pTs[2], pTs[0]);
                return path;
            }
        }
        
        switch (this.element.arlj)
        {
            
            // Cases 1 and 2 compute identical points: the tail is on the left edge, the head base
            // at x = bottom and the tip at the right middle.
            case 1:
                pTs[0] = new System.Drawing.PointF(bounds.X, (bounds.Height - right) / 2 + bounds.Y);
                pTs[1] = new System.Drawing.PointF(bottom + bounds.X, (bounds.Height - right) / 2 + bounds.Y);
                pTs[2] = new System.Drawing.PointF(bottom + bounds.X, bounds.Y);
                pTs[3] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height / 2 + bounds.Y);
                pTs[4] = new System.Drawing.PointF(bottom + bounds.X, bounds.Height + bounds.Y);
                pTs[5] = new System.Drawing.PointF(bottom + bounds.X, bounds.Height - (bounds.Height - right) / 2 + bounds.Y);
                pTs[6] = new System.Drawing.PointF(bounds.X, bounds.Height - (bounds.Height - right) / 2 + bounds.Y);
                break;
            
            case 2:
                pTs[0] = new System.Drawing.PointF(bounds.X, (bounds.Height - right) / 2 + bounds.Y);
                pTs[1] = new System.Drawing.PointF(bottom + bounds.X, (bounds.Height - right) / 2 + bounds.Y);
                pTs[2] = new System.Drawing.PointF(bottom + bounds.X, bounds.Y);
                pTs[3] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height / 2f + bounds.Y);
                pTs[4] = new System.Drawing.PointF(bottom + bounds.X, bounds.Height + bounds.Y);
                pTs[5] = new System.Drawing.PointF(bottom + bounds.X, bounds.Height - (bounds.Height - right) / 2 + bounds.Y);
                pTs[6] = new System.Drawing.PointF(bounds.X, bounds.Height - (bounds.Height - right) / 2 + bounds.Y);
                break;
            
            // This is the mirror image, with the tip at the left middle, the head base at x =
            // width - bottom and the shaft reaching the right edge.
            case 3:
                
                pTs[0] = new System.Drawing.PointF(bounds.X, bounds.Height / 2 + bounds.Y);
                pTs[1] = new System.Drawing.PointF(bounds.Width - bottom + bounds.X, bounds.Y);
                pTs[2] = new System.Drawing.PointF(bounds.Width - bottom + bounds.X, (bounds.Height - right) / 2 + bounds.Y);
                pTs[3] = new System.Drawing.PointF(bounds.Width + bounds.X, (bounds.Height - right) / 2 + bounds.Y);
                pTs[4] = new System.Drawing.PointF(bounds.Width + bounds.X, (bounds.Height - right) / 2 + right + bounds.Y);
                pTs[5] = new System.Drawing.PointF(bounds.Width - bottom + bounds.X, bounds.Height - (bounds.Height - right) / 2 + bounds.Y);
                pTs[6] = new System.Drawing.PointF(bounds.Width - bottom + bounds.X, bounds.Height + bounds.Y);
                break;
            
            case 4:
                pTs[0] = new System.Drawing.PointF(bounds.X, bounds.Height / 2 + bounds.Y);
                pTs[1] = new System.Drawing.PointF(bounds.Width - bottom + bounds.X, bounds.Y);
                pTs[2] = new System.Drawing.PointF(bounds.Width - bottom + bounds.X, (bounds.Height - right) / 2 + bounds.Y);
                pTs[3] = new System.Drawing.PointF(bounds.Width + bounds.X, (bounds.Height - right) / 2 + bounds.Y);
                pTs[4] = new System.Drawing.PointF(bounds.Width + bounds.X, (bounds.Height - right) / 2 + right + bounds.Y);
                pTs[5] = new System.Drawing.PointF(bounds.Width - bottom + bounds.X, bounds.Height - (bounds.Height - right) / 2 + bounds.Y);
                pTs[6] = new System.Drawing.PointF(bounds.Width - bottom + bounds.X, bounds.Height + bounds.Y);
                break;
        }
        
        // The seven points are joined in order and the figure is closed, tracing the outline
        // clockwise on screen in every case.
        path.AddLine(pTs[0], pTs[1]);
        path.AddLine(pTs[1], pTs[2]);
        path.AddLine(pTs[2], pTs[3]);
        path.AddLine(pTs[3], pTs[4]);
        path.AddLine(pTs[4], pTs[5]);
        path.AddLine(pTs[5], pTs[6]);
        path.AddLine(pTs[6], pTs[0]);
        path.CloseFigure();
        return path;
    }
}
