/// <summary>
/// Fills a pie-shaped sector and strokes an arc inside the shape's bounds, taking the first two
/// adjustment values as raw start and end angles. DrawShape reads those adjustments twice, once for
/// the fill and once for the outline. Each pass converts the values to degrees and computes a
/// forward sweep from start to end. The fill closes the arc into a pie, or into a default wedge,
/// while the outline draws only the arc. Anti-aliasing is switched on for both passes, and the
/// previous smoothing mode is restored before the base class draws the content.
/// </summary>
internal class ArcGauge : ShapePainter2 {
    internal ArcGauge(RenderContext2 A_0, float A_1, float A_2, ShapeStyle5 A_3) : base(A_0, A_1, A_2, A_3) { }

    /// <summary>
    /// Returns true when both raw values fall in the same one of four bands (0 to 5400000, 5400000
    /// to 10800000, and so on up to 21600000). Band edges count in both neighbours, so 5400000 with
    /// 7000000 is true, and so is 5400000 with 1000000.
    /// </summary>
    private static bool IsSameQuarter(float start, float end) {
        return (start >= 0f && start <= 5400000f && end >= 0f && end <= 5400000f)
            || (start >= 5400000f && start <= 10800000f && end >= 5400000f && end <= 10800000f)
            || (start >= 10800000f && start <= 16200000f && end >= 10800000f && end <= 16200000f)
            || (start >= 16200000f && start <= 21600000f && end >= 16200000f && end <= 21600000f);
    }

