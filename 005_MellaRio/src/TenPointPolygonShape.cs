/*
 * Builds a ten-point double-headed arrow running vertically: triangular heads at the top and
 * bottom of the bounds, joined by a centred rectangular shaft of width right. The first adjustment
 * in element.arlw sets the shaft width as a fraction of the box width and the second sets the head
 * length, with 50000 used when arlw is null or its list is empty. Points are placed relative to
 * originX and originY rather than bounds.X and bounds.Y, so only the size of bounds shapes the
 * outline. All four arlj cases produce the same outline.
 */
using System;

using System.Drawing.Drawing2D;

internal class TenPointPolygonShape : ShapeElement
{
    
    internal TenPointPolygonShape(RenderContext context, float originX, float originY, ShapeStyle3 style)
        : base(context, originX, originY, style)
    {
        
    }
    
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
    {
        // right becomes the shaft width and bottom the y offset where the lower head begins; every
        // branch overwrites both.
        float right = 1f;
        float bottom = 1f;
        float ratio;
        System.Drawing.PointF[] pTs = new System.Drawing.PointF[10];
        GraphicsPath path = new GraphicsPath();
        
        if (this.element.arlw != null)
        {
            
            if (this.element.arlw.mls.Count <= 0)
            {
                
                // By default the shaft is half the box width and each head is half the narrower
                // side long.
                right = bounds.Width * 0.5f;
                // The ratio is clamped to at least 1 here, in the default branch and when explicit
                // adjustments are given.
                ratio = bounds.Height > bounds.Width ? bounds.Height / bounds.Width : 1f;
                // For a 100x200 box with defaults, right = 50, ratio = 2 and bottom = 200 * (1 -
                // 50000 / 200000) = 150, so the heads span y 0 to 50 and 150 to 200 and the shaft
                // x 25 to 75.
                bottom = bounds.Height * (1f - 50000f / (100000f * ratio));
            }
            else
            {
                // Adjustment values are in 1/100000 units, so 50000 gives half the box width. A
                // list with only one entry keeps the default second factor of 50000.
                right = bounds.Width * Convert.ToSingle(this.element.arlw.mls[0]) / 100000f;
                ratio = bounds.Height > bounds.Width ? bounds.Height / bounds.Width : 1f;
                bottom = bounds.Height * (1f - (this.element.arlw.mls.Count > 1 ? Convert.ToSingle(this.element.arlw.mls[1]) : 50000f) / (100000f * ratio));
            }
        }
        else
        {
            right = bounds.Width * 0.5f;
            
            ratio = bounds.Height > bounds.Width ? bounds.Height / bounds.Width : 1f;
            // For a square box with defaults, bottom is half the height, so the two heads meet and
            // the shaft has zero length.
            bottom = bounds.Height * (1f - 50000f / (100000f * ratio));
        }
        
        // With no shaft, two figures are tried that return early; they are laid out horizontally
        // and point right like those of the seven-point shape, and the first test compares bottom,
        // a height-based offset, with the box width.
        if (right <= 0f)
        {
            // This open figure is a line from the left middle to the right middle and a
            // full-height line on the right edge.
            if (bottom == bounds.Width)
            {
                pTs[0] = new System.Drawing.PointF(originX, bounds.Height / 2 + originY);
                pTs[1] = new System.Drawing.PointF(bounds.Width + originX, originY);
                pTs[2] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height / 2 + originY);
                pTs[3] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height + originY);
                
                path.AddLine(pTs[0], pTs[2]);
                path.AddLine(pTs[1], pTs[2]);
                path.AddLine(pTs[2], pTs[3]);
                return path;
            }
            
            // A closed triangle from the two left corners to the right middle, used when the head
            // length reaches the full height.
            if (bottom <= 0f)
            {
                pTs[0] = new System.Drawing.PointF(originX, originY);
                pTs[1] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height / 2 + originY);
                pTs[2] = new System.Drawing.PointF(originX, bounds.Height + originY);
                
