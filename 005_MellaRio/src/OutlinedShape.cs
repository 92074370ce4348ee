/// <summary>
/// Paints a cell's fill and border and then draws its text. Layout calls DrawBackgroundAndBorder
/// first, so the text lands on top. It then builds the text rectangle from the cell bounds: it
/// shrinks them by the border, grows them to the text height, shifts them by alignment and the aqdz
/// offsets, and maps them when aqel is non-zero. Only then does it hand the rectangle to
/// BoundsCalculator.DrawRotatedText.
/// </summary>
internal class OutlinedShape : ShapeBase
{
    internal OutlinedShape(Canvas A_0, float A_1, float A_2, CellDescriptor A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    /// <summary>
    /// The brush is built from a path over the untransformed cell rectangle, but the fill and
    /// stroke use the possibly mapped bounds.
    /// </summary>
    private void DrawBackgroundAndBorder(Canvas canvas, CellDescriptor cell)
    {
        System.Drawing.RectangleF bounds = hbo.aqem();
        bool flag = false;
        // Each corner is mapped with aqel about the centre, and the bounds become the box from the
        // alkc point to the alka point; flag makes the border reuse that box.
        if (hbo.aqel() != 0 && hbo.aqcc)
        {
            float centerX = bounds.X + bounds.Width / 2f;
            float centerY = bounds.Y + bounds.Height / 2f;
            System.Drawing.PointF center = new System.Drawing.PointF(centerX, centerY);
            System.Drawing.PointF[] points = new System.Drawing.PointF[]
            {
                    PointMath.alka((float)hbo.aqel(), new System.Drawing.PointF(bounds.X, bounds.Y), center),
                    PointMath.alka((float)hbo.aqel(), new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y), center),
                    PointMath.alka((float)hbo.aqel(), new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height), center),
                    PointMath.alka((float)hbo.aqel(), new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height), center)
            };
            System.Drawing.PointF pt5 = PointMath.alkc(points);
            System.Drawing.PointF pointF = PointMath.alka(points);
            bounds = new System.Drawing.RectangleF(pt5.X, pt5.Y, pointF.X - pt5.X, pointF.Y - pt5.Y);
            flag = true;
        }
        // The fill is skipped when adep() is true; the border is still considered.
        if (!cell.aqen().adep())
        {
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            graphicsPath.AddRectangle(cell.aqem());
            System.Drawing.Brush brush = BoundsCalculator.CreatePathBrush(cell.aqen(), graphicsPath);
            canvas.FillRectangle(brush, bounds);
        }
        // When ajta() is true, no border is drawn; Layout checks the same flag before insetting.
        if (cell.aqeo().ajta())
        {
            return;
        }
        ArrowCapKind startCap = cell.aqeo().ajth();
        ArrowCapKind endCap = cell.aqeo().ajtk();
        // The caps are cleared before the pen is made and restored afterwards, because the style
        // object lives on the cell; an exception before the restore would leave them as None.
        cell.aqeo().ajsz(ArrowCapKind.None);
        cell.aqeo().ajtb(ArrowCapKind.None);
        System.Drawing.Pen pen = BoundsCalculator.CreatePen(cell.aqeo());
        // Both branches draw the mapped box when flag is set; only the unmapped case differs,
        // using aqfj for widths up to 1 and aqej/aqek above.
        if (cell.aqeo().ajtg() <= 1f)
        {
            if (flag)
            {
                canvas.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
            else
            {
                canvas.DrawRectangle(pen, cell.aqfj().X, cell.aqfj().Y, cell.aqef(), cell.aqeh());
            }
        }
        else
        {
            if (flag)
            {
                canvas.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
            else
            {
                canvas.DrawRectangle(pen, cell.aqej(), cell.aqek(), cell.aqef(), cell.aqeh());
            }
        }
        cell.aqeo().ajsz(startCap);
        cell.aqeo().ajtb(endCap);
    }

    internal override void Layout()
    {
        this.DrawBackgroundAndBorder(this.hbk, this.hbo);
        System.Drawing.RectangleF bounds = this.hbo.aqem();
        if (!this.hbo.aqeo().ajta())
        {
            // This shrinks each side by half the border width, e.g. width 2 turns 100x20 into
            // 98x18, moved in by 1.
            bounds.Inflate(-(this.hbo.aqeo().ajtg() / 2f), -(this.hbo.aqeo().ajtg() / 2f));
        }
        // A short box is grown to the text height and kept centred, e.g. height 10 against 16
        // gives offset 3, Y moves up 3 and the height becomes 16.
        if (bounds.Height < this.hbo.aqep().Height)
        {
            float offset = (this.hbo.aqep().Height - bounds.Height) / 2f;
            bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y - offset, bounds.Width, (float)this.hbo.aqep().Height);
        }
        float num = BoundsCalculator.GetFontScale(this.hbo.aqep());
        // Left and Distributed shift the whole box right by num; General and Right narrow it
        // instead; other kinds are untouched.
        if (this.hbo.aqer() == ShapeKind.Left || this.hbo.aqer() == ShapeKind.Distributed)
        {
            bounds.X += num;
        }
        else
        {
            if (this.hbo.aqer() == ShapeKind.General || this.hbo.aqer() == ShapeKind.Right)
            {
                bounds.Width -= num;
            }
        }
        bounds.X += (float)this.hbo.aqdz().adee();
        bounds.Y += (float)this.hbo.aqdz().adeg();
        // This is the same corner mapping as the border, so the text box and the border agree.
        if (this.hbo.aqel() != 0 && this.hbo.aqcc)
        {
            float centerX = bounds.X + bounds.Width / 2f;
            float centerY = bounds.Y + bounds.Height / 2f;
            System.Drawing.PointF center = new System.Drawing.PointF(centerX, centerY);
            System.Drawing.PointF[] points = new System.Drawing.PointF[]
            {
                    PointMath.alka((float)this.hbo.aqel(), new System.Drawing.PointF(bounds.X, bounds.Y), center),
                    PointMath.alka((float)this.hbo.aqel(), new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y), center),
                    PointMath.alka((float)this.hbo.aqel(), new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height), center),
                    PointMath.alka((float)this.hbo.aqel(), new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height), center)
            };
            System.Drawing.PointF pt5 = PointMath.alkc(points);
            System.Drawing.PointF pointF = PointMath.alka(points);
            bounds = new System.Drawing.RectangleF(pt5.X, pt5.Y, pointF.X - pt5.X, pointF.Y - pt5.Y);
        }
        BoundsCalculator.DrawRotatedText(this.hbk, this.hbo, bounds, this.hbo.aqfa(), this.hbo.aqev(), this.hbo.aqep(), this.hbo.aqeq(), this.hbo.aqer(), this.hbo.aqes());
    }
}
