/*
 * Arranges a container's child shapes around a circle or arc and sizes the container to fit them.
 * ArrangeShapes reads the angular settings from the host and lets the nested RadialLayout derive a
 * first radius and the per-shape angles. It then grows or shrinks that radius in 2% steps until
 * the collision state flips or the fit-factor loop stops. Last, it moves every shape, applies
 * per-node radius and angle offsets through PositionShape, and records the circle's diameter and
 * center on the container. The collision helpers test shapes either as ellipses or as boxes, with
 * a spacing margin between them.
 */
using System;
using System.Collections.Generic;

internal class ShapeArranger : LayoutBase
{
    public override bool IsAutoFit
    {
        get { return true; }
    }

    /// <summary>
    /// Passes the angle to ScaleValues as the factor for the sibling-spacing and spacing values
    /// only.
    /// </summary>
    public override void ApplyRotation(SlideShape sourceShape, double angle)
    {
        sourceShape.ScaleValues(angle, new ColorIndex[2]
        {
            ColorIndex.SiblingSpacing,
            ColorIndex.Spacing
        });
    }

    /// <summary>
    /// Returns true when the layout is done, and false when spacing had to be shrunk by the fit
    /// factor and the container was invalidated.
    /// </summary>
    public override bool ArrangeShapes(SlideShape container)
    {
        var angularSettings = this.Settings;

        var shapes = container.GetChildren();
        int shapesCount = shapes.Count;

        if (shapesCount == 0) return true;

        // A span of 0 means a full circle; a negative start angle is wrapped once, so -30 becomes
        // 330.
        double totalAngle = angularSettings.SpanAngle == 0 ? 360 : angularSettings.SpanAngle;
        double x = angularSettings.StartAngle >= 0 ? angularSettings.StartAngle : 360 + angularSettings.StartAngle;

        double w = container.GetValue(ColorIndex.Width);
        double h = container.GetValue(ColorIndex.Height);
        // The layout's Scale is the starting radius, the largest that keeps the arc's outline
        // within w by h.
        var layout = new RadialLayout(w, h, x, totalAngle, angularSettings.HasCenterShape);

        double scale = layout.Scale;
        double s = container.GetValue(ColorIndex.SiblingSpacing);

        double step;
        var angles = layout.ComputeSpacedAngles(shapesCount, angularSettings.HasCenterShape, out step);
        var spacings = new double[shapesCount];
        var bounds = new BoundingBox[shapesCount];
        // A single child that lacks ellipse geometry makes every collision test use the box rules.
        bool allEllipses = true;
        for (int index = 0; index < shapesCount; index++)
        {
            var shape = shapes[index];
            allEllipses &= shape.GetProperties().GetGeometry() != null
                && shape.GetProperties().GetGeometry().ShapeType == Spire.Presentation.ShapeType.Ellipse;
            spacings[index] = shape.HasValue(ColorIndex.SiblingSpacing) ? shape.GetValue(ColorIndex.SiblingSpacing) : s;
            var size = GetShapeSize(shape);
            bounds[index] = new BoundingBox(GetDirection(angles[index]), scale, size.Height, size.Width);
        }

        // The center shape keeps its distance to the ring with the Spacing value rather than the
        // sibling spacing.
        if (angularSettings.HasCenterShape)
        {
            var centerShape = shapes[0];
            spacings[0] = centerShape.HasValue(ColorIndex.Spacing)
                ? centerShape.GetValue(ColorIndex.Spacing)
                : container.GetValue(ColorIndex.Spacing);
        }

        if (shapesCount > 1)
        {
            bool collides = HasCollision(bounds, spacings, allEllipses);
            // A collision widens the radius by 2% and no collision narrows it by 2%, so the loop
            // below hunts for the boundary between the two states.
            scale *= collides ? 1.02 : 0.98;

            while (scale > 0.00001 && NeedsScaling(GetFitFactor(new BoundingBox(bounds), w, h)))
            {
                for (int index = 0; index < shapesCount; index++)
                {
                    var size = GetShapeSize(shapes[index]);
                    bounds[index] = new BoundingBox(GetDirection(angles[index]), scale, size.Height, size.Width);
                }

                bool stillCollides = HasCollision(bounds, spacings, allEllipses);
                // Stops once the collision state flips, leaving the radius one step past the
                // boundary.
                if (stillCollides != collides) break;

                scale *= stillCollides ? 1.02 : 0.98;
            }
        }

        var total = new BoundingBox(bounds);
        var properties = container.GetProperties();
        properties.SetWidth(total.Width);
        properties.SetHeight(total.Height);
        // Shifts the union of the boxes so that its top-left corner lands at the origin.
        var delta = new UnitVector(-total.MinX, -total.MinY);
        double fit = Math.Min(1, GetFitFactor(total, w, h));

        for (int index = 0; index < shapesCount; index++)
        {
            var shape = shapes[index];
            var shapeProperties = shape.GetProperties();
            // Each shape's translation is the gap from its current location to its computed box,
            // plus the shared shift.
            double deltaX = bounds[index].MinX - shapeProperties.GetLocation().X + delta.X;
            double deltaY = bounds[index].MinY - shapeProperties.GetLocation().Y + delta.Y;
            if (angularSettings.RotatePath)
            {
                // Adds 90 degrees to the shape's angle on the circle, so at 0 degrees it is set to
                // 90.
                shapeProperties.SetRotation(NormalizeAngle(angles[index] + 90, false));
            }

            shapeProperties.Translate(deltaX, deltaY);
            shape.SetValue(ColorIndex.Width, shapeProperties.GetWidth() * fit);
            shape.SetValue(ColorIndex.Height, shapeProperties.GetHeight() * fit);
            // The node ratio scales angle offsets by how many layout nodes the container has per
            // child shape.
            PositionShape(shape, angles[index], step, scale, delta, (double)container.GetNodes().Count / shapesCount);
        }

        // Centers each shape in its computed box by moving it half the size difference; a box 20
        // wider than the shape moves it 10 right.
        for (int index = 0; index < shapesCount; index++)
        {
            var shape = shapes[index];
            var current = shape.GetProperties().GetBounds();
            double widthDifference = bounds[index].Width - current.Width;
            double heightDifference = bounds[index].Height - current.Height;
            if (widthDifference != 0 || heightDifference != 0)
            {
                shape.GetProperties().Translate(widthDifference / 2, heightDifference / 2);
            }
        }

        properties.UpdateBounds();

        // If the arrangement does not fit, the spacing values are reduced by the fit factor and
        // false is returned before any alignment.
        if (NeedsScaling(fit))
        {
            container.ScaleValues(fit, new ColorIndex[2]
            {
                ColorIndex.SiblingSpacing,
                ColorIndex.Spacing
            });
            container.Invalidate();
            return false;
        }

        AlignShape(container, angularSettings.HorizontalAlignment, angularSettings.VerticalAlignment);
        // The radius is stored doubled as the diameter.
        container.SetValue(ColorIndex.Diameter, scale * 2);

        var firstCenter = shapes[0].GetProperties().GetBounds().Center;
        var direction = GetDirection(angles[0]);
        // Goes back from the first shape's center along its direction by the radius to find the
        // circle's center.
        var circleCenter = new Point2D3(firstCenter.X - direction.X * scale,
            firstCenter.Y - direction.Y * scale);
        container.GetProperties().SetPosition(PositionAxis.CenterX, circleCenter.X);
        container.GetProperties().SetPosition(PositionAxis.CenterY, circleCenter.Y);

        return true;
    }

