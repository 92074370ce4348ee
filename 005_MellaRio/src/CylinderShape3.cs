/*
 * Builds the outline of a box whose top and bottom edges are wavy, each made of two elliptical
 * half-arcs, joined by straight sides. Every arc's ellipse is half the box width and a fifth of
 * its height, so the waves stay in the top and bottom 20% bands. Values of element.arlj other than
 * 1 to 4 give an empty path.
 */
using System.Drawing.Drawing2D;

internal class CylinderShape3 : ShapeElement
{
    
    internal CylinderShape3(RenderContext context, float originX, float originY, ShapeStyle3 style)
        : base(context, originX, originY, style)
    {
        
    }
    
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        
        
        GraphicsPath path = new GraphicsPath();
        
        // Cases 2 and 4 bend the left half of each edge upward and the right half downward, and
        // cases 1 and 3 do the opposite.
        switch (this.element.arlj)
        {
            
            case 2:
            case 4:
                path.AddArc(left, top, 0.5f * width, 0.2f * height, 180f, 180f);
                path.AddArc(left + bounds.Width * 0.5f, top, 0.5f * width, 0.2f * height, 180f, -180f);
                // The arc ends sit at 0.1 and 0.9 of the height, so for a 100x50 box the right
                // side runs from y 5 to 45.
                path.AddLine(left + width, top + 0.1f * height, left + width, top + 0.9f * height);
                path.AddArc(left + bounds.Width * 0.5f, top + 0.8f * height, 0.5f * width, 0.2f * height, 0f, 180f);
                path.AddArc(left, top + 0.8f * height, 0.5f * width, 0.2f * height, 0f, -180f);
                path.AddLine(left, top + 0.9f * height, left, top + 0.1f * height);
                
                break;
            
            case 1:
            case 3:
                path.AddArc(left, top, 0.5f * width, 0.2f * height, 180f, -180f);
                path.AddArc(left + 0.5f * width, top, 0.5f * width, 0.2f * height, 180f, 180f);
                path.AddLine(left + width, top + 0.1f * height, left + width, top + 0.9f * height);
                path.AddArc(left + 0.5f * width, top + 0.8f * height, 0.5f * width, 0.2f * height, 0f, -180f);
                path.AddArc(left, top + 0.8f * height, 0.5f * width, 0.2f * height, 0f, 180f);
                path.AddLine(left, top + 0.9f * height, left, top + 0.1f * height);
                break;
        }
        return path;
    }
}
