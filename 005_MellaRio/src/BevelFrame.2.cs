/*
 * Draws a decorative frame from five GraphicsPath pieces: a two-figure outer outline, a closed
 * piece at each side and an open detail near each lower inner corner. Draw requests the pieces
 * from GetBasisPath by index 0 to 4. It fills them all with brushes made from the host's fill,
 * then strokes them all with one pen, and ends with DrawExtras. Each GetBasisPath call first
 * recomputes the two size fields from the host's adjustments, then lays out only the requested
 * piece.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class BevelFrame : ShapeBase
{
    /// <summary>
    /// Both fields are rewritten at the start of every GetBasisPath call: the lower band's depth,
    /// and the band's half-width measured from the centre.
    /// </summary>
    private float _maxWidthReal;
    private float _maxHeightReal;

    internal BevelFrame(RenderContext shape, float width, float height, ShapeStyle shapeTypeModel)
        : base(shape, width, height, shapeTypeModel)
    {

    }

    /// <summary>
    /// Bounds come from the host, and the same four values go to all five GetBasisPath calls, so
    /// the pieces share one layout.
    /// </summary>
    internal override void Draw()
    {
        float x = ShapeHost.GetLeft();//左边距
        float y = ShapeHost.GetTop();//上边距
        float width = ShapeHost.GetWidth();//宽度
        float height = ShapeHost.GetHeight();//高度
        RectangleF rect = new RectangleF(x, y, width, height);
        Pen outPen = BrushFactory.Create(ShapeHost.GetLine());
        GraphicsPath outOritation = this.GetBasisPath(x, y, width, height, 0);
        Brush fillBrushF = BrushFactory.Create(ShapeHost.GetFill(), outOritation);
        GraphicsPath inOritation = this.GetBasisPath(x, y, width, height, 1);
        Brush fillBrush2 = BrushFactory.Create(ShapeHost.GetFill(), inOritation);
        GraphicsPath inOritation2 = this.GetBasisPath(x, y, width, height, 2);
        Brush fillBrush3 = BrushFactory.Create(ShapeHost.GetFill(), inOritation2);
        GraphicsPath inOritation3 = this.GetBasisPath(x, y, width, height, 3);
        // Pieces 3 and 4 use the overload that also takes 0.8f and 0, unlike pieces 0 to 2.
        Brush fillBrush4 = BrushFactory.Create(ShapeHost.GetFill(), inOritation3, 0.8f, 0);
        GraphicsPath inOritation4 = this.GetBasisPath(x, y, width, height, 4);
        Brush fillBrush5 = BrushFactory.Create(ShapeHost.GetFill(), inOritation4, 0.8f, 0);
        // Every fill comes before every outline, so no fill covers a stroke; where fills overlap,
        // the later piece wins.
        if (!ShapeHost.GetFill().IsEmpty())
        {
            Canvas.Draw(fillBrushF, outOritation);
            Canvas.Draw(fillBrush2, inOritation);
            Canvas.Draw(fillBrush3, inOritation2);
            Canvas.Draw(fillBrush4, inOritation3);
            Canvas.Draw(fillBrush5, inOritation4);
        }
        if (!ShapeHost.GetLine().IsHidden())
        {
            Canvas.Draw(outPen, outOritation);
            Canvas.Draw(outPen, inOritation);
            Canvas.Draw(outPen, inOritation2);
            Canvas.Draw(outPen, inOritation3);
            Canvas.Draw(outPen, inOritation4);
        }
        base.DrawExtras();

    }

    /// <summary>
    /// Types 0 to 3 each pick a piece, and any other value gives the right-hand detail that Draw
    /// requests as 4. The fields are computed from ShapeHost.GetWidth and GetHeight, not from the
    /// arguments.
    /// </summary>
    internal GraphicsPath GetBasisPath(float x, float y, float width, float height, int type)
    {
        ShapeParameter adj = null;
        float gunterHight = 0;
        float gunterHeight = 0;
        float gunterWidth = 0;
        GraphicsPath path = new GraphicsPath();
        // Two values apply by position, whatever their ids: index 0 scales the full height and
        // index 1 scales a third of the width.
        if (ShapeHost.Adjustments.Values.Count == 2)
        {
            _maxHeightReal = ShapeHost.GetHeight() * Convert.ToSingle(((ShapeParameter)ShapeHost.Adjustments.Values[0]).GetValue()) / 21600;
            _maxWidthReal = ShapeHost.GetWidth() / 3 * Convert.ToSingle(((ShapeParameter)ShapeHost.Adjustments.Values[1]).GetValue()) / 21600;
        }
        else if (ShapeHost.Adjustments.Values.Count == 1)
        {
            // One value applies by id: 327 sets the depth and 328 the half-width, while the other
            // field keeps the default also used when there are no adjustments.
            adj = (ShapeParameter)ShapeHost.Adjustments.Values[0];
            if (adj.GetId() == 327)
                _maxHeightReal = ShapeHost.GetHeight() * Convert.ToSingle(adj.GetValue()) / 21600;
            else
                _maxHeightReal = ShapeHost.GetHeight() * 5452 / 21600;
            if (adj.GetId() == 328)
                _maxWidthReal = ShapeHost.GetWidth() / 3 * Convert.ToSingle(adj.GetValue()) / 21600;
            else
                _maxWidthReal = ShapeHost.GetWidth() / 3 * 18753 / 21600;
        }
        else
        {
            _maxHeightReal = ShapeHost.GetHeight() * 5452 / 21600;
            _maxWidthReal = ShapeHost.GetWidth() / 3 * 18753 / 21600;
        }
        // gunterHight is the inset from each side, gunterHeight is the band's top below y, and
        // gunterWidth is the band's depth. Example: width 300, height 100, _maxWidthReal 80 and
        // _maxHeightReal 25 give 70, 75 and 25.
        gunterHight = width / 2 - _maxWidthReal;
        gunterHeight = height - _maxHeightReal;
        gunterWidth = height - gunterHeight;
        switch (type)
        {
            case 0:
                // Corner arcs are 1110/20000 of the width across and half the band deep. Lines
                // start 554/20000 in, about half an arc width, so they meet the arc ends. This
                // first figure is the band's rounded top edge.
                path.AddArc(x + gunterHight, y + gunterHeight, 1110.0f / 20000 * width, gunterWidth / 2, 180.0f, 90);
                path.AddLine(x + gunterHight + 554.0f / 20000 * width, y + gunterHeight, x + width - 554.0f / 20000 * width - gunterHight, y + gunterHeight);
                path.AddArc(x + width - 1110.0f / 20000 * width - gunterHight, y + gunterHeight, 1110.0f / 20000 * width, gunterWidth / 2, -90, 90);
                // A new figure keeps the outline from joining the band edge; it runs up the right
                // inset, across the top and down the left inset, and stays open.
                path.StartFigure();
                path.AddLine(x + width - gunterHight, y + height - 3 * gunterWidth / 4, x + width - gunterHight, y + gunterWidth / 4);
                path.AddArc(x + width - 1110.0f / 20000 * width - gunterHight, y, 1110.0f / 20000 * width, gunterWidth / 2, 0, -90);
                path.AddLine(x + width - gunterHight - 554.0f / 20000 * width, y, x + gunterHight + 554.0f / 20000 * width, y);
                path.AddArc(x + gunterHight, y, 1110.0f / 20000 * width, gunterWidth / 2, 270, -90);
                path.AddLine(x + gunterHight, y + gunterWidth / 4, x + gunterHight, y + height - 3 * gunterWidth / 4);
                break;
            case 1:
                // Closed left piece: it runs from y + gunterWidth in to the inset, then down the
                // inset and around two arcs to the bottom edge. It returns through a point
                // 2500/20000 of the width in, midway between y + gunterWidth and the bottom, which
                // is y + 62.5 with the example numbers.
                path.AddLine(x, y + gunterWidth, x + gunterHight, y + gunterWidth);
                path.AddLine(x + gunterHight, y + gunterWidth, x + gunterHight, y + height - 3 * gunterWidth / 4);
                path.AddArc(x + gunterHight, y + gunterHeight, 1110.0f / 20000 * width, gunterWidth / 2, 180.0f, -90);
                path.AddLine(x + gunterHight + 554.0f / 20000 * width, y + height - gunterWidth / 2, x + gunterHight + 2000.0f / 20000 * width, y + height - gunterWidth / 2);
                path.AddArc(x + gunterHight + 1444.0f / 20000 * width, y + gunterHeight + gunterWidth / 2, 1110.0f / 20000 * width, gunterWidth / 2, 270.0f, 180.0f);
                path.AddLine(x, y + height, x + 2500.0f / 20000 * width, y + gunterWidth + gunterHeight / 2);
                path.AddLine(x + 2500.0f / 20000 * width, y + gunterWidth + gunterHeight / 2, x, y + gunterWidth);
                path.CloseFigure();
                break;
            case 2:
                // Mirror of piece 1: 17500/20000 is 2500/20000 from the right edge, and the second
                // arc's left edge lies 2554/20000 inside the right inset, as piece 1's arc's right
                // edge does from the left inset.
                path.AddLine(x + width, y + gunterWidth, x + width - gunterHight, y + gunterWidth);
                path.AddLine(x + width - gunterHight, y + gunterWidth, x + width - gunterHight, y + height - 3 * gunterWidth / 4);
                path.AddArc(x + width - 1110.0f / 20000 * width - gunterHight, y + gunterHeight, 1110.0f / 20000 * width, gunterWidth / 2, 0, 90);
                path.AddArc(x + width - gunterHight - 2554.0f / 20000 * width, y + gunterHeight + gunterWidth / 2, 1110.0f / 20000 * width, gunterWidth / 2, 270, -180);
                path.AddLine(x + width, y + height, x + 17500.0f / 20000 * width, y + gunterWidth + gunterHeight / 2);
                path.AddLine(x + 17500.0f / 20000 * width, y + gunterWidth + gunterHeight / 2, x + width, y + gunterWidth);
                path.CloseFigure();
                break;
            case 3:
                path.AddArc(x + gunterHight, y + gunterHeight, 1110.0f / 20000 * width, gunterWidth / 2, 270.0f, -180);
                path.AddArc(x + gunterHight + 1444.0f / 20000 * width, y + gunterHeight + gunterWidth / 2, 1110.0f / 20000 * width, gunterWidth / 2, 270.0f, 90);
                path.StartFigure();
                path.AddLine(x + gunterHight + 2554.0f / 20000 * width, y + height - gunterWidth / 4, x + gunterHight + 2554.0f / 20000 * width, y + gunterHeight);
                path.AddLine(x + gunterHight + 2554.0f / 20000 * width, y + gunterHeight, x + gunterHight + 554.0f / 20000 * width, y + gunterHeight);
                break;
            default:
                path.AddArc(x + width - 1110.0f / 20000 * width - gunterHight, y + gunterHeight, 1110.0f / 20000 * width, gunterWidth / 2, 270, 180);
                path.AddArc(x + width - gunterHight - 2554.0f / 20000 * width, y + gunterHeight + gunterWidth / 2, 1110.0f / 20000 * width, gunterWidth / 2, 270, -90);
                path.StartFigure();
                path.AddLine(x + width - gunterHight - 2554.0f / 20000 * width, y + height - gunterWidth / 4, x + width - gunterHight - 2554.0f / 20000 * width, y + gunterHeight);
                path.AddLine(x + width - gunterHight - 2554.0f / 20000 * width, y + gunterHeight, x + width - gunterHight - 554.0f / 20000 * width, y + gunterHeight);
                break;
        }
        return path;
    }
}