    /// <summary>
    /// Uses the shape's X/Y offset as the pivot, falling back to the base pivot when both offsets
    /// are zero.
    /// </summary>
    public override UnitVector GetPivot(SlideShape sourceShape)
    {
        ShapeProperties init = sourceShape.GetProperties();
        UnitVector vector = new UnitVector(init.GetPosition(PositionAxis.OffsetX), init.GetPosition(PositionAxis.OffsetY));
        if (vector.Length == 0)
        {
            return base.GetPivot(sourceShape);
        }

        return vector;
    }

    /// <summary>
    /// Applies a node's placement offsets, given in units of 100000 per whole: a radius of 50000
    /// gives half the radius, and an angle of 50000 with a step of 60 and a node ratio of 1 adds 30
    /// degrees.
    /// </summary>
    private void PositionShape(SlideShape sourceShape, double angle, double step, double radius, UnitVector delta, double nodeRatio)
    {
        ShapeProperties init = sourceShape.GetProperties();
        int radiusPercent = sourceShape.GetLayoutNode().GetPlacement().GetRadiusPercent();
        int anglePercent = sourceShape.GetLayoutNode().GetPlacement().GetAngleOffsetPercent();
        ShapeProperties value;

        // Nodes without either offset keep the position ArrangeShapes gave them.
        if (radiusPercent == 0 && anglePercent == 0)
        {
            return;
        }

        Insets size = GetShapeSize(sourceShape);
        double m = radiusPercent != 0 ? radiusPercent / 100000d : 1;

        if (anglePercent != 0)
        {
            angle += step * (anglePercent / 100000d / nodeRatio);
        }

        // Rebuilds the shape's box at the changed angle and radius and stores the result as
        // offsets from its current location.
        var bShape = new BoundingBox(GetDirection(angle), radius * m, size.Height, size.Width);

        value = sourceShape.GetProperties();
        value.SetPosition(PositionAxis.OffsetX, bShape.MinX + delta.X - init.GetLocation().X);

        value = sourceShape.GetProperties();
        value.SetPosition(PositionAxis.OffsetY, bShape.MinY + delta.Y - init.GetLocation().Y);
    }

