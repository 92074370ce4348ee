/// <summary>
/// Turns a sequence of path commands into a GDI+ GraphicsPath fitted to a target rectangle.
/// Segments gives the command order, and SegmentIndices gives, in matching order, the keys passed
/// to the interpolator for each value, so BuildPath reads them with one running cursor. Coordinates
/// are scaled from the SourceWidth by SourceHeight space to the requested width and height, then
/// shifted by the offset. A current point carries each command's end point into the next command.
/// The source size getters report 1 for non-positive sizes.
/// </summary>
internal class MotionPathBuilder {
    /// <summary>
    /// Read in order: MoveTo and LineTo take two entries each, ArcTo and QuadBezierTo four,
    /// CubicBezierTo six and Close none, so the array must hold at least that total for Segments.
    /// </summary>
    internal long[] SegmentIndices;
    internal SegmentKind[] Segments;
    internal long SourceWidth;
    internal long SourceHeight;
    internal PathOrientation Orientation = PathOrientation.Normal;
    internal bool Stroked = true;
    internal bool ExtrusionOk = true;
    internal MotionPathBuilder(SegmentKind[] segments, long[] segmentIndices, long sourceWidth, long sourceHeight, PathOrientation orientation, bool stroked, bool extrusionOk) {
        SourceWidth = sourceWidth;
        SourceHeight = sourceHeight;
        Segments = segments;
        SegmentIndices = segmentIndices;
        Orientation = orientation;
        Stroked = stroked;
        ExtrusionOk = extrusionOk;
    }
    public System.Drawing.Drawing2D.GraphicsPath BuildPath(Interpolator interpolator, double[] values, Keyframe[] keyframes, float offsetX, float offsetY, float width, float height, out bool closed) {
        System.Drawing.Drawing2D.GraphicsPath path;
        int index;
        float curX, curY, x1, y1, x2, y2, x3, y3;
        long srcWidth, srcHeight;
        float scaleX, scaleY;
        SegmentKind[] segments;
        int i;
        SegmentKind kind;
        float radiusX, radiusY, startAngle, sweepAngle;
        double angle, endAngle, dx, dy, cos, sin, radius;
        float sweep;
        System.Drawing.PointF lastPoint;
        path = new System.Drawing.Drawing2D.GraphicsPath();
        index = 0;
        curX = 0f;
        curY = 0f;
        srcWidth = GetSourceWidth();
        srcHeight = GetSourceHeight();
        scaleX = 1f;
        scaleY = 1f;
        // Scale is target size over source size, e.g. width 200 over source 100 gives 2; a
        // non-positive source size leaves the scale at 1, so coordinates are only offset.
        if (SourceWidth > 0L) {
            scaleX = width / srcWidth;
        }
        if (SourceHeight > 0L) {
            scaleY = height / srcHeight;
        }
        // Becomes true if any Close command appears, even when more figures follow it.
        closed = false;
        segments = Segments;
        i = 0;
        for (; i < segments.Length; i++) {
            kind = segments[i];
            switch (kind) {
            case SegmentKind.Close:
                path.CloseFigure();
                closed = true;
                break;
            case SegmentKind.MoveTo:
                // Starting a figure only records the point; nothing is drawn until the next
                // command.
                path.StartFigure();
                curX = interpolator.azwo(values, keyframes, SegmentIndices[index++]) * scaleX + offsetX;
                curY = interpolator.azwo(values, keyframes, SegmentIndices[index++]) * scaleY + offsetY;
                break;
            case SegmentKind.LineTo:
                x1 = interpolator.azwo(values, keyframes, SegmentIndices[index++]) * scaleX + offsetX;
                y1 = interpolator.azwo(values, keyframes, SegmentIndices[index++]) * scaleY + offsetY;
                path.AddLine(curX, curY, x1, y1);
                curX = x1;
                curY = y1;
                break;
            case SegmentKind.ArcTo:
                // Radii get the scale but no offset because they are lengths; the angles from azwp
                // are treated as degrees and are not scaled.
                radiusX = interpolator.azwo(values, keyframes, SegmentIndices[index++]) * scaleX;
                radiusY = interpolator.azwo(values, keyframes, SegmentIndices[index++]) * scaleY;
                startAngle = interpolator.azwp(values, keyframes, SegmentIndices[index++]);
                sweepAngle = interpolator.azwp(values, keyframes, SegmentIndices[index++]);
                // A degenerate arc is skipped after its four indices were read, so the cursor
                // stays aligned and the current point is unchanged.
                if (System.Math.Abs(radiusX) + System.Math.Abs(radiusY) < 0.005) {
                    continue;
                }
                angle = startAngle / 180f * 3.141592653589793;
                // With unequal scales the ellipse is stretched, so start and end angles are
                // remapped to where the scaled point lies; e.g. scaleX 2, scaleY 1 and 45 degrees
                // becomes atan2(0.707, 1.414), about 26.57 degrees.
                if (scaleX / scaleY < 0.9999 || scaleX / scaleY > 1.0001) {
                    endAngle = (startAngle + sweepAngle) / 180f * 3.141592653589793;
                    dx = System.Math.Cos(angle) * scaleX;
                    dy = System.Math.Sin(angle) * scaleY;
                    angle = System.Math.Atan2(dy, dx);
                    startAngle = (float)(angle * 180d / 3.141592653589793);
                    dx = System.Math.Cos(endAngle) * scaleX;
                    dy = System.Math.Sin(endAngle) * scaleY;
                    endAngle = System.Math.Atan2(dy, dx);
                    sweep = (float)(endAngle * 180d / 3.141592653589793) - startAngle;
                    // Keeps the original turning direction when remapping flipped the sign of the
                    // sweep; sweeps of 360 degrees or more keep their given value.
                    if (sweepAngle < 0f && sweep > 0f) {
                        sweepAngle = sweep - 360f;
                    }
                    else if (sweepAngle > 0f && sweep < 0f) {
                        sweepAngle = sweep + 360f;
                    }
                    else if (System.Math.Abs(sweepAngle) < 360f) {
                        sweepAngle = sweep;
                    }
                }
                cos = System.Math.Cos(angle);
                sin = System.Math.Sin(angle);
                // Polar radius of the ellipse at the start angle; stepping that far back from the
                // current point gives the centre, so the arc begins at the current point. With
                // both radii 10 and angle 0 the centre is 10 to the left.
                radius = System.Math.Sqrt(1d / (cos * cos / radiusX / radiusX + sin * sin / radiusY / radiusY));
                x1 = (float)(curX - cos * radius);
                y1 = (float)(curY - sin * radius);
                path.AddArc(x1 - radiusX, y1 - radiusY, radiusX * 2f, radiusY * 2f, startAngle, sweepAngle);
                // The arc's end is read back from the path instead of being computed; with fewer
                // than two points the current point falls back to the origin.
                if (path.PointCount >= 2) {
                    lastPoint = path.PathPoints[path.PointCount - 1];
                    curX = lastPoint.X;
                    curY = lastPoint.Y;
                }
                else {
                    curX = curY = 0f;
                }
                break;
            case SegmentKind.QuadBezierTo:
                x1 = interpolator.azwo(values, keyframes, SegmentIndices[index++]) * scaleX + offsetX;
                y1 = interpolator.azwo(values, keyframes, SegmentIndices[index++]) * scaleY + offsetY;
                x2 = interpolator.azwo(values, keyframes, SegmentIndices[index++]) * scaleX + offsetX;
                y2 = interpolator.azwo(values, keyframes, SegmentIndices[index++]) * scaleY + offsetY;
                // The quadratic is raised to a cubic by placing both controls two thirds of the
                // way toward the quadratic control: from (0,0) via (3,0) to (3,3) this gives
                // controls (2,0) and (3,1).
                path.AddBezier(curX, curY, curX + (x1 - curX) * 2f / 3f, curY + (y1 - curY) * 2f / 3f, x2 + (x1 - x2) * 2f / 3f, y2 + (y1 - y2) * 2f / 3f, x2, y2);
                curX = x2;
                curY = y2;
                break;
            case SegmentKind.CubicBezierTo:
                x1 = interpolator.azwo(values, keyframes, SegmentIndices[index++]) * scaleX + offsetX;
                y1 = interpolator.azwo(values, keyframes, SegmentIndices[index++]) * scaleY + offsetY;
                x2 = interpolator.azwo(values, keyframes, SegmentIndices[index++]) * scaleX + offsetX;
                y2 = interpolator.azwo(values, keyframes, SegmentIndices[index++]) * scaleY + offsetY;
                x3 = interpolator.azwo(values, keyframes, SegmentIndices[index++]) * scaleX + offsetX;
                y3 = interpolator.azwo(values, keyframes, SegmentIndices[index++]) * scaleY + offsetY;
                path.AddBezier(curX, curY, x1, y1, x2, y2, x3, y3);
                curX = x3;
                curY = y3;
                break;
            }
        }
        return path;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal long GetSourceWidth() {
        // A non-positive width is reported as 1, so the scale division in BuildPath never divides
        // by zero.
        return (SourceWidth <= 0L) ? 1L : SourceWidth;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal long GetSourceHeight() {
        // Same fallback as the width: a non-positive height is reported as 1.
        if (SourceHeight <= 0L) {
            return 1L;
        }
        return SourceHeight;
    }
}
