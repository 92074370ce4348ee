using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Represents a path, a sequence of connected lines and curves.
/// </summary>
internal class PathOutline
{
    private const int ArcSegmentDegrees = 90;
    private PointF pivot;
    private ArcSegment translation;
    private ArcSegment scale;
    private double rotation;
    private bool flipX;
    private bool flipY;
    private bool figureStarted;
    private List<PointF> points;
    private List<PathPointKind> pointTypes;
    private bool smooth = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="PathOutline"/> class.
    /// </summary>
    public PathOutline()
    {
        ResetTransform();
        InitializePath();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PathOutline"/> class.
    /// </summary>
    /// <param name="fillMode">A <see cref="T:FillMode"/> value which specifies how curves are displayed inside the 
    /// path.</param>
    public PathOutline(FillMode fillMode)
    {
        ResetTransform();
        InitializePath();
    }

    /// <summary>Initializes a new instance of the <see cref="PathOutline"/> class.</summary>
    /// <param name="path">The path.</param>
    /// <param name="factor">A factor by which to multiply the x, y coordinate.</param>
    public PathOutline(GraphicsPath path, float factor)
    {
        ResetTransform();
        InitializePath();
        // Coordinates are multiplied by factor while point types are copied as they are, so figure
        // and curve markers carry over unchanged.
        for (int i = 0; i < path.PointCount; i++)
        {
            PointF point = path.PathPoints[i];
            pointTypes.Add((PathPointKind)path.PathTypes[i]);
            points.Add(new PointF(point.X * factor, point.Y * factor));
        }
    }

    /// <summary>Resets the path.</summary>
    public void ResetPath()
    {
        InitializePath();
    }

    /// <summary>Gets the bounding rectangle.</summary>
    /// <returns>The bounding <see cref="T:RectangleF"/>.</returns>
    public RectangleF GetBounds()
    {
        float minX = float.MaxValue;
        float maxX = float.MinValue;
        float minY = float.MaxValue;
        float maxY = float.MinValue;
        // An empty path reports a zero rectangle rather than the inverted extremes.
        if (points.Count == 0)
        {
            return default(RectangleF);
        }
        minX = float.MaxValue;
        maxX = float.MinValue;
        minY = float.MaxValue;
        maxY = float.MinValue;
        for (int i = 0; i < points.Count; i++)
        {
            PointF point = points[i];
            if (point.X < minX)
            {
                minX = point.X;
            }
            if (point.X > maxX)
            {
                maxX = point.X;
            }
            if (point.Y < minY)
            {
                minY = point.Y;
            }
            if (point.Y > maxY)
            {
                maxY = point.Y;
            }
        }
        return new RectangleF(minX, minY, Math.Abs(maxX - minX), Math.Abs(maxY - minY));
    }

    /// <summary>Clears the points and point types of the <see cref="T:PathOutline"/> object.</summary>
    public void InitializePath()
    {
        points = new List<PointF>();
        pointTypes = new List<PathPointKind>();
        figureStarted = false;
    }

    /// <summary>Resets the translation, scale, rotation, flip and pivot of the path.</summary>
    public void ResetTransform()
    {
        translation = new ArcSegment(0.0, 0.0);
        scale = new ArcSegment(1.0, 1.0);
        rotation = 0.0;
        // The flip is reset through SetFlip so that both flags are always set together.
        SetFlip(false, false);
        pivot = new PointF(0f, 0f);
    }

    /// <summary>Adds a line enclosed by the specified start tuple and the end tuple.</summary>
    /// <param name="start">The start point.</param>
    /// <param name="end">The end point.</param>
    public void AddLine(PointF start, PointF end)
    {
        AddLine(start.X, start.Y, end.X, end.Y);
    }

    /// <summary>Adds a line enclosed by the specified start point and the end point.</summary>
    /// <param name="x1">The x coordinate of the start point.</param>
    /// <param name="y1">The y coordinate of the start point.</param>
    /// <param name="x2">The x coordinate of the end point.</param>
    /// <param name="y2">The y coordinate of the end point.</param>
    public void AddLine(double x1, double y1, double x2, double y2)
    {
        points.Add(new PointF((float)x1, (float)y1));
        points.Add(new PointF((float)x2, (float)y2));
        AddPointType();
        pointTypes.Add(PathPointKind.ᜁ);
    }

    /// <summary>Adds a bezier curve.</summary>
    /// <param name="start">Start tuple.</param>
    /// <param name="control1">First control tuple.</param>
    /// <param name="control2">Second control point.</param>
    /// <param name="end">End tuple.</param>
    public void AddBezier(PointF start, PointF control1, PointF control2, PointF end)
    {
        AddBezier(start.X, start.Y, control1.X, control1.Y, control2.X, control2.Y, end.X, end.Y);
    }

    /// <summary>Adds a bezier curve.</summary>
    /// <param name="x1">X coordinate of the Start tuple.</param>
    /// <param name="y1">Y coordinate of the Start tuple.</param>
    /// <param name="x2">X coordinate of the first control tuple.</param>
    /// <param name="y2">Y coordinate of the first control tuple.</param>
    /// <param name="x3">X coordinate of the second control tuple.</param>
    /// <param name="y3">Y coordinate of the second control tuple.</param>
    /// <param name="x4">X coordinate of the end tuple.</param>
    /// <param name="y4">Y coordinate of the end tuple.</param>
    public void AddBezier(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
    {
        points.Add(new PointF((float)x1, (float)y1));
        points.Add(new PointF((float)x2, (float)y2));
        points.Add(new PointF((float)x3, (float)y3));
        points.Add(new PointF((float)x4, (float)y4));
        AddPointType();
        pointTypes.Add(PathPointKind.ᜂ);
        pointTypes.Add(PathPointKind.ᜂ);
        pointTypes.Add(PathPointKind.ᜂ);
    }

    /// <summary>Adds an elliptical arc whose end lies at the specified point.</summary>
    /// <param name="x">The x coordinate of the end point of the arc.</param>
    /// <param name="y">The y coordinate of the end point of the arc.</param>
    /// <param name="radiusX">The horizontal radius.</param>
    /// <param name="radiusY">The vertical radius.</param>
    /// <param name="startAngle">The start angle.</param>
    /// <param name="sweepAngle">The sweep angle.</param>
    /// <returns>The start point of the arc.</returns>
    public PointF ArcEndPoint(double x, double y, double radiusX, double radiusY, double startAngle, double sweepAngle)
    {
        return AddArc(x, y, radiusX, radiusY, startAngle, sweepAngle, 1);
    }

    /// <summary>Adds an elliptical arc whose start lies at the specified point.</summary>
    /// <param name="x">The x coordinate of the start point of the arc.</param>
    /// <param name="y">The y coordinate of the start point of the arc.</param>
    /// <param name="radiusX">The horizontal radius.</param>
    /// <param name="radiusY">The vertical radius.</param>
    /// <param name="startAngle">The start angle.</param>
    /// <param name="sweepAngle">The sweep angle.</param>
    /// <returns>The end point of the arc.</returns>
    public PointF ArcEndPointReversed(double x, double y, double radiusX, double radiusY, double startAngle, double sweepAngle)
    {
        return AddArc(x, y, radiusX, radiusY, startAngle, sweepAngle, 2);
    }

    /// <summary>Adds a lines.</summary>
    /// <param name="curvePoints">The array of tuples to draw the lines thru.</param>
    public void AddCurve(PointF[] curvePoints)
    {
        // A value of 1/6 turns the points into a Catmull-Rom spline. Each inner point gets control
        // points at ±(P[i+1] - P[i-1]) / 6, which is what the dx and dy expressions reduce to.
        float tension = 0.16666f;
        // At least two points are needed, and fewer add nothing. n points add 3n - 2 path points,
        // all of which except the first are tagged as curve points.
        if (curvePoints.Length > 1)
        {
            points.Add(curvePoints[0]);
            AddPointType();
            // The first and last control points lie one sixth of the way toward the neighbouring
            // point, so the curve leaves each end heading toward its neighbour.
            points.Add(new PointF(curvePoints[0].X + (curvePoints[1].X - curvePoints[0].X) * tension, curvePoints[0].Y + (curvePoints[1].Y - curvePoints[0].Y) * tension));
            pointTypes.Add(PathPointKind.ᜂ);
            for (int i = 1; i < curvePoints.Length - 1; i++)
            {
                float dx = (curvePoints[i].X + curvePoints[i + 1].X - (curvePoints[i - 1].X + curvePoints[i].X)) * tension;
                float dy = (curvePoints[i].Y + curvePoints[i + 1].Y - (curvePoints[i - 1].Y + curvePoints[i].Y)) * tension;
                points.Add(new PointF(curvePoints[i].X - dx, curvePoints[i].Y - dy));
                points.Add(new PointF(curvePoints[i].X, curvePoints[i].Y));
                points.Add(new PointF(curvePoints[i].X + dx, curvePoints[i].Y + dy));
                pointTypes.Add(PathPointKind.ᜂ);
                pointTypes.Add(PathPointKind.ᜂ);
                pointTypes.Add(PathPointKind.ᜂ);
            }
            int last = curvePoints.Length - 1;
            points.Add(new PointF((float)(curvePoints[last].X + (curvePoints[last - 1].X - curvePoints[last].X) * tension), (float)(curvePoints[last].Y + (curvePoints[last - 1].Y - curvePoints[last].Y) * tension)));
            pointTypes.Add(PathPointKind.ᜂ);
            points.Add(curvePoints[last]);
            pointTypes.Add(PathPointKind.ᜂ);
        }
    }

    /// <summary>
    /// Accepts text for the path; the text is not added to the outline.
    /// </summary>
    public void AddText(string text, FontFamily family, int style, double emSize, Point origin,
        StringFormat format)
    {
    }

    /// <summary>
    /// Closes the figure.
    /// </summary>
    public void CloseFigure()
    {
        // Flags the last point as closing its figure, so the next addition starts a new figure. On
        // an empty path only the figure state is cleared.
        if (pointTypes.Count > 0)
        {
            pointTypes[pointTypes.Count - 1] |= PathPointKind.ᜅ;
        }
        figureStarted = false;
    }

    /// <summary>
    /// Rewrites the stored points in place, and the transform settings are kept. Calling this twice
    /// therefore applies the transform twice. Points are first scaled and flipped about the pivot,
    /// then rotated about the pivot, then translated.
    /// </summary>
    public void ApplyTransform()
    {
        int num;
        int num2;
        PointF scaledPivot = new PointF((float)(pivot.X * scale.ᜃ()),
            (float)(pivot.Y * scale.ᜄ()));
        if (flipX == false)
        {
            num = 1;
        }
        else
        {
            num = -1;
        }
        sbyte signX = (sbyte)num;
        if (flipY == false)
        {
            num2 = 1;
        }
        else
        {
            num2 = -1;
        }
        sbyte signY = (sbyte)num2;
        double cos = Math.Cos(rotation * 3.1415926535897931 / 180.0);
        double sin = Math.Sin(rotation * 3.1415926535897931 / 180.0);
        for (int i = 0; i < points.Count; i++)
        {
            PointF point = points[i];
            point.X = (float)(pivot.X + (point.X - pivot.X) * scale.ᜃ() * signX);
            point.Y = (float)(pivot.Y + (point.Y - pivot.Y) * scale.ᜄ() * signY);
            // Rotations smaller than 1e-6 degrees are skipped, so an unrotated path is not
            // disturbed by floating-point rounding in cos and sin.
            if (Math.Abs(rotation) > 1E-06)
            {
                float dx = point.X - pivot.X;
                float dy = point.Y - pivot.Y;
                point.X = (float)(pivot.X + dx * cos - dy * sin);
                point.Y = (float)(pivot.Y + dx * sin + dy * cos);
            }
            // Adding pivot·(scale - 1) moves the pivot itself as if it had been scaled from the
            // origin. For example, with pivot (10, 0), scale 2 and no translation, the point (10,
            // 0) ends at (20, 0).
            point.X = point.X + (float)(translation.ᜃ() + (scaledPivot.X - pivot.X));
            point.Y = point.Y + (float)(translation.ᜄ() + (scaledPivot.Y - pivot.Y));
            points[i] = point;
        }
    }

    /// <summary>
    /// Replaces the curves with line points. Curve points are consumed three at a time, with the
    /// previous point as the start of each curve. A trailing group of fewer than three is dropped.
    /// If the path has no curves, it is left unchanged.
    /// </summary>
    public void Flatten()
    {
        int count = points.Count;
        if (count >= 1)
        {
            List<PointF> flattened = new List<PointF>();
            List<PathPointKind> flattenedTypes = new List<PathPointKind>();
            // A curve at the very start of the path begins from the origin.
            PointF lastPoint = new PointF(0f, 0f);
            int i = 0;
            bool hasCurves = false;
            while (i < count)
            {
                if ((pointTypes[i] & PathPointKind.ᜂ) >= PathPointKind.ᜂ)
                {
                    hasCurves = true;
                    if (i + 2 < count)
                    {
                        CurveFlattener flattener = new CurveFlattener();
                        flattener.ᜀ(smooth);
                        flattener.ᜀ(lastPoint, points[i], points[i + 1], points[i + 2], ref flattened);
                        lastPoint = points[i + 2];
                        // Each generated point is given the line tag so that the type list stays
                        // the same length as the point list.
                        while (flattenedTypes.Count < flattened.Count)
                        {
                            flattenedTypes.Add(PathPointKind.ᜁ);
                        }
                        // If the curve closed a figure, the closing flag is moved onto the last
                        // generated point.
                        if ((pointTypes[i + 2] & PathPointKind.ᜅ) == PathPointKind.ᜅ)
                        {
                            flattenedTypes[flattenedTypes.Count - 1] = (PathPointKind.ᜁ | PathPointKind.ᜅ);
                        }
                    }
                    i += 3;
                }
                else
                {
                    flattened.Add(points[i]);
                    flattenedTypes.Add(pointTypes[i]);
                    lastPoint = points[i];
                    i++;
                }
            }
            if (hasCurves)
            {
                points.Clear();
                pointTypes.Clear();
                points = flattened;
                pointTypes = flattenedTypes;
            }
        }
    }

    /// <summary>Sets a transform the entire <see cref="T:PathOutline"/> object.</summary>
    /// <param name="dx">The horizontal distance to translate.</param>
    /// <param name="dy">The vertical distance to translate.</param>
    /// <param name="append"><c>true</c> if the transformation is appended to the transformation already applied to the
    /// path; <c>false</c> if prepended.</param>
    public void SetTranslation(double dx, double dy, bool append)
    {
        if (append)
        {
            translation = ArcSegment.ᜂ(translation, new ArcSegment(dx, dy));
        }
        else
        {
            translation = new ArcSegment(dx, dy);
        }
    }

    /// <summary>Sets a transform the entire <see cref="T:PathOutline"/> object.</summary>
    /// <param name="scaleX">The scale factor to apply in the x-axis.</param>
    /// <param name="scaleY">The scale factor to apply in the y-axis.</param>
    /// <param name="append"><c>True</c> if the transformation is appended to the transformation 
    /// already applied to the path; <c>False</c> if prepended.</param>
    public void SetScale(double scaleX, double scaleY, bool append)
    {
        if (append)
        {
            // Appending multiplies the new factors into the existing scale rather than replacing
            // it.
            scale = new ArcSegment(scale.ᜃ() * scaleX, scale.ᜄ() * scaleY);
        }
        else
        {
            scale = new ArcSegment(scaleX, scaleY);
        }
    }

    /// <summary>Sets a transform the entire <see cref="T:PathOutline"/> object.</summary>
    /// <param name="angle">The angle of rotation.</param>
    /// <param name="append"><c>True</c> if the transformation is appended to the transformation already applied to the
    /// path; <c>False</c> if prepended.</param>
    public void Rotate(double angle, bool append)
    {
        if (append)
        {
            rotation += angle;
            // Appended angles are wrapped back into the range -360 to 360. For example, 350 + 20
            // becomes 10. A value set directly is stored unwrapped.
            while (rotation > 360.0)
            {
                rotation -= 360.0;
            }
            while (rotation < -360.0)
            {
                rotation += 360.0;
            }
            return;
        }
        rotation = angle;
    }

    /// <summary>Sets a transform the entire <see cref="T:PathOutline"/> object.</summary>
    /// <param name="flipHorizontal">Set <c>True</c> to flip the x coordinates.</param>
    /// <param name="flipVertical">Set <c>True</c> to flip the y coordinates.</param>
    public void SetFlip(bool flipHorizontal, bool flipVertical)
    {
        flipX = flipHorizontal;
        flipY = flipVertical;
    }

    /// <summary>Sets the point about which the path is scaled, flipped and rotated.</summary>
    /// <param name="x">The x coordinate of the pivot.</param>
    /// <param name="y">The y coordinate of the pivot.</param>
    public void SetPivot(double x, double y)
    {
        pivot = new PointF((float)x, (float)y);
    }

    /// <summary>
    /// Intersects two lines, each given as a point and a direction. Each branch solves for the
    /// coordinate along which the direction components are largest, so that the division is not by
    /// a near-zero component. If no branch applies, for example when both directions are zero, it
    /// returns the midpoint of the two points.
    /// </summary>
    private PointF IntersectLines(PointF point1, double dx1, double dy1, PointF point2, double dx2, double dy2)
    {
        double x = 0.0;
        double y = 0.0;
        if (Math.Abs(dy1) <= Math.Abs(dx1) && Math.Abs(dy1) < Math.Abs(dy2))
        {
            y = (dx1 * dy2 * point1.Y - dx2 * dy1 * point2.Y + dy1 * dy2 * (point2.X - point1.X)) / (dx1 * dy2 - dx2 * dy1);
            return new PointF((float)(dx2 * (y - point2.Y) / dy2 + point2.X), (float)y);
        }
        if (Math.Abs(dy2) <= Math.Abs(dx2) && Math.Abs(dy2) < Math.Abs(dy1))
        {
            y = (dx1 * dy2 * point1.Y - dx2 * dy1 * point2.Y + dy1 * dy2 * (point2.X - point1.X)) / (dx1 * dy2 - dx2 * dy1);
            return new PointF((float)(dx1 * (y - point1.Y) / dy1 + point1.X), (float)y);
        }
        if (Math.Abs(dx1) <= Math.Abs(dy1) && Math.Abs(dx1) < Math.Abs(dx2))
        {
            x = (dx1 * dy2 * point2.X - dx2 * dy1 * point1.X + dx2 * dx1 * (point1.Y - point2.Y)) / (dx1 * dy2 - dx2 * dy1);
            return new PointF((float)x, (float)(dy2 * (x - point2.X) / dx2 + point2.Y));
        }
        if (Math.Abs(dx2) <= Math.Abs(dy2) && Math.Abs(dx2) < Math.Abs(dx1))
        {
            x = (dx1 * dy2 * point2.X - dx2 * dy1 * point1.X + dx2 * dx1 * (point1.Y - point2.Y)) / (dx1 * dy2 - dx2 * dy1);
            return new PointF((float)x, (float)(dy1 * (x - point1.X) / dx1 + point1.Y));
        }
        return new PointF((point1.X + point2.X) / 2f, (point1.Y + point2.Y) / 2f);
    }

    /// <summary>
    /// Approximates one elliptical arc of up to 90 degrees, centred on the origin, with a cubic
    /// Bezier: array[0] is the start, array[3] the end, and array[1] and array[2] the control
    /// points.
    /// </summary>
    private PointF[] ComputeArcSegment(double radiusX, double radiusY, double startAngle, double sweepAngle)
    {
        PointF control;
        PointF[] array = new PointF[4];
        double start = startAngle * 3.1415926535897931 / 180.0;
        double end = (startAngle + sweepAngle) * 3.1415926535897931 / 180.0;
        double radiusX2 = radiusX * radiusX;
        double radiusY2 = radiusY * radiusY;
        // This is the polar form of an ellipse, r = sqrt(ry² / (1 - e·cos²θ)) with e = 1 -
        // ry²/rx². For rx = 2 and ry = 1, e = 0.75, giving r = 2 at 0 degrees and r = 1 at 90
        // degrees. The expression divides by radiusX.
        double eccentricity = 1.0 - radiusY2 / radiusX2;
        double cos = Math.Cos(start);
        double radius = Math.Sqrt(radiusY2 / (1.0 - eccentricity * cos * cos));
        array[0] = new PointF((float)(radius * cos), (float)(radius * Math.Sin(start)));
        cos = Math.Cos(end);
        radius = Math.Sqrt(radiusY2 / (1.0 - eccentricity * cos * cos));
        array[3] = new PointF((float)(radius * cos), (float)(radius * Math.Sin(end)));
        PointF middle = new PointF((array[0].X + array[3].X) / 2f,
            (array[0].Y + array[3].Y) / 2f);
        // Dividing x by rx/ry maps the chord midpoint onto a circle of radius ry. Then
        // middle·ry/distance is the point on the ellipse along the same ray from the centre.
        double distance = Math.Sqrt(Math.Pow(radiusY * middle.X / radiusX, 2.0) + middle.Y * middle.Y);
        if (Math.Abs(distance) < 1E-10)
        {
            control = new PointF(0f, 0f);
        }
        else
        {
            control = new PointF((float)(middle.X + 4.0 * (middle.X * radiusY / distance - middle.X) / 3.0),
                (float)(middle.Y + 4.0 * (middle.Y * radiusY / distance - middle.Y) / 3.0));
        }
        // The tangent at (rx·cosθ, ry·sinθ) has direction (-rx·sinθ, ry·cosθ), which is (-y·rx/ry,
        // x·ry/rx). These are points one tangent step away from each end.
        PointF tangentStart = new PointF((float)(array[0].X - array[0].Y * radiusX / radiusY),
            (float)(array[0].Y + array[0].X * radiusY / radiusX));
        PointF tangentEnd = new PointF((float)(array[3].X + array[3].Y * radiusX / radiusY),
            (float)(array[3].Y - array[3].X * radiusY / radiusX));
        // Each control point is where an end tangent meets the line through the pushed-out point,
        // drawn parallel to the chord.
        array[1] = IntersectLines(array[0], tangentStart.X - array[0].X, tangentStart.Y - array[0].Y,
            control, array[3].X - array[0].X, array[3].Y - array[0].Y);
        array[2] = IntersectLines(array[3], tangentEnd.X - array[3].X, tangentEnd.Y - array[3].Y,
            control, array[3].X - array[0].X, array[3].Y - array[0].Y);
        return array;
    }

    /// <summary>
    /// The first point after a reset or a CloseFigure starts a new figure. Every later call
    /// continues it, so each AddLine or AddBezier repeats its start point rather than sharing the
    /// previous end point.
    /// </summary>
    private void AddPointType()
    {
        if (!figureStarted)
        {
            figureStarted = true;
            pointTypes.Add(PathPointKind.ᜀ);
        }
        else
        {
            pointTypes.Add(PathPointKind.ᜁ);
        }
    }

    /// <summary>
    /// Splits the sweep into equal pieces of at most ArcSegmentDegrees, each approximated by one
    /// cubic Bezier. Consecutive pieces share an end point, so the result holds 1 + 3n points. For
    /// example, a sweep of 200 gives 200 / 90 = 2, and since 180 &lt; 200 that becomes 3 pieces of
    /// 66.67 degrees, or 10 points.
    /// </summary>
    private PointF[] ComputeArcSegments(double radiusX, double radiusY, double startAngle, double sweepAngle)
    {
        List<PointF> lst;
        PointF[] ray;
        double ang = startAngle;
        double sa = sweepAngle;
        bool begin = true;
        // Brings the start angle into the range -360 to 360. The sweep itself is not wrapped.
        while (ang > 360.0)
        {
            ang -= 360.0;
        }
        while (ang < -360.0)
        {
            ang += 360.0;
        }
        lst = new List<PointF>();
        // A zero sweep gives zero pieces, so delt becomes NaN but the loop never runs.
        int arcs = (int)Math.Abs(sa) / ArcSegmentDegrees;
        if (arcs * ArcSegmentDegrees < Math.Abs(sa))
        {
            arcs++;
        }
        double delt = sa / arcs;
        for (int cont = 0; cont < arcs; cont++)
        {
            ray = ComputeArcSegment(radiusX, radiusY, ang + cont * delt, delt);
            if (begin)
            {
                lst.Add(ray[0]);
                begin = false;
            }
            for (int k = 1; k < 4; k++)
            {
                lst.Add(ray[k]);
            }
        }
        return lst.ToArray();
    }

    /// <summary>
    /// anchor 1 shifts the arc so its last point lands on (x, y) and returns where its first point
    /// ended up; anchor 2 does the reverse. Any other anchor keeps the default offset of (x +
    /// radiusX, y + radiusY) and returns (x, y) unchanged.
    /// </summary>
    private PointF AddArc(double x, double y, double radiusX, double radiusY, double startAngle, double sweepAngle, byte anchor)
    {
        PointF result = new PointF((float)x, (float)y);
        // The radii are made positive for the shape, but the default offset below still uses the
        // signed radii.
        PointF[] array = ComputeArcSegments(Math.Abs(radiusX), Math.Abs(radiusY), startAngle, sweepAngle);
        // A zero sweep gives no segments and an empty array, so nothing is added and (x, y) comes
        // back unchanged.
        if (array.Length >= 4)
        {
            PointF first = new PointF(array[0].X, array[0].Y);
            PointF last = new PointF(array[array.Length - 1].X, array[array.Length - 1].Y);
            double offsetX = x + radiusX;
            double offsetY = y + radiusY;
            switch (anchor)
            {
                case 1:
                    {
                        offsetX = x - last.X;
                        offsetY = y - last.Y;
                        result = new PointF((float)(first.X + offsetX), (float)(first.Y + offsetY));
                        break;
                    }
                case 2:
                    {
                        offsetX = x - first.X;
                        offsetY = y - first.Y;
                        result = new PointF((float)(last.X + offsetX), (float)(last.Y + offsetY));
                        break;
                    }
            }
            points.Add(new PointF((float)(first.X + offsetX), (float)(first.Y + offsetY)));
            AddPointType();
            for (int i = 1; i < array.Length - 1; i++)
            {
                points.Add(new PointF((float)(array[i].X + offsetX), (float)(array[i].Y + offsetY)));
                pointTypes.Add(PathPointKind.ᜂ);
            }
            points.Add(new PointF((float)(last.X + offsetX), (float)(last.Y + offsetY)));
            // A sweep of 360 degrees or more marks the last point with the closing flag so the
            // ellipse is drawn as a closed figure.
            if (Math.Abs(sweepAngle) >= 360.0)
            {
                pointTypes.Add(PathPointKind.ᜂ | PathPointKind.ᜅ);
            }
            else
            {
                pointTypes.Add(PathPointKind.ᜂ);
            }
        }
        return result;
    }

    /// <summary>Gets the array of points.</summary>
    public PointF[] Points
    {
        get
        {
            // A copy is returned, so changing the array does not alter the path.
            return points.ToArray();
        }
    }

    /// <summary>Gets the array of <see cref="T:PathPointKind"/>.</summary>
    public PathPointKind[] PointTypes
    {
        get
        {
            return pointTypes.ToArray();
        }
    }

    /// <summary>Gets the number of elements contained in this path.</summary>
    public int PointCount
    {
        get
        {
            return points.Count;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether curves of this <see cref="PathOutline"/> are flattened smoothly.
    /// </summary>
    /// <value><c>true</c> if smooth; otherwise, <c>false</c>.</value>
    public bool Smooth
    {
        get
        {
            return smooth;
        }
        set
        {
            smooth = value;
        }
    }
}