    /// <summary>
    /// Returns true at the first overlap found: first the center shape against each ring shape,
    /// then every ordered pair of ring shapes, each pair using the spacing of its first member.
    /// </summary>
    private bool HasCollision(BoundingBox[] bounds, double[] spacings, bool useEllipses)
    {
        bool hasCenterShape = this.Settings.HasCenterShape;

        if (hasCenterShape)
        {
            double centerSpacing = spacings[0];
            BoundingBox center = bounds[0];
            for (int i = 1; i < bounds.Length; i++)
            {
                bool res = useEllipses
                    ? EllipsesOverlap(center, bounds[i], centerSpacing)
                    : BoxesOverlap(center, bounds[i], centerSpacing);
                if (res) return true;
            }
        }

        int first = hasCenterShape ? 1 : 0;
        for (int j = first; j < bounds.Length; j++)
        {
            var s1 = bounds[j];
            for (int i = first; i < bounds.Length; i++)
            {
                if (i == j) continue;
                bool res = useEllipses
                    ? EllipsesOverlap(s1, bounds[i], spacings[j])
                    : BoxesOverlap(s1, bounds[i], spacings[j]);
                if (res) return true;
            }
        }

        return false;
    }

    private static bool EllipsesOverlap(BoundingBox first, BoundingBox second, double spacing)
    {
        // Two circles, or a negative spacing, use the exact center-distance gap; other ellipses
        // fall back to the sampled test.
        bool bothCircles = first.Width == first.Height && second.Width == second.Height;
        if (!bothCircles && !(spacing < 0))
        {
            return AreEllipsesTooClose(first, second, spacing);
        }

        var r1 = GetGap(first.Center, Math.Max(first.Width, first.Height) / 2, second.Center, Math.Max(second.Width, second.Height) / 2);
        // Centers 10 apart with radii 4 and 4 leave a gap of 2, which collides under a spacing of
        // 3.
        return r1 - spacing < 0;
    }