                path.AddLine(pTs[0], pTs[1]);
                path.AddLine(pTs[1], pTs[2]);
                path.AddLine(pTs[2], pTs[0]);
                return path;
            }
        }
        
        // The three branches hold identical formulas, so arlj values 1 to 4 give the same outline.
        switch (this.element.arlj)
        {
            
            case 1:
                // The points run from the top head's left base corner up to the apex, down the
                // right side of the shaft, round the bottom apex and back up the left side of the
                // shaft.
                pTs[0] = new System.Drawing.PointF(originX, bounds.Height - bottom + originY);
                pTs[1] = new System.Drawing.PointF(bounds.Width / 2 + originX, 0 + originY);
                pTs[2] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height - bottom + originY);
                // (width - right) / 2 is the shaft's left inset, so adding right gives its right
                // edge.
                pTs[3] = new System.Drawing.PointF((bounds.Width - right) / 2 + right + originX, bounds.Height - bottom + originY);
                pTs[4] = new System.Drawing.PointF((bounds.Width - right) / 2 + right + originX, bottom + originY);
                pTs[5] = new System.Drawing.PointF(bounds.Width + originX, bottom + originY);
                pTs[6] = new System.Drawing.PointF(bounds.Width / 2 + originX, bounds.Height + originY);
                pTs[7] = new System.Drawing.PointF(0 + originX, bottom + originY);
                pTs[8] = new System.Drawing.PointF((bounds.Width - right) / 2 + originX, bottom + originY);
                pTs[9] = new System.Drawing.PointF((bounds.Width - right) / 2 + originX, bounds.Height - bottom + originY);
                break;
            
            case 2:
                pTs[0] = new System.Drawing.PointF(originX, bounds.Height - bottom + originY);
                pTs[1] = new System.Drawing.PointF(bounds.Width / 2 + originX, 0 + originY);
                pTs[2] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height - bottom + originY);
                pTs[3] = new System.Drawing.PointF((bounds.Width - right) / 2 + right + originX, bounds.Height - bottom + originY);
                pTs[4] = new System.Drawing.PointF((bounds.Width - right) / 2 + right + originX, bottom + originY);
                pTs[5] = new System.Drawing.PointF(bounds.Width + originX, bottom + originY);
                pTs[6] = new System.Drawing.PointF(bounds.Width / 2 + originX, bounds.Height + originY);
                pTs[7] = new System.Drawing.PointF(0 + originX, bottom + originY);
                pTs[8] = new System.Drawing.PointF((bounds.Width - right) / 2 + originX, bottom + originY);
                pTs[9] = new System.Drawing.PointF((bounds.Width - right) / 2 + originX, bounds.Height - bottom + originY);
                break;
            
            case 3:
            case 4:
                pTs[0] = new System.Drawing.PointF(originX, bounds.Height - bottom + originY);
                pTs[1] = new System.Drawing.PointF(bounds.Width / 2 + originX, 0 + originY);
                pTs[2] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height - bottom + originY);
                pTs[3] = new System.Drawing.PointF((bounds.Width - right) / 2 + right + originX, bounds.Height - bottom + originY);
                pTs[4] = new System.Drawing.PointF((bounds.Width - right) / 2 + right + originX, bottom + originY);
                pTs[5] = new System.Drawing.PointF(bounds.Width + originX, bottom + originY);
                pTs[6] = new System.Drawing.PointF(bounds.Width / 2 + originX, bounds.Height + originY);
                pTs[7] = new System.Drawing.PointF(0 + originX, bottom + originY);
                pTs[8] = new System.Drawing.PointF((bounds.Width - right) / 2 + originX, bottom + originY);
                pTs[9] = new System.Drawing.PointF((bounds.Width - right) / 2 + originX, bounds.Height - bottom + originY);
                break;
        }
        
        // Joining the ten points in order and closing the figure returns to pTs[0], giving one
        // outline traced clockwise on screen.
        path.AddLine(pTs[0], pTs[1]);
        path.AddLine(pTs[1], pTs[2]);
        path.AddLine(pTs[2], pTs[3]);
        path.AddLine(pTs[3], pTs[4]);
        path.AddLine(pTs[4], pTs[5]);
        path.AddLine(pTs[5], pTs[6]);
        path.AddLine(pTs[6], pTs[7]);
        path.AddLine(pTs[7], pTs[8]);
        path.AddLine(pTs[8], pTs[9]);
        path.AddLine(pTs[9], pTs[0]);
        path.CloseFigure();
        return path;
    }
}
