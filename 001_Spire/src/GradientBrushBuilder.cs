/*
 * Builds GDI+ brushes that fill a path with a multi-stop gradient. The gradient kind, angle, focus
 * corner and stop collection are held as state and set through the accessors; the defaults are
 * linear, 0 degrees, center and an empty collection. CreateBrush measures the path, turns the
 * stops into a ColorBlend through CreateColorBlend, then picks one of three brushes: a linear
 * brush over the bounds, a path brush over a rectangle or circle built by CreatePath, or a path
 * brush over the shape's own outline. IsSameAs compares two builders field by field.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GradientBrushBuilder : BrushFactoryBase
{
    private GradientKind kind;
    private float angle;
    private GradientStopCollection colorStops;
    private ShapeKind4 focus;

    internal GradientBrushBuilder()
    {
        kind = GradientKind.Linear;
        angle = 0f;
        colorStops = new GradientStopCollection();
        focus = ShapeKind4.Center;
    }

    public GradientKind GetKind()
    {
        return kind;
    }

    public void SetKind(GradientKind value)
    {
        kind = value;
    }

    public float GetAngle()
    {
        return angle;
    }

    public void SetAngle(float value)
    {
        angle = value;
    }

    /// <summary>
    /// Returns the live collection, so stops added or changed through it affect the next brush this
    /// builder creates.
    /// </summary>
    internal GradientStopCollection GetColorStops()
    {
        return colorStops;
    }

    /// <summary>
    /// Exposes the same collection object through its interface type.
    /// </summary>
    public IColorStops GetColorStopsView()
    {
        return colorStops;
    }

    public ShapeKind4 GetFocus()
    {
        return focus;
    }

    public void SetFocus(ShapeKind4 value)
    {
        focus = value;
    }

    /// <summary>
    /// The brightness factor multiplies every stop's RGB channels. Each call builds a new brush
    /// from the current state.
    /// </summary>
    internal Brush CreateBrush(GraphicsPath path, Pen pen, bool useOutline, float brightness)
    {
        if (pen != null)
        {
            // Widen replaces the caller's path in place with the outline of the pen stroke, so the
            // bounds and the shape-based brush below both use the stroked outline.
            path.Widen(pen);
        }

        RectangleF bounds = GeometryConverter.GetPathBounds(path);
        // A gradient needs an area. An empty or zero-width or zero-height path gets a transparent
        // solid brush instead.
        if (bounds.Width <= 0f || bounds.Height <= 0f)
        {
            return new SolidBrush(Color.Empty);
        }

        ColorBlend blend = CreateColorBlend(brightness);

        if (GetKind() == GradientKind.Linear)
        {
            // The angle is in degrees over the bounds rectangle, and the blend assigned next
            // decides the colors that are drawn.
            LinearGradientBrush linearBrush = new LinearGradientBrush(bounds, Color.Red, Color.Green, GetAngle());
            linearBrush.InterpolationColors = blend;
            return linearBrush;
        }

        if (GetKind() == GradientKind.Rectangle || GetKind() == GradientKind.Circle)
        {
            GraphicsPath gradientPath = CreatePath(bounds);
            PathGradientBrush pathBrush = new PathGradientBrush(gradientPath);
            pathBrush.InterpolationColors = blend;
            return pathBrush;
        }

        // Any other kind makes the gradient follow the path's own outline.
        PathGradientBrush shapeBrush = new PathGradientBrush(path);
        shapeBrush.InterpolationColors = blend;
        return shapeBrush;
    }

    private ColorBlend CreateColorBlend(float brightness)
    {
        ArrayList stops = new ArrayList();
        // Stops are copied into a separate list so sorting with ValueComparer leaves the
        // collection's order unchanged.
        for (int index = 0; index < colorStops.Count; index++)
        {
            stops.Add(colorStops.__n5feceb66ffc86f38d952786c(index));
        }

        ValueComparer comparer = new ValueComparer();
        stops.Sort(comparer);

        int count = stops.Count;
        ArrayList colors = new ArrayList();
        ArrayList positions = new ArrayList();

        for (int index = 0; index < count; index++)
        {
            ColorStop2 stop = (ColorStop2)stops[index];
            Color stopColor = stop.__n5feceb66ffc86f38d952786c();
            Color color = Color.FromArgb(
                stopColor.A,
                (int)(stopColor.R * brightness),
                (int)(stopColor.G * brightness),
                (int)(stopColor.B * brightness));
            // The stop's value is divided by 100 to get the 0 to 1 scale that ColorBlend positions
            // use.
            float position = stop.__n6b86b273ff34fce19d6b804e() / 100f;

            colors.Add(color);
            positions.Add(position);

            // ColorBlend needs its positions to start at 0 and end at 1. For example, stops at 20
            // and 80 give 0.2 and 0.8, and padding with copies of the end colors gives 0, 0.2,
            // 0.8, 1. A single stop is both first and last, so it can be padded at both ends.
            if (index == 0 && position != 0f)
            {
                colors.Insert(0, color);
                positions.Insert(0, 0);
            }

            if (index == count - 1 && position != 1f)
            {
                colors.Add(color);
                positions.Add(1);
            }
        }

        Color[] blendColors = new Color[colors.Count];
        float[] blendPositions = new float[positions.Count];
        // For path brushes, position 0 is the outer edge and 1 is the center. The order is
        // therefore reversed and each position flipped: colors A, B, C at 0, 0.2, 1 become C, B, A
        // at 0, 0.8, 1.
        bool reverse = GetKind() != GradientKind.Linear;

        for (int index = 0; index < colors.Count; index++)
        {
            int source = index;
            if (reverse)
            {
                source = colors.Count - 1 - index;
            }

            Color color = (Color)colors[source];
            float position = (float)Convert.ToDouble(positions[source]);
            if (reverse)
            {
                position = 1f - position;
            }

            blendColors[index] = color;
            blendPositions[index] = position;
        }

        ColorBlend blend = new ColorBlend();
        blend.Colors = blendColors;
        blend.Positions = blendPositions;
        return blend;
    }

    private GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();

        // A corner focus centers the shape on that corner, so the gradient spreads out from it
        // across the bounds.
        if (GetFocus() != ShapeKind4.Center)
        {
            PointF origin = PointF.Empty;
            if (GetFocus() == ShapeKind4.BottomLeft)
            {
                origin = new PointF(bounds.Left, bounds.Bottom);
            }
            else if (GetFocus() == ShapeKind4.BottomRight)
            {
                origin = new PointF(bounds.Right, bounds.Bottom);
            }
            else if (GetFocus() == ShapeKind4.TopLeft)
            {
                origin = new PointF(bounds.Left, bounds.Top);
            }
            else
            {
                // Any focus value not matched above is treated as the top-right corner.
                origin = new PointF(bounds.Right, bounds.Top);
            }

            if (GetKind() == GradientKind.Rectangle)
            {
                RectangleF area = RectangleF.Empty;
                // The rectangle is twice the size of the bounds and centered on the corner, so the
                // bounds fit inside one quadrant of it.
                area.X = origin.X - bounds.Width;
                area.Y = origin.Y - bounds.Height;
                area.Width = 2f * bounds.Width;
                area.Height = 2f * bounds.Height;
                path.AddRectangle(area);
            }
            else
            {
                // Using the full diagonal as the radius lets the circle reach the opposite corner.
                // For 30 by 40 bounds the radius is 50.
                float radius = (float)Math.Sqrt(bounds.Width * bounds.Width + bounds.Height * bounds.Height);
                path.AddEllipse(origin.X - radius, origin.Y - radius, 2f * radius, 2f * radius);
            }
        }
        else if (GetKind() == GradientKind.Rectangle)
        {
            path.AddRectangle(bounds);
        }
        else
        {
            // The radius is half the diagonal, so the circle passes through all four corners. For
            // 30 by 40 bounds the radius is 25.
            float radius = (float)Math.Sqrt(bounds.Width / 2f * bounds.Width / 2f + bounds.Height / 2f * bounds.Height / 2f);
            PointF center = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
            path.AddEllipse(center.X - radius, center.Y - radius, 2f * radius, 2f * radius);
        }

        return path;
    }

    internal bool IsSameAs(GradientBrushBuilder other)
    {
        if (other == null)
        {
            return false;
        }

        if (GetKind() != other.GetKind())
        {
            return false;
        }

        if (GetAngle() != other.GetAngle())
        {
            return false;
        }

        if (GetFocus() != other.GetFocus())
        {
            return false;
        }

        // Kind, angle and focus must match first. Comparing the stops is left to the collection's
        // own method.
        return GetColorStops().__n5feceb66ffc86f38d952786c(other.GetColorStops());
    }
}