    /// <summary>
    /// Samples one point per degree on the second ellipse and reports true once a point lies inside
    /// the first, or when the closest sampled point is nearer than the spacing.
    /// </summary>
    private static bool AreEllipsesTooClose(BoundingBox first, BoundingBox second, double spacing)
    {
        var minDistance = double.MaxValue;
        first = first.Scale(0.5);
        second = second.Scale(0.5);
        for (var i = 0; i < 360; i++)
        {
            var ang = i * (Math.PI / 180);
            // After Scale(0.5), Width and Height serve as the semi-axes of the sampled point.
            var cord = second.Width * Math.Cos(ang);
            var start = second.Height * Math.Sin(ang);

            var ptToTest = new Point2D3(cord + second.Center.X, start + second.Center.Y);
            if (GeometryHelper.Contains(first, ptToTest))
            {
                return true;
            }

            Point2D3 nearest;
            var d = GeometryHelper.DistanceToEllipse(new Insets(first.Width, first.Height),
                new Point2D3(ptToTest.X - first.Center.X, ptToTest.Y - first.Center.Y), out nearest);
            if (d < minDistance)
            {
                minDistance = d;
            }
        }

        return minDistance < spacing;
    }

    private static bool BoxesOverlap(BoundingBox first, BoundingBox second, double spacing)
    {
        // A spacing larger than half the biggest dimension of either box is tested with the
        // ellipse sampler instead.
        var num = Math.Max(Math.Max(first.Width, first.Height), Math.Max(second.Width, second.Height));

        if (num / 2.0 < spacing) return AreEllipsesTooClose(first, second, spacing);

        if (spacing < 0)
        {
            // With a negative spacing, the first box is inflated by that spacing before the
            // intersection test.
            var overlap = BoundingBox.Intersect(first.Inflate(spacing), second);
            return overlap.Width != 0 && overlap.Height != 0;
        }

        var common = BoundingBox.Intersect(first, second);
        if (common.Width != 0 && common.Height != 0) return true;
        if (!(spacing > 0)) return false;
        // Boxes that do not intersect collide only when their distance is within a positive
        // spacing.
        return GetDistance(first, second) <= spacing;
    }

    /// <summary>
    /// Inside a GroupShape2 parent, a zero width or height is replaced by ToUnits(100); elsewhere
    /// the raw size is kept, even zero.
    /// </summary>
    private static Insets GetShapeSize(SlideShape sourceShape)
    {
        double width;
        double height;
        double defaultSize = GeometryHelper.ToUnits(100);
        var init = sourceShape.GetProperties();
        if (!(sourceShape.GetParent() is GroupShape2))
        {
            width = init.GetWidth();
        }
        else
        {
            width = init.GetWidth() == 0 ? defaultSize : init.GetWidth();
        }
        if (!(sourceShape.GetParent() is GroupShape2))
        {
            height = init.GetHeight();
        }
        else
        {
            height = init.GetHeight() == 0 ? defaultSize : init.GetHeight();
        }

        return new Insets(width, height);
    }

    /// <summary>
    /// Gives the space left between two circles, which is negative when they overlap.
    /// </summary>
    private static double GetGap(Point2D3 firstCenter, double firstRadius, Point2D3 secondCenter, double secondRadius)
    {
        var dist = GeometryHelper.Distance(firstCenter, secondCenter);
        return dist - (firstRadius + secondRadius);
    }

    /// <summary>
    /// The smallest corner-to-corner distance comes from the diagonal of the box spanned by two
    /// corners; rays cast from the second box's corners onto the first box's edges then refine it.
    /// </summary>
    private static double GetDistance(BoundingBox first, BoundingBox second)
    {
        var polyline1 = first.Corners;
        var polyline2 = second.Corners;

        double minDistance = double.MaxValue;
        foreach (var point in polyline1)
        {
            foreach (var other in polyline2)
            {
                var segment = new BoundingBox(point, other);
                if (minDistance > segment.Diagonal)
                {
                    minDistance = segment.Diagonal;
                }
            }
        }

        foreach (var point in polyline2)
        {
            var currDist = GetDistanceToPolygon(second, point, polyline1);
            if (currDist < minDistance)
            {
                minDistance = currDist;
            }
        }
        return minDistance;
    }

