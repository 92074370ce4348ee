/*
 * Holds a gradient's mode, angle, spread and stops, and turns them into a GDI+ brush for a path.
 * CreateGradientBrush widens and measures the path and gets a ColorBlend from BuildColorBlend.
 * Radial and rectangular modes fill a shape from CreateFillPath, linear mode uses a
 * LinearGradientBrush at Angle, and any other mode fills the path itself. IsSameAs compares two
 * descriptors field by field and leaves the stops to the collection's own comparison.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal class GradientDescriptor
{
    private GradientKind2 mode;
    private float angle;
    private GradientStopCollection2 stops;
    private SpreadMode spread;

    public GradientKind2 Mode
    {
        get { return mode; }
        set { mode = value; }
    }

    public float Angle
    {
        get { return angle; }
        set { angle = value; }
    }

    internal GradientStopCollection2 GetStopsInternal()
    {
        return stops;
    }

    /// <summary>
    /// There is no setter and only the constructor assigns the field, so callers work on this
    /// collection instead of replacing it.
    /// </summary>
    public GradientStopCollection2 Stops
    {
        get { return stops; }
    }

    public SpreadMode Spread
    {
        get { return spread; }
        set { spread = value; }
    }

    /// <summary>
    /// A new descriptor is a linear gradient at angle 0, spreading from the center, with an empty
    /// stop collection.
    /// </summary>
    internal GradientDescriptor()
    {
        mode = GradientKind2.Linear;
        angle = 0f;
        stops = new GradientStopCollection2();
        spread = SpreadMode.Center;
    }

    internal System.Drawing.Brush CreateGradientBrush(GraphicsPath path, Pen pen, bool unused, float colorFactor)
    {
        RectangleF bounds = new RectangleF();
        // Widen turns the caller's path into its outline under the pen, so the path passed in is
        // changed, then measured and filled as that outline.
        if (pen != null)
        {
            path.Widen(pen);
        }
        bounds = PathConverter.GetBounds(path);
        // Zero-area bounds give a fully transparent solid brush instead of a gradient.
        if (bounds.Width <= 0f || bounds.Height <= 0f)
        {
            return new SolidBrush(Color.Empty);
        }
        ColorBlend blend = BuildColorBlend(colorFactor);
        if (Mode == GradientKind2.Radial)
        {
            GraphicsPath fillPath = CreateFillPath(bounds);
            PathGradientBrush pathGradientBrush = new PathGradientBrush(fillPath);
            pathGradientBrush.InterpolationColors = blend;
            return pathGradientBrush;
        }
        else if (Mode == GradientKind2.Rectangular)
        {
            GraphicsPath fillPath2 = CreateFillPath(bounds);
            PathGradientBrush pathGradientBrush2 = new PathGradientBrush(fillPath2);
            pathGradientBrush2.InterpolationColors = blend;
            return pathGradientBrush2;
        }
        else
        {
            if (Mode == GradientKind2.Linear)
            {
                LinearGradientBrush linearGradientBrush = new LinearGradientBrush(bounds, Color.Red, Color.Green, (float)Angle);
                linearGradientBrush.InterpolationColors = blend;
                return linearGradientBrush;
            }
            // Reached only for modes other than radial, rectangular and linear; the gradient
            // follows the path's own outline.
            PathGradientBrush shapeBrush = new PathGradientBrush(path);
            shapeBrush.InterpolationColors = blend;
            return shapeBrush;
        }
    }

    private ColorBlend BuildColorBlend(float colorFactor)
    {
        ArrayList arrayList = new ArrayList();
        // Stops are copied into a list so they can be sorted without touching the collection. With
        // no stops, the blend ends up with zero entries.
        for (int i = 0; i < stops.Count; i++)
        {
            arrayList.Add(stops.GetStop(i));
        }
        StopOrderComparer comparer = new StopOrderComparer();
        arrayList.Sort(comparer);
        int count = arrayList.Count;
        ArrayList colors = new ArrayList();
        ArrayList positions = new ArrayList();
        for (int j = 0; j < count; j++)
        {
            ColorStop stop = (ColorStop)arrayList[j];
            Color alphaSource = stop.GetColor();
            Color redSource = stop.GetColor();
            Color greenSource = stop.GetColor();
            Color blueSource = stop.GetColor();
            // Keeps each stop color's own alpha and scales only red, green and blue by
            // colorFactor, which must keep each channel within 0–255.
            Color blended = Color.FromArgb((int)alphaSource.A, (int)(redSource.R * colorFactor), (int)(greenSource.G * colorFactor), (int)(blueSource.B * colorFactor));
            float position = (float)(stop.GetPosition() / 100f);
            colors.Add(blended);
            positions.Add(position);
            // Repeats the first and last colors at 0 and 1 when the stops do not reach the ends,
            // so stops at 20 and 70 become 0, 0.2, 0.7, 1.
            if (j == 0 && position != 0f)
            {
                colors.Insert(0, blended);
                positions.Insert(0, 0);
            }
            if (j == count - 1 && position != 1f)
            {
                colors.Add(blended);
                positions.Add(1);
            }
        }
        Color[] blendColors = new Color[colors.Count];
        float[] blendPositions = new float[positions.Count];
        // Path gradient positions run from the boundary at 0 to the center at 1, so non-linear
        // modes reverse the list and mirror each position: 0, 0.2, 0.7, 1 turns into 0, 0.3, 0.8,
        // 1.
        bool reversed = Mode != GradientKind2.Linear;
        for (int k = 0; k < colors.Count; k++)
        {
            int index = reversed ? colors.Count - 1 - k : k;
            Color color = (Color)colors[index];
            float position = (float)Convert.ToDouble(positions[index]);
            blendColors[k] = color;
            blendPositions[k] = reversed ? 1f - position : position;
        }
        ColorBlend colorBlend = new ColorBlend();
        colorBlend.Colors = blendColors;
        colorBlend.Positions = blendPositions;
        return colorBlend;
    }

    private GraphicsPath CreateFillPath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF point = default(PointF);
        if (Spread == SpreadMode.Center)
        {
            if (Mode == GradientKind2.Rectangular)
            {
                graphicsPath.AddRectangle(bounds);
                return graphicsPath;
            }
            // With half the diagonal as the radius, the circle passes through every corner of the
            // bounds; a 6 by 8 box gives 5.
            float num = (float)System.Math.Sqrt(bounds.Width / 2f * bounds.Width / 2f + bounds.Height / 2f * bounds.Height / 2f);
            PointF pointF = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
            graphicsPath.AddEllipse(pointF.X - num, pointF.Y - num, 2f * num, 2f * num);
            return graphicsPath;
        }
        switch (Spread)
        {
            case SpreadMode.BottomLeft:
                point = new PointF(bounds.Left, bounds.Bottom);
                break;
            case SpreadMode.BottomRight:
                point = new PointF(bounds.Right, bounds.Bottom);
                break;
            case SpreadMode.TopLeft:
                point = new PointF(bounds.Left, bounds.Top);
                break;
            // Any spread other than center and the three named corners starts from the top-right
            // corner.
            default:
                point = new PointF(bounds.Right, bounds.Top);
                break;
        }
        if (Mode == GradientKind2.Rectangular)
        {
            // The rectangle is twice the bounds' size and centered on the corner, so it covers the
            // bounds whichever corner is chosen.
            RectangleF empty = RectangleF.Empty;
            empty.X = point.X - bounds.Width;
            empty.Y = point.Y - bounds.Height;
            empty.Width = 2f * bounds.Width;
            empty.Height = 2f * bounds.Height;
            graphicsPath.AddRectangle(empty);
            return graphicsPath;
        }
        // With the full diagonal as the radius, the circle centered on one corner reaches the
        // opposite corner; 6 by 8 gives 10.
        float num2 = (float)System.Math.Sqrt(bounds.Width * bounds.Width + bounds.Height * bounds.Height);
        graphicsPath.AddEllipse(point.X - num2, point.Y - num2, 2f * num2, 2f * num2);
        return graphicsPath;
    }

    /// <summary>
    /// Returns false for null or for any difference in mode, angle or spread before comparing
    /// stops. Angles must match exactly as floats.
    /// </summary>
    internal bool IsSameAs(GradientDescriptor other)
    {
        if (other == null)
        {
            return false;
        }
        if (Mode != other.Mode)
        {
            return false;
        }
        if (Angle != other.Angle)
        {
            return false;
        }
        if (Spread != other.Spread)
        {
            return false;
        }
        if (!GetStopsInternal().IsSameAs(other.GetStopsInternal()))
        {
            return false;
        }
        return true;
    }
}
