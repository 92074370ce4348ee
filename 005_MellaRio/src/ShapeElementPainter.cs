/*
 * Paints single drawing shapes and form-control look-alikes onto a RenderContext2. Each static
 * method reads the shape's geometry, text, fill and line settings from a ShapeStyle. The text-cell
 * painters follow one pattern: PaintBackground fills and outlines the rectangle, the text
 * rectangle is shrunk by half the line weight, shifted by font spacing and margins and grown to at
 * least one font height, and then DrawingStyles.DrawTextInRect draws the text. Diagonal connectors
 * shorten their ends for open arrows and store StartPoint and EndPoint on the style, which
 * PaintArrowConnector later reads. The long run of PaintElement methods at the end hands the style
 * to a dedicated shape object and calls its Draw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

/// <summary>
/// A struct with no fields, used only as a container for static painting methods, so there is no
/// instance state shared between calls; the only state that passes from one call to another travels
/// on the ShapeStyle.
/// </summary>
internal struct ShapeElementPainter
{
    /// <summary>
    /// Paints a text cell laid out against the style's OuterBounds rather than Bounds; otherwise it
    /// follows the same steps as PaintFramedCell, except for the extra right-hand trim there.
    /// </summary>
    internal static void PaintBorderedCell(RenderContext2 context, ShapeStyle style)
    {
        // The background and border are drawn first so the text lands on top of them.
        PaintBackground(context, style);
        RectangleF bounds = style.OuterBounds();
        // When a border is shown, half its weight lies inside the rectangle, so the text area
        // shrinks by that much on every side; with weight 2 the rectangle loses 1 unit on each
        // edge, 2 in width and height overall.
        if (!style.Line().IsHidden())
        {
            bounds.Inflate(-(style.Line().Weight() / 2f), -(style.Line().Weight() / 2f));
        }
        // Font spacing is added on the left for left or centred text and removed from the right
        // edge for General or Right text, so text never touches the side it is aligned to.
        float spacing = DrawingStyles.GetFontSpacing(style.Font());
        ShapeKind2 alignment = style.HorizontalAlignment();
        if (alignment == ShapeKind2.Left || alignment == ShapeKind2.Center)
        {
            bounds.X += spacing;
        }
        else if (alignment == ShapeKind2.General || alignment == ShapeKind2.Right)
        {
            bounds.Width -= spacing;
        }
        // Text margins move only the origin; width and height are left as they are, so a large
        // left margin pushes text toward the right edge instead of narrowing the box.
        bounds.X += (float)style.TextMargins().Left();
        bounds.Y += (float)style.TextMargins().Top();
        // A box shorter than one line of text is grown to exactly the font height, keeping its
        // centre: bounds height 10 with font height 16 gives offset 3, so Y moves up 3 and the
        // height becomes 16.
        if (bounds.Height < style.Font().Height)
        {
            float offset = (style.Font().Height - bounds.Height) / 2f;
            bounds = new RectangleF(bounds.X, bounds.Y - offset, bounds.Width, (float)style.Font().Height);
        }
        // All the layout above only shapes the rectangle; fill style, colour and both alignments
        // still come straight from the style and are applied by DrawTextInRect.
        DrawingStyles.DrawTextInRect(context, style, bounds, style.Text(), style.TextFillStyle(), style.Font(), style.ForeColor(), style.HorizontalAlignment(), style.VerticalAlignment());
    }

    /// <summary>
    /// Draws a straight connector from one corner of the style's box to the opposite one, or along
    /// one edge when width or height is zero. Direction picks the start corner, and an open arrow
    /// at either end pulls that end back along the line by 0.6 of the line weight so the arrow head
    /// is not overdrawn by the shaft.
    /// </summary>
    internal static void PaintConnectorLine(RenderContext2 context, ShapeStyle style)
    {
        // A hidden line draws nothing, and StartPoint and EndPoint are then left as they were.
        if (style.Line().IsHidden())
        {
            return;
        }
        Pen pen = DrawingStyles.CreatePen(style.Line());
        double weight = style.Line().Weight();
        double startOffset = 0d;
        // Only the Open arrow state earns an offset; every other arrow state keeps the line at
        // full length. A weight of 5 with an open begin arrow gives startOffset 3.
        if (style.Line().BeginArrow() == BorderState.Open)
        {
            startOffset = weight * 0.6f;
        }
        double endOffset = 0d;
        if (style.Line().EndArrow() == BorderState.Open)
        {
            endOffset = weight * 0.6f;
        }
        // Zero width means a vertical line; the x coordinate and top come from OuterBounds while
        // the bottom comes from Bounds.
        if (style.Width() == 0f)
        {
            PointF top = new PointF(style.OuterBounds().X, style.OuterBounds().Y);
            PointF bottom = new PointF(style.OuterBounds().X, style.Bounds().Bottom);
            // Directions 1 and 4 run top to bottom, so the start offset moves the top point down;
            // any other direction runs bottom to top and the offsets swap ends.
            if (style.Direction == 1 || style.Direction == 4)
            {
                top.Y += (float)startOffset;
                bottom.Y -= (float)endOffset;
                context.DrawLine(pen, top, bottom);
            }
            else
            {
                bottom.Y -= (float)startOffset;
                top.Y += (float)endOffset;
                context.DrawLine(pen, bottom, top);
            }
            return;
        }
        // Zero height means a horizontal line at the style's Top; directions 1 and 2 run left to
        // right, any other runs right to left.
        if (style.Height() == 0f)
        {
            PointF left = new PointF(style.Left(), style.Top());
            PointF right = new PointF(style.Left() + style.Width(), style.Top());
            if (style.Direction == 1 || style.Direction == 2)
            {
                left.X += (float)startOffset;
                right.X -= (float)endOffset;
                context.DrawLine(pen, left, right);
            }
            else
            {
                right.X -= (float)startOffset;
                left.X += (float)endOffset;
                context.DrawLine(pen, right, left);
            }
            return;
        }
        // For a diagonal the offsets are split into x and y parts in proportion to the box's
        // sides. With width 30, height 40 and startOffset 3, the length is 50, so the start point
        // moves 1.8 horizontally and 2.4 vertically toward the other end.
        double length = Math.Sqrt(Math.Pow((double)style.Width(), 2d) + Math.Pow((double)style.Height(), 2d));
        double startDx = style.Width() * startOffset / length;
        double startDy = style.Height() * startOffset / length;
        double endDx = style.Width() * endOffset / length;
        double endDy = style.Height() * endOffset / length;
        RectangleF bounds = style.OuterBounds();
        PointF topLeft = new PointF(bounds.X, bounds.Y);
        PointF bottomLeft = new PointF(bounds.X, bounds.Y + style.Height());
        PointF bottomRight = new PointF(bounds.X + style.Width(), bounds.Y + style.Height());
        PointF topRight = new PointF(bounds.X + style.Width(), bounds.Y);
        // Each case moves both end points inward along the diagonal and then stores the drawn end
        // points on the style; only this diagonal path assigns StartPoint and EndPoint in this
        // file.
        switch (style.Direction)
        {
            // Direction 1 runs from the top-left corner down to the bottom-right.
            case 1:
                topLeft.X += (float)startDx;
                topLeft.Y += (float)startDy;
                bottomRight.X -= (float)endDx;
                bottomRight.Y -= (float)endDy;
                context.DrawLine(pen, topLeft, bottomRight);
                style.StartPoint = topLeft;
                style.EndPoint = bottomRight;
                break;
            // Direction 2 runs from the bottom-left corner up to the top-right, so the start moves
            // up and the end moves down.
            case 2:
                bottomLeft.X += (float)startDx;
                bottomLeft.Y -= (float)startDy;
                topRight.X -= (float)endDx;
                topRight.Y += (float)endDy;
                context.DrawLine(pen, bottomLeft, topRight);
                style.StartPoint = bottomLeft;
                style.EndPoint = topRight;
                break;
            // Direction 3 is direction 1 reversed, from bottom-right back to top-left.
            case 3:
                bottomRight.X -= (float)startDx;
                bottomRight.Y -= (float)startDy;
                topLeft.X += (float)endDx;
                topLeft.Y += (float)endDy;
                context.DrawLine(pen, bottomRight, topLeft);
                style.StartPoint = bottomRight;
                style.EndPoint = topLeft;
                break;
            // Every direction other than 1, 2 and 3 draws from the top-right corner down to the
            // bottom-left.
            default:
                topRight.X -= (float)startDx;
                topRight.Y += (float)startDy;
                bottomLeft.X += (float)endDx;
                bottomLeft.Y -= (float)endDy;
                context.DrawLine(pen, topRight, bottomLeft);
                style.StartPoint = topRight;
                style.EndPoint = bottomLeft;
                break;
        }
    }

    /// <summary>
    /// Paints a text cell laid out against Bounds; for General or Right alignment it trims a
    /// further 5 units from the right edge beyond the font spacing, which PaintBorderedCell does
    /// not.
    /// </summary>
    internal static void PaintFramedCell(RenderContext2 context, ShapeStyle style)
    {
        PaintBackground(context, style);
        RectangleF bounds = style.Bounds();
        if (!style.Line().IsHidden())
        {
            bounds.Inflate(-(style.Line().Weight() / 2f), -(style.Line().Weight() / 2f));
        }
        float spacing = DrawingStyles.GetFontSpacing(style.Font());
        ShapeKind2 alignment = style.HorizontalAlignment();
        if (alignment == ShapeKind2.Left || alignment == ShapeKind2.Center)
        {
            bounds.X += spacing;
        }
        else if (alignment == ShapeKind2.General || alignment == ShapeKind2.Right)
        {
            // With spacing 3 and right-aligned text the width drops by 8, not 3.
            bounds.Width -= spacing + 5f;
        }
        bounds.X += (float)style.TextMargins().Left();
        bounds.Y += (float)style.TextMargins().Top();
        if (bounds.Height < style.Font().Height)
        {
            float offset = (style.Font().Height - bounds.Height) / 2f;
            bounds = new RectangleF(bounds.X, bounds.Y - offset, bounds.Width, (float)style.Font().Height);
        }
        DrawingStyles.DrawTextInRect(context, style, bounds, style.Text(), style.TextFillStyle(), style.Font(), style.ForeColor(), style.HorizontalAlignment(), style.VerticalAlignment());
    }

    /// <summary>
    /// Paints an elliptical panel: the fill and border are ellipses filling the style's Bounds, and
    /// the text is confined to a centred rectangle inside the ellipse that GetEllipseTextBounds
    /// computes.
    /// </summary>
    internal static void PaintPanelContent(RenderContext2 context, ShapeStyle style)
    {
        RectangleF bounds = style.Bounds();
        if (!style.Fill().IsEmpty())
        {
            // The brush is built for the rectangular Bounds even though only the ellipse inside it
            // is filled.
            Brush brush = DrawingStyles.CreateRectBrush(style.Fill(), style.Bounds());
            context.FillEllipse(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }
        if (!style.Line().IsHidden())
        {
            // Both arrow ends on the style's line are set to None before the pen is built, so the
            // ellipse outline gets no arrow caps; unlike PaintBackground, this method does not put
            // the previous arrow states back afterwards.
            style.Line().SetBeginArrow(BorderState.None);
            style.Line().SetEndArrow(BorderState.None);
            Pen pen = DrawingStyles.CreatePen(style.Line());
            context.DrawEllipse(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }
        RectangleF textBounds = style.Bounds();
        if (!style.Line().IsHidden())
        {
            // The text rectangle starts from Bounds less half the border weight, then shrinks
            // again to fit inside the curve.
            textBounds.Inflate(-(style.Line().Weight() / 2f), -(style.Line().Weight() / 2f));
        }
        textBounds = GetEllipseTextBounds(textBounds, style.Font().Height);
        float spacing = DrawingStyles.GetFontSpacing(style.Font());
        ShapeKind2 alignment = style.HorizontalAlignment();
        if (alignment == ShapeKind2.Left || alignment == ShapeKind2.Center)
        {
            textBounds.X += spacing;
        }
        else if (alignment == ShapeKind2.General || alignment == ShapeKind2.Right)
        {
            textBounds.Width -= spacing;
        }
        // The font-height clamp runs after the ellipse shrink, so on a flat ellipse the text box
        // may extend above and below the inscribed rectangle.
        if (textBounds.Height < style.Font().Height)
        {
            float offset = (style.Font().Height - textBounds.Height) / 2f;
            textBounds = new RectangleF(textBounds.X, textBounds.Y - offset, textBounds.Width, (float)style.Font().Height);
        }
        DrawingStyles.DrawTextInRect(context, style, textBounds, style.Text(), style.TextFillStyle(), style.Font(), style.ForeColor(), style.HorizontalAlignment(), style.VerticalAlignment());
    }

    /// <summary>
    /// Draws text alone, with no background or border, always as solid black text aligned left and
    /// centred vertically; the style's colour and alignment are ignored.
    /// </summary>
    internal static void PaintVerticallyCenteredBox(RenderContext2 context, ShapeStyle style)
    {
        RectangleF bounds = style.Bounds();
        // The same font-height clamp as the cell painters, so a box lower than one text line still
        // gets a full line centred on it.
        if (bounds.Height < style.Font().Height)
        {
            float offset = (style.Font().Height - bounds.Height) / 2f;
            bounds = new RectangleF(bounds.X, bounds.Y - offset, bounds.Width, (float)style.Font().Height);
        }
        DrawingStyles.DrawTextInRect(context, style, bounds, style.Text(), FillStyle3.Solid, style.Font(), Color.Black, ShapeKind2.Left, ShapeKind2.Center);
    }

    /// <summary>
    /// Draws a frame whose top edge has a gap holding the caption, with the caption centred
    /// vertically on the top edge. The frame is always drawn in black with a new pen, whatever the
    /// style's line says.
    /// </summary>
    internal static void PaintSplitHeader(RenderContext2 context, ShapeStyle style)
    {
        // leftGap is the length of the top-edge stub before the caption; rightGap starts at 8 and
        // is then recomputed to reach from the right corner back to the caption's end.
        float leftGap = 8f;
        float rightGap = 8f;
        Pen pen = new Pen(Color.Black);
        SizeF textSize = context.MeasureString(style.Text(), style.Font());
        RectangleF bounds = new RectangleF(style.Left(), style.Top(), style.Width(), style.Height());
        // If the caption fits, rightGap grows to cover the rest of the top edge: width 100 and
        // text width 40 give rightGap 52, so the right stub ends at X+48, exactly where the
        // caption ends. If it does not fit, the caption box is cut to width minus 16 and both
        // stubs stay at 8.
        if (!(textSize.Width + leftGap + rightGap > style.Width()))
        {
            rightGap = style.Width() - leftGap - textSize.Width;
        }
        else
        {
            textSize.Width = style.Width() - leftGap - rightGap;
        }
        GraphicsPath path = new GraphicsPath();
        // GraphicsPath joins each added line to the previous one, so going from the stub's end
        // back to the top-left corner retraces the stub before the left edge goes down.
        path.AddLine(bounds.X, bounds.Y, bounds.X + leftGap, bounds.Y);
        // The bottom edge is drawn at Bottom-1 so it stays inside the style's rectangle.
        path.AddLine(bounds.X, bounds.Y, bounds.X, bounds.Bottom - 1f);
        path.AddLine(bounds.X, bounds.Bottom - 1f, bounds.Right, bounds.Bottom - 1f);
        path.AddLine(bounds.Right, bounds.Bottom - 1f, bounds.Right, bounds.Y);
        path.AddLine(bounds.Right, bounds.Y, bounds.Right - rightGap, bounds.Y);
        context.DrawPath(pen, path);
        // The caption box starts after the left stub and sits half its measured height above the
        // top edge, so the frame line runs through the middle of the text.
        RectangleF textBounds = new RectangleF(bounds.X + leftGap, bounds.Y - textSize.Height / 2f, textSize.Width, textSize.Height);
        context.DrawString(style.Text(), style.Font(), new SolidBrush(Color.Black), textBounds);
    }

    /// <summary>
    /// Draws a raised three-dimensional box in system control colours, then draws the style's text
    /// clipped to Bounds. The order matters: the inner grey shadow goes first, then the white
    /// highlight on the top and left, then the black outer edge on the bottom and right, each
    /// covering the one before where they meet.
    /// </summary>
    internal static void PaintRaisedBorder(RenderContext2 context, ShapeStyle style)
    {
        Color face = Color.FromKnownColor(KnownColor.Control);
        Color shadow = Color.FromKnownColor(KnownColor.ControlDark);
        Color highlight = Color.White;
        Color darkShadow = Color.Black;
        RectangleF bounds = style.Bounds();
        context.FillRectangle(new SolidBrush(face), bounds.X, bounds.Y, bounds.Width, bounds.Height);
        GraphicsPath shadowPath = new GraphicsPath();
        // The inner shadow runs one unit inside the bottom and right edges, from X+1 to Right-1.
        shadowPath.AddLine(bounds.X + 1f, bounds.Bottom - 1f, bounds.Right - 1f, bounds.Bottom - 1f);
        shadowPath.AddLine(bounds.Right - 1f, bounds.Y + 1f, bounds.Right - 1f, bounds.Bottom - 1f);
        context.DrawPath(new Pen(shadow), shadowPath);
        GraphicsPath highlightPath = new GraphicsPath();
        highlightPath.AddLine(bounds.X, bounds.Y, bounds.Right, bounds.Y);
        highlightPath.AddLine(bounds.X, bounds.Y, bounds.X, bounds.Bottom);
        context.DrawPath(new Pen(highlight), highlightPath);
        GraphicsPath darkPath = new GraphicsPath();
        darkPath.AddLine(bounds.X, bounds.Bottom, bounds.Right, bounds.Bottom);
        darkPath.AddLine(bounds.Right, bounds.Y, bounds.Right, bounds.Bottom);
        context.DrawPath(new Pen(darkShadow), darkPath);
        // The current clip is saved and put back after the text is drawn, so text spilling past
        // the box is cut off without changing the clip for later drawing.
        RectangleF clip = context.GetClip();
        context.SetClip(style.Bounds());
        DrawingStyles.DrawTextInRect(context, style, style.Bounds(), style.Text(), style.TextFillStyle(), style.Font(), style.ForeColor(), style.HorizontalAlignment(), style.VerticalAlignment());
        context.SetClip(clip);
    }

    /// <summary>
    /// Draws a check box: a 10-unit square set 5 units in from the left and centred vertically, a
    /// tick or a hatched fill for its state, then the text to its right clipped to the remaining
    /// width.
    /// </summary>
    internal static void PaintCheckBox(RenderContext2 context, ShapeStyle style)
    {
        RectangleF bounds = new RectangleF(style.Left(), style.Top(), style.Width(), style.Height());
        PaintBackground(context, style);
        float padding = 5f;
        float boxSize = 10f;
        // With bounds height 30 the box top is Y + (30 - 10) / 2 = Y + 10.
        RectangleF box = new RectangleF(bounds.X + padding, bounds.Y + (bounds.Height - boxSize) / 2f, boxSize, boxSize);
        if (style.CheckState() == CheckBoxState.Checked)
        {
            // The tick is two joined strokes in box coordinates, from (3,6) down to (5,8) and up
            // to (7,4), inside the 10 by 10 box.
            GraphicsPath mark = new GraphicsPath();
            mark.AddLine(box.X + 3f, box.Y + 6f, box.X + 5f, box.Y + 8f);
            mark.AddLine(box.X + 5f, box.Y + 8f, box.X + 7f, box.Y + 4f);
            context.DrawPath(new Pen(Color.Black), mark);
        }
        else if (style.CheckState() == CheckBoxState.Mixed)
        {
            Brush hatch = new HatchBrush(HatchStyle.Percent50, Color.Black, Color.White);
            context.FillRectangle(hatch, box.X, box.Y, box.Width, box.Height);
        }
        // The outline is drawn after the tick or hatch so it stays crisp on top of them.
        context.DrawRectangle(new Pen(Color.Black), box.X, box.Y, box.Width, box.Height);
        SizeF textSize = context.MeasureString(style.Text(), style.Font());
        // The text box starts one unit right of the check box and runs to the right edge of the
        // bounds; its height is the measured text height, centred vertically.
        RectangleF textBounds = new RectangleF(box.Right + 1f, bounds.Y + (bounds.Height - textSize.Height) / 2f, bounds.Right - box.Right - 1f, textSize.Height);
        RectangleF clip = context.GetClip();
        context.SetClip(textBounds);
        context.DrawString(style.Text(), style.Font(), new SolidBrush(style.ForeColor()), textBounds.Location);
        context.SetClip(clip);
    }

    /// <summary>
    /// Draws a radio button with the same layout as PaintCheckBox, but the marker is a circle: a
    /// black ring, a white disc inset by one unit, and a black dot when checked.
    /// </summary>
    internal static void PaintRadioButton(RenderContext2 context, ShapeStyle style)
    {
        RectangleF bounds = new RectangleF(style.Left(), style.Top(), style.Width(), style.Height());
        PaintBackground(context, style);
        float padding = 5f;
        float boxSize = 10f;
        RectangleF box = new RectangleF(bounds.X + padding, bounds.Y + (bounds.Height - boxSize) / 2f, boxSize, boxSize);
        // A full 360-degree arc is the circle's outline.
        context.DrawArc(new Pen(Color.Black), box.X, box.Y, box.Width, box.Height, 0f, 360f);
        Brush background = new SolidBrush(Color.White);
        context.FillPie(background, box.X + 1f, box.Y + 1f, box.Width - 2f, box.Height - 2f, -90f, 450f);
        if (style.CheckState() == CheckBoxState.Checked)
        {
            // The dot is half the box size and offset by 2.5, so it is centred: 2.5 + 5 + 2.5
            // fills the 10-unit box. Only the Checked state draws it.
            context.FillPie(new SolidBrush(Color.Black), box.X + 2.5f, box.Y + 2.5f, boxSize / 2f, boxSize / 2f, 0f, 360f);
        }
        SizeF textSize = context.MeasureString(style.Text(), style.Font());
        RectangleF textBounds = new RectangleF(box.Right + 1f, bounds.Y + (bounds.Height - textSize.Height) / 2f, bounds.Right - box.Right - 1f, textSize.Height);
        RectangleF clip = context.GetClip();
        context.SetClip(textBounds);
        context.DrawString(style.Text(), style.Font(), new SolidBrush(style.ForeColor()), textBounds.Location);
        context.SetClip(clip);
    }

    /// <summary>
    /// Draws a list box with a vertical scroll bar 14 units wide on its right. Items are drawn from
    /// TopIndex one line at a time until the items run out or the next line would start past the
    /// bottom, and selected items are outlined. The thumb is drawn only when more items exist than
    /// are shown.
    /// </summary>
    internal static void PaintListWithScrollbar(RenderContext2 context, ShapeStyle style)
    {
        RectangleF bounds = style.Bounds();
        float buttonWidth = 14f;
        RectangleF listBounds = new RectangleF(bounds.X, bounds.Y, bounds.Width - buttonWidth, bounds.Height);
        context.FillRectangle(new SolidBrush(Color.White), listBounds.X, listBounds.Y, listBounds.Width, listBounds.Height);
        // The list frame has only top, left and bottom sides; the scroll bar supplies the right
        // side.
        GraphicsPath frame = new GraphicsPath();
        frame.AddLine(listBounds.X, listBounds.Y, listBounds.Right, listBounds.Y);
        frame.AddLine(listBounds.X, listBounds.Y, listBounds.X, listBounds.Bottom);
        frame.AddLine(listBounds.X, listBounds.Bottom, listBounds.Right, listBounds.Bottom);
        context.DrawPath(new Pen(Color.Black), frame);
        // The line height comes from measuring a fixed sample string in the style's font, so every
        // row has the same height whatever the item's own text is.
        SizeF lineSize = context.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 16), style.Font());
        float lineHeight = lineSize.Height;
        float y = bounds.Y + 1f;
        int index = style.TopIndex();
        // Rows stop once y reaches Bottom-1, so the last row may be cut off by the bottom edge; a
        // null Items list draws no rows at all.
        while (style.Items() != null && index < style.Items().Count && y < bounds.Bottom - 1f)
        {
            string itemText = Convert.ToString(style.Items()[index]);
            RectangleF itemBounds = new RectangleF(bounds.X + 1f, y, listBounds.Width - 2f, lineHeight);
            context.DrawString(itemText, style.Font(), new SolidBrush(style.ForeColor()), itemBounds);
            // Each selected index is compared with the current row after conversion with
            // Convert.ToInt16, and a matching row gets a black outline over its text.
            if (style.SelectedIndices() != null)
            {
                foreach (object selected in style.SelectedIndices())
                {
                    if (Convert.ToInt16(selected) == index)
                    {
                        context.DrawRectangle(new Pen(Color.Black), itemBounds.X, itemBounds.Y, itemBounds.Width, itemBounds.Height);
                    }
                }
            }
            y += lineHeight;
            index++;
        }
        // lastIndex is the index of the last row drawn, or TopIndex-1 when no row was drawn.
        int lastIndex = index - 1;
        RectangleF track = new RectangleF(listBounds.Right + 1f, listBounds.Y, buttonWidth, bounds.Height);
        // The track is filled one unit taller than the list so it meets the bottom frame line.
        context.FillRectangle(new SolidBrush(Color.FromArgb(212, 208, 200)), track.X, track.Y, track.Width, track.Height + 1f);
        // The up button is 11 units high at the top of the track and is drawn inline; the down
        // button, 11 units high at the track's bottom, uses DrawScrollButton. Each gets a 2 by 2
        // black square at offset (5,5) as its marker.
        RectangleF upButton = new RectangleF(track.X, track.Y, buttonWidth, 11f);
        context.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), upButton.X, upButton.Y, upButton.Width, upButton.Height);
        context.DrawLine(new Pen(Color.White), upButton.X + 1f, upButton.Y + 1f, upButton.X + 1f, upButton.Bottom - 1f);
        context.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), upButton.X + 1f, upButton.Bottom, upButton.Right - 2f, upButton.Bottom);
        context.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), upButton.Right - 1f, upButton.Y + 1f, upButton.Right - 1f, upButton.Bottom - 1f);
        GraphicsPath upEdge = new GraphicsPath();
        upEdge.AddLine(upButton.Right, upButton.Y, upButton.Right, upButton.Bottom);
        upEdge.AddLine(upButton.Right - 1f, upButton.Bottom, upButton.Right, upButton.Bottom);
        context.DrawPath(new Pen(Color.Black), upEdge);
        context.FillRectangle(new SolidBrush(Color.Black), upButton.X + 5f, upButton.Y + 5f, 2f, 2f);
        RectangleF downButton = new RectangleF(track.X, track.Bottom - 11f, buttonWidth, 11f);
        DrawScrollButton(context, downButton);
        context.FillRectangle(new SolidBrush(Color.Black), downButton.X + 5f, downButton.Y + 5f, 2f, 2f);
        // Returns before the thumb when there are no items, or when the rows drawn cover at least
        // Count items counting from TopIndex.
        if (style.Items() == null || lastIndex - style.TopIndex() >= style.Items().Count - 1)
        {
            return;
        }
        // The thumb's size and position are both scaled from the track height left between the two
        // buttons.
        float thumbHeight = (lastIndex + 1) / style.Items().Count * (bounds.Height - upButton.Height - downButton.Height);
        float thumbOffset = (style.TopIndex() + 1) / style.Items().Count * (bounds.Height - upButton.Height - downButton.Height);
        RectangleF thumb = new RectangleF(track.X, track.Y + upButton.Height + thumbOffset, buttonWidth, thumbHeight);
        DrawScrollButton(context, thumb);
    }

    /// <summary>
    /// Draws a raised button face in bounds: control-coloured fill, a white line inside the left
    /// edge, dark lines inside the bottom and right edges, and a black outer edge on the right and
    /// bottom that reaches one unit below the rectangle.
    /// </summary>
    private static void DrawScrollButton(RenderContext2 context, RectangleF bounds)
    {
        context.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), bounds.X, bounds.Y, bounds.Width, bounds.Height);
        context.DrawLine(new Pen(Color.White), bounds.X + 1f, bounds.Y + 1f, bounds.X + 1f, bounds.Bottom - 1f);
        context.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), bounds.X + 1f, bounds.Bottom, bounds.Right - 2f, bounds.Bottom);
        context.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), bounds.Right - 1f, bounds.Y + 1f, bounds.Right - 1f, bounds.Bottom - 1f);
        GraphicsPath edge = new GraphicsPath();
        edge.AddLine(bounds.Right, bounds.Y, bounds.Right, bounds.Bottom);
        edge.AddLine(bounds.Right - 1f, bounds.Bottom, bounds.Right, bounds.Bottom);
        edge.AddLine(bounds.Right - 1f, bounds.Bottom, bounds.Right - 1f, bounds.Bottom + 1f);
        edge.AddLine(bounds.X, bounds.Bottom + 1f, bounds.Right - 1f, bounds.Bottom + 1f);
        context.DrawPath(new Pen(Color.Black), edge);
    }

    /// <summary>
    /// Draws a drop-down-style control: a white field, and on its right a raised square button as
    /// wide as the shorter side of the bounds, holding a small black downward triangle.
    /// </summary>
    internal static void PaintSliderThumb(RenderContext2 context, ShapeStyle style)
    {
        RectangleF bounds = style.Bounds();
        context.FillRectangle(new SolidBrush(Color.White), bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // buttonSize is the smaller of width and height, so a box taller than it is wide becomes
        // all button and gets no text field.
        float buttonSize = bounds.Width > bounds.Height ? bounds.Height : bounds.Width;
        if (bounds.Width > bounds.Height)
        {
            // The text field is the part left of the button; its frame has top, left and bottom
            // sides only, with the button closing the right.
            RectangleF textArea = new RectangleF(bounds.X, bounds.Y, bounds.Width - buttonSize, bounds.Height);
            GraphicsPath frame = new GraphicsPath();
            frame.AddLine(textArea.X, textArea.Y, textArea.Right, textArea.Y);
            frame.AddLine(textArea.X, textArea.Y, textArea.X, textArea.Bottom);
            frame.AddLine(textArea.X, textArea.Bottom, textArea.Right, textArea.Bottom);
            context.DrawPath(new Pen(Color.Black), frame);
            // SelectedText is drawn only when it is non-null and non-empty, left and top aligned,
            // 5 units in from the style's left edge; its rectangle still spans the full width,
            // under the button.
            if (style.SelectedText() != null && style.SelectedText() != "")
            {
                RectangleF textBounds = new RectangleF(style.Left(), style.Top(), style.Width(), style.Height());
                textBounds.X += 5f;
                DrawingStyles.DrawTextInRect(context, style, textBounds, style.SelectedText(), style.TextFillStyle(), style.Font(), style.ForeColor(), ShapeKind2.Left, ShapeKind2.Top);
            }
        }
        RectangleF button = new RectangleF(bounds.Right - buttonSize, bounds.Y, buttonSize, bounds.Height);
        context.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), button.X, button.Y, button.Width, button.Height);
        // The button edges mirror DrawScrollButton but stop at Bottom-2 and Bottom-1, so the bevel
        // stays inside the button's own height.
        context.DrawLine(new Pen(Color.White), button.X + 1f, button.Y + 1f, button.X + 1f, button.Bottom - 2f);
        context.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), button.X + 1f, button.Bottom - 1f, button.Right - 1f, button.Bottom - 1f);
        context.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), button.Right - 1f, button.Y + 1f, button.Right - 1f, button.Bottom - 2f);
        GraphicsPath edge = new GraphicsPath();
        edge.AddLine(button.Right, button.Y, button.Right, button.Bottom);
        edge.AddLine(button.Right, button.Bottom, button.X, button.Bottom);
        context.DrawPath(new Pen(Color.Black), edge);
        // The arrow is laid out on a 25-unit grid scaled to the button: with buttonSize 25 it
        // starts at (7,10), arrowSize is 6, and the triangle runs (7,10), (19,10), (13,16),
        // pointing down.
        PointF arrowStart = new PointF(button.X + 7f * button.Width / 25f, bounds.Y + 10f * button.Height / 25f);
        float arrowSize = 6f * buttonSize / 25f;
        GraphicsPath arrow = new GraphicsPath();
        arrow.AddLine(arrowStart, new PointF(arrowStart.X + 2f * arrowSize, arrowStart.Y));
        arrow.AddLine(new PointF(arrowStart.X + 2f * arrowSize, arrowStart.Y), new PointF(arrowStart.X + arrowSize, arrowStart.Y + arrowSize));
        arrow.AddLine(new PointF(arrowStart.X + arrowSize, arrowStart.Y + arrowSize), arrowStart);
        context.FillPath(new SolidBrush(Color.Black), arrow);
    }

    /// <summary>
    /// Draws a text box with background and border, then, if a connector start point has been
    /// recorded on the style, a line from that point to one corner of the box with an arrowhead at
    /// the start point.
    /// </summary>
    internal static void PaintArrowConnector(RenderContext2 context, ShapeStyle style)
    {
        PaintBackground(context, style);
        RectangleF textBounds = style.Bounds();
        textBounds.Inflate(-3f, -1f);
        // The text is inset 3 units horizontally and 1 vertically and always drawn in solid black,
        // left aligned and centred vertically.
        DrawingStyles.DrawTextInRect(context, style, textBounds, style.Text(), FillStyle3.Solid, style.Font(), Color.Black, ShapeKind2.Left, ShapeKind2.Center);
        // PointF.Empty means no start point has been stored; within this file, StartPoint is set
        // only by the diagonal branch of PaintConnectorLine, so that call must happen first for
        // the pointer to appear.
        if (style.StartPoint == PointF.Empty)
        {
            return;
        }
        RectangleF bounds = style.Bounds();
        PointF topLeft = new PointF(bounds.X, bounds.Y);
        PointF topRight = new PointF(bounds.Right, bounds.Y);
        PointF bottomRight = new PointF(bounds.Right, bounds.Bottom);
        Pen pen = DrawingStyles.CreatePen(style.Line());
        // StartCap is the end at StartPoint, which is the first point passed to DrawLine, so the
        // arrowhead sits at the far end away from the box.
        pen.StartCap = LineCap.ArrowAnchor;
        PointF target;
        // The corner is chosen by where the start point lies: left of the box goes to the top-left
        // corner; otherwise, below the box goes to the bottom-right corner; any other position
        // goes to the top-right corner.
        if (!(topLeft.X <= style.StartPoint.X))
        {
            target = topLeft;
        }
        else if (bottomRight.Y < style.StartPoint.Y)
        {
            target = bottomRight;
        }
        else
        {
            target = topRight;
        }
        context.DrawLine(pen, style.StartPoint, target);
    }

    /// <summary>
    /// Draws a picture shape: an optional fill behind it, the image loaded through LoadImage either
    /// whole or cropped, and an optional border drawn just outside the picture.
    /// </summary>
    internal static void PaintImageLayout(RenderContext2 context, ShapeStyle style)
    {
        RectangleF bounds = new RectangleF(style.Left(), style.Top(), style.Width(), style.Height());
        if (!style.Fill().IsEmpty())
        {
            Brush brush = DrawingStyles.CreateRectBrush(style.Fill(), bounds);
            context.FillRectangle(brush, bounds);
        }
        // style.Data must hold a PictureShape here; the cast throws for any other type. A null
        // picture or one with no loadable image returns after the fill, with no border drawn.
        PictureShape picture = (PictureShape)style.Data;
        Image image = LoadImage(picture);
        if (image == null)
        {
            return;
        }
        FontDefinition crop = picture.ImageCrop();
        // Crop values are fractions of the image size taken from each side. For a 200 by 100 image
        // with cropLeft 0.1 and cropRight 0.2, sourceX is 20 and sourceWidth 140.
        double cropLeft = crop.CropLeft();
        double cropRight = crop.CropRight();
        double cropTop = crop.CropTop();
        double cropBottom = crop.CropBottom();
        float sourceX = (float)(image.Size.Width * cropLeft);
        float sourceY = (float)(image.Size.Height * cropTop);
        float sourceWidth = (float)(image.Size.Width * (1d - cropLeft - cropRight));
        float sourceHeight = (float)(image.Size.Height * (1d - cropTop - cropBottom));
        // Only an image with no crop on any side goes through the grayscale path; a cropped image
        // is always drawn in its own colours.
        if (cropLeft + cropRight + cropTop + cropBottom == 0d)
        {
            if (crop.IsBlackAndWhite() || crop.IsGrayscale())
            {
                // The grayscale copy is already resized to the style's size before it is drawn.
                image = ToGrayscale(image, style);
                context.DrawImage(image, style.Left(), style.Top(), style.Width(), style.Height());
            }
            else
            {
                context.DrawImage(image, style.Left(), style.Top(), style.Width(), style.Height());
            }
        }
        else
        {
            // The cropped source rectangle is drawn in pixels into a destination whose position
            // and size are cut to whole numbers.
            context.DrawImage(image, new Rectangle((int)style.Left(), (int)style.Top(), (int)style.Width(), (int)style.Height()), sourceX, sourceY, sourceWidth, sourceHeight, GraphicsUnit.Pixel);
        }
        // The image is disposed as soon as it is drawn, and it is the grayscale copy when that
        // path ran.
        image.Dispose();
        if (!style.Line().IsHidden())
        {
            // The arrow states are saved, cleared for building the pen, then put back, so the
            // border has no arrowheads and the style's line looks unchanged afterwards.
            BorderState beginArrow = style.Line().BeginArrow();
            BorderState endArrow = style.Line().EndArrow();
            style.Line().SetBeginArrow(BorderState.None);
            style.Line().SetEndArrow(BorderState.None);
            Pen pen = DrawingStyles.CreatePen(style.Line());
            // Growing the rectangle by half the weight puts the whole stroke outside the picture,
            // so the border does not cover image pixels.
            bounds.Inflate(style.Line().Weight() / 2f, style.Line().Weight() / 2f);
            context.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            style.Line().SetBeginArrow(beginArrow);
            style.Line().SetEndArrow(endArrow);
        }
    }

    /// <summary>
    /// Returns a new bitmap of the style's size in which each opaque pixel is replaced by the
    /// average of its three channels, each scaled by 0.8; fully transparent pixels are left as they
    /// are.
    /// </summary>
    private static Bitmap ToGrayscale(Image image, ShapeStyle style)
    {
        Bitmap bitmap = new Bitmap(image, (int)style.Width(), (int)style.Height());
        float factor = 0.8f;
        for (int x = bitmap.Width - 1; x >= 0; x--)
        {
            for (int y = bitmap.Height - 1; y >= 0; y--)
            {
                Color color = bitmap.GetPixel(x, y);
                if (color.A == 0)
                {
                    continue;
                }
                int red = color.R;
                int green = color.G;
                int blue = color.B;
                // Pure black is turned into white before averaging, so it comes out the same as
                // white rather than staying black.
                if (red + blue + green == 0)
                {
                    red = 255;
                    green = 255;
                    blue = 255;
                }
                // Each channel is scaled and cut to an integer before averaging: (100,150,200)
                // gives (80+160+120)/3 = 120, and white gives 204, the lightest result possible.
                int gray = ((int)(red * factor) + (int)(blue * factor) + (int)(green * factor)) / 3;
                // The result is always fully opaque, so partly transparent pixels lose their
                // transparency.
                bitmap.SetPixel(x, y, Color.FromArgb(255, gray, gray, gray));
            }
        }
        return bitmap;
    }

    /// <summary>
    /// Draws the picture bytes held by a CacheItem in style.Data, scaled to the style's box, then
    /// the same outside border as PaintImageLayout.
    /// </summary>
    internal static void PaintEmbeddedImage(RenderContext2 context, ShapeStyle style)
    {
        RectangleF bounds = new RectangleF(style.Left(), style.Top(), style.Width(), style.Height());
        // style.Data must be a CacheItem here; null bytes or zero-length bytes skip the picture
        // but still draw the border.
        byte[] data = ((CacheItem)style.Data).GetPayloadBytes();
        if (data != null)
        {
            Stream stream = new MemoryStream(data);
            if (stream.Length != 0L)
            {
                // The image is decoded from the in-memory bytes and disposed after drawing, and
                // the stream is closed once the image is done.
                Image image = Image.FromStream(stream);
                context.DrawImage(image, style.Left(), style.Top(), style.Width(), style.Height());
                if (image != null)
                {
                    image.Dispose();
                }
            }
            stream.Close();
        }
        if (!style.Line().IsHidden())
        {
            BorderState beginArrow = style.Line().BeginArrow();
            BorderState endArrow = style.Line().EndArrow();
            style.Line().SetBeginArrow(BorderState.None);
            style.Line().SetEndArrow(BorderState.None);
            Pen pen = DrawingStyles.CreatePen(style.Line());
            bounds.Inflate(style.Line().Weight() / 2f, style.Line().Weight() / 2f);
            context.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            style.Line().SetBeginArrow(beginArrow);
            style.Line().SetEndArrow(endArrow);
        }
    }

    /// <summary>
    /// Loads the image for a picture shape. Embedded bytes come first; otherwise Description is
    /// used as a location, either downloaded through ResourceLoader or read from disk, and only
    /// when HasBorder returns true. Each failing route returns null rather than throwing, except
    /// Image.FromStream or FromFile on bad data.
    /// </summary>
    internal static Image LoadImage(PictureShape picture)
    {
        if (picture == null)
        {
            return null;
        }
        byte[] data = picture.ImageData();
        if (data != null && data.Length > 0)
        {
            // The MemoryStream is left open, since GDI+ reads from the source stream for as long
            // as the image exists.
            Stream stream = new MemoryStream(data);
            return Image.FromStream(stream);
        }
        if (!picture.HasBorder())
        {
            return null;
        }
        string path = picture.Description();
        // Descriptions containing the marker string from RecordTableEnumerator.Decode go to
        // ResourceLoader.DownloadToStream; any exception in downloading or decoding becomes null.
        if (path.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 5)) >= 0)
        {
            try
            {
                Stream download = ResourceLoader.DownloadToStream(path);
                if (download != null)
                {
                    return Image.FromStream(download);
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
        // Any other description is treated as a file path, and a path that does not exist yields
        // null.
        if (!File.Exists(path))
        {
            return null;
        }
        return Image.FromFile(path);
    }

    /// <summary>
    /// Returns a centred rectangle inside the ellipse that fills bounds, about 0.707 of each axis
    /// in size. Each axis is measured with an inscribed-square helper on a circle of that axis's
    /// radius, keeping only the matching dimension.
    /// </summary>
    private static RectangleF GetEllipseTextBounds(RectangleF bounds, int fontHeight)
    {
        float firstRadius;
        float secondRadius;
        bool wide;
        // wide picks which radius goes with which axis. For bounds (0,0,100,40), the short radius
        // 20 gives top 5.86 and height 28.28, and the long radius 50 gives left 14.64 and width
        // 70.71, a rectangle centred in 100 by 40.
        if (bounds.Width > bounds.Height)
        {
            wide = true;
            firstRadius = bounds.Height / 2f;
            secondRadius = bounds.Width / 2f;
        }
        else
        {
            wide = false;
            firstRadius = bounds.Width / 2f;
            secondRadius = bounds.Height / 2f;
        }
        RectangleF first = GetInscribedSquare(firstRadius, bounds.Location);
        RectangleF second = GetInscribedSquare(secondRadius, bounds.Location);
        PointF location = default(PointF);
        SizeF size = default(SizeF);
        if (wide)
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
        return new RectangleF(location, size);
    }

    /// <summary>
    /// Returns the square inscribed in a circle of the given radius whose bounding square starts at
    /// origin; its corners lie at 45 degrees, so the side is radius times the square root of 2 and
    /// it is inset by radius times (1 - cos 45) on each side.
    /// </summary>
    private static RectangleF GetInscribedSquare(float radius, PointF origin)
    {
        float centerX = origin.X + radius;
        float centerY = origin.Y + radius;
        double angle = Math.PI / 4;
        float left = (float)(centerX - radius * Math.Cos(angle));
        float top = (float)(centerY - radius * Math.Sin(angle));
        float side = (float)(2f * radius * Math.Cos(angle));
        return new RectangleF(left, top, side, side);
    }

    /// <summary>
    /// Fills Bounds with the style's fill and outlines the Left, Top, Width, Height rectangle with
    /// the style's line; either part is skipped when the fill is empty or the line is hidden.
    /// </summary>
    private static void PaintBackground(RenderContext2 context, ShapeStyle style)
    {
        if (!style.Fill().IsEmpty())
        {
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(style.Bounds());
            // The brush comes from a path made of the same rectangle, so gradient fills follow the
            // shape's own bounds.
            Brush brush = DrawingStyles.CreatePathBrush(style.Fill(), path);
            context.FillRectangle(brush, style.Bounds());
        }
        if (!style.Line().IsHidden())
        {
            // Arrow states are cleared only while the pen is built and are then restored, so the
            // style keeps its arrow settings for later painters such as PaintConnectorLine.
            BorderState beginArrow = style.Line().BeginArrow();
            BorderState endArrow = style.Line().EndArrow();
            style.Line().SetBeginArrow(BorderState.None);
            style.Line().SetEndArrow(BorderState.None);
            Pen pen = DrawingStyles.CreatePen(style.Line());
            context.DrawRectangle(pen, style.Left(), style.Top(), style.Width(), style.Height());
            style.Line().SetBeginArrow(beginArrow);
            style.Line().SetEndArrow(endArrow);
        }
    }

    /// <summary>
    /// Lines of weight 1 or less are drawn by OutlinePathShape2; heavier lines go through
    /// PaintConnectorLine, with its arrow shortening and stored end points, and the shape object is
    /// then never drawn.
    /// </summary>
    internal static void PaintElementWithBorder(RenderContext2 context, ShapeStyle style)
    {
        OutlinePathShape2 shape = new OutlinePathShape2(context, style.Left(), style.Top(), style);
        if (style.Line().Weight() <= 1f)
        {
            shape.Draw();
            return;
        }
        PaintConnectorLine(context, style);
    }

    /// <summary>
    /// From here on each method only builds a shape object from the context, the style's top-left
    /// corner and the style itself, then calls Draw; all geometry, fill and line handling happen
    /// inside that object.
    /// </summary>
    internal static void PaintElementLabel(RenderContext2 context, ShapeStyle style)
    {
        BlockArcShape shape = new BlockArcShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    /// <summary>
    /// The origin passed is Left and Top, not OuterBounds, so any line-weight adjustment is up to
    /// GeometryLayer.
    /// </summary>
    internal static void PaintElementIcon(RenderContext2 context, ShapeStyle style)
    {
        GeometryLayer shape = new GeometryLayer(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementBadge(RenderContext2 context, ShapeStyle style)
    {
        ArcPresetShape shape = new ArcPresetShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementTooltip(RenderContext2 context, ShapeStyle style)
    {
        ArcShape4 shape = new ArcShape4(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementHighlight(RenderContext2 context, ShapeStyle style)
    {
        HighlightShape shape = new HighlightShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    /// <summary>
    /// These wrapper methods never call PaintBackground or change the line's arrow states; whatever
    /// fill, border or arrows appear come from the shape's own Draw.
    /// </summary>
    internal static void PaintElementOverlay(RenderContext2 context, ShapeStyle style)
    {
        ShapeLayerRenderer shape = new ShapeLayerRenderer(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementGlyph(RenderContext2 context, ShapeStyle style)
    {
        GlyphShape shape = new GlyphShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementMarker(RenderContext2 context, ShapeStyle style)
    {
        MarkerShape shape = new MarkerShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementSeparator(RenderContext2 context, ShapeStyle style)
    {
        SeparatorShape shape = new SeparatorShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementCaption(RenderContext2 context, ShapeStyle style)
    {
        ArrowShape10 shape = new ArrowShape10(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementStatus(RenderContext2 context, ShapeStyle style)
    {
        ArrowShape11 shape = new ArrowShape11(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementProgress(RenderContext2 context, ShapeStyle style)
    {
        MultiPointShape shape = new MultiPointShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementTag(RenderContext2 context, ShapeStyle style)
    {
        PlaqueGeometry shape = new PlaqueGeometry(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    /// <summary>
    /// The shape object lives only for this call and is not kept, so nothing persists between draws
    /// here except what the shape writes back onto the style.
    /// </summary>
    internal static void PaintElementCounter(RenderContext2 context, ShapeStyle style)
    {
        CounterShape shape = new CounterShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementLink(RenderContext2 context, ShapeStyle style)
    {
        ChevronGeometry shape = new ChevronGeometry(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementPlaceholder(RenderContext2 context, ShapeStyle style)
    {
        ThickCross shape = new ThickCross(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementFrame(RenderContext2 context, ShapeStyle style)
    {
        ShapeDrawer3 shape = new ShapeDrawer3(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementDivider(RenderContext2 context, ShapeStyle style)
    {
        ArrowShape5 shape = new ArrowShape5(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementFooter(RenderContext2 context, ShapeStyle style)
    {
        PolygonShapeGeometry shape = new PolygonShapeGeometry(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementHeader(RenderContext2 context, ShapeStyle style)
    {
        ArrowShape shape = new ArrowShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementBullet(RenderContext2 context, ShapeStyle style)
    {
        ArrowShape3 shape = new ArrowShape3(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementTriangle(RenderContext2 context, ShapeStyle style)
    {
        ChevronShape3 shape = new ChevronShape3(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementCircle(RenderContext2 context, ShapeStyle style)
    {
        CircleShape shape = new CircleShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    /// <summary>
    /// The method name and the shape class need not describe the same figure; the class built here
    /// decides what is drawn.
    /// </summary>
    internal static void PaintElementSquare(RenderContext2 context, ShapeStyle style)
    {
        CalloutPathBuilder shape = new CalloutPathBuilder(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementRibbon(RenderContext2 context, ShapeStyle style)
    {
        ShapePathBuilder shape = new ShapePathBuilder(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementBanner(RenderContext2 context, ShapeStyle style)
    {
        BannerShape shape = new BannerShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementShadow(RenderContext2 context, ShapeStyle style)
    {
        CalloutShape3 shape = new CalloutShape3(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementOutline(RenderContext2 context, ShapeStyle style)
    {
        DoubleArrowShape shape = new DoubleArrowShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementGrid(RenderContext2 context, ShapeStyle style)
    {
        FrameShape shape = new FrameShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementTicks(RenderContext2 context, ShapeStyle style)
    {
        AdjustableOutlineShape shape = new AdjustableOutlineShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementScale(RenderContext2 context, ShapeStyle style)
    {
        Plaque2 shape = new Plaque2(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementRuler(RenderContext2 context, ShapeStyle style)
    {
        RectangleShape shape = new RectangleShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementCorner(RenderContext2 context, ShapeStyle style)
    {
        CornerShape shape = new CornerShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    /// <summary>
    /// The same style object is passed both whole and as its Left and Top, so the shape reads its
    /// size and other settings from the style.
    /// </summary>
    internal static void PaintElementEdge(RenderContext2 context, ShapeStyle style)
    {
        PolygonRectangleShape shape = new PolygonRectangleShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementNotch(RenderContext2 context, ShapeStyle style)
    {
        TrapezoidShape3 shape = new TrapezoidShape3(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementHatch(RenderContext2 context, ShapeStyle style)
    {
        SideRoundedRectangle shape = new SideRoundedRectangle(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementFill(RenderContext2 context, ShapeStyle style)
    {
        TwinArcShape shape = new TwinArcShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementStroke(RenderContext2 context, ShapeStyle style)
    {
        HexagonShape shape = new HexagonShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementDot(RenderContext2 context, ShapeStyle style)
    {
        CurvedBandGeometry shape = new CurvedBandGeometry(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementArc(RenderContext2 context, ShapeStyle style)
    {
        ArcSegmentShape shape = new ArcSegmentShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementWedge(RenderContext2 context, ShapeStyle style)
    {
        WedgeShape shape = new WedgeShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementSpan(RenderContext2 context, ShapeStyle style)
    {
        QuadShape shape = new QuadShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementCap(RenderContext2 context, ShapeStyle style)
    {
        CapShape shape = new CapShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    /// <summary>
    /// Like the others, this method draws nothing itself and adds no clipping or state save around
    /// the Draw call.
    /// </summary>
    internal static void PaintElementLozenge(RenderContext2 context, ShapeStyle style)
    {
        TriangleShape3 shape = new TriangleShape3(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementPill(RenderContext2 context, ShapeStyle style)
    {
        PillOutlineShape shape = new PillOutlineShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementKnob(RenderContext2 context, ShapeStyle style)
    {
        PentagonShape2 shape = new PentagonShape2(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementSlot(RenderContext2 context, ShapeStyle style)
    {
        LinePainter shape = new LinePainter(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementTrack(RenderContext2 context, ShapeStyle style)
    {
        RoundedBox shape = new RoundedBox(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementRail(RenderContext2 context, ShapeStyle style)
    {
        RailShape shape = new RailShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementPost(RenderContext2 context, ShapeStyle style)
    {
        PostShape shape = new PostShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementBeam(RenderContext2 context, ShapeStyle style)
    {
        ScrollShape shape = new ScrollShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementBracket(RenderContext2 context, ShapeStyle style)
    {
        ScrollShape3 shape = new ScrollShape3(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementClamp(RenderContext2 context, ShapeStyle style)
    {
        BadgeShape shape = new BadgeShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    /// <summary>
    /// Any exception thrown by the shape's constructor or Draw passes straight to the caller, since
    /// no wrapper here catches anything.
    /// </summary>
    internal static void PaintElementLatch(RenderContext2 context, ShapeStyle style)
    {
        CrosshairElement shape = new CrosshairElement(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementHinge(RenderContext2 context, ShapeStyle style)
    {
        DiamondShape shape = new DiamondShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementPin(RenderContext2 context, ShapeStyle style)
    {
        RoundedRectShape shape = new RoundedRectShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementRivet(RenderContext2 context, ShapeStyle style)
    {
        Triangle2 shape = new Triangle2(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementWasher(RenderContext2 context, ShapeStyle style)
    {
        WasherShape shape = new WasherShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementSpring(RenderContext2 context, ShapeStyle style)
    {
        EllipseShape3 shape = new EllipseShape3(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementCoil(RenderContext2 context, ShapeStyle style)
    {
        ShapeRenderer5 shape = new ShapeRenderer5(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementLever(RenderContext2 context, ShapeStyle style)
    {
        TrapezoidShape shape = new TrapezoidShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementPulley(RenderContext2 context, ShapeStyle style)
    {
        TrapezoidShapeGeometry shape = new TrapezoidShapeGeometry(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementGear(RenderContext2 context, ShapeStyle style)
    {
        DiamondShape2 shape = new DiamondShape2(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementCam(RenderContext2 context, ShapeStyle style)
    {
        CamShape shape = new CamShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementRatchet(RenderContext2 context, ShapeStyle style)
    {
        Octagon2 shape = new Octagon2(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementPawl(RenderContext2 context, ShapeStyle style)
    {
        PawlShape shape = new PawlShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementCrank(RenderContext2 context, ShapeStyle style)
    {
        // The context is handed on unchanged, so the shape draws with whatever clip and transform
        // the caller set up.
        TriangleShape2 shape = new TriangleShape2(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementYoke(RenderContext2 context, ShapeStyle style)
    {
        EllipseShape shape = new EllipseShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementAxle(RenderContext2 context, ShapeStyle style)
    {
        HexagonShape3 shape = new HexagonShape3(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementHub(RenderContext2 context, ShapeStyle style)
    {
        CrossShape shape = new CrossShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementSpoke(RenderContext2 context, ShapeStyle style)
    {
        PentagonShape shape = new PentagonShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementRim(RenderContext2 context, ShapeStyle style)
    {
        RimShape shape = new RimShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementTyre(RenderContext2 context, ShapeStyle style)
    {
        TyreShape shape = new TyreShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementWheel(RenderContext2 context, ShapeStyle style)
    {
        WheelShape shape = new WheelShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementBrake(RenderContext2 context, ShapeStyle style)
    {
        CornerCutShape2 shape = new CornerCutShape2(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementPedal(RenderContext2 context, ShapeStyle style)
    {
        PedalShape shape = new PedalShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementChain(RenderContext2 context, ShapeStyle style)
    {
        DonutGeometry shape = new DonutGeometry(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementSprocket(RenderContext2 context, ShapeStyle style)
    {
        StarOutlineShape2 shape = new StarOutlineShape2(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementBelt(RenderContext2 context, ShapeStyle style)
    {
        BeltShape shape = new BeltShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementRoller(RenderContext2 context, ShapeStyle style)
    {
        BeveledRectangleShape shape = new BeveledRectangleShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementBearing(RenderContext2 context, ShapeStyle style)
    {
        ArcBracketShape shape = new ArcBracketShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementBushing(RenderContext2 context, ShapeStyle style)
    {
        PillShape shape = new PillShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementSleeve(RenderContext2 context, ShapeStyle style)
    {
        PresetShape7 shape = new PresetShape7(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    /// <summary>
    /// The style's fill, line and text stay in its hands; this method only chooses which shape
    /// class paints them.
    /// </summary>
    internal static void PaintElementCollar(RenderContext2 context, ShapeStyle style)
    {
        CollarShape shape = new CollarShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementFlange(RenderContext2 context, ShapeStyle style)
    {
        PresetGeometryShape shape = new PresetGeometryShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementBolt(RenderContext2 context, ShapeStyle style)
    {
        BracketShape shape = new BracketShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementNut(RenderContext2 context, ShapeStyle style)
    {
        FrameShape3 shape = new FrameShape3(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementScrew(RenderContext2 context, ShapeStyle style)
    {
        ShapeRenderer6 shape = new ShapeRenderer6(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementThread(RenderContext2 context, ShapeStyle style)
    {
        ThreadShape shape = new ThreadShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementKey(RenderContext2 context, ShapeStyle style)
    {
        KeyShape shape = new KeyShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementSlotCut(RenderContext2 context, ShapeStyle style)
    {
        SlotCutShape shape = new SlotCutShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementGroove(RenderContext2 context, ShapeStyle style)
    {
        GrooveShape shape = new GrooveShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementRidge(RenderContext2 context, ShapeStyle style)
    {
        RidgeShape shape = new RidgeShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementBevel(RenderContext2 context, ShapeStyle style)
    {
        PresetShape3 shape = new PresetShape3(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementChamfer(RenderContext2 context, ShapeStyle style)
    {
        PresetShape4 shape = new PresetShape4(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementFillet(RenderContext2 context, ShapeStyle style)
    {
        PresetShape6 shape = new PresetShape6(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementRound(RenderContext2 context, ShapeStyle style)
    {
        ArrowGeometry shape = new ArrowGeometry(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementBox(RenderContext2 context, ShapeStyle style)
    {
        BoxShape shape = new BoxShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementPanel(RenderContext2 context, ShapeStyle style)
    {
        SplashShape shape = new SplashShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementDrawer(RenderContext2 context, ShapeStyle style)
    {
        BurstShape shape = new BurstShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementShelf(RenderContext2 context, ShapeStyle style)
    {
        PieSliceShape shape = new PieSliceShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementDoor(RenderContext2 context, ShapeStyle style)
    {
        DoorShape shape = new DoorShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementWindow(RenderContext2 context, ShapeStyle style)
    {
        ArcRingShape shape = new ArcRingShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementFrameSash(RenderContext2 context, ShapeStyle style)
    {
        RadialSegmentPathBuilder shape = new RadialSegmentPathBuilder(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementHandle(RenderContext2 context, ShapeStyle style)
    {
        HandleShape shape = new HandleShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementLock(RenderContext2 context, ShapeStyle style)
    {
        RadialShape shape = new RadialShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementHasp(RenderContext2 context, ShapeStyle style)
    {
        ShadedBorderRenderer shape = new ShadedBorderRenderer(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementHinged(RenderContext2 context, ShapeStyle style)
    {
        ArcBorderElement shape = new ArcBorderElement(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementStopper(RenderContext2 context, ShapeStyle style)
    {
        ScrollShape2 shape = new ScrollShape2(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementLatchBolt(RenderContext2 context, ShapeStyle style)
    {
        WaveBorderElement shape = new WaveBorderElement(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementCatch(RenderContext2 context, ShapeStyle style)
    {
        CloudShape shape = new CloudShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementRetainer(RenderContext2 context, ShapeStyle style)
    {
        ArrowShape6 shape = new ArrowShape6(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementSeal(RenderContext2 context, ShapeStyle style)
    {
        ArcShape shape = new ArcShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementGasket(RenderContext2 context, ShapeStyle style)
    {
        CalloutShape shape = new CalloutShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    /// <summary>
    /// Builds a GeometricShape; the method's one-letter suffix is used as it stands.
    /// </summary>
    internal static void PaintElementO(RenderContext2 context, ShapeStyle style)
    {
        GeometricShape shape = new GeometricShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementCover(RenderContext2 context, ShapeStyle style)
    {
        RoundedCalloutShape shape = new RoundedCalloutShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementLid(RenderContext2 context, ShapeStyle style)
    {
        ArcShape6 shape = new ArcShape6(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementHood(RenderContext2 context, ShapeStyle style)
    {
        ShapeDrawer shape = new ShapeDrawer(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementVent(RenderContext2 context, ShapeStyle style)
    {
        PresetShapeA shape = new PresetShapeA(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementGrille(RenderContext2 context, ShapeStyle style)
    {
        GrilleShape shape = new GrilleShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementMesh(RenderContext2 context, ShapeStyle style)
    {
        ShapeRenderer4 shape = new ShapeRenderer4(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementScreen(RenderContext2 context, ShapeStyle style)
    {
        ScreenShape shape = new ScreenShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementFilter(RenderContext2 context, ShapeStyle style)
    {
        ArrowShape12 shape = new ArrowShape12(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    /// <summary>
    /// Only the constructed type differs from the neighbouring methods; origin, context and style
    /// are passed the same way.
    /// </summary>
    internal static void PaintElementValve(RenderContext2 context, ShapeStyle style)
    {
        FrameShape4 shape = new FrameShape4(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementPort(RenderContext2 context, ShapeStyle style)
    {
        PresetShape2 shape = new PresetShape2(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementNozzle(RenderContext2 context, ShapeStyle style)
    {
        PresetShapeB shape = new PresetShapeB(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementPipe(RenderContext2 context, ShapeStyle style)
    {
        PresetShape shape = new PresetShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementJoint(RenderContext2 context, ShapeStyle style)
    {
        JointShape shape = new JointShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementElbow(RenderContext2 context, ShapeStyle style)
    {
        ExtendedShapeRenderer shape = new ExtendedShapeRenderer(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementTee(RenderContext2 context, ShapeStyle style)
    {
        TeeShape shape = new TeeShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementCross(RenderContext2 context, ShapeStyle style)
    {
        CalloutShape2 shape = new CalloutShape2(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementUnion(RenderContext2 context, ShapeStyle style)
    {
        UnionShape shape = new UnionShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    internal static void PaintElementCoupling(RenderContext2 context, ShapeStyle style)
    {
        CouplingShape shape = new CouplingShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }

    /// <summary>
    /// The last painter has the same form, building a DefaultElementShape from the style's top-left
    /// corner and calling its Draw once.
    /// </summary>
    internal static void PaintDefaultElement(RenderContext2 context, ShapeStyle style)
    {
        DefaultElementShape shape = new DefaultElementShape(context, style.Left(), style.Top(), style);
        shape.Draw();
    }
}