    /// <summary>
    /// Casts rays from the point along the edge directions of the box and returns the nearest hit
    /// on the closed polygon, or double.MaxValue if none is hit.
    /// </summary>
    private static double GetDistanceToPolygon(BoundingBox box, Point2D3 point, Point2D3[] polygon)
    {
        var directions = box.GetEdgeDirections(point.X, point.Y);
        var rayEnds = new Point2D3[directions.Count];
        for (int j = 0; j < directions.Count; j++)
        {
            rayEnds[j] = new Point2D3(point.X + directions[j].Column, point.Y + directions[j].Row);
        }

        var d = double.MaxValue;
        var previous = polygon[0];
        for (int i = 1; i <= polygon.Length; i++)
        {
            var current = i < polygon.Length ? polygon[i] : polygon[0];
            foreach (var rayEnd in rayEnds)
            {
                Point2D3 intersection;
                // Counts only intersections whose result code is 1.
                if (GeometryHelper.IntersectSegments(current, previous, point, rayEnd, out intersection) != 1)
                    continue;

                var dist = GeometryHelper.Distance(point, intersection);
                if (dist < d)
                {
                    d = dist;
                }
            }

            previous = current;
        }
        return d;
    }

    /// <summary>
    /// Never above 1: bounds of 200 by 100 in a space of 100 by 100 give 0.5.
    /// </summary>
    private static double GetFitFactor(BoundingBox boundsᏆ, double wS, double hS)
    {
        var x = Math.Min(1, wS / boundsᏆ.Width);
        var y = Math.Min(1, hS / boundsᏆ.Height);
        return Math.Min(x, y);
    }

    private static double ToRadians(double angle)
    {
        return NormalizeAngle(angle, false) * (Math.PI / 180);
    }

    /// <summary>
    /// Without keepTurns, 450 becomes 90; with it, 450 is kept, and only a negative result has 360
    /// added once.
    /// </summary>
    private static double NormalizeAngle(double angle, bool keepTurns)
    {
        if (!keepTurns)
        {
            angle %= 360;
        }

        if (angle < 0) return 360 + angle;
        return angle;
    }

    /// <summary>
    /// A NaN angle, used for the center shape, yields default(UnitVector) instead of a cosine/sine
    /// pair.
    /// </summary>
    private static UnitVector GetDirection(double angle)
    {
        if (double.IsNaN(angle))
        {
            return default(UnitVector);
        }

        var angleInRad = ToRadians(angle);
        return new UnitVector(Math.Cos(angleInRad), Math.Sin(angleInRad));
    }

    /// <summary>
    /// Casts the host to LayoutHost on every read.
    /// </summary>
    private LayoutHost Settings
    {
        get { return (LayoutHost)GetHost(); }
    }

    /// <summary>
    /// Holds the rotated start angle, the span and the radius that fits the arc's outline in the
    /// available size.
    /// </summary>
    private class RadialLayout
    {
        private double scale;
        private double startAngle;
        private double spanAngle;

        public double Scale
        {
            get { return scale; }
        }

        public RadialLayout(double width, double height, double startAngle, double spanAngle, bool hasCenterShape)
        {
            // Moves the start back by 90 degrees, so a start of 0 is stored as 270.
            this.startAngle = startAngle - 90;
            if (this.startAngle < 0)
            {
                this.startAngle += 360;
            }

            this.spanAngle = spanAngle;
            BoundingBox bounds = GetAngleBounds(GetKeyAngles(this.startAngle, this.spanAngle), hasCenterShape);
            // A zero extent is divided by 1; for a full circle the key angles give no box, so the
            // radius becomes the smaller of width and height.
            scale = Math.Min(width / (bounds.Width != 0 ? bounds.Width : 1),
                height / (bounds.Height != 0 ? bounds.Height : 1));
        }

