/// <summary>
/// Static painters that draw cell text, simple form controls, pictures and straight connector lines
/// onto a RenderContext, reading every size, colour and setting from a ShapeStyle. The text
/// painters share one sequence: DrawBackgroundAndBorder, shrink the rectangle by half the border
/// width, apply the auta() indent and the ausj() offset, grow it to at least ausy().Height, then
/// hand it to BrushFactory.hfk. The picture painters decode bytes or a link, with LoadCellImage
/// doing the lookup, and draw the border last, zeroing ayei and ayeg only while its pen is made.
/// PaintArrowConnector writes diagonal endpoints into aury and aurz, and PaintArrowLine checks aury
/// before drawing its arrow; each RenderCellPart method hands the style to a newly built renderer
/// object.
/// </summary>
internal struct CellPainter
{
    /// <summary>
    /// Paints background and border, fits a text rectangle taken from autq(), and draws ausn() in
    /// it using the style's own autd(), ausy(), ausz(), auta() and autb() values.
    /// </summary>
    internal static void PaintCellText(RenderContext context, ShapeStyle style)
    {
        // Background and border go down first, so the text drawn at the end is painted over them.
        DrawBackgroundAndBorder(context, style);
        // The text rectangle comes from autq(), while DrawBackgroundAndBorder fills ausv(); the
        // two are read separately.
        System.Drawing.RectangleF bounds = style.autq();
        // With a border present, the rectangle shrinks by half the border width on every side:
        // width 4 turns a 100x20 rectangle at (0,0) into 96x16 at (2,2). When ausx().ayef() is
        // true, no inset is applied.
        if (!style.ausx().ayef())
        {
            bounds.Inflate(-(style.ausx().ayem() / 2f), -(style.ausx().ayem() / 2f));
        }

        // BrushFactory.hfk derives the indent from ausy(). auta() values 7 and 9 move the left
        // edge right by it, values 0 and 8 pull the right edge in by it, and any other value
        // leaves the rectangle unchanged.
        float indent = BrushFactory.hfk(style.ausy());
        if (style.auta() == (ShapeKind2)7 || style.auta() == (ShapeKind2)9)
        {
            bounds.X += indent;
        }
        else if ((int)style.auta() == 0 || style.auta() == (ShapeKind2)8)
        {
            bounds.Width -= indent;
        }

        // ausj() adds a further shift, aemu() horizontally and aemw() vertically, without changing
        // the rectangle's size.
        bounds.X += (float)style.ausj().aemu();
        bounds.Y += (float)style.ausj().aemw();
        // A rectangle shorter than ausy().Height grows to exactly that height around the same
        // vertical centre: Y=10, Height=8 and a height of 12 give shift 2, so the new rectangle
        // spans Y=8 to 20. Taller rectangles are left as they are.
        if (bounds.Height < style.ausy().Height)
        {
            float shift = (style.ausy().Height - bounds.Height) / 2f;
            bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y - shift, bounds.Width, style.ausy().Height);
        }

