internal partial class BezierFrameShape : ShapeBase {
    internal BezierFrameShape(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style) {
    }

    /// <summary>
    /// Takes position and size from ShapeHost's ausp, ausr, ausm and auso rather than from bounds,
    /// then builds the path with the four-float overload.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        float x = ShapeHost.ausp();
        float y = ShapeHost.ausr();
        float width = ShapeHost.ausm();
        float height = ShapeHost.auso();
        return __n5feceb66ffc86f38d952786c(x, y, width, height);
    }

    /// <summary>
    /// Builds one closed figure whose top and bottom edges are each a full wave made of two cubic
    /// Bezier segments, joined by straight sides. Amplitude scales with height and shift with
    /// width, both taken from a 21600-unit parameter space.
    /// </summary>
    public System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(float x, float y, float width, float height) {
        float waveWidth;
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        float amplitude = 0f;
        float shift = 0f;
        // The number of adjustment parameters decides how they are read. Zero parameters, or more
        // than two, fall to the default case.
        int count = ShapeHost.ausc.agss.Count;
        switch (count) {
        case 1: {
            // With one parameter, an xzf() other than 327 makes its value the horizontal shift and
            // leaves amplitude at the default. An xzf() of 327 makes the value the amplitude, with
            // no shift.
            if (((ShapeParameter)ShapeHost.ausc.agss[0]).xzf() != 327) {
                amplitude = 2880f * height / 21600f;
                // 10800 is the middle of the 21600 range, so that value gives zero shift. For
                // example, value 12960 on a width of 216 gives (12960 − 10800) × 216 / 21600 =
                // 21.6.
                shift = (System.Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[0]).xze()) - 10800f) * width / 21600f;
            } else {
                amplitude = System.Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[0]).xze()) * height / 21600f;
                shift = 0f * width / 21600f;
            }
            break;
        }
        case 2: {
            // Two parameters are read by position, whatever their xzf() values: the first is the
            // amplitude and the second is the shift.
            amplitude = System.Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[0]).xze()) * height / 21600f;
            shift = (System.Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[1]).xze()) - 10800f) * width / 21600f;
            break;
        }
        default: {
            // The default amplitude is 2880/21600 of the height, so a shape 216 high gets 28.8.
            amplitude = 2880f * height / 21600f;
            shift = 0f * width / 21600f;
            break;
        }
        }
        // Each wave spans the width less twice the shift's magnitude, and the other edge's wave
        // starts 2·|shift| further right. With width 216 and shift 21.6, waveWidth is 172.8, so
        // one wave covers x to x + 172.8 and the other x + 43.2 to x + 216.
        waveWidth = width - 2f * System.Math.Abs(shift);
        // When autp() and autn() differ, a non-negative shift moves the top wave right and a
        // negative shift moves the bottom wave right; when they are equal the roles swap. The top
        // edge is traced one way and the bottom the other, so the outline stays a single loop.
        if (ShapeHost.autp() != ShapeHost.autn()) {
            if (shift >= 0f) {
                // Control points at y − 2·amplitude and y + 4·amplitude make each segment an
                // S-curve. It starts and ends on y + amplitude and stays within the band from y to
                // y + 2·amplitude.
                path.AddBezier(x + width, y + amplitude, x + 2f * System.Math.Abs(shift) + 3f * waveWidth / 4f, y - 2f * amplitude, x + 2f * System.Math.Abs(shift) + 3f * waveWidth / 4f, y + 4f * amplitude, x + 2f * System.Math.Abs(shift) + waveWidth / 2f, y + amplitude);
                path.AddBezier(x + 2f * System.Math.Abs(shift) + 1f * waveWidth / 2f, y + amplitude, x + 2f * System.Math.Abs(shift) + waveWidth / 4f, y - 2f * amplitude, x + 2f * System.Math.Abs(shift) + waveWidth / 4f, y + 4f * amplitude, x + 2f * System.Math.Abs(shift), y + amplitude);
                // The bottom segments negate the top's offsets about y + height, mirroring the
                // wave inside y + height − 2·amplitude to y + height. GraphicsPath joins the last
                // top point to this start with a straight side.
                path.AddBezier(x, y + height - amplitude, x + waveWidth / 4f, y + height + 2f * amplitude, x + waveWidth / 4f, y + height - 4f * amplitude, x + waveWidth / 2f, y + height - amplitude);
                path.AddBezier(x + waveWidth / 2f, y + height - amplitude, x + 3f * waveWidth / 4f, y + height + 2f * amplitude, x + 3f * waveWidth / 4f, y + height - 4f * amplitude, x + waveWidth, y + height - amplitude);
                // CloseFigure draws the remaining straight side back to the top edge's first
                // point.
                path.CloseFigure();
            } else {
                path.AddBezier(x + waveWidth, y + amplitude, x + 3f * waveWidth / 4f, y - 2f * amplitude, x + 3f * waveWidth / 4f, y + 4f * amplitude, x + waveWidth / 2f, y + amplitude);
                path.AddBezier(x + waveWidth / 2f, y + amplitude, x + waveWidth / 4f, y - 2f * amplitude, x + waveWidth / 4f, y + 4f * amplitude, x, y + amplitude);
                path.AddBezier(x + 2f * System.Math.Abs(shift), y + height - amplitude, x + 2f * System.Math.Abs(shift) + waveWidth / 4f, y + height + 2f * amplitude, x + 2f * System.Math.Abs(shift) + waveWidth / 4f, y + height - 4f * amplitude, x + 2f * System.Math.Abs(shift) + waveWidth / 2f, y + height - amplitude);
                path.AddBezier(x + 2f * System.Math.Abs(shift) + waveWidth / 2f, y + height - amplitude, x + 2f * System.Math.Abs(shift) + 3f * waveWidth / 4f, y + height + 2f * amplitude, x + 2f * System.Math.Abs(shift) + 3f * waveWidth / 4f, y + height - 4f * amplitude, x + width, y + height - amplitude);
                path.CloseFigure();
            }
        } else {
            if (shift >= 0f) {
                path.AddBezier(x, y + amplitude, x + waveWidth / 4f, y - 2f * amplitude, x + 1f * waveWidth / 4f, y + 4f * amplitude, x + waveWidth / 2f, y + amplitude);
                path.AddBezier(x + 1f * waveWidth / 2f, y + amplitude, x + 1f * waveWidth / 2f + waveWidth / 4f, y - 2f * amplitude, x + 1f * waveWidth / 2f + 1f * waveWidth / 4f, y + 4f * amplitude, x + waveWidth, y + amplitude);
                path.AddBezier(x + width, y + height - amplitude, x + 2f * System.Math.Abs(shift) + 3f * waveWidth / 4f, y + height + 2f * amplitude, x + 2f * System.Math.Abs(shift) + 3f * waveWidth / 4f, y + height - 4f * amplitude, x + 2f * System.Math.Abs(shift) + waveWidth / 2f, y + height - amplitude);
                path.AddBezier(x + 2f * System.Math.Abs(shift) + waveWidth / 2f, y + height - amplitude, x + 2f * System.Math.Abs(shift) + 1f * waveWidth / 4f, y + height + 2f * amplitude, x + 2f * System.Math.Abs(shift) + 1f * waveWidth / 4f, y + height - 4f * amplitude, x + 2f * System.Math.Abs(shift), y + height - amplitude);
                path.CloseFigure();
            } else {
                path.AddBezier(x + 2f * System.Math.Abs(shift), y + amplitude, x + 2f * System.Math.Abs(shift) + waveWidth / 4f, y - 2f * amplitude, x + 2f * System.Math.Abs(shift) + 1f * waveWidth / 4f, y + 4f * amplitude, x + 2f * System.Math.Abs(shift) + waveWidth / 2f, y + amplitude);
                path.AddBezier(x + 2f * System.Math.Abs(shift) + 1f * waveWidth / 2f, y + amplitude, x + 2f * System.Math.Abs(shift) + 1f * waveWidth / 2f + waveWidth / 4f, y - 2f * amplitude, x + 2f * System.Math.Abs(shift) + 1f * waveWidth / 2f + 1f * waveWidth / 4f, y + 4f * amplitude, x + width, y + amplitude);
                path.AddBezier(x + waveWidth, y + height - amplitude, x + 3f * waveWidth / 4f, y + height + 2f * amplitude, x + 3f * waveWidth / 4f, y + height - 4f * amplitude, x + waveWidth / 2f, y + height - amplitude);
                path.AddBezier(x + waveWidth / 2f, y + height - amplitude, x + 1f * waveWidth / 4f, y + height + 2f * amplitude, x + 1f * waveWidth / 4f, y + height - 4f * amplitude, x, y + height - amplitude);
                path.CloseFigure();
            }
        }
        return path;
    }
}