    internal override void DrawShape() {
        // The current smoothing mode is saved here so that it can be restored once both paths are
        // drawn.
        System.Drawing.Drawing2D.SmoothingMode smoothingMode = Graphics.GetSmoothingMode();
        Graphics.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

        // The bounds are the shape's size placed at the painter's origin, and both the fill path
        // and the outline path are built from them.
        System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(OriginX, OriginY, Shape.GetSize().Width, Shape.GetSize().Height);
        System.Drawing.Pen pen = LabelLayout3.CreatePen(Shape.GetLine());
        float num = 0f;
        float num2 = 0f;
        float startAngle = 0f;
        float num3 = 0f;
        float sweepAngle = 0f;
        float num4 = 0f;
        if (!Shape.GetFill().IsNone()) {
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            // With fewer than two adjustment values the end angle keeps its initial zero, so the
            // check below picks the default wedge.
            if (Shape.Adjustments != null && Shape.Adjustments.Values.Count > 1) {
                num = System.Convert.ToSingle(Shape.Adjustments.Values[0]);
                num2 = System.Convert.ToSingle(Shape.Adjustments.Values[1]);
            } else {
                num = 0f;
            }
            // With a negative start angle, or start and end both zero, a default wedge is built: a
            // 90 degree arc from 270 (top) to 360 (right), closed by two lines through the centre.
            if (num < 0f || (num == 0f && num2 <= 0f)) {
                graphicsPath.AddArc(rectangle, 270f, 90f);
                graphicsPath.AddLine(OriginX + rectangle.Width, OriginY + rectangle.Height / 2f, OriginX + rectangle.Width / 2f, OriginY + rectangle.Height / 2f);
                graphicsPath.AddLine(OriginX + rectangle.Width / 2f, OriginY + rectangle.Height / 2f, OriginX + rectangle.Width / 2f, OriginY);
            } else {
                // Every band applies the same ratio of 5400000 raw units to 90 degrees, so 8100000
                // gives 135. A value above 21600000 matches no band and leaves the angle at its
                // earlier value, which is zero here.
                if (num >= 0f && num <= 5400000f) {
                    startAngle = num / 5400000f * 90f;
                } else if (num > 5400000f && num <= 10800000f) {
                    startAngle = num / 10800000f * 180f;
                } else if (num > 10800000f && num <= 16200000f) {
                    startAngle = num / 16200000f * 270f;
                } else if (num > 16200000f && num <= 21600000f) {
                    startAngle = num / 21600000f * 360f;
                }
                if (num2 >= 0f && num2 <= 5400000f) {
                    num3 = num2 / 5400000f * 90f;
                } else if (num2 > 5400000f && num2 <= 10800000f) {
                    num3 = num2 / 10800000f * 180f;
                } else if (num2 > 10800000f && num2 <= 16200000f) {
                    num3 = num2 / 16200000f * 270f;
                } else if (num2 > 16200000f && num2 <= 21600000f) {
                    num3 = num2 / 21600000f * 360f;
                }
                num4 = startAngle;
                // A negative sweep is wrapped forward; start 270 and end 90 gives -180, then
                // 360 - 180 = 180.
                sweepAngle = num3 - startAngle;
                if (sweepAngle < 0f) {
                    sweepAngle = 360f - System.Math.Abs(num3 - startAngle);
                }
                // The pie uses the bounds truncated to whole pixels, so its edge can sit slightly
                // off the outline arc, which keeps the float bounds.
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle((int) rectangle.X, (int) rectangle.Y, (int) rectangle.Width, (int) rectangle.Height);
                graphicsPath.AddPie(rect, num4, sweepAngle);
            }
            System.Drawing.Brush brush = LabelLayout3.CreatePathBrush(Shape.GetFill(), graphicsPath);
            Graphics.FillPath(brush, graphicsPath);
        }
        if (!Shape.GetLine().IsNone()) {
            System.Drawing.Drawing2D.GraphicsPath graphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath();
            // The outline pass recomputes the angles from scratch, and when adjustments are
            // missing both values are reset to zero.
            if (Shape.Adjustments != null && Shape.Adjustments.Values.Count > 1) {
                num = System.Convert.ToSingle(Shape.Adjustments.Values[0]);
                num2 = System.Convert.ToSingle(Shape.Adjustments.Values[1]);
            } else {
                num = 0f;
                num2 = 0f;
            }
            // The default outline is only the top-right quarter arc, without the two lines to the
            // centre that the fill wedge has.
            if (num < 0f || (num == 0f && num2 <= 0f)) {
                graphicsPath2.AddArc(rectangle, 270f, 90f);
            } else {
                // Values beyond 21600000 match no band, so startAngle and num3 keep whatever the
                // fill pass computed.
                if (num >= 0f && num <= 5400000f) {
                    startAngle = num / 5400000f * 90f;
                } else if (num > 5400000f && num <= 10800000f) {
                    startAngle = num / 10800000f * 180f;
                } else if (num > 10800000f && num <= 16200000f) {
                    startAngle = num / 16200000f * 270f;
                } else if (num > 16200000f && num <= 21600000f) {
                    startAngle = num / 21600000f * 360f;
                }
                if (num2 >= 0f && num2 <= 5400000f) {
                    num3 = num2 / 5400000f * 90f;
                } else if (num2 > 5400000f && num2 <= 10800000f) {
                    num3 = num2 / 10800000f * 180f;
                } else if (num2 > 10800000f && num2 <= 16200000f) {
                    num3 = num2 / 16200000f * 270f;
                } else if (num2 > 16200000f && num2 <= 21600000f) {
                    num3 = num2 / 21600000f * 360f;
                }
                num4 = startAngle;
                sweepAngle = num3 - startAngle;
                if (sweepAngle < 0f) {
                    sweepAngle = 360f - System.Math.Abs(num3 - startAngle);
                }
                // Start and sweep match the fill pie, so start 45 and end 135 give a 90 degree arc
                // beginning at 45.
                graphicsPath2.AddArc(rectangle, num4, sweepAngle);
            }
            Graphics.DrawPath(pen, graphicsPath2);
        }
        Graphics.SetSmoothingMode(smoothingMode);
        // Content is drawn after the saved smoothing mode is restored, so it uses the caller's
        // setting rather than this method's anti-aliasing.
        base.DrawContent();
    }
}