        // This BrushFactory.hfk overload takes the context, the style, the fitted rectangle and
        // the text ausn(), followed by the style's alignment, ausy(), colour and the two
        // ShapeKind2 values.
        BrushFactory.hfk(context, style, bounds, style.ausn(), style.autd(), style.ausy(), style.ausz(), style.auta(), style.autb());
    }

    /// <summary>
    /// Draws one straight line with a pen made from ausx(), inside the frame from autq(). Zero
    /// ausm() gives a vertical line and zero auso() a horizontal one; anything else gives a
    /// diagonal. aurq picks the start corner or direction, and each end marked with value 5 is
    /// pulled back.
    /// </summary>
    internal static void PaintArrowConnector(RenderContext context, ShapeStyle style)
    {
        // When ausx().ayef() is true, the method returns before any pen is made and nothing is
        // drawn.
        if (style.ausx().ayef())
        {
            return;
        }

        System.Drawing.Pen pen = BrushFactory.hfk(style.ausx());
        double lineWidth = style.ausx().ayem();
        // An end whose ayen() (start) or ayep() (end) value is (BorderStyle4)5 is pulled back by
        // 0.6 of the line width, so width 5 gives an inset of 3. Any other value leaves that end
        // at the frame edge.
        double startInset = 0d;
        if (style.ausx().ayen() == (BorderStyle4)5)
        {
            startInset = lineWidth * 0.6000000238418579;
        }

        double endInset = 0d;
        if (style.ausx().ayep() == (BorderStyle4)5)
        {
            endInset = lineWidth * 0.6000000238418579;
        }

        System.Drawing.RectangleF frame = style.autq();
        // Zero ausm() means a vertical line at frame.X, running from the top of autq() to the
        // bottom of ausv().
        if (style.ausm() == 0f)
        {
            System.Drawing.PointF top = new System.Drawing.PointF(frame.X, frame.Y);
            System.Drawing.PointF bottom = new System.Drawing.PointF(frame.X, style.ausv().Bottom);
            // aurq 1 or 4 draws downward from the top end. Any other aurq draws upward, so the
            // start inset lands on the bottom end instead. The order of the two points passed
            // decides the direction.
            if (style.aurq == 1 || style.aurq == 4)
            {
                // The start inset moves the top end down and the end inset moves the bottom end
                // up: top 0, bottom 50 and insets of 3 give a line from 3 to 47.
                top.Y += (float)startInset;
                bottom.Y -= (float)endInset;
                context.__n5feceb66ffc86f38d952786c(pen, top, bottom);
            }
            else
            {
                bottom.Y -= (float)startInset;
                top.Y += (float)endInset;
                context.__n5feceb66ffc86f38d952786c(pen, bottom, top);
            }
            // The vertical and horizontal cases return without writing aury or aurz, so those keep
            // whatever they held before.
            return;
        }

        // Zero auso() means a horizontal line at height ausr(), from ausp() to ausp()+ausm(). aurq
        // 1 or 2 draws left to right; any other value draws right to left, with the start inset at
        // the right end.
        if (style.auso() == 0f)
        {
            System.Drawing.PointF left = new System.Drawing.PointF(style.ausp(), style.ausr());
            System.Drawing.PointF right = new System.Drawing.PointF(style.ausp() + style.ausm(), style.ausr());
            if (style.aurq == 1 || style.aurq == 2)
            {
                left.X += (float)startInset;
                right.X -= (float)endInset;
                context.__n5feceb66ffc86f38d952786c(pen, left, right);
            }
            else
            {
                right.X -= (float)startInset;
                left.X += (float)endInset;
                context.__n5feceb66ffc86f38d952786c(pen, right, left);
            }
            return;
        }

        // For a diagonal, each inset is split along the line's direction so that the pullback is
        // measured along the line itself. ausm 30 and auso 40 give a diagonal of 50, so an inset
        // of 3 becomes dx 1.8 and dy 2.4. The diagonal cannot be zero here, because the zero-width
        // case returned above.
        double diagonal = System.Math.Sqrt(System.Math.Pow(style.ausm(), 2d) + System.Math.Pow(style.auso(), 2d));
        double startDx = style.ausm() * startInset / diagonal;
        double startDy = style.auso() * startInset / diagonal;
        double endDx = style.ausm() * endInset / diagonal;
        double endDy = style.auso() * endInset / diagonal;
        // These are the corners of an ausm() by auso() box anchored at the frame's top-left. Each
        // branch below takes two opposite corners, moves them toward each other by the split
        // insets, draws from start to end, and stores the moved points.
        System.Drawing.PointF topLeft = new System.Drawing.PointF(frame.X, frame.Y);
        System.Drawing.PointF bottomLeft = new System.Drawing.PointF(frame.X, frame.Y + style.auso());
        System.Drawing.PointF bottomRight = new System.Drawing.PointF(frame.X + style.ausm(), frame.Y + style.auso());
        System.Drawing.PointF topRight = new System.Drawing.PointF(frame.X + style.ausm(), frame.Y);

        // aurq 1 runs from top-left to bottom-right. The start moves down and right by (startDx,
        // startDy) and the end moves up and left by (endDx, endDy).
        if (style.aurq == 1)
        {
            topLeft.X += (float)startDx;
            topLeft.Y += (float)startDy;
            bottomRight.X -= (float)endDx;
            bottomRight.Y -= (float)endDy;
            context.__n5feceb66ffc86f38d952786c(pen, topLeft, bottomRight);
            // The inset endpoints are kept on the style: aury is where the line starts and aurz is
            // where it ends.
            style.aury = topLeft;
            style.aurz = bottomRight;
        }
        else if (style.aurq == 2)
        {
            // aurq 2 runs from bottom-left to top-right. The start moves right and up, and the end
            // moves left and down.
            bottomLeft.X += (float)startDx;
            bottomLeft.Y -= (float)startDy;
            topRight.X -= (float)endDx;
            topRight.Y += (float)endDy;
            context.__n5feceb66ffc86f38d952786c(pen, bottomLeft, topRight);
            style.aury = bottomLeft;
            style.aurz = topRight;
        }
        else if (style.aurq == 3)
        {
            // aurq 3 reverses case 1 and draws from bottom-right to top-left, so the start inset
            // applies at the bottom-right corner.
            bottomRight.X -= (float)startDx;
            bottomRight.Y -= (float)startDy;
            topLeft.X += (float)endDx;
            topLeft.Y += (float)endDy;
            context.__n5feceb66ffc86f38d952786c(pen, bottomRight, topLeft);
            style.aury = bottomRight;
            style.aurz = topLeft;
        }
        else
        {
            // Any other aurq value reverses case 2 and draws from top-right to bottom-left.
            topRight.X -= (float)startDx;
            topRight.Y += (float)startDy;
            bottomLeft.X += (float)endDx;
            bottomLeft.Y -= (float)endDy;
            context.__n5feceb66ffc86f38d952786c(pen, topRight, bottomLeft);
            style.aury = topRight;
            style.aurz = bottomLeft;
        }
    }

    /// <summary>
    /// Follows the same steps as PaintCellText, except that the rectangle starts from ausv()
    /// instead of autq().
    /// </summary>
    internal static void PaintCellLabel(RenderContext context, ShapeStyle style)
    {
        DrawBackgroundAndBorder(context, style);
        System.Drawing.RectangleF bounds = style.ausv();
        if (!style.ausx().ayef())
        {
            bounds.Inflate(-(style.ausx().ayem() / 2f), -(style.ausx().ayem() / 2f));
        }

        float indent = BrushFactory.hfk(style.ausy());
        if (style.auta() == (ShapeKind2)7 || style.auta() == (ShapeKind2)9)
        {
            bounds.X += indent;
        }
        else if ((int)style.auta() == 0 || style.auta() == (ShapeKind2)8)
        {
            // For auta() 0 or 8, the width loses an extra 5 units beyond the indent, so an indent
            // of 6 removes 11.
            bounds.Width -= indent + 5f;
        }

        bounds.X += (float)style.ausj().aemu();
        bounds.Y += (float)style.ausj().aemw();
        if (bounds.Height < style.ausy().Height)
        {
            float shift = (style.ausy().Height - bounds.Height) / 2f;
            bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y - shift, bounds.Width, style.ausy().Height);
        }

        BrushFactory.hfk(context, style, bounds, style.ausn(), style.autd(), style.ausy(), style.ausz(), style.auta(), style.autb());
    }

    /// <summary>
    /// Fills and outlines ausv() itself rather than calling DrawBackgroundAndBorder. It then
    /// shrinks the text area to the rectangle from GetInscribedBounds before indenting and drawing.
    /// Unlike the two text painters above, it applies no ausj() offset.
    /// </summary>
    internal static void PaintCellBackground(RenderContext context, ShapeStyle style)
    {
        System.Drawing.RectangleF area = style.ausv();
        // The fill brush is made from ausw() and ausv(); the fill is skipped when ausw().xyy() is
        // true.
        if (!style.ausw().xyy())
        {
            System.Drawing.Brush brush = BrushFactory.hfk(style.ausw(), style.ausv());
            context.__n5feceb66ffc86f38d952786c(brush, area.X, area.Y, area.Width, area.Height);
        }

        if (!style.ausx().ayef())
        {
            // ayei and ayeg are both set to (BorderStyle4)0 before the pen is made, so the pen is
            // built from those values.
            style.ausx().ayei((BorderStyle4)0);
            style.ausx().ayeg((BorderStyle4)0);
            System.Drawing.Pen pen = BrushFactory.hfk(style.ausx());
            context.__n5feceb66ffc86f38d952786c(pen, area.X, area.Y, area.Width, area.Height);
        }

        // The text rectangle is read from ausv() again and, when a border exists, deflated by half
        // its width as in the other text painters.
        System.Drawing.RectangleF bounds = style.ausv();
        if (!style.ausx().ayef())
        {
            bounds.Inflate(-(style.ausx().ayem() / 2f), -(style.ausx().ayem() / 2f));
        }

        // The deflated rectangle is replaced by the one GetInscribedBounds derives from it; for
        // 100x40 the result is about 70.71x28.28, centred in the original.
        bounds = GetInscribedBounds(bounds, style.ausy().Height);
        float indent = BrushFactory.hfk(style.ausy());
        if (style.auta() == (ShapeKind2)7 || style.auta() == (ShapeKind2)9)
        {
            bounds.X += indent;
        }
        else if ((int)style.auta() == 0 || style.auta() == (ShapeKind2)8)
        {
            bounds.Width -= indent;
        }

        // The growth to ausy().Height happens after the inscribed shrink and the indent, so a
        // small rectangle still ends up at least one text line tall.
        if (bounds.Height < style.ausy().Height)
        {
            float shift = (style.ausy().Height - bounds.Height) / 2f;
            bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y - shift, bounds.Width, style.ausy().Height);
        }

        BrushFactory.hfk(context, style, bounds, style.ausn(), style.autd(), style.ausy(), style.ausz(), style.auta(), style.autb());
    }

    /// <summary>
    /// Draws ausn() in ausv() with fixed settings: alignment (Alignment2)2, black, and kinds 7 and
    /// 9, in place of the style's autd(), ausz(), auta() and autb(). No background or border is
    /// painted.
    /// </summary>
    internal static void PaintDefaultCell(RenderContext context, ShapeStyle style)
    {
        System.Drawing.RectangleF bounds = style.ausv();
        if (bounds.Height < style.ausy().Height)
        {
            float shift = (style.ausy().Height - bounds.Height) / 2f;
            bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y - shift, bounds.Width, style.ausy().Height);
        }

        BrushFactory.hfk(context, style, bounds, style.ausn(), (Alignment2)2, style.ausy(), System.Drawing.Color.Black, (ShapeKind2)7, (ShapeKind2)9);
    }

    /// <summary>
    /// Draws a black frame around ausp/ausr/ausm/auso whose top edge is broken by the text ausn().
    /// An 8-unit stub stays on the left, then the text, then the rest of the top edge up to the
    /// right corner.
    /// </summary>
    internal static void PaintComboBox(RenderContext context, ShapeStyle style)
    {
        float leftGap = 8f;
        float rightGap = 8f;
        System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black);
        // The text is measured with ausy() first, because its width decides how long the right
        // part of the top edge is.
        System.Drawing.SizeF textSize = context.__n5feceb66ffc86f38d952786c(style.ausn(), style.ausy());
        System.Drawing.RectangleF frame = new System.Drawing.RectangleF(style.ausp(), style.ausr(), style.ausm(), style.auso());

        // If the text plus both 8-unit gaps is wider than ausm(), the text width is cut so that
        // the right stub stays 8; otherwise rightGap takes up the slack. Width 100 with text 50
        // gives rightGap 42 and an opening from X+8 to X+58; text 90 is cut to 84.
        if (textSize.Width + leftGap + rightGap > style.ausm())
        {
            textSize.Width = style.ausm() - leftGap - rightGap;
        }
        else
        {
            rightGap = style.ausm() - leftGap - textSize.Width;
        }

        // Segments in order: the left stub, the left side, the bottom one unit above Bottom, the
        // right side, and the right stub back toward the text. The top edge between X+8 and
        // Right-rightGap stays open.
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddLine(frame.X, frame.Y, frame.X + leftGap, frame.Y);
        path.AddLine(frame.X, frame.Y, frame.X, frame.Bottom - 1f);
        path.AddLine(frame.X, frame.Bottom - 1f, frame.Right, frame.Bottom - 1f);
        path.AddLine(frame.Right, frame.Bottom - 1f, frame.Right, frame.Y);
        path.AddLine(frame.Right, frame.Y, frame.Right - rightGap, frame.Y);
        context.__n5feceb66ffc86f38d952786c(pen, path);
        // The text rectangle starts after the left gap and is centred on the top edge, so half its
        // height sits above frame.Y.
        System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(frame.X + leftGap, frame.Y - textSize.Height / 2f, textSize.Width, textSize.Height);
        context.__n5feceb66ffc86f38d952786c(style.ausn(), style.ausy(), new System.Drawing.SolidBrush(System.Drawing.Color.Black), textBounds);
    }

    /// <summary>
    /// Paints a button face over ausv() in the system Control colour with highlighted and shaded
    /// edges, then draws the style's text limited to ausv().
    /// </summary>
    internal static void PaintRaisedBevel(RenderContext context, ShapeStyle style)
    {
        // Control and ControlDark are system known colours, so they follow the current system
        // colour settings; White and Black are fixed.
        System.Drawing.Color face = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
        System.Drawing.Color shadow = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark);
        System.Drawing.Color highlight = System.Drawing.Color.White;
        System.Drawing.Color outline = System.Drawing.Color.Black;
        System.Drawing.RectangleF bounds = style.ausv();

        // The face is filled first and the edges follow. ControlDark runs one unit inside the
        // bottom and right, White runs along the top and left, and Black runs along the outer
        // bottom and right. Each later path draws over the earlier ones where they meet.
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.SolidBrush(face), bounds.X, bounds.Y, bounds.Width, bounds.Height);
        System.Drawing.Drawing2D.GraphicsPath shadowPath = new System.Drawing.Drawing2D.GraphicsPath();
        shadowPath.AddLine(bounds.X + 1f, bounds.Bottom - 1f, bounds.Right - 1f, bounds.Bottom - 1f);
        shadowPath.AddLine(bounds.Right - 1f, bounds.Y + 1f, bounds.Right - 1f, bounds.Bottom - 1f);
        context.__n5feceb66ffc86f38d952786c(new System.Drawing.Pen(shadow), shadowPath);
        System.Drawing.Drawing2D.GraphicsPath highlightPath = new System.Drawing.Drawing2D.GraphicsPath();
        highlightPath.AddLine(bounds.X, bounds.Y, bounds.Right, bounds.Y);
        highlightPath.AddLine(bounds.X, bounds.Y, bounds.X, bounds.Bottom);
        context.__n5feceb66ffc86f38d952786c(new System.Drawing.Pen(highlight), highlightPath);
        System.Drawing.Drawing2D.GraphicsPath outlinePath = new System.Drawing.Drawing2D.GraphicsPath();
        outlinePath.AddLine(bounds.X, bounds.Bottom, bounds.Right, bounds.Bottom);
        outlinePath.AddLine(bounds.Right, bounds.Y, bounds.Right, bounds.Bottom);
        context.__n5feceb66ffc86f38d952786c(new System.Drawing.Pen(outline), outlinePath);
        // The rectangle returned by __ne7f6c011776e8db7cd330b54 is saved, ausv() is passed to
        // __nd4735e3a265e16eee03f5971 for the text, and the saved rectangle is passed back
        // afterwards. The text call must stay between these two calls.
        System.Drawing.RectangleF previousClip = context.__ne7f6c011776e8db7cd330b54();
        context.__nd4735e3a265e16eee03f5971(style.ausv());
        BrushFactory.hfk(context, style, style.ausv(), style.ausn(), style.autd(), style.ausy(), style.ausz(), style.auta(), style.autb());
        context.__nd4735e3a265e16eee03f5971(previousClip);
    }

    /// <summary>
    /// Draws background and border, then a 10x10 box 5 units in from the left and centred
    /// vertically, a mark inside it chosen by auti(), and ausn() to the right of the box.
    /// </summary>
    internal static void PaintCheckBox(RenderContext context, ShapeStyle style)
    {
        // bounds is built from ausp/ausr/ausm/auso, while DrawBackgroundAndBorder fills ausv().
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(style.ausp(), style.ausr(), style.ausm(), style.auso());
        DrawBackgroundAndBorder(context, style);
        float margin = 5f;
        float boxSize = 10f;
        // A height of 20 puts the box at bounds.Y+5. A height under 10 gives a negative offset, so
        // the box overhangs the top.
        System.Drawing.RectangleF box = new System.Drawing.RectangleF(bounds.X + margin, bounds.Y + (bounds.Height - boxSize) / 2f, boxSize, boxSize);

        // auti() 1 draws a two-segment tick from (3,6) through (5,8) to (7,4), relative to the
        // box. A value of 2 fills the box with a 50% black-on-white hatch, and any other value
        // leaves it empty.
        if (style.auti() == (ControlState)1)
        {
            System.Drawing.Drawing2D.GraphicsPath checkMark = new System.Drawing.Drawing2D.GraphicsPath();
            checkMark.AddLine(box.X + 3f, box.Y + 6f, box.X + 5f, box.Y + 8f);
            checkMark.AddLine(box.X + 5f, box.Y + 8f, box.X + 7f, box.Y + 4f);
            context.__n5feceb66ffc86f38d952786c(new System.Drawing.Pen(System.Drawing.Color.Black), checkMark);
        }
        else if (style.auti() == (ControlState)2)
        {
            System.Drawing.Brush hatch = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent50, System.Drawing.Color.Black, System.Drawing.Color.White);
            context.__n6b86b273ff34fce19d6b804e(hatch, box.X, box.Y, box.Width, box.Height);
        }

        // The box outline is drawn after the mark, so it lies on top of the hatch fill.
        context.__nd4735e3a265e16eee03f5971(new System.Drawing.Pen(System.Drawing.Color.Black), box.X, box.Y, box.Width, box.Height);
        System.Drawing.SizeF textSize = context.__n5feceb66ffc86f38d952786c(style.ausn(), style.ausy());
        // The text rectangle starts one unit right of the box and runs to the right edge: bounds X
        // 0 and width 100 give a box from 5 to 15 and text from 16 with width 84. It is centred
        // vertically on the measured text height.
        System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(box.Right + 1f, bounds.Y + (bounds.Height - textSize.Height) / 2f, bounds.Right - box.Right - 1f, textSize.Height);
        // The same save, set and restore sequence as in PaintRaisedBevel wraps the text, here
        // using textBounds. The text is placed at textBounds.Location.
        System.Drawing.RectangleF previousClip = context.__ne7f6c011776e8db7cd330b54();
        context.__nd4735e3a265e16eee03f5971(textBounds);
        context.__n5feceb66ffc86f38d952786c(style.ausn(), style.ausy(), new System.Drawing.SolidBrush(style.ausz()), textBounds.Location);
        context.__nd4735e3a265e16eee03f5971(previousClip);
    }

    /// <summary>
    /// Works like PaintCheckBox with a 10-unit circle instead of a box: a black outline, a white
    /// interior inset by one unit, and a black dot when auti() is 1.
    /// </summary>
    internal static void PaintRadioButton(RenderContext context, ShapeStyle style)
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(style.ausp(), style.ausr(), style.ausm(), style.auso());
        DrawBackgroundAndBorder(context, style);
        float margin = 5f;
        float circleSize = 10f;
        System.Drawing.RectangleF circle = new System.Drawing.RectangleF(bounds.X + margin, bounds.Y + (bounds.Height - circleSize) / 2f, circleSize, circleSize);
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.Pen(System.Drawing.Color.Black), circle.X, circle.Y, circle.Width, circle.Height, 0f, 360f);
        System.Drawing.Brush fill = new System.Drawing.SolidBrush(System.Drawing.Color.White);
        // The interior is inset one unit on each side, so the black outline drawn just before
        // stays visible around it.
        context.__n5feceb66ffc86f38d952786c(fill, circle.X + 1f, circle.Y + 1f, circle.Width - 2f, circle.Height - 2f, -90f, 450f);

        if (style.auti() == (ControlState)1)
        {
            // The dot is 5 units wide at offset 2.5, and 2.5 + 5 + 2.5 = 10, so it sits centred in
            // the circle.
            context.__n5feceb66ffc86f38d952786c(new System.Drawing.SolidBrush(System.Drawing.Color.Black), circle.X + 2.5f, circle.Y + 2.5f, circleSize / 2f, circleSize / 2f, 0f, 360f);
        }

        System.Drawing.SizeF textSize = context.__n5feceb66ffc86f38d952786c(style.ausn(), style.ausy());
        System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(circle.Right + 1f, bounds.Y + (bounds.Height - textSize.Height) / 2f, bounds.Right - circle.Right - 1f, textSize.Height);
        System.Drawing.RectangleF previousClip = context.__ne7f6c011776e8db7cd330b54();
        context.__nd4735e3a265e16eee03f5971(textBounds);
        context.__n5feceb66ffc86f38d952786c(style.ausn(), style.ausy(), new System.Drawing.SolidBrush(style.ausz()), textBounds.Location);
        context.__nd4735e3a265e16eee03f5971(previousClip);
    }

    /// <summary>
    /// Draws a white list area holding the items of autj() from index autk(), with a box around
    /// each row whose index appears in autl(). A 14-unit scroll bar on the right gets up and down
    /// buttons and, when not every item fits, a thumb.
    /// </summary>
    internal static void PaintListBox(RenderContext context, ShapeStyle style)
    {
        System.Drawing.RectangleF bounds = style.ausv();
        float scrollWidth = 14f;
        // The list area is the style rectangle minus the scroll bar width. Its outline covers the
        // top, left and bottom only, leaving the right side to the scroll bar.
        System.Drawing.RectangleF listArea = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width - scrollWidth, bounds.Height);
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.SolidBrush(System.Drawing.Color.White), listArea.X, listArea.Y, listArea.Width, listArea.Height);
        System.Drawing.Drawing2D.GraphicsPath outline = new System.Drawing.Drawing2D.GraphicsPath();
        outline.AddLine(listArea.X, listArea.Y, listArea.Right, listArea.Y);
        outline.AddLine(listArea.X, listArea.Y, listArea.X, listArea.Bottom);
        outline.AddLine(listArea.X, listArea.Bottom, listArea.Right, listArea.Bottom);
        context.__n5feceb66ffc86f38d952786c(new System.Drawing.Pen(System.Drawing.Color.Black), outline);
        // Every row is as tall as the text from RecordTableEnumerator.b measured in ausy(); the
        // item texts themselves are not measured.
        System.Drawing.SizeF lineSize = context.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), style.ausy());
        float lineHeight = lineSize.Height;
        float top = bounds.Y + 1f;
        // index starts at autk(), the item shown in the top row.
        int index = style.autk();

        // Rows stack downward from bounds.Y+1 until the items run out or the next row would start
        // within one unit of the bottom. A row that starts just above that limit can reach past
        // it. With autj() null, no rows are drawn.
        while (style.autj() != null && index < style.autj().Count && top < bounds.Bottom - 1f)
        {
            // Each item is turned into text with Convert.ToString before drawing, so any object
            // type can sit in the list.
            string text = System.Convert.ToString(style.autj()[index]);
            System.Drawing.RectangleF itemBounds = new System.Drawing.RectangleF(bounds.X + 1f, top, listArea.Width - 2f, lineHeight);
            context.__n5feceb66ffc86f38d952786c(text, style.ausy(), new System.Drawing.SolidBrush(style.ausz()), itemBounds);
            // Each autl() entry is converted with Convert.ToInt16 and compared with the row index.
            // A match draws a black rectangle around the row, and an index listed twice is drawn
            // twice.
            if (style.autl() != null)
            {
                foreach (object selected in style.autl())
                {
                    if (System.Convert.ToInt16(selected) == index)
                    {
                        context.__nd4735e3a265e16eee03f5971(new System.Drawing.Pen(System.Drawing.Color.Black), itemBounds.X, itemBounds.Y, itemBounds.Width, itemBounds.Height);
                    }
                }
            }
            top += lineHeight;
            index++;
        }

        // lastIndex is the last row drawn; if no row was drawn, it equals autk() - 1.
        int lastIndex = index - 1;
        // The scroll bar starts one unit right of the list area and spans the full height. Its
        // fill is one unit taller than the bar.
        System.Drawing.RectangleF scrollBar = new System.Drawing.RectangleF(listArea.Right + 1f, listArea.Y, scrollWidth, bounds.Height);
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(212, 208, 200)), scrollBar.X, scrollBar.Y, scrollBar.Width, scrollBar.Height + 1f);
        // The up button is 11 units tall at the top. It is drawn inline with the same face and
        // lines as DrawScrollButton, except for the last two edge segments below its bottom. A 2x2
        // black square at offset 5,5 marks it.
        System.Drawing.RectangleF upButton = new System.Drawing.RectangleF(scrollBar.X, scrollBar.Y, scrollWidth, 11f);
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.SolidBrush(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control)), upButton.X, upButton.Y, upButton.Width, upButton.Height);
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.Pen(System.Drawing.Color.White), upButton.X + 1f, upButton.Y + 1f, upButton.X + 1f, upButton.Bottom - 1f);
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), upButton.X + 1f, upButton.Bottom, upButton.Right - 2f, upButton.Bottom);
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), upButton.Right - 1f, upButton.Y + 1f, upButton.Right - 1f, upButton.Bottom - 1f);
        System.Drawing.Drawing2D.GraphicsPath upEdge = new System.Drawing.Drawing2D.GraphicsPath();
        upEdge.AddLine(upButton.Right, upButton.Y, upButton.Right, upButton.Bottom);
        upEdge.AddLine(upButton.Right - 1f, upButton.Bottom, upButton.Right, upButton.Bottom);
        context.__n5feceb66ffc86f38d952786c(new System.Drawing.Pen(System.Drawing.Color.Black), upEdge);
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.SolidBrush(System.Drawing.Color.Black), upButton.X + 5f, upButton.Y + 5f, 2f, 2f);
        // The down button takes the bottom 11 units and is drawn by DrawScrollButton with the same
        // 2x2 mark.
        System.Drawing.RectangleF downButton = new System.Drawing.RectangleF(scrollBar.X, scrollBar.Bottom - 11f, scrollWidth, 11f);
        DrawScrollButton(context, downButton);
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.SolidBrush(System.Drawing.Color.Black), downButton.X + 5f, downButton.Y + 5f, 2f, 2f);

        // No thumb is drawn without a list, or when the drawn rows cover the whole list. For
        // example, Count 5 from autk() 0 with all five drawn gives lastIndex 4, and 4 - 0 >= 4
        // returns.
        if (style.autj() == null)
        {
            return;
        }
        if (lastIndex - style.autk() >= style.autj().Count - 1)
        {
            return;
        }

        float thumbHeight = (lastIndex + 1) / style.autj().Count * (bounds.Height - upButton.Height - downButton.Height);
        float thumbOffset = (style.autk() + 1) / style.autj().Count * (bounds.Height - upButton.Height - downButton.Height);
        // The thumb starts below the up button, moved down by thumbOffset, and is drawn with
        // DrawScrollButton like the buttons.
        System.Drawing.RectangleF thumb = new System.Drawing.RectangleF(scrollBar.X, scrollBar.Y + upButton.Height + thumbOffset, scrollWidth, thumbHeight);
        DrawScrollButton(context, thumb);
    }

    /// <summary>
    /// Paints one scroll bar part in bounds: a Control-coloured face, a white line inside the left
    /// edge, and ControlDark lines one unit inside the bottom and right. A black path then runs
    /// along the right edge and one unit below the bottom, so the drawing reaches one unit past
    /// bounds.Bottom.
    /// </summary>
    private static void DrawScrollButton(RenderContext context, System.Drawing.RectangleF bounds)
    {
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.SolidBrush(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control)), bounds.X, bounds.Y, bounds.Width, bounds.Height);
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.Pen(System.Drawing.Color.White), bounds.X + 1f, bounds.Y + 1f, bounds.X + 1f, bounds.Bottom - 1f);
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), bounds.X + 1f, bounds.Bottom, bounds.Right - 2f, bounds.Bottom);
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), bounds.Right - 1f, bounds.Y + 1f, bounds.Right - 1f, bounds.Bottom - 1f);
        System.Drawing.Drawing2D.GraphicsPath edge = new System.Drawing.Drawing2D.GraphicsPath();
        edge.AddLine(bounds.Right, bounds.Y, bounds.Right, bounds.Bottom);
        edge.AddLine(bounds.Right - 1f, bounds.Bottom, bounds.Right, bounds.Bottom);
        edge.AddLine(bounds.Right - 1f, bounds.Bottom, bounds.Right - 1f, bounds.Bottom + 1f);
        edge.AddLine(bounds.X, bounds.Bottom + 1f, bounds.Right - 1f, bounds.Bottom + 1f);
        context.__n5feceb66ffc86f38d952786c(new System.Drawing.Pen(System.Drawing.Color.Black), edge);
    }

    /// <summary>
    /// Paints a white field with a button at its right end. When the field is wider than tall, the
    /// part left of the button gets a top, left and bottom outline plus the autm() text.
    /// </summary>
    internal static void PaintDropDownHeader(RenderContext context, ShapeStyle style)
    {
        System.Drawing.RectangleF bounds = style.ausv();
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.SolidBrush(System.Drawing.Color.White), bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // buttonSize is the shorter side. A wide field gets a square button; otherwise the button
        // takes the full width and no text area is drawn.
        float buttonSize;
        if (bounds.Width > bounds.Height)
        {
            buttonSize = bounds.Height;
        }
        else
        {
            buttonSize = bounds.Width;
        }

        if (bounds.Width > bounds.Height)
        {
            System.Drawing.RectangleF textArea = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width - buttonSize, bounds.Height);
            System.Drawing.Drawing2D.GraphicsPath outline = new System.Drawing.Drawing2D.GraphicsPath();
            outline.AddLine(textArea.X, textArea.Y, textArea.Right, textArea.Y);
            outline.AddLine(textArea.X, textArea.Y, textArea.X, textArea.Bottom);
            outline.AddLine(textArea.X, textArea.Bottom, textArea.Right, textArea.Bottom);
            context.__n5feceb66ffc86f38d952786c(new System.Drawing.Pen(System.Drawing.Color.Black), outline);

            // The text is skipped when autm() is null or empty. Its rectangle is the full
            // ausp/ausr/ausm/auso box moved 5 units right, drawn with kinds (ShapeKind2)7 and
            // (ShapeKind2)1 in place of auta() and autb().
            if (style.autm() != null && style.autm() != "")
            {
                System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(style.ausp(), style.ausr(), style.ausm(), style.auso());
                textBounds.X += 5f;
                BrushFactory.hfk(context, style, textBounds, style.autm(), style.autd(), style.ausy(), style.ausz(), (ShapeKind2)7, (ShapeKind2)1);
            }
        }

        // The button is painted after the text area: a Control face, a white inner left line,
        // ControlDark inner bottom and right lines, and a black outer right edge and bottom.
        System.Drawing.RectangleF button = new System.Drawing.RectangleF(bounds.Right - buttonSize, bounds.Y, buttonSize, bounds.Height);
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.SolidBrush(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control)), button.X, button.Y, button.Width, button.Height);
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.Pen(System.Drawing.Color.White), button.X + 1f, button.Y + 1f, button.X + 1f, button.Bottom - 2f);
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), button.X + 1f, button.Bottom - 1f, button.Right - 1f, button.Bottom - 1f);
        context.__n6b86b273ff34fce19d6b804e(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), button.Right - 1f, button.Y + 1f, button.Right - 1f, button.Bottom - 2f);
        System.Drawing.Drawing2D.GraphicsPath edge = new System.Drawing.Drawing2D.GraphicsPath();
        edge.AddLine(button.Right, button.Y, button.Right, button.Bottom);
        edge.AddLine(button.Right, button.Bottom, button.X, button.Bottom);
        context.__n5feceb66ffc86f38d952786c(new System.Drawing.Pen(System.Drawing.Color.Black), edge);
        // The arrow is a filled triangle scaled to the button. For a 25-unit button it starts at
        // X+7, Y+10 with size 6, so its base runs from X+7 to X+19 and its point sits at X+13,
        // Y+16.
        System.Drawing.PointF arrowStart = new System.Drawing.PointF(button.X + 7f * button.Width / 25f, bounds.Y + 10f * button.Height / 25f);
        float arrowSize = 6f * buttonSize / 25f;
        System.Drawing.Drawing2D.GraphicsPath arrow = new System.Drawing.Drawing2D.GraphicsPath();
        arrow.AddLine(arrowStart, new System.Drawing.PointF(arrowStart.X + 2f * arrowSize, arrowStart.Y));
        arrow.AddLine(new System.Drawing.PointF(arrowStart.X + 2f * arrowSize, arrowStart.Y), new System.Drawing.PointF(arrowStart.X + arrowSize, arrowStart.Y + arrowSize));
        arrow.AddLine(new System.Drawing.PointF(arrowStart.X + arrowSize, arrowStart.Y + arrowSize), arrowStart);
        context.__n5feceb66ffc86f38d952786c(new System.Drawing.SolidBrush(System.Drawing.Color.Black), arrow);
    }

    /// <summary>
    /// Paints background, border and text. Then, if aury holds a point, it draws an arrow from that
    /// point to one corner of ausv(), with the arrowhead at aury.
    /// </summary>
    internal static void PaintArrowLine(RenderContext context, ShapeStyle style)
    {
        DrawBackgroundAndBorder(context, style);
        System.Drawing.RectangleF textBounds = style.ausv();
        // The text is inset 3 units horizontally and 1 vertically and drawn with the same fixed
        // alignment, colour and kinds as PaintDefaultCell.
        textBounds.Inflate(-3f, -1f);
        BrushFactory.hfk(context, style, textBounds, style.ausn(), (Alignment2)2, style.ausy(), System.Drawing.Color.Black, (ShapeKind2)7, (ShapeKind2)9);
        // An aury equal to PointF.Empty, which is (0,0), counts as no point, so a real point at
        // the origin draws no arrow. In this type, only PaintArrowConnector's diagonal case writes
        // aury.
        if (!(style.aury != System.Drawing.PointF.Empty))
        {
            return;
        }

        System.Drawing.RectangleF bounds = style.ausv();
        System.Drawing.PointF topLeft = new System.Drawing.PointF(bounds.X, bounds.Y);
        System.Drawing.PointF topRight = new System.Drawing.PointF(bounds.Right, bounds.Y);
        System.Drawing.PointF bottomRight = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
        System.Drawing.Pen pen = BrushFactory.hfk(style.ausx());
        // StartCap applies to the first point passed to the draw call, which is aury, so the
        // arrowhead sits at that end.
        pen.StartCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;

        System.Drawing.PointF target;
        // Corner choice: a point left of the rectangle links to the top-left corner. Otherwise, a
        // point below the bottom links to the bottom-right corner, and any other point links to
        // the top-right.
        if (!(topLeft.X <= style.aury.X))
        {
            target = topLeft;
        }
        else if (bottomRight.Y < style.aury.Y)
        {
            target = bottomRight;
        }
        else
        {
            target = topRight;
        }

        context.__n5feceb66ffc86f38d952786c(pen, style.aury, target);
    }

    /// <summary>
    /// Fills the background, loads the picture held in aurx through LoadCellImage, draws it whole
    /// or cropped into the style box, and disposes it. The border is drawn last, just outside the
    /// box.
    /// </summary>
    internal static void PaintImageCell(RenderContext context, ShapeStyle style)
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(style.ausp(), style.ausr(), style.ausm(), style.auso());
        // The background brush is made from ausw() and bounds; the fill is skipped when
        // ausw().xyy() is true.
        if (!style.ausw().xyy())
        {
            System.Drawing.Brush brush = BrushFactory.hfk(style.ausw(), bounds);
            context.__n6b86b273ff34fce19d6b804e(brush, bounds);
        }

        // aurx must hold a PictureShape or null. Any other object makes this cast throw
        // InvalidCastException, while null passes through and LoadCellImage returns null for it.
        PictureShape picture = (PictureShape)(object)style.aurx;
        System.Drawing.Image image = LoadCellImage(picture);
        // With no image, the method stops here, after the background fill and before any border is
        // drawn.
        if (image == null)
        {
            return;
        }

        // The four values are fractions of the image size cut from the left (GetMargin), right
        // (GetOffset), top (GetSpacing) and bottom (GetPadding). A 200x100 image with 0.1, 0.2, 0
        // and 0.5 gives a source rectangle of (20, 0, 140, 50).
        CellFormatProxy format = picture.get_Styles();
        double cropLeft = format.GetMargin();
        double cropRight = format.GetOffset();
        double cropTop = format.GetSpacing();
        double cropBottom = format.GetPadding();
        float sourceX = (float)(image.Size.Width * cropLeft);
        float sourceY = (float)(image.Size.Height * cropTop);
        float sourceWidth = (float)(image.Size.Width * (1d - cropLeft - cropRight));
        float sourceHeight = (float)(image.Size.Height * (1d - cropTop - cropBottom));

        // When the four fractions sum to zero, the whole image is stretched to the box. If
        // GetWrapText() or GetShrinkToFit() is true, it is first replaced by the grey copy from
        // ToGrayscale.
        if (cropLeft + cropRight + cropTop + cropBottom == 0d)
        {
            if (format.GetWrapText() || format.GetShrinkToFit())
            {
                image = ToGrayscale(image, style);
                context.__n5feceb66ffc86f38d952786c(image, style.ausp(), style.ausr(), style.ausm(), style.auso());
            }
            else
            {
                context.__n5feceb66ffc86f38d952786c(image, style.ausp(), style.ausr(), style.ausm(), style.auso());
            }
        }
        else
        {
            // The cropped path maps the source rectangle, in pixels, onto the box, with the box
            // coordinates truncated to whole numbers.
            context.__n5feceb66ffc86f38d952786c(image, new System.Drawing.Rectangle((int)style.ausp(), (int)style.ausr(), (int)style.ausm(), (int)style.auso()), sourceX, sourceY, sourceWidth, sourceHeight, System.Drawing.GraphicsUnit.Pixel);
        }

        // The image is disposed right after drawing; the border below needs only bounds.
        image.Dispose();

        // The border pen is made with ayei and ayeg set to 0. Both are then restored from the
        // saved ayen() and ayep() values, so the style's settings are unchanged afterwards.
        if (!style.ausx().ayef())
        {
            BorderStyle4 startStyle = style.ausx().ayen();
            BorderStyle4 endStyle = style.ausx().ayep();
            style.ausx().ayei((BorderStyle4)0);
            style.ausx().ayeg((BorderStyle4)0);
            System.Drawing.Pen pen = BrushFactory.hfk(style.ausx());
            // Growing bounds by half the line width centres the stroke half a line outside the
            // picture: width 4 turns (10,10,100,50) into (8,8,104,54).
            bounds.Inflate(style.ausx().ayem() / 2f, style.ausx().ayem() / 2f);
            context.__nd4735e3a265e16eee03f5971(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            style.ausx().ayei(startStyle);
            style.ausx().ayeg(endStyle);
        }
    }

    /// <summary>
    /// Returns a new bitmap scaled to ausm() by auso() in which every pixel that is not fully
    /// transparent becomes an opaque grey at 0.8 of its channel average.
    /// </summary>
    private static System.Drawing.Bitmap ToGrayscale(System.Drawing.Image source, ShapeStyle style)
    {
        // This Bitmap constructor makes a resized copy, so the pixel loop runs at the drawn size,
        // not the source size; ausm() and auso() are truncated to ints.
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(source, (int)style.ausm(), (int)style.auso());
        float factor = 0.8f;
        // The loops visit every pixel, starting at the bottom-right corner. Each pixel is read and
        // written on its own, so the order does not change the result.
        for (int x = bitmap.Width - 1; x >= 0; x--)
        {
            for (int y = bitmap.Height - 1; y >= 0; y--)
            {
                System.Drawing.Color pixel = bitmap.GetPixel(x, y);
                int alpha = pixel.A;
                int red = pixel.R;
                int green = pixel.G;
                int blue = pixel.B;
                // Fully transparent pixels are skipped and keep alpha 0.
                if (alpha == 0)
                {
                    continue;
                }
                // Pure black is treated as white before averaging, so it comes out as grey 204
                // instead of black.
                if (red + blue + green == 0)
                {
                    red = 255;
                    green = 255;
                    blue = 255;
                }
                // Each channel is scaled and truncated before averaging: (100,150,200) gives
                // 80+120+160 = 360, and 360 / 3 = 120. Alpha is set to 255, so partly transparent
                // pixels become opaque.
                int gray = ((int)(red * factor) + (int)(blue * factor) + (int)(green * factor)) / 3;
                bitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(255, gray, gray, gray));
            }
        }
        return bitmap;
    }

    /// <summary>
    /// Draws the image from the bytes that aurx's akai() returns, stretched to the style box, then
    /// the border as PaintImageCell does. Null or empty data skips the image but not the border.
    /// </summary>
    internal static void PaintEmbeddedImage(RenderContext context, ShapeStyle style)
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(style.ausp(), style.ausr(), style.ausm(), style.auso());
        // aurx must hold a BinaryImageHolder; any other object makes the cast fail before anything
        // is drawn.
        byte[] data = ((BinaryImageHolder)(object)style.aurx).akai();

        if (data != null)
        {
            System.IO.Stream stream = new System.IO.MemoryStream(data);
            // A zero-length array gives an empty stream, which is closed without any decoding
            // attempt.
            if (stream.Length != 0L)
            {
                System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
                context.__n5feceb66ffc86f38d952786c(image, style.ausp(), style.ausr(), style.ausm(), style.auso());
                // The image is disposed before the stream is closed, because Image.FromStream
                // needs its stream to stay open for as long as the image is used.
                image.Dispose();
            }
            stream.Close();
        }

        if (!style.ausx().ayef())
        {
            BorderStyle4 startStyle = style.ausx().ayen();
            BorderStyle4 endStyle = style.ausx().ayep();
            style.ausx().ayei((BorderStyle4)0);
            style.ausx().ayeg((BorderStyle4)0);
            System.Drawing.Pen pen = BrushFactory.hfk(style.ausx());
            bounds.Inflate(style.ausx().ayem() / 2f, style.ausx().ayem() / 2f);
            context.__nd4735e3a265e16eee03f5971(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            style.ausx().ayei(startStyle);
            style.ausx().ayeg(endStyle);
        }
    }

    /// <summary>
    /// Returns an image for picture from its embedded bytes, or else from its ImageLink() as a
    /// local file or a download. It returns null when no source applies.
    /// </summary>
    internal static System.Drawing.Image LoadCellImage(PictureShape picture)
    {
        if (picture == null)
        {
            return null;
        }

        // Embedded bytes take priority over any link.
        byte[] data = picture.ImageData2();
        if (data != null && data.Length > 0)
        {
            // The stream is left open because an image from Image.FromStream keeps reading from it
            // while the image is in use.
            System.IO.Stream dataStream = new System.IO.MemoryStream(data);
            return System.Drawing.Image.FromStream(dataStream);
        }

        // Without embedded bytes, the link is used only when HasShadow() is true.
        if (!picture.HasShadow())
        {
            return null;
        }

        string link = picture.ImageLink();
        // A link that does not contain the value RecordTableEnumerator.b returns is read as a file
        // path, and a missing file gives null. Errors from decoding that file, or the embedded
        // bytes above, are not caught in this method.
        if (link.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)) < 0)
        {
            if (!System.IO.File.Exists(link))
            {
                return null;
            }
            return System.Drawing.Image.FromFile(link);
        }

        System.Drawing.Image image;
        // Otherwise the link goes to ResourceLoader.DownloadToMemoryStream. A null stream, or any
        // exception from the download or from decoding, returns null.
        try
        {
            System.IO.Stream remoteStream = ResourceLoader.DownloadToMemoryStream(link);
            if (remoteStream != null)
            {
                image = System.Drawing.Image.FromStream(remoteStream);
            }
            else
            {
                image = null;
            }
        }
        catch
        {
            return null;
        }
        return image;
    }

    /// <summary>
    /// Builds a rectangle from the squares inscribed in two circles whose boxes start at
    /// bounds.Location: one with half the short side as radius and one with half the long side. The
    /// long-side square sets the extent along the long axis and the short-side square the extent
    /// across it. For (0,0,100,40) the result is about (14.64, 5.86, 70.71, 28.28), centred in the
    /// original.
    /// </summary>
    private static System.Drawing.RectangleF GetInscribedBounds(System.Drawing.RectangleF bounds, int fontHeight)
    {
        float firstRadius;
        float secondRadius;
        bool portrait;
        // A rectangle wider than tall sets portrait true, and then X and width come from the
        // long-side square while Y and height come from the short-side one. Otherwise the roles
        // swap.
        if (bounds.Width > bounds.Height)
        {
            portrait = true;
            firstRadius = bounds.Height / 2f;
            secondRadius = bounds.Width / 2f;
        }
        else
        {
            portrait = false;
            firstRadius = bounds.Width / 2f;
            secondRadius = bounds.Height / 2f;
        }

        System.Drawing.RectangleF first = GetInscribedSquare(firstRadius, bounds.Location);
        System.Drawing.RectangleF second = GetInscribedSquare(secondRadius, bounds.Location);
        System.Drawing.PointF location = default(System.Drawing.PointF);
        System.Drawing.SizeF size = default(System.Drawing.SizeF);
        if (portrait)
        {
            location.X = second.Left;
            location.Y = first.Top;
            size.Width = second.Width;
            size.Height = first.Height;
        }
        else
        {
            location.X = first.Left;
            location.Y = second.Top;
            size.Width = first.Width;
            size.Height = second.Height;
        }
        return new System.Drawing.RectangleF(location, size);
    }

    /// <summary>
    /// Returns the square inscribed in the circle of the given radius whose box starts at origin,
    /// centred at origin plus radius. Its side is radius times the square root of 2: radius 10
    /// gives side 14.14, with its corner at origin plus 2.93.
    /// </summary>
    private static System.Drawing.RectangleF GetInscribedSquare(float radius, System.Drawing.PointF origin)
    {
        float centerX = origin.X + radius;
        float centerY = origin.Y + radius;
        // 0.7853981633974483 is pi/4, or 45 degrees, where cosine and sine are both about 0.7071.
        double angle = 0.7853981633974483;
        float left = (float)(centerX - radius * System.Math.Cos(angle));
        float top = (float)(centerY - radius * System.Math.Sin(angle));
        float side = (float)(2f * radius * System.Math.Cos(angle));
        return new System.Drawing.RectangleF(left, top, side, side);
    }

    /// <summary>
    /// Shared first step of the text and control painters: an optional fill of ausv(), then an
    /// optional border box at ausp/ausr/ausm/auso.
    /// </summary>
    private static void DrawBackgroundAndBorder(RenderContext context, ShapeStyle style)
    {
        // The fill is skipped when ausw().xyy() is true. The brush is made from ausw() and a path
        // holding ausv(), and the fill itself takes ausv() directly.
        if (!style.ausw().xyy())
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddRectangle(style.ausv());
            System.Drawing.Brush brush = BrushFactory.hfk(style.ausw(), path);
            context.__n6b86b273ff34fce19d6b804e(brush, style.ausv());
        }

        // The border is skipped when ausx().ayef() is true; the box it uses is
        // ausp/ausr/ausm/auso, not ausv().
        if (!style.ausx().ayef())
        {
            BorderStyle4 startStyle = style.ausx().ayen();
            BorderStyle4 endStyle = style.ausx().ayep();
            // The two settings are zeroed only while the pen is made and restored straight after.
            // Later readers, such as PaintArrowConnector's ayen() and ayep() checks, therefore
            // still see the original values.
            style.ausx().ayei((BorderStyle4)0);
            style.ausx().ayeg((BorderStyle4)0);
            System.Drawing.Pen pen = BrushFactory.hfk(style.ausx());
            context.__nd4735e3a265e16eee03f5971(pen, style.ausp(), style.ausr(), style.ausm(), style.auso());
            style.ausx().ayei(startStyle);
            style.ausx().ayeg(endStyle);
        }
    }

    /// <summary>
    /// A line of width 1 or less goes to the CellPart01 renderer; a wider one goes to
    /// PaintArrowConnector, which applies the end insets. The renderer object is built in both
    /// cases.
    /// </summary>
    internal static void RenderCellPart01(RenderContext context, ShapeStyle style)
    {
        CellPart01 shape = new CellPart01(context, style.ausp(), style.ausr(), style);
        // ayem() here is the same width that PaintArrowConnector multiplies by 0.6 for its insets.
        if (style.ausx().ayem() <= 1f)
        {
            shape.__n5feceb66ffc86f38d952786c();
            return;
        }
        PaintArrowConnector(context, style);
    }

    /// <summary>
    /// Each RenderCellPart method from here on builds a fresh renderer of one type from the
    /// context, ausp(), ausr() and the style, and calls its __n5feceb66ffc86f38d952786c method
    /// once. Nothing is kept between calls.
    /// </summary>
    internal static void RenderCellPart02(RenderContext context, ShapeStyle style)
    {
        ArcShape2 shape = new ArcShape2(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart03(RenderContext context, ShapeStyle style)
    {
        PathSetRenderer shape = new PathSetRenderer(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart04(RenderContext context, ShapeStyle style)
    {
        ShapeRenderer8 shape = new ShapeRenderer8(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart05(RenderContext context, ShapeStyle style)
    {
        CellPart05 shape = new CellPart05(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart06(RenderContext context, ShapeStyle style)
    {
        RightTriangleShape2 shape = new RightTriangleShape2(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart07(RenderContext context, ShapeStyle style)
    {
        ShapeFrameRenderer shape = new ShapeFrameRenderer(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart08(RenderContext context, ShapeStyle style)
    {
        CellPart08 shape = new CellPart08(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart09(RenderContext context, ShapeStyle style)
    {
        CellPart09 shape = new CellPart09(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart10(RenderContext context, ShapeStyle style)
    {
        CellPart10 shape = new CellPart10(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart11(RenderContext context, ShapeStyle style)
    {
        ArrowShape6 shape = new ArrowShape6(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart12(RenderContext context, ShapeStyle style)
    {
        ArrowShape7 shape = new ArrowShape7(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart13(RenderContext context, ShapeStyle style)
    {
        CellPart13 shape = new CellPart13(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart14(RenderContext context, ShapeStyle style)
    {
        TabShape2 shape = new TabShape2(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart15(RenderContext context, ShapeStyle style)
    {
        PageCurveShape shape = new PageCurveShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart16(RenderContext context, ShapeStyle style)
    {
        ArrowCalloutShape shape = new ArrowCalloutShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart17(RenderContext context, ShapeStyle style)
    {
        CellPart17 shape = new CellPart17(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart18(RenderContext context, ShapeStyle style)
    {
        CellPart18 shape = new CellPart18(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart19(RenderContext context, ShapeStyle style)
    {
        CellPart19 shape = new CellPart19(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart20(RenderContext context, ShapeStyle style)
    {
        CellPart20 shape = new CellPart20(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart21(RenderContext context, ShapeStyle style)
    {
        ArrowShape shape = new ArrowShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart22(RenderContext context, ShapeStyle style)
    {
        ArrowShape3 shape = new ArrowShape3(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart23(RenderContext context, ShapeStyle style)
    {
        CellPart23 shape = new CellPart23(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart24(RenderContext context, ShapeStyle style)
    {
        CellPart24 shape = new CellPart24(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart25(RenderContext context, ShapeStyle style)
    {
        SegmentedGaugeShape shape = new SegmentedGaugeShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart26(RenderContext context, ShapeStyle style)
    {
        TabShape shape = new TabShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart27(RenderContext context, ShapeStyle style)
    {
        ProfileShape shape = new ProfileShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart28(RenderContext context, ShapeStyle style)
    {
        CellPart28 shape = new CellPart28(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart29(RenderContext context, ShapeStyle style)
    {
        PolygonShapePath shape = new PolygonShapePath(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart30(RenderContext context, ShapeStyle style)
    {
        CalloutShape shape = new CalloutShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart31(RenderContext context, ShapeStyle style)
    {
        CellPart31 shape = new CellPart31(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart32(RenderContext context, ShapeStyle style)
    {
        CalloutShape3 shape = new CalloutShape3(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart33(RenderContext context, ShapeStyle style)
    {
        CellPart33 shape = new CellPart33(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart34(RenderContext context, ShapeStyle style)
    {
        CellPart34 shape = new CellPart34(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart35(RenderContext context, ShapeStyle style)
    {
        RectangleShape2 shape = new RectangleShape2(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart36(RenderContext context, ShapeStyle style)
    {
        ParallelogramShape shape = new ParallelogramShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart37(RenderContext context, ShapeStyle style)
    {
        BracketShape shape = new BracketShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart38(RenderContext context, ShapeStyle style)
    {
        CellPart38 shape = new CellPart38(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart39(RenderContext context, ShapeStyle style)
    {
        CellPart39 shape = new CellPart39(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart40(RenderContext context, ShapeStyle style)
    {
        CellPart40 shape = new CellPart40(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart41(RenderContext context, ShapeStyle style)
    {
        FrameShape shape = new FrameShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart42(RenderContext context, ShapeStyle style)
    {
        CellPart42 shape = new CellPart42(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart43(RenderContext context, ShapeStyle style)
    {
        BevelPolygon shape = new BevelPolygon(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart44(RenderContext context, ShapeStyle style)
    {
        CellPart44 shape = new CellPart44(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart45(RenderContext context, ShapeStyle style)
    {
        TriangleShape3 shape = new TriangleShape3(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart46(RenderContext context, ShapeStyle style)
    {
        CellPart46 shape = new CellPart46(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart47(RenderContext context, ShapeStyle style)
    {
        PentagonShape4 shape = new PentagonShape4(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart48(RenderContext context, ShapeStyle style)
    {
        TwoColumnFrame shape = new TwoColumnFrame(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart49(RenderContext context, ShapeStyle style)
    {
        CellPart49 shape = new CellPart49(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart50(RenderContext context, ShapeStyle style)
    {
        CurvedCornerShape shape = new CurvedCornerShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart51(RenderContext context, ShapeStyle style)
    {
        CellPart51 shape = new CellPart51(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart52(RenderContext context, ShapeStyle style)
    {
        ArcBannerShape shape = new ArcBannerShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart53(RenderContext context, ShapeStyle style)
    {
        CellPart53 shape = new CellPart53(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart54(RenderContext context, ShapeStyle style)
    {
        CellPart54 shape = new CellPart54(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart55(RenderContext context, ShapeStyle style)
    {
        CellPart55 shape = new CellPart55(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart56(RenderContext context, ShapeStyle style)
    {
        CellPart56 shape = new CellPart56(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart57(RenderContext context, ShapeStyle style)
    {
        CellPart57 shape = new CellPart57(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart58(RenderContext context, ShapeStyle style)
    {
        TriangleShape2 shape = new TriangleShape2(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart59(RenderContext context, ShapeStyle style)
    {
        CellPart59 shape = new CellPart59(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart60(RenderContext context, ShapeStyle style)
    {
        CellPart60 shape = new CellPart60(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart61(RenderContext context, ShapeStyle style)
    {
        ShapePainter shape = new ShapePainter(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart62(RenderContext context, ShapeStyle style)
    {
        CellPart62 shape = new CellPart62(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart63(RenderContext context, ShapeStyle style)
    {
        TrapezoidShape shape = new TrapezoidShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart64(RenderContext context, ShapeStyle style)
    {
        DiamondShape2 shape = new DiamondShape2(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart65(RenderContext context, ShapeStyle style)
    {
        CellPart65 shape = new CellPart65(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart66(RenderContext context, ShapeStyle style)
    {
        CellPart66 shape = new CellPart66(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart67(RenderContext context, ShapeStyle style)
    {
        LinearCurveShape shape = new LinearCurveShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart68(RenderContext context, ShapeStyle style)
    {
        CellPart68 shape = new CellPart68(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart69(RenderContext context, ShapeStyle style)
    {
        EllipseShapePath shape = new EllipseShapePath(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart70(RenderContext context, ShapeStyle style)
    {
        HexagonShape shape = new HexagonShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart71(RenderContext context, ShapeStyle style)
    {
        CrossShape2 shape = new CrossShape2(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart72(RenderContext context, ShapeStyle style)
    {
        PentagonShape2 shape = new PentagonShape2(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart73(RenderContext context, ShapeStyle style)
    {
        CellPart73 shape = new CellPart73(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart74(RenderContext context, ShapeStyle style)
    {
        CellPart74 shape = new CellPart74(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart75(RenderContext context, ShapeStyle style)
    {
        SegmentedShape shape = new SegmentedShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart76(RenderContext context, ShapeStyle style)
    {
        BevelShape2 shape = new BevelShape2(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart77(RenderContext context, ShapeStyle style)
    {
        CellPart77 shape = new CellPart77(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart78(RenderContext context, ShapeStyle style)
    {
        DonutShape shape = new DonutShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart79(RenderContext context, ShapeStyle style)
    {
        StarShape3 shape = new StarShape3(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart80(RenderContext context, ShapeStyle style)
    {
        CellPart80 shape = new CellPart80(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart81(RenderContext context, ShapeStyle style)
    {
        CellPart81 shape = new CellPart81(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart82(RenderContext context, ShapeStyle style)
    {
        CellPart82 shape = new CellPart82(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart83(RenderContext context, ShapeStyle style)
    {
        CellPart83 shape = new CellPart83(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart84(RenderContext context, ShapeStyle style)
    {
        GeometryShape shape = new GeometryShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart85(RenderContext context, ShapeStyle style)
    {
        ArrowShape4 shape = new ArrowShape4(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart86(RenderContext context, ShapeStyle style)
    {
        CellPart86 shape = new CellPart86(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart87(RenderContext context, ShapeStyle style)
    {
        BevelFrame shape = new BevelFrame(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart88(RenderContext context, ShapeStyle style)
    {
        OrientedFrame shape = new OrientedFrame(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart89(RenderContext context, ShapeStyle style)
    {
        CellPart89 shape = new CellPart89(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart90(RenderContext context, ShapeStyle style)
    {
        PresetShape shape = new PresetShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart91(RenderContext context, ShapeStyle style)
    {
        CellPart91 shape = new CellPart91(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart92(RenderContext context, ShapeStyle style)
    {
        CellPart92 shape = new CellPart92(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart93(RenderContext context, ShapeStyle style)
    {
        CellPart93 shape = new CellPart93(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart94(RenderContext context, ShapeStyle style)
    {
        CellPart94 shape = new CellPart94(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart95(RenderContext context, ShapeStyle style)
    {
        CellPart95 shape = new CellPart95(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart96(RenderContext context, ShapeStyle style)
    {
        CellPart96 shape = new CellPart96(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart97(RenderContext context, ShapeStyle style)
    {
        CellPart97 shape = new CellPart97(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart98(RenderContext context, ShapeStyle style)
    {
        DrawingShape shape = new DrawingShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart99(RenderContext context, ShapeStyle style)
    {
        ArrowCallout shape = new ArrowCallout(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart100(RenderContext context, ShapeStyle style)
    {
        CellPart100 shape = new CellPart100(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart101(RenderContext context, ShapeStyle style)
    {
        StarShape4 shape = new StarShape4(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart102(RenderContext context, ShapeStyle style)
    {
        SpokeArrowGeometry shape = new SpokeArrowGeometry(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart103(RenderContext context, ShapeStyle style)
    {
        CellPart103 shape = new CellPart103(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart104(RenderContext context, ShapeStyle style)
    {
        SpokeWheelShape shape = new SpokeWheelShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart105(RenderContext context, ShapeStyle style)
    {
        DialPathShape shape = new DialPathShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart106(RenderContext context, ShapeStyle style)
    {
        DialTicks shape = new DialTicks(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart107(RenderContext context, ShapeStyle style)
    {
        CellPart107 shape = new CellPart107(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart108(RenderContext context, ShapeStyle style)
    {
        CellPart108 shape = new CellPart108(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart109(RenderContext context, ShapeStyle style)
    {
        CellPart109 shape = new CellPart109(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart110(RenderContext context, ShapeStyle style)
    {
        CellPart110 shape = new CellPart110(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart111(RenderContext context, ShapeStyle style)
    {
        BezierFrameShape shape = new BezierFrameShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart112(RenderContext context, ShapeStyle style)
    {
        FlippedShape shape = new FlippedShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart113(RenderContext context, ShapeStyle style)
    {
        CellPart113 shape = new CellPart113(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart114(RenderContext context, ShapeStyle style)
    {
        CellPart114 shape = new CellPart114(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart115(RenderContext context, ShapeStyle style)
    {
        CellPart115 shape = new CellPart115(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart116(RenderContext context, ShapeStyle style)
    {
        RadialSweepPath shape = new RadialSweepPath(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart117(RenderContext context, ShapeStyle style)
    {
        RoundedCalloutShape shape = new RoundedCalloutShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart118(RenderContext context, ShapeStyle style)
    {
        CellPart118 shape = new CellPart118(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart119(RenderContext context, ShapeStyle style)
    {
        ShapeRenderer shape = new ShapeRenderer(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart120(RenderContext context, ShapeStyle style)
    {
        CellPart120 shape = new CellPart120(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart121(RenderContext context, ShapeStyle style)
    {
        CellPart121 shape = new CellPart121(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart122(RenderContext context, ShapeStyle style)
    {
        FrameShape2 shape = new FrameShape2(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart123(RenderContext context, ShapeStyle style)
    {
        CellPart123 shape = new CellPart123(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart124(RenderContext context, ShapeStyle style)
    {
        PresetShape2 shape = new PresetShape2(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart125(RenderContext context, ShapeStyle style)
    {
        CellPart125 shape = new CellPart125(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart126(RenderContext context, ShapeStyle style)
    {
        ShapeRenderer2 shape = new ShapeRenderer2(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart127(RenderContext context, ShapeStyle style)
    {
        CellPart127 shape = new CellPart127(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart128(RenderContext context, ShapeStyle style)
    {
        ActionButtonShape shape = new ActionButtonShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart129(RenderContext context, ShapeStyle style)
    {
        PlaqueShape shape = new PlaqueShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart130(RenderContext context, ShapeStyle style)
    {
        ArcShape shape = new ArcShape(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart131(RenderContext context, ShapeStyle style)
    {
        CellPart131 shape = new CellPart131(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart132(RenderContext context, ShapeStyle style)
    {
        CellPart132 shape = new CellPart132(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart133(RenderContext context, ShapeStyle style)
    {
        CellPart133 shape = new CellPart133(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void RenderCellPart134(RenderContext context, ShapeStyle style)
    {
        CellPart134 shape = new CellPart134(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }

    /// <summary>
    /// Follows the same pattern as the RenderCellPart methods, using a LabelRenderer.
    /// </summary>
    internal static void PaintCellVariantEnd(RenderContext context, ShapeStyle style)
    {
        LabelRenderer shape = new LabelRenderer(context, style.ausp(), style.ausr(), style);
        shape.__n5feceb66ffc86f38d952786c();
    }
}
