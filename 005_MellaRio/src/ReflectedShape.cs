/*
 * Draws a filled rectangle with a three-segment outline whose corner points come from six
 * adjustment values, then lays the style's text inside the rectangle. The constructor first
 * multiplies the drawing transform by a mirror matrix chosen by the flip mode, so every later draw
 * call is reflected within the bounds. DrawShape computes the points, shifts the rectangle by how
 * far they reach past its left or top edge, fills and strokes, then calls DrawContent. DrawContent
 * repeats that arithmetic to place the text rectangle at the same spot, then adjusts it for line
 * width, alignment and shadow before drawing text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ReflectedShape : ShapePainter2
{
    internal ReflectedShape(RenderContext2 context, float x, float y, ShapeStyle5 style)
        : base(context, x, y, style)
    {
        // Mode 3 negates both axes and translates by width and height, a half turn kept inside the
        // bounds; mode 2 mirrors only Y, mode 4 only X; any other mode leaves the transform
        // unchanged.
        switch(Style.FlipMode)
        {
            case 3:
                Graphics.MultiplyTransform(new Matrix(-1, 0, 0, -1, Style.GetBounds().Width, Style.GetBounds().Height));
                break;
            case 2:
                Graphics.MultiplyTransform(new Matrix(1,0,0,-1,0,Style.GetBounds().Height));
                break;
            case 4:
                Graphics.MultiplyTransform(new Matrix(-1,0,0,1,Style.GetBounds().Width,0));
                break;
        }
    }

    internal override void DrawShape()
    {
        GraphicsPath gp = new GraphicsPath();
        float xo = Style.GetLeft();
        float yo = Style.GetTop();
        float w = Style.GetWidth();
        float h = Style.GetHeight();
        float tlx = 0f;
        float tly = 0f;
        float blx = 0f;
        float bly = 0f;
        float brx = 0f;
        float bry = 0f;
        
        // Five or fewer values, or no adjustment list, fall back to the defaults below.
        if(Style.Adjustments != null && Style.Adjustments.Values.Count > 5)
        {
            // Adjustment values are fractions scaled by 100000. A value of -46667 gives -0.46667
            // of the width. The order of the values is [0]=bly, [1]=blx, [2]=bry, [3]=brx,
            // [4]=tly, [5]=tlx. The list holds at least six entries here.
            tlx = Convert.ToSingle(Style.Adjustments.Values[5]) / 100000f * Style.GetWidth();
            tly = Convert.ToSingle(Style.Adjustments.Values[4]) / 100000f * Style.GetHeight();
            blx = Convert.ToSingle(Style.Adjustments.Values[1]) / 100000f * Style.GetWidth();
            bly = Convert.ToSingle(Style.Adjustments.Values[0]) / 100000f * Style.GetHeight();
            brx = Convert.ToSingle(Style.Adjustments.Values[3]) / 100000f * Style.GetWidth();
            bry = Convert.ToSingle(Style.Adjustments.Values[2]) / 100000f * Style.GetHeight();
        }
        else
        {
            // For a 100 by 80 shape these give tl=(-46.667, 90), bl=(-8.333, 15), br=(-16.667,
            // 15).
            tlx = -0.46667f * Style.GetWidth();
            tly = 1.125f * Style.GetHeight();
            blx = -0.08333f * Style.GetWidth();
            bly = 0.1875f * Style.GetHeight();
            brx = -0.16667f * Style.GetWidth();
            bry = 0.1875f * Style.GetHeight();
        }
        
        // The inner ternary picks the smaller (or larger) of the top-left and bottom-left value,
        // and the outer one compares that with the bottom-right value.
        float minX = (brx > (tlx > blx ? blx : tlx) ? (tlx > blx ? blx : tlx) : brx);
        float maxX = (brx < (tlx < blx ? blx : tlx) ? (tlx < blx ? blx : tlx) : brx);
        float minY = (bry > (tly > bly ? bly : tly) ? (tly > bly ? bly : tly) : bry);
        float maxY = (bry < (tly < bly ? bly : tly) ? (tly < bly ? bly : tly) : bry);
        
        float offsetX = 0f;
        float overflowX = 0f;
        float offsetY = 0f;
        float overflowY = 0f;
        
        // Offset moves the rectangle so the leftmost or topmost point lands at the origin;
        // overflow is how far points pass the right or bottom edge. The defaults give
        // offsetX=46.667, offsetY=0, overflowX=0, overflowY=10.
        if(minX < 0)
        {
            offsetX = -minX;
        }
        
        if(minY < 0)
        {
            offsetY = -minY;
        }
        
        if(maxX > w)
        {
            overflowX = maxX - w;
        }
        
        if(maxY > h)
        {
            overflowY = maxY - h;
        }
        
        // Mirroring maps x to w - x, so the rightmost overhang becomes a left overhang of
        // overflowX, which replaces the earlier offset; with the defaults offsetX becomes 0 and
        // tlx becomes 146.667.
        if(Style.IsFlipHorizontal())
        {
            tlx = -tlx + w;
            blx = -blx + w;
            brx = -brx + w;
            offsetX = overflowX;
        }
        
        // With the defaults offsetY becomes 10 and tly becomes -10, so the top-left point lands
        // exactly at yo.
        if(Style.IsFlipVertical())
        {
            tly = -tly + h;
            bly = -bly + h;
            bry = -bry + h;
            offsetY = overflowY;
        }
        
        RectangleF rc = new RectangleF(xo + offsetX, yo + offsetY, w, h);
        // The brush is built from a path holding only the rectangle, so the fill maps to the
        // rectangle; the outline is stroked even when the fill is None.
        GraphicsPath tmpGp = new GraphicsPath();
        tmpGp.AddRectangle(rc);
        Brush b = LabelLayout3.CreatePathBrush(Style.GetFill(), tmpGp);
        Pen p = LabelLayout3.CreatePen(Style.GetLine());
        if(!Style.GetFill().IsNone())
        {
            gp.AddRectangle(rc);
            Graphics.FillPath(b, gp);
        }
        // The third line is vertical at the bottom-left x and spans the rectangle's full height,
        // ignoring bly.
        Graphics.DrawLine(p, xo + tlx + offsetX, yo + tly + offsetY, xo + brx + offsetX, yo + bry + offsetY);
        Graphics.DrawLine(p, xo + brx + offsetX, yo + bry + offsetY, xo + blx + offsetX, yo + bly + offsetY);
        Graphics.DrawLine(p, xo + blx + offsetX, yo + offsetY, xo + blx + offsetX, yo + h + offsetY);
        DrawContent();
    }

    /// <summary>
    /// Repeats DrawShape's point, min/max and offset arithmetic so the text rectangle matches the
    /// filled one; the points are not mirrored here since only the offsets matter. Changes to that
    /// arithmetic belong in both methods.
    /// </summary>
    internal override void DrawContent()
    {
        float tlx = 0f;
        float tly = 0f;
        float blx = 0f;
        float bly = 0f;
        float brx = 0f;
        float bry = 0f;
        RectangleF rc;
        float xo = Style.GetLeft();
        float yo = Style.GetTop();
        float w = Style.GetWidth();
        float h = Style.GetHeight();
        
        if(Style.Adjustments != null && Style.Adjustments.Values.Count > 5)
        {
            tlx = Convert.ToSingle(Style.Adjustments.Values[5]) / 100000f * Style.GetWidth();
            tly = Convert.ToSingle(Style.Adjustments.Values[4]) / 100000f * Style.GetHeight();
            blx = Convert.ToSingle(Style.Adjustments.Values[1]) / 100000f * Style.GetWidth();
            bly = Convert.ToSingle(Style.Adjustments.Values[0]) / 100000f * Style.GetHeight();
            brx = Convert.ToSingle(Style.Adjustments.Values[3]) / 100000f * Style.GetWidth();
            bry = Convert.ToSingle(Style.Adjustments.Values[2]) / 100000f * Style.GetHeight();
        }
        else
        {
            tlx = -0.46667f * Style.GetWidth();
            tly = 1.125f * Style.GetHeight();
            blx = -0.08333f * Style.GetWidth();
            bly = 0.1875f * Style.GetHeight();
            brx = -0.16667f * Style.GetWidth();
            bry = 0.1875f * Style.GetHeight();
        }
        
        float minX = (brx > (tlx > blx ? blx : tlx) ? (tlx > blx ? blx : tlx) : brx);
        float maxX = (brx < (tlx < blx ? blx : tlx) ? (tlx < blx ? blx : tlx) : brx);
        float minY = (bry > (tly > bly ? bly : tly) ? (tly > bly ? bly : tly) : bry);
        float maxY = (bry < (tly < bly ? bly : tly) ? (tly < bly ? bly : tly) : bry);
        
        float offsetX = 0f;
        float overflowX = 0f;
        float offsetY = 0f;
        float overflowY = 0f;
        
        if(minX < 0)
        {
            offsetX = -minX;
        }
        
        if(minY < 0)
        {
            offsetY = -minY;
        }
        
        if(maxX > w)
        {
            overflowX = maxX - w;
        }
        
        if(maxY > h)
        {
            overflowY = maxY - h;
        }
        
        if(Style.IsFlipHorizontal())
        {
            offsetX = overflowX;
        }
        
        if(Style.IsFlipVertical())
        {
            offsetY = overflowY;
        }
        
        rc = new RectangleF(xo + offsetX, yo + offsetY, w, h);
        
        // Insets each side by half the stroke width, so a 4-unit line shrinks a 100 by 80
        // rectangle to 96 by 76.
        if(!Style.GetLine().IsNone())
        {
            rc.Inflate(-(Style.GetLine().GetWidth() / 2f), -(Style.GetLine().GetWidth() / 2f));
        }
        
        float spacing = LabelLayout3.LineSpacing(Style.GetFont());
        
        // Distributed alignments shift the whole rectangle right by one line spacing; General and
        // JustifyLow trim that spacing from the width instead.
        if((Style.GetHorizontalAlignment() == ShapeKind2.Distributed) || (Style.GetHorizontalAlignment() == ShapeKind2.ThaiDistributed))
        {
            rc.X += spacing;
        }
        else if((Style.GetHorizontalAlignment() == ShapeKind2.General) || (Style.GetHorizontalAlignment() == ShapeKind2.JustifyLow))
        {
            rc.Width -= spacing;
        }
        
        float shadowOffsetX = 0f;
        float shadowOffsetY = 0f;
        
        // A shadow offset is computed only for a parent of kind 0; otherwise both offsets stay 0
        // and the rectangle is not moved.
        if(Style.Parent != null)
        {
            if(Style.Parent.GetKind() == 0)
            {
                ShapePainter2.ComputeOffset(Style, out shadowOffsetX, out shadowOffsetY);
            }
        }
        
        rc.X -= shadowOffsetX;
        rc.Y -= shadowOffsetY;
        LabelLayout3.DrawRotatedText(Graphics, Style, rc, Style.GetText(), Style.GetTextDirection(), Style.GetFont(), Style.GetTextColor(), Style.GetHorizontalAlignment(), Style.GetVerticalAlignment());
    }
}
