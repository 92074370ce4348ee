/*
 * Builds the outline of a curved line element as a GraphicsPath of two elliptical arcs and draws
 * it through the base class. BuildBorderPath turns the element's first controller value into a
 * signed curvature and flips its sign for some combinations of the Locked and Hidden flags with
 * the bounds' aspect. It then hands the curvature to BuildArcPath. BuildArcPath picks one of
 * twenty-four arc layouts from whether the bounds are wider than tall, the Hidden/Locked pair, and
 * where the curvature falls against half the long side. GetArrowOffsets supplies the shift that
 * leaves room for a begin or end arrowhead, and Draw runs only when the element's Spacer is
 * non-empty.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcBorderRenderer : ShapeBase2
{
    /// <summary>
    /// Only forwards its arguments to ShapeBase2; the renderer keeps no state of its own, so every
    /// value it draws with is read from element and the base fields at call time.
    /// </summary>
    internal ArcBorderRenderer(IGraphicsCanvas canvas, float x, float y, DiagramElement element)
        : base(canvas, x, y, element)
    {

    }

    /// <summary>
    /// Only bounds.Width and bounds.Height are used here; the path's position comes from the base
    /// originX and originY fields instead of bounds.X and bounds.Y.
    /// </summary>
    internal override GraphicsPath BuildBorderPath(RectangleF bounds)
    {
        // Curvature is the signed offset that BuildArcPath measures against half of the width or
        // height to choose its arc layout.
        float curvature = 0;
        if (this.element.Controller != null)
        {
            // Scales the first controller value's distance from 10800 by the longer side over
            // geometrySize. A value of exactly 10800 gives a curvature of 0, and values above and
            // below 10800 give curvatures of opposite sign. The cast uses 'as', so if values[0] is
            // not a ShapeParameter the Value() call is made on null and throws
            // NullReferenceException.
            curvature = ((bounds.Width > bounds.Height) ? bounds.Width : bounds.Height) *
                (Convert.ToSingle((this.element.Controller.values[0] as ShapeParameter).Value()) - 10800) / (geometrySize);
        }
        else
        {
            // With no Controller the constant 10800 itself is scaled rather than a difference, so
            // the curvature here is the longer side times 10800 over geometrySize instead of 0.
            curvature = ((bounds.Width > bounds.Height) ? bounds.Width : bounds.Height) * (10800) / (geometrySize);
        }

        // Mirrors the curve for a Locked element that is square or taller than wide, and for a
        // Hidden element that is wider than tall; the layouts in BuildArcPath then work with the
        // negated value.
        if ((this.element.Locked() && bounds.Width <= bounds.Height) || (this.element.Hidden() && bounds.Width > bounds.Height))
        {

            curvature = -curvature;
        }

        // The line weight is passed as lineWidth so BuildArcPath can inset arc rectangles by half
        // a pen width.
        return BuildArcPath(this.originX, originY, curvature, bounds.Width, bounds.Height, this.element.Spacer().Weight());
    }

    /// <summary>
    /// Adds two arcs to one new path. The branch taken fixes each arc's bounding rectangle and its
    /// start and sweep angles in degrees, measured clockwise from the positive x axis as
    /// GraphicsPath.AddArc defines them. Because both arcs belong to one figure, GraphicsPath joins
    /// the first arc's end to the second arc's start with a straight segment when they do not meet.
    /// </summary>
    private GraphicsPath BuildArcPath(float left, float top, float offset, float
           width, float height, float lineWidth)
    {
        GraphicsPath path = new GraphicsPath();
        float startOffset = 0;
        float endOffset = 0;
        float arrowWidthOffset = 0;
        // A begin arrow writes its shift into startOffset and an end arrow into endOffset. Both
        // calls share arrowWidthOffset by ref, so the end arrow's call can overwrite what the
        // begin arrow's call wrote.
        if (this.element.Spacer().BeginArrowType() != NetworkProtocol.Value0)
        {
            GetArrowOffsets(this.element.Spacer().BeginArrowType(), this.element.Spacer().BeginArrowWidth(), this.element.Spacer().BeginArrowLength(), this.element.Spacer(), ref arrowWidthOffset, ref startOffset);
        }
        if (this.element.Spacer().EndArrowType() != NetworkProtocol.Value0)
        {
            GetArrowOffsets(this.element.Spacer().EndArrowType(), this.element.Spacer().EndArrowWidth(), this.element.Spacer().EndArrowLength(), this.element.Spacer(), ref arrowWidthOffset, ref endOffset);
        }
        // Width equal to height falls to the else half, so a square is laid out like a tall shape.
        // In this half the curvature is compared with half the width, and the arrow shift moves
        // the arcs down along y.
        if (width > height)
        {
            // sweepAdjust stays 0, so every angle below reduces to a multiple of 90 degrees.
            float sweepAdjust = 0;
            // Neither flag set: the arcs are shifted down by startOffset.
            if (!this.element.Hidden() && !this.element.Locked())
            {
                // The three ranges keep every rectangle size passed to AddArc non-negative. For
                // width 200 and offset -150 the sizes are -200 + 300 = 100 and 200 + 300 = 500,
                // both positive.
                if (offset < (-width / 2))
                {
                    // Quarter arc running counterclockwise from the top to the left point of a
                    // rectangle -width - 2 * offset wide, anchored at the left edge inset by half
                    // a line width.
                    path.AddArc(
                        left + lineWidth / 2,
                        top + startOffset + lineWidth / 2,
                        -width - 2 * offset,
                        height,
                        -(90 + sweepAdjust),
                        -(90 - sweepAdjust));


                    // Same top-left corner but wider (width - 2 * offset), starting at its left
                    // point and sweeping a further quarter counterclockwise to the bottom.
                    path.AddArc(
                        left + lineWidth / 2,
                        top + startOffset + lineWidth / 2,
                        width - 2 * offset,
                        height,
                         -180,
                        -(90 - sweepAdjust));



                }
                else if (offset >= (-width / 2) && offset <= (width / 2))
                {
                    // Middle range: for width 200 and offset 50 this rectangle is 300 wide
                    // starting at left - 150, and the next is 100 wide starting at left + 150. The
                    // first arc ends at its right point and the second starts at its left point,
                    // both at x = left + width / 2 + offset, so the two arcs meet.
                    path.AddArc(
                        left - width / 2 - offset,
                        top + startOffset + lineWidth / 2,
                       width + 2 * offset,
                        height,
                        -(90 - sweepAdjust),
                        -(-90 + sweepAdjust));

                    path.AddArc(
                        left + width / 2 + offset,
                        top + startOffset + lineWidth / 2,
                        width - 2 * offset,
                        height,
                         -180,
                        -(90 - sweepAdjust));



                }
                else
                {
                    // Beyond width / 2: for width 200 and offset 150 the sizes are 500 and 100,
                    // and the second rectangle starts at left + 300 - 150 = left + 150. Both arcs
                    // touch at their right points, at left + 250.
                    path.AddArc(
                        left - width / 2 - offset,
                        top + startOffset + lineWidth / 2,
                        width + 2 * offset,
                        height,
                       -(90 - sweepAdjust),
                      -(-90 + sweepAdjust));

                    path.AddArc(
                        left + 3 * width / 2 - offset,
                        top + startOffset + lineWidth / 2,
                      2 * offset - width,
                        height,
                         0,
                        -(-90 + sweepAdjust));

                }
            }
            else if (!this.element.Hidden() && this.element.Locked())
            {
                // Locked only: the same three ranges, with endOffset as the vertical shift and
                // different fixed angles. Here -270 points the same way as 90, the bottom of the
                // ellipse.
                if (offset < (-width / 2))
                {
                    path.AddArc(
                        left + lineWidth / 2,
                        top + endOffset + lineWidth / 2,
                        -width - 2 * offset,
                        height,
                        -270,
                     90);


                    path.AddArc(
                        left + lineWidth / 2,
                        top + endOffset + lineWidth / 2,
                       width - 2 * offset,
                        height,
                        -180,
                         90);


                }
                else if (offset >= -width / 2 && offset <= (width) / 2)
                {
                    path.AddArc(
                        left - width / 2 - offset,
                        top + endOffset + lineWidth / 2,
                         width + 2 * offset,
                        height,
                        -270,
                         -90);

                    path.AddArc(
                        left + width / 2 + offset,
                        top + endOffset + lineWidth / 2,
                        width - 2 * offset,
                        height,
                        -180,
                         90);



                }
                else
                {
                    path.AddArc(
                        left - width / 2 - offset,
                       top + endOffset + lineWidth / 2,
                       width + 2 * offset,
                      height,
                       -270,
                       -90);

                    path.AddArc(
                        left + 3 * width / 2 - offset,
                       top + endOffset + lineWidth / 2,
                       2 * offset - width,
                      height,
                       0,
                      -90);


                }
            }
            else if (this.element.Hidden() && !this.element.Locked())
            {
                // Hidden only: startOffset again, and in the lowest range the two rectangle widths
                // are swapped compared with the neither-flag case.
                if (offset < (-width / 2))
                {
                    path.AddArc(
                        left + lineWidth / 2,
                        top + startOffset + lineWidth / 2,
                        width - 2 * offset,
                        height,
                         -90,
                       -90);


                    path.AddArc(
                      left + lineWidth / 2,
                      top + startOffset + lineWidth / 2,
                      -width - 2 * offset,
                      height,
                      -180,
                      -90);

                }
                else if (offset >= -width / 2 && offset <= (width) / 2)
                {
                    path.AddArc(
                      left + width / 2 + offset,
                      top + startOffset + lineWidth / 2,
                     width - 2 * offset,
                      height,
                      -90,
                     -90);

                    path.AddArc(
                      left - width / 2 - offset,
                      top + startOffset + lineWidth / 2,
                      width + 2 * offset,
                      height,
                      0,
                      90);

                }
                else
                {
                    path.AddArc(
                        left + 3 * width / 2 - offset,
                        top + startOffset + lineWidth / 2,
                       2 * offset - width,
                        height,
                        -90,
                       90);

                    path.AddArc(
                    left - width / 2 - offset,
                    top + startOffset + lineWidth / 2,
                    width + 2 * offset,
                    height,
                    0,
                    90);

                }
            }
            else
            {
                // Both flags: endOffset, with the same rectangle sizes and positions as the
                // Hidden-only case but different angles.
                if (offset < (-width / 2))
                {
                    path.AddArc(
                        left + lineWidth / 2,
                        top + endOffset + lineWidth / 2,
                        width - 2 * offset,
                       height,
                        -270,
                        90);


                    path.AddArc(
                      left + lineWidth / 2,
                      top + endOffset + lineWidth / 2,
                      -width - 2 * offset,
                      height,
                      -180,
                      90);

                }
                else if (offset >= -width / 2 && offset <= (width) / 2)
                {
                    path.AddArc(
                      left + width / 2 + offset,
                      top + endOffset + lineWidth / 2,
                      width - 2 * offset,
                      height,
                      -270,
                      90);

                    path.AddArc(
                      left - width / 2 - offset,
                      top + endOffset + lineWidth / 2,
                      width + 2 * offset,
                      height,
                      0,
                     -90);

                }
                else
                {
                    path.AddArc(
                        left + 3 * width / 2 - offset,
                        top + endOffset + lineWidth / 2,
                       2 * offset - width,
                        height,
                         -270,
                         -90);

                    path.AddArc(
                    left - width / 2 - offset,
                    top + endOffset + lineWidth / 2,
                    width + 2 * offset,
                    height,
                    0,
                    -90);

                }
            }


        }
        else
        {
            // Tall or square bounds use the same scheme turned a quarter. The curvature is
            // compared with half the height, rectangle heights and y positions vary, and the arrow
            // shift applies along x. Here Hidden, not Locked, selects endOffset over startOffset.
            if (!this.element.Hidden() && !this.element.Locked())
            {
                // For height 100 and offset -80 the two heights are 160 - 100 = 60 and 100 + 160 =
                // 260.
                if (offset < (-height / 2))
                {
                    path.AddArc(
                        left + startOffset + lineWidth / 2,
                        top + lineWidth / 2,
                        width,
                        -2 * offset - height,
                        -180,
                        90);


                    path.AddArc(
                        left + startOffset + lineWidth / 2,
                        top + lineWidth / 2,
                        width,
                        height - 2 * offset,
                        -90,
                        90);



                }
                else if (offset >= (-height / 2) && offset <= (height / 2))
                {
                    // Middle range: the first rectangle's bottom and the second's top both sit at
                    // top + height / 2 + offset, which is where the first arc ends and the second
                    // begins.
                    path.AddArc(
                        left + startOffset + lineWidth / 2,
                        top - height / 2 - offset,
                        width,
                        height + 2 * offset,
                        -180,
                        -90);

                    path.AddArc(
                        left + startOffset + lineWidth / 2,
                        top + height / 2 + offset,
                        width,
                        height - 2 * offset,
                         -90,
                       (90));



                }
                else
                {
                    // Beyond height / 2: for height 100 and offset 80 the first rectangle spans
                    // top - 130 to top + 130. The second is 60 tall starting at top + 70, so both
                    // arcs touch at top + 130.
                    path.AddArc(
                        left + startOffset + lineWidth / 2,
                        top - height / 2 - offset,
                        width,
                        height + 2 * offset,
                        -180,
                       -90);

                    path.AddArc(
                        left + startOffset + lineWidth / 2,
                        top + 3 * height / 2 - offset,
                        width,
                        2 * offset - height,
                        -270,
                      -90);

                }
            }
            else if (!this.element.Hidden() && this.element.Locked())
            {
                // Locked only keeps startOffset in this half. In the lowest range height - 2 *
                // offset and -height - 2 * offset both stay positive because offset is below
                // -height / 2.
                if (offset < (-height / 2))
                {
                    path.AddArc(
                       left + startOffset + lineWidth / 2,
                       top + lineWidth / 2,
                       width,
                       -2 * offset + height,
                       -180,
                       90);


                    path.AddArc(
                      left + startOffset + lineWidth / 2,
                      top + lineWidth / 2,
                      width,
                      -height - 2 * offset,
                      -90,
                      90);



                }
                else if (offset >= (-height / 2) && offset <= (height / 2))
                {
                    path.AddArc(
                        left + startOffset + lineWidth / 2,
                        top + height / 2 + offset,
                        width,
                        height - 2 * offset,
                        -180,
                        90);

                    path.AddArc(
                        left + startOffset + lineWidth / 2,
                        top - height / 2 - offset,
                        width,
                        height + 2 * offset,
                        -270,
                        -90);



                }
                else
                {
                    path.AddArc(
                        left + startOffset + lineWidth / 2,
                        top + 3 * height / 2 - offset,
                        width,
                        -height + 2 * offset,
                        -180,
                        -90);

                    path.AddArc(
                        left + startOffset + lineWidth / 2,
                         top - height / 2 - offset,
                        width,
                        2 * offset + height,
                        -270,
                        -90);
                }
            }
            else if (this.element.Hidden() && !this.element.Locked())
            {
                // Hidden only: the arcs are shifted along x by endOffset.
                if (offset < (-height / 2))
                {
                    path.AddArc(
                        left + endOffset + lineWidth / 2,
                        top + lineWidth / 2,
                        width,
                        -2 * offset - height,
                        (0),
                        -90);


                    path.AddArc(
                       left + endOffset + lineWidth / 2,
                       top + lineWidth / 2,
                       width,
                       height - 2 * offset,
                       -90,
                         -90);



                }
                else if (offset >= (-height / 2) && offset <= (height / 2))
                {
                    path.AddArc(
                       left + endOffset + lineWidth / 2,
                       top - height / 2 - offset,
                       width,
                       height + 2 * offset,
                       (0),
                       (90));

                    path.AddArc(
                      left + endOffset + lineWidth / 2,
                      top + height / 2 + offset,
                      width,
                      height - 2 * offset,
                      -90,
                      (-90));



                }
                else
                {
                    path.AddArc(
                        left + endOffset + lineWidth / 2,
                        top - height / 2 - offset,
                        width,
                        height + 2 * offset,
                       0,
                        90);

                    path.AddArc(
                        left + endOffset + lineWidth / 2,
                        top + 3 * height / 2 - offset,
                        width,
                        2 * offset - height,
                       -270,
                       90);

                }
            }
            else
            {
                // Both flags: endOffset, with the same rectangle sizes and positions as the
                // Locked-only case in this half.
                if (offset < (-height / 2))
                {
                    path.AddArc(
                        left + endOffset + lineWidth / 2,
                        top + lineWidth / 2,
                        width,
                        -2 * offset + height,
                      0,
                        -90);


                    path.AddArc(
                       left + endOffset + lineWidth / 2,
                       top + lineWidth / 2,
                       width,
                       -height - 2 * offset,
                      -90,
                      -90);



                }
                else if (offset >= (-height / 2) && offset <= (height / 2))
                {
                    path.AddArc(
                       left + endOffset + lineWidth / 2,
                       top + height / 2 + offset,
                       width,
                       height - 2 * offset,
                      0,
                       -90);

                    path.AddArc(
                     left + endOffset + lineWidth / 2,
                     top - height / 2 - offset,
                     width,
                     height + 2 * offset,
                      -270,
                      90);



                }
                else
                {
                    path.AddArc(
                       left + endOffset + lineWidth / 2,
                       top + 3 * height / 2 - offset,
                       width,
                       -height + 2 * offset,
                      0,
                      90);

                    path.AddArc(
                        left + endOffset + lineWidth / 2,
                        top - height / 2 - offset,
                        width,
                        2 * offset + height,
                        -270,
                      90);
                }
            }

        }



        // No CloseFigure is called, so the arcs are returned as one open figure.
        return path;
    }

    /// <summary>
    /// Sets the arrow shifts through ref parameters and only assigns in matched cases. On lines of
    /// weight 1 or less, an arrow type outside Value1 to Value5 leaves the caller's values as they
    /// were, which is 0 on the first call from BuildArcPath.
    /// </summary>
    private static void GetArrowOffsets(NetworkProtocol arrowType, SyncDirection arrowWidth, LoginStage arrowLength, Padding line, ref float widthOffset, ref float lengthOffset)
    {
        // Lines of weight 1 or less use per-type tables; heavier lines ignore arrowType and use
        // only 3 or 5.
        if (line.Weight() <= 1)
        {
            // Width settings Value0 and Value1 give the same widthOffset: 8 for Value1 arrows and
            // 4 for Value2 to Value5.
            if (arrowWidth == SyncDirection.Value0)
            {
                switch (arrowType)
                {
                    case NetworkProtocol.Value1:
                        widthOffset = 8;
                        break;
                    case NetworkProtocol.Value2:
                        widthOffset = 4;
                        break;
                    case NetworkProtocol.Value3:
                        widthOffset = 4;
                        break;
                    case NetworkProtocol.Value4:
                        widthOffset = 4;
                        break;
                    case NetworkProtocol.Value5:
                        widthOffset = 4;
                        break;
                }
            }
            else if (arrowWidth == SyncDirection.Value1)
            {
                switch (arrowType)
                {
                    case NetworkProtocol.Value1:
                        widthOffset = 8;
                        break;
                    case NetworkProtocol.Value2:
                        widthOffset = 4;
                        break;
                    case NetworkProtocol.Value3:
                        widthOffset = 4;
                        break;
                    case NetworkProtocol.Value4:
                        widthOffset = 4;
                        break;
                    case NetworkProtocol.Value5:
                        widthOffset = 4;
                        break;
                }
            }
            else
            {
                switch (arrowType)
                {
                    case NetworkProtocol.Value1:
                        lengthOffset = 8;
                        break;
                    case NetworkProtocol.Value2:
                        lengthOffset = 4;
                        break;
                    case NetworkProtocol.Value3:
                        lengthOffset = 4;
                        break;
                    case NetworkProtocol.Value4:
                        lengthOffset = 4;
                        break;
                    case NetworkProtocol.Value5:
                        lengthOffset = 4;
                        break;
                }
            }
            // This block runs after the width block and assigns lengthOffset for every listed
            // arrow type, replacing anything assigned to it above. For example, a Value1 arrow
            // with length Value1 gets 10, a Value5 arrow with length Value1 gets 6, and a Value2
            // arrow with length Value0 gets 4.
            if (arrowLength == LoginStage.Value0)
            {
                switch (arrowType)
                {
                    case NetworkProtocol.Value1:
                        lengthOffset = 8;
                        break;
                    case NetworkProtocol.Value2:
                        lengthOffset = 4;
                        break;
                    case NetworkProtocol.Value3:
                        lengthOffset = 4;
                        break;
                    case NetworkProtocol.Value4:
                        lengthOffset = 4;
                        break;
                    case NetworkProtocol.Value5:
                        lengthOffset = 4;
                        break;
                }
            }
            else if (arrowLength == LoginStage.Value1)
            {
                switch (arrowType)
                {
                    case NetworkProtocol.Value1:
                        lengthOffset = 10;
                        break;
                    case NetworkProtocol.Value2:
                        lengthOffset = 4;
                        break;
                    case NetworkProtocol.Value3:
                        lengthOffset = 4;
                        break;
                    case NetworkProtocol.Value4:
                        lengthOffset = 4;
                        break;
                    case NetworkProtocol.Value5:
                        lengthOffset = 6;
                        break;
                }
            }
            else
            {
                switch (arrowType)
                {
                    case NetworkProtocol.Value1:
                        lengthOffset = 10;
                        break;
                    case NetworkProtocol.Value2:
                        lengthOffset = 6;
                        break;
                    case NetworkProtocol.Value3:
                        lengthOffset = 6;
                        break;
                    case NetworkProtocol.Value4:
                        lengthOffset = 6;
                        break;
                    case NetworkProtocol.Value5:
                        lengthOffset = 6;
                        break;
                }
            }
        }
        else
        {
            // For heavier lines, only a width setting other than Value0 or Value1 raises the shift
            // from 3 to 5.
            if (arrowWidth == SyncDirection.Value0)
            {
                widthOffset = 3;
            }
            else if (arrowWidth == SyncDirection.Value1)
            {
                widthOffset = 3;
            }
            else
            {
                widthOffset = 5;
            }
            // Likewise for length: a weight-2 line gets lengthOffset 3 with length Value0 or
            // Value1, and 5 with any other length.
            if (arrowLength == LoginStage.Value0)
            {
                lengthOffset = 3;
            }
            else if (arrowLength == LoginStage.Value1)
            {
                lengthOffset = 3;
            }
            else
            {
                lengthOffset = 5;
            }
        }
    }

    /// <summary>
    /// Skips drawing entirely when the Spacer is empty; otherwise it delegates to the base
    /// DrawShape with offsetX, offsetY and the element's current width and height.
    /// </summary>
    internal override void Draw()
    {
        if (!element.Spacer().IsEmpty())
        {
            DrawShape(this.canvas, offsetX, offsetY, element.Bounds().Width, element.Bounds().Height);
        }
    }
   
}