        /// <summary>
        /// Spreads the ring shapes evenly over the arc; with a center shape a NaN angle is put
        /// first for it.
        /// </summary>
        public double[] ComputeSpacedAngles(int count, bool hasCenterShape, out double step)
        {
            double first = startAngle;
            double last;
            if (spanAngle > 0)
            {
                last = first + spanAngle;
            }
            else
            {
                // A negative span runs the same arc from its other end, so start 270 with span -90
                // becomes 180 to 270.
                first = NormalizeAngle(spanAngle + first, false);
                last = first - spanAngle;
            }

            int slots = hasCenterShape ? count - 1 : count;
            var angles = new List<double>();
            if (hasCenterShape)
            {
                angles.Add(double.NaN);
            }

            if (slots <= 0)
            {
                step = 0;
                return angles.ToArray();
            }

            double arc = last - first;
            // A full circle or a single slot splits the arc into slots parts so no angle repeats;
            // otherwise both ends get a shape, so 180 degrees over 3 slots gives steps of 90.
            if (Math.Abs(spanAngle) == 360 || slots == 1)
            {
                step = arc / slots;
            }
            else
            {
                step = arc / (slots - 1);
            }

            for (int i = 0; i < slots; i++)
            {
                angles.Add(NormalizeAngle(first, false));
                first += step;
            }

            // Negative spans reverse the ring order so the shapes run backward from the start: 180
            // and 270 become 270 and 180.
            if (!(spanAngle < 0))
            {
                return angles.ToArray();
            }

            var result = new double[angles.Count];
            int copied = 0;
            if (hasCenterShape)
            {
                result[0] = angles[0];
                copied++;
            }

            // For a span of -360 the first ring angle stays in place and only the rest are
            // reversed.
            if (spanAngle == -360)
            {
                result[copied] = angles[copied];
                copied++;
            }

            int source = result.Length - 1;
            for (int target = copied; target < result.Length; target++)
            {
                result[target] = angles[source];
                source--;
            }

            return result;
        }

        /// <summary>
        /// Unions the boxes spanned by consecutive unit vectors; with a center shape the union
        /// begins from a zero box, so the origin is also included.
        /// </summary>
        private static BoundingBox GetAngleBounds(double[] angles, bool hasCenterShape)
        {
            var bounds = new BoundingBox(0, 0, 0, 0);
            var previous = new UnitVector(Math.Cos(ToRadians(angles[0])), Math.Sin(ToRadians(angles[0])));
            for (int i = 1; i < angles.Length; i++)
            {
                var current = new UnitVector(Math.Cos(ToRadians(angles[i])), Math.Sin(ToRadians(angles[i])));
                if (i == 1 && !hasCenterShape)
                {
                    bounds = new BoundingBox(previous.X, previous.Y, current.X, current.Y);
                }
                else
                {
                    bounds = BoundingBox.Union(bounds, new BoundingBox(previous.X, previous.Y, current.X, current.Y));
                }

                previous = current;
            }

            return bounds;
        }

        /// <summary>
        /// Returns the arc's start, each quadrant boundary strictly inside it, and its end, which
        /// are the points that bound it: start 270 with span 180 gives 270, 0 and 90.
        /// </summary>
        private static double[] GetKeyAngles(double start, double span)
        {
            if (span == 360)
            {
                return new double[1] { start };
            }

            var angles = new List<double>();
            double end;
            if (span > 0)
            {
                end = start + span;
            }
            else
            {
                start = NormalizeAngle(span + start, false);
                end = start - span;
            }

            angles.Add(start);
            while (start < end)
            {
                double boundary = GetNextQuadrant(NormalizeAngle(start, false));
                // Angles past 360 compare their boundary one turn higher against the unwrapped
                // end.
                int turn = start > 360 ? 360 : 0;
                if (turn + boundary < NormalizeAngle(end, true) && !angles.Contains(boundary))
                {
                    angles.Add(boundary);
                }

                start += 90;
            }

            end = NormalizeAngle(end, false);
            if (!angles.Contains(end))
            {
                angles.Add(NormalizeAngle(end, false));
            }

            return angles.ToArray();
        }

        /// <summary>
        /// Rounds an angle up to the next multiple of 90; 0 stays 0 and anything above 270 gives
        /// 360.
        /// </summary>
        private static double GetNextQuadrant(double angle)
        {
            if (angle == 0) return angle;
            if (angle > 0 && angle <= 90) return 90;
            if (angle > 90 && angle <= 180) return 180;
            if (angle > 180 && angle <= 270) return 270;
            return 360;
        }
    }
}
