/*
 * Draws a callout shape: a rectangle with a pointer whose tip position comes from two adjust
 * values on shape.hyperlink, or from fixed defaults when fewer than two exist. The constructor
 * first puts a mirror transform on the shared canvas according to shape.flipMode. BuildOutlinePath
 * sorts the tip's direction into one of eight angle sectors bounded by the box diagonal and builds
 * a seven-point polygon for it. DrawLabel repeats the same tip and sector math on the shape's own
 * size to place the text frame, then trims and offsets that frame and hands it to
 * GraphicsHelper.DrawTextBody. Both methods must keep the same sector rules, because when the tip
 * overhangs, the outline moves the box and the text frame has to move by the same amount.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MirroredLabelPainter : ShapeBase {
    /// <summary>
    /// The transform set here is in place before any outline or text is drawn. flipMode values
    /// other than 2, 3 and 4 leave the canvas transform unchanged.
    /// </summary>
    internal MirroredLabelPainter(IGraphicsCanvas canvas, float originX, float originY, DrawingShape drawingShape) : base(canvas, originX, originY, drawingShape) {
        switch (shape.flipMode) {
        case 2:
                {
                    // Negating y and then translating by the layout height maps y = 0 to Height
                    // and y = Height to 0, so the shape is mirrored top to bottom within its own
                    // layout box.
                    Matrix flipVertical = new Matrix(1f, 0f, 0f, -1f, 0f, this.shape.LayoutBounds().Height);
                    this.canvas.SetTransform(flipVertical);
                    break;
                }
        case 3:
                {
                    // Both axes are negated and then shifted by the full width and height, which
                    // turns the shape half a turn within its layout box.
                    Matrix flipBoth = new Matrix(-1f, 0f, 0f, -1f, this.shape.LayoutBounds().Width, this.shape.LayoutBounds().Height);
                    this.canvas.SetTransform(flipBoth);
                    break;
                }
        case 4:
                {
                    // Negating x and translating by the layout width mirrors left to right, so x =
                    // 0 lands at Width.
                    Matrix flipHorizontal = new Matrix(-1f, 0f, 0f, 1f, this.shape.LayoutBounds().Width, 0f);
                    this.canvas.SetTransform(flipHorizontal);
                    break;
                }
        }
    }

    /// <summary>
    /// The tip is measured from the bounds origin, and tipX and tipY are never below half the width
    /// or height, because the adjust part goes through Math.Abs. The signs of the raw adjust values
    /// alone choose the direction through tipAngle.
    /// </summary>
    internal override GraphicsPath BuildOutlinePath(RectangleF bounds) {
        GraphicsPath graphicsPath = new GraphicsPath();
        float tipX = 0f;
        float tipY = 0f;
        float adjustX = 0f;
        float adjustY = 0f;
        // Points are filled by exactly one sector branch. If tipAngle falls exactly on a sector
        // edge, such as 90 or 90 minus diagonalAngle, no branch runs and all seven points stay at
        // (0,0).
        PointF[] points = new PointF[7];
        if (this.shape.hyperlink != null) {
            if (this.shape.hyperlink.adjustValues.Count > 1) {
                adjustX = Convert.ToSingle(this.shape.hyperlink.adjustValues[0]);
                adjustY = Convert.ToSingle(this.shape.hyperlink.adjustValues[1]);
                // Example with adjustScale as the divisor: a value of -adjustScale/4 gives tipX =
                // W/2 + W/4 = 0.75W, whatever the sign.
                tipX = bounds.Width / 2f + bounds.Width * Math.Abs(Convert.ToSingle(this.shape.hyperlink.adjustValues[0]) / this.adjustScale);
                tipY = bounds.Height / 2f + bounds.Height * Math.Abs(Convert.ToSingle(this.shape.hyperlink.adjustValues[1]) / this.adjustScale);
                // A tip that lies within the box needs no pointer, so a plain rectangle is
                // returned and the sector logic is skipped.
                if (tipX <= bounds.Width && tipY <= bounds.Height) {
                    graphicsPath.AddRectangle(bounds);
                    return graphicsPath;
                }
            } else {
                // The defaults give a negative x and a positive y, so the default tip always takes
                // the 180 minus atan branch below. Their tipY of about 1.12 times the height keeps
                // the tip outside the box.
                adjustX = -20473f;
                adjustY = 61957f;
                tipX = bounds.Width / 2f + bounds.Width * Math.Abs(-0.20473f);
                tipY = bounds.Height / 2f + bounds.Height * Math.Abs(0.61957f);
            }
        } else {
            adjustX = -20473f;
            adjustY = 61957f;
            tipX = bounds.Width / 2f + bounds.Width * Math.Abs(-0.20473f);
            tipY = bounds.Height / 2f + bounds.Height * Math.Abs(0.61957f);
        }
        // diagonalAngle is the angle of the box diagonal from the vertical, in degrees. For
        // example, W = H gives 45, and W = 2H gives about 63.4. The sector edges below are offsets
        // of this value from 0, 90, 180 and 270.
        float diagonalAngle = (float)(Math.Atan((double)(bounds.Width / bounds.Height)) * 180.0 / 3.1415926535897931);
        float tipAngle = 0f;
        // tipY/tipX is positive, so atan yields 0 to 90 degrees. Each sign pair of the raw adjust
        // values puts that angle into its own quadrant. A zero value, or a positive x with a
        // negative y, falls to the last branch.
        if (adjustX > 0f && adjustY > 0f) {
            tipAngle = (float)(Math.Atan((double)(tipY / tipX)) * 180.0 / 3.1415926535897931);
        } else if (adjustX < 0f && adjustY > 0f) {
            tipAngle = 180f - (float)(Math.Atan((double)(tipY / tipX)) * 180.0 / 3.1415926535897931);
        } else if (adjustX < 0f && adjustY < 0f) {
            tipAngle = 180f + (float)(Math.Atan((double)(tipY / tipX)) * 180.0 / 3.1415926535897931);
        } else {
            tipAngle = 360f - (float)(Math.Atan((double)(tipY / tipX)) * 180.0 / 3.1415926535897931);
        }
        // Every branch emits the same ring: the tip, then one base point of the pointer on a box
        // edge, then the box corners, then the second base point, and the figure closes back to
        // the tip. The base points sit at fixed fractions 0.17/0.42 or 0.58/0.83 of that edge.
        if (tipAngle > 0f && tipAngle < 90f - diagonalAngle) {
            points[0] = new PointF(bounds.X + tipX, bounds.Y + tipY);
            points[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
            points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
            points[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
            points[4] = new PointF(bounds.X, bounds.Y);
            points[5] = new PointF(bounds.X + bounds.Width, bounds.Y);
            points[6] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
        } else if (tipAngle > 90f - diagonalAngle && tipAngle < 90f) {
            points[0] = new PointF(bounds.X + tipX, bounds.Y + tipY);
            points[1] = new PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
            points[2] = new PointF(bounds.X, bounds.Y + bounds.Height);
            points[3] = new PointF(bounds.X, bounds.Y);
            points[4] = new PointF(bounds.X + bounds.Width, bounds.Y);
            points[5] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
            points[6] = new PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
        } else if (tipAngle > 90f && tipAngle < 90f + diagonalAngle) {
            // overhangX is how far the tip reaches past the width. The box is drawn from overhangX
            // to tipX, so a tip placed at bounds.X sits outside the box on its left.
            if (tipX > bounds.Width) {
                float overhangX = tipX - bounds.Width;
                points[0] = new PointF(bounds.X, tipY + bounds.Y);
                points[1] = new PointF(overhangX + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[2] = new PointF(overhangX + bounds.X, bounds.Height + bounds.Y);
                points[3] = new PointF(overhangX + bounds.X, bounds.Y);
                points[4] = new PointF(tipX + bounds.X, bounds.Y);
                points[5] = new PointF(tipX + bounds.X, bounds.Height + bounds.Y);
                points[6] = new PointF(overhangX + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
            } else {
                // Continuing the default example: the tip is mirrored to x = 100 - 70.47 = 29.53
                // below the box, and the pointer base runs from x = 17 to x = 42 on the bottom
                // edge.
                points[0] = new PointF(bounds.X + bounds.Width - tipX, tipY + bounds.Y);
                points[1] = new PointF(0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
                points[3] = new PointF(bounds.X, bounds.Y);
                points[4] = new PointF(bounds.Width + bounds.X, bounds.Y);
                points[5] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[6] = new PointF(0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
            }
        } else if (tipAngle > 90f + diagonalAngle && tipAngle < 180f) {
            // This branch and the later ones use tipX - W without checking it. A tipX below W
            // makes overhangX negative and shifts the box left.
            float overhangX = tipX - bounds.Width;
            points[0] = new PointF(bounds.X, tipY + bounds.Y);
            points[1] = new PointF(overhangX + bounds.X, bounds.Height * 0.58f + bounds.Y);
            points[2] = new PointF(overhangX + bounds.X, bounds.Y);
            points[3] = new PointF(tipX + bounds.X, bounds.Y);
            points[4] = new PointF(tipX + bounds.X, bounds.Y + bounds.Height);
            points[5] = new PointF(overhangX + bounds.X, bounds.Height + bounds.Y);
            points[6] = new PointF(overhangX + bounds.X, bounds.Height * 0.83f + bounds.Y);
        } else if (tipAngle > 180f && tipAngle < 180f + (90f - diagonalAngle)) {
            if (tipY > bounds.Height) {
                float overhangX = tipX - bounds.Width;
                float overhangY = tipY - bounds.Height;
                points[0] = new PointF(bounds.X, bounds.Y);
                points[1] = new PointF(overhangX + bounds.X, bounds.Height * 0.17f + overhangY + bounds.Y);
                points[2] = new PointF(overhangX + bounds.X, overhangY + bounds.Y);
                points[3] = new PointF(tipX + bounds.X, overhangY + bounds.Y);
                points[4] = new PointF(tipX + bounds.X, bounds.Y + tipY);
                points[5] = new PointF(overhangX + bounds.X, tipY + bounds.Y);
                points[6] = new PointF(overhangX + bounds.X, bounds.Height * 0.42f + overhangY + bounds.Y);
            } else {
                float overhangX = tipX - bounds.Width;
                points[0] = new PointF(bounds.X, bounds.Height - tipY + bounds.Y);
                points[1] = new PointF(overhangX + bounds.X, bounds.Height * 0.17f + bounds.Y);
                points[2] = new PointF(overhangX + bounds.X, bounds.Y);
                points[3] = new PointF(tipX + bounds.X, bounds.Y);
                points[4] = new PointF(tipX + bounds.X, bounds.Y + bounds.Height);
                points[5] = new PointF(overhangX + bounds.X, bounds.Height + bounds.Y);
                points[6] = new PointF(overhangX + bounds.X, bounds.Height * 0.42f + bounds.Y);
            }
        } else if (tipAngle > 180f + (90f - diagonalAngle) && tipAngle < 270f) {
            if (tipX > bounds.Width) {
                float overhangX = tipX - bounds.Width;
                float overhangY = tipY - bounds.Height;
                points[0] = new PointF(bounds.X, bounds.Y);
                points[1] = new PointF(overhangX + 0.42f * bounds.Width + bounds.X, overhangY + bounds.Y);
                points[2] = new PointF(tipX + bounds.X, overhangY + bounds.Y);
                points[3] = new PointF(tipX + bounds.X, tipY + bounds.Y);
                points[4] = new PointF(overhangX + bounds.X, bounds.Y + tipY);
                points[5] = new PointF(overhangX + bounds.X, overhangY + bounds.Y);
                points[6] = new PointF(overhangX + 0.17f * bounds.Width + bounds.X, overhangY + bounds.Y);
            } else {
                float overhangY = tipY - bounds.Height;
                points[0] = new PointF(bounds.X + bounds.Width - tipX, bounds.Y);
                points[1] = new PointF(0.42f * bounds.Width + bounds.X, overhangY + bounds.Y);
                points[2] = new PointF(bounds.Width + bounds.X, overhangY + bounds.Y);
                points[3] = new PointF(bounds.Width + bounds.X, tipY + bounds.Y);
                points[4] = new PointF(bounds.X, bounds.Y + tipY);
                points[5] = new PointF(bounds.X, overhangY + bounds.Y);
                points[6] = new PointF(bounds.Width * 0.17f + bounds.X, overhangY + bounds.Y);
            }
        } else if (tipAngle > 270f && tipAngle < 270f + diagonalAngle) {
            float overhangY = tipY - bounds.Height;
            points[0] = new PointF(bounds.X + tipX, bounds.Y);
            points[1] = new PointF(0.83f * bounds.Width + bounds.X, overhangY + bounds.Y);
            points[2] = new PointF(bounds.Width + bounds.X, overhangY + bounds.Y);
            points[3] = new PointF(bounds.Width + bounds.X, tipY + bounds.Y);
            points[4] = new PointF(bounds.X, bounds.Y + tipY);
            points[5] = new PointF(bounds.X, overhangY + bounds.Y);
            points[6] = new PointF(0.58f * bounds.Width + bounds.X, overhangY + bounds.Y);
        } else if (tipAngle > 270f + diagonalAngle && tipAngle < 360f) {
            if (tipY > bounds.Height) {
                float overhangY = tipY - bounds.Height;
                points[0] = new PointF(bounds.X + tipX, bounds.Y);
                points[1] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + overhangY + bounds.Y);
                points[2] = new PointF(bounds.Width + bounds.X, tipY + bounds.Y);
                points[3] = new PointF(bounds.X, tipY + bounds.Y);
                points[4] = new PointF(bounds.X, bounds.Y + overhangY);
                points[5] = new PointF(bounds.Width + bounds.X, overhangY + bounds.Y);
                points[6] = new PointF(bounds.Width + bounds.X, overhangY + bounds.Height * 0.17f + bounds.Y);
            } else {
                points[0] = new PointF(bounds.X + tipX, bounds.Y + bounds.Height - tipY);
                points[1] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
                points[2] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[3] = new PointF(bounds.X, bounds.Height + bounds.Y);
                points[4] = new PointF(bounds.X, bounds.Y);
                points[5] = new PointF(bounds.Width + bounds.X, bounds.Y);
                points[6] = new PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
            }
        }
        // AddPolygon already closes the shape. CloseFigure ends the figure so that later additions
        // to the path start a new one.
        graphicsPath.AddPolygon(points);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }

    /// <summary>
    /// The tip, angle and sector logic mirrors BuildOutlinePath but uses shape.Width() and
    /// shape.Height() instead of the passed bounds. The two stay in step only while those match.
    /// </summary>
    internal override void DrawLabel() {
        float tipX = 0f;
        float tipY = 0f;
        float adjustX = 0f;
        float adjustY = 0f;
        // This is a single combined test. A non-null hyperlink with fewer than two values takes
        // the same defaults as a missing one.
        if (shape.hyperlink != null && shape.hyperlink.adjustValues.Count > 1) {
            adjustX = Convert.ToSingle(shape.hyperlink.adjustValues[0]);
            adjustY = Convert.ToSingle(shape.hyperlink.adjustValues[1]);
            tipX = shape.Width() / 2f + shape.Width() * Math.Abs(Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustScale);
            tipY = shape.Height() / 2f + shape.Height() * Math.Abs(Convert.ToSingle(shape.hyperlink.adjustValues[1]) / adjustScale);
        } else {
            adjustX = -20473f;
            adjustY = 61957f;
            tipX = shape.Width() / 2f + shape.Width() * Math.Abs(-0.20473f);
            tipY = shape.Height() / 2f + shape.Height() * Math.Abs(0.61957f);
        }
        float diagonalAngle = (float)(Math.Atan((double)(shape.Width() / shape.Height())) * 180.0 / 3.1415926535897931);
        float tipAngle = 0f;
        if (adjustX > 0f && adjustY > 0f) {
            tipAngle = (float)(Math.Atan((double)(tipY / tipX)) * 180.0 / 3.1415926535897931);
        } else if (adjustX < 0f && adjustY > 0f) {
            tipAngle = 180f - (float)(Math.Atan((double)(tipY / tipX)) * 180.0 / 3.1415926535897931);
        } else if (adjustX < 0f && adjustY < 0f) {
            tipAngle = 180f + (float)(Math.Atan((double)(tipY / tipX)) * 180.0 / 3.1415926535897931);
        } else {
            tipAngle = 360f - (float)(Math.Atan((double)(tipY / tipX)) * 180.0 / 3.1415926535897931);
        }
        // The chosen frame is later compared against shape.Left() when the flip transforms are
        // built, so its X must carry the same box shift as the outline.
        RectangleF frame = default(RectangleF);
        // For sectors where the box does not move, and for a tip inside the box (drawn as a plain
        // rectangle), the frame stays shape.Frame(). If the angle matches no sector, the frame
        // stays as an empty default rectangle.
        if (tipX <= shape.Width() && tipY <= shape.Height()) {
            frame = shape.Frame();
        } else if (tipAngle > 0f && tipAngle < 90f - diagonalAngle) {
            frame = shape.Frame();
        } else if (tipAngle > 90f - diagonalAngle && tipAngle < 90f) {
            frame = shape.Frame();
        } else if (tipAngle > 90f && tipAngle < 90f + diagonalAngle) {
            // Example with W = H = 100, tipX = 130, tipY = 70 and a negative x value: atan(70/130)
            // is about 28.3, so tipAngle is about 151.7. That is above 135, so the branch at 235
            // applies, not this one.
            if (tipX > shape.Width()) {
                float overhangX = tipX - shape.Width();
                frame = new RectangleF(shape.Left() + overhangX, shape.Top(), shape.Frame().Width, shape.Frame().Height);
            } else {
                frame = shape.Frame();
            }
        } else if (tipAngle > 90f + diagonalAngle && tipAngle < 180f) {
            // Continuing the example, overhangX is 30, so the frame moves 30 to the right,
            // matching the box drawn by the outline.
            float overhangX = tipX - shape.Width();
            frame = new RectangleF(shape.Left() + overhangX, shape.Top(), shape.Frame().Width, shape.Frame().Height);
        } else if (tipAngle > 180f && tipAngle < 180f + (90f - diagonalAngle)) {
            if (tipY > shape.Height()) {
                float overhangX = tipX - shape.Width();
                float overhangY = tipY - shape.Height();
                frame = new RectangleF(shape.Left() + overhangX, shape.Top() + overhangY, shape.Frame().Width, shape.Frame().Height);
            } else {
                float overhangX = tipX - shape.Width();
                frame = new RectangleF(shape.Left() + overhangX, shape.Top(), shape.Frame().Width, shape.Frame().Height);
            }
        } else if (tipAngle > 180f + (90f - diagonalAngle) && tipAngle < 270f) {
            if (tipX > shape.Width()) {
                float overhangX = tipX - shape.Width();
                float overhangY = tipY - shape.Height();
                frame = new RectangleF(shape.Left() + overhangX, shape.Top() + overhangY, shape.Frame().Width, shape.Frame().Height);
            } else {
                float overhangY = tipY - shape.Height();
                frame = new RectangleF(shape.Left(), shape.Top() + overhangY, shape.Frame().Width, shape.Frame().Height);
            }
        } else if (tipAngle > 270f && tipAngle < 270f + diagonalAngle) {
            float overhangY = tipY - shape.Height();
            frame = new RectangleF(shape.Left(), shape.Top() + overhangY, shape.Frame().Width, shape.Frame().Height);
        } else if (tipAngle > 270f + diagonalAngle && tipAngle < 360f) {
            if (tipY > shape.Height()) {
                float overhangY = tipY - shape.Height();
                frame = new RectangleF(shape.Left(), shape.Top() + overhangY, shape.Frame().Width, shape.Frame().Height);
            } else {
                frame = shape.Frame();
            }
        }
        // textBounds is a copy of the frame, so the trims below change only the text area, and
        // frame keeps the box position for the transforms at the end.
        RectangleF textBounds = frame;
        // The frame shrinks by half the stroke weight on every side, which keeps text clear of the
        // inner half of the outline.
        if (!shape.Outline().IsNone()) {
            textBounds.Inflate(-(shape.Outline().Weight() / 2f), -(shape.Outline().Weight() / 2f));
        }
        // One font em height is used as a side indent. Left alignments push X in, keeping the
        // width. Right alignments cut the width, and other alignments are not touched.
        float indent = GraphicsHelper.GetFontEmHeight(shape.Font());
        if (shape.FillMode() == TextAlignment2.TopLeft || shape.FillMode() == TextAlignment2.BottomLeft || shape.FillMode() == TextAlignment2.Left) {
            textBounds.X += indent;
        } else if (shape.FillMode() == TextAlignment2.Right || shape.FillMode() == TextAlignment2.TopRight) {
            textBounds.Width -= indent;
        }
        if (shape.Caption() != null && shape.Caption().Length > 0) {
            string firstChar = shape.Caption().Substring(0, 1);
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            // The very large size measures the first character with in practice no wrapping limit.
            // GenericTypographic leaves out the extra padding of the default format.
            SizeF size = this.canvas.MeasureStringSizeFormat(firstChar, shape.Font(), new SizeF(2.14748365E+09f, 2.14748365E+09f), format);
            float charWidth = size.Width;
            // The width is reduced by one character width only when at least two characters still
            // fit, so a narrow frame is never made smaller than one character.
            if (textBounds.Width > 2f * charWidth) {
                textBounds.Width -= charWidth;
            }
        }
        float offsetX = 0f;
        float offsetY = 0f;
        // For a shape inside a group, the parent offset is subtracted so that the text lands in
        // the coordinates the canvas uses for grouped shapes.
        if (shape.parent != null && shape.parent.Kind() == ShapeKind.Group) {
            ShapeBase.GetParentOffset(shape, out offsetX, out offsetY);
        }
        textBounds.X -= offsetX;
        textBounds.Y -= offsetY;
        // For flipMode 2, a matrix negating both axes goes to SetTransform. Its x shift adds
        // frame.X - shape.Left(), so the box shift from the overhang is taken into account.
        if (shape.flipMode == 2) {
            this.canvas.SetTransform(new Matrix(-1f, 0f, 0f, -1f, shape.LayoutBounds().Width + frame.X - shape.Left(), shape.LayoutBounds().Height));
        }
        // For flipMode 4, only a translation by shape.Left() - frame.X goes to SetTransform, with
        // no mirroring, so the shifted frame draws back at the shape's left.
        if (shape.flipMode == 4) {
            this.canvas.SetTransform(new Matrix(1f, 0f, 0f, 1f, -frame.X + shape.Left(), 0f));
        }
        // Alignment, font, colour, fill mode and line mode all come from the shape. Only the
        // bounds differ from the shape's own frame.
        GraphicsHelper.DrawTextBody(this.canvas, shape, textBounds, shape.Caption(), shape.Align(), shape.Font(), shape.Color(), shape.FillMode(), shape.LineMode());
    }
}
