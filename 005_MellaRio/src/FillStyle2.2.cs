/*
 * Holds a gradient fill (kind, angle, color stops and anchor) and turns it into GDI+ brushes for a
 * given path. CreateGradientBrush measures the path, widened by the pen when one is given, and
 * gets a ColorBlend from CreateColorBlend. It then builds a LinearGradientBrush, or a
 * PathGradientBrush whose outline comes from CreateFillPath or from the path itself.
 * CreateSolidBrush instead reads the first stop of the style's outline fill, and MatchesFill
 * compares two fills field by field.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// 渐变填充格式
/// </summary>
internal partial class FillStyle2
{

    /// <summary>
    /// Selects the brush type: Linear uses the angle, Rectangular and Radial use the anchor-based
    /// region from CreateFillPath, and any other kind fills the drawn path itself.
    /// </summary>
    private SizeKind fillKind;

    /// <summary>
    /// Direction of the linear gradient, passed to LinearGradientBrush in degrees; the path-based
    /// kinds ignore it.
    /// </summary>
    private float angle;

    private GradientStopCollection stops;

    /// <summary>
    /// Point the Rectangular and Radial gradients radiate from; any value other than Center and the
    /// corners tested in CreateFillPath is treated as the top-right corner.
    /// </summary>
    private GradientAnchor anchor;

    public SizeKind FillKind()
    {
        return fillKind;
    }

    public void FillKind(SizeKind value)
    {
        fillKind = value;
    }

    public float Angle()
    {
        return angle;
    }

    public void Angle(float value)
    {
        angle = value;
    }

    /// <summary>
    /// Returns the live collection rather than a copy, as StopCollection does, so changes made
    /// through either one affect this fill.
    /// </summary>
    internal GradientStopCollection ColorStops()
    {
        return stops;
    }

    public GradientStopCollection StopCollection()
    {
        return stops;
    }

    public GradientAnchor Anchor()
    {
        return anchor;
    }

    public void Anchor(GradientAnchor value)
    {
        anchor = value;
    }

    /// <summary>
    /// Defaults to a linear gradient at 0 degrees with no stops, anchored at the center.
    /// </summary>
    internal FillStyle2()
    {
        fillKind = SizeKind.Linear;
        angle = 0f;
        stops = new GradientStopCollection();
        anchor = GradientAnchor.Center;
    }

    /// <summary>
    /// Takes the first stop of the outline fill, adds the offset to each channel, scales by factor,
    /// then clamps to 0..255; alpha is kept unchanged.
    /// </summary>
    private static Color GetSolidColor(ShapeStyle2 style, float factor, float offset)
    {
        Color color = style.Outline().Fill().StopCollection().StopAt(0)
                .Color();

        float a = color.A;
        // The offset is truncated to an integer before it is added, and the factor applies after
        // it: R=100, offset 20.7, factor 1.5 gives (100+20)*1.5 = 180.
        float r = color.R + (int)offset;
        r = Math.Max(0f, Math.Min(r * factor, 255f));
        float g = color.G + (int)offset;
        g = Math.Max(0f, Math.Min(g * factor, 255f));
        float b = color.B + (int)offset;
        b = Math.Max(0f, Math.Min(b * factor, 255f));
        return Color.FromArgb((int)a, (int)r, (int)g, (int)b);
    }

    /// <summary>
    /// 创建纯色画刷
    /// </summary>
    internal Brush CreateSolidBrush(ShapeStyle2 style, GraphicsPath path, float factor,
        float offset)
    {
        RectangleF bounds = PathHelper.GetBounds(path);
        // A path with zero width or height gets a brush of Color.Empty, whose alpha is 0, so
        // nothing visible is painted.
        if (bounds.Width <= 0f || bounds.Height <= 0f)
        {
            return new SolidBrush(Color.Empty);
        }
        return new SolidBrush(GetSolidColor(style, factor, offset));
    }

    /// <summary>
    /// 创建渐变画刷,线性渐变时以Red与Green作为起点颜色和终止颜色，随后替换成插值颜色
    /// </summary>
    internal Brush CreateGradientBrush(GraphicsPath path, Pen pen, bool closed,
        float factor)
    {
        RectangleF rectangleF;
        if (pen != null)
        {
            // Widen changes the caller's path in place, so after this the path holds the pen's
            // outline, and the fallback PathGradientBrush below is built from that outline.
            path.Widen(pen);
            rectangleF = PathHelper.GetBounds(path);
        }
        else
        {
            rectangleF = PathHelper.GetBounds(path);
        }
        if (rectangleF.Width <= 0f || rectangleF.Height <= 0f)
        {
            return new SolidBrush(Color.Empty);
        }
        ColorBlend colors = CreateColorBlend(factor);
        if (FillKind() == SizeKind.Linear)
        {
            // Red and Green are only placeholders; the angle is in degrees, measured clockwise
            // from the x-axis across rectangleF.
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rectangleF, Color.Red, Color.Green, Angle());
            linearGradientBrush.InterpolationColors = colors;
            return linearGradientBrush;
        }
        if (FillKind() == SizeKind.Rectangular)
        {
            // The path brush radiates from the center of the region built by CreateFillPath, which
            // for the corner anchors is the chosen corner itself.
            GraphicsPath graphicsPath = CreateFillPath(rectangleF);
            PathGradientBrush pathGradientBrush = new PathGradientBrush(graphicsPath);
            pathGradientBrush.InterpolationColors = colors;
            return pathGradientBrush;
        }
        if (FillKind() == SizeKind.Radial)
        {
            GraphicsPath graphicsPath2 = CreateFillPath(rectangleF);
            PathGradientBrush pathGradientBrush3 = new PathGradientBrush(graphicsPath2);
            pathGradientBrush3.InterpolationColors = colors;
            return pathGradientBrush3;
        }
        // Any other kind uses the drawn path's own outline as the gradient region.
        PathGradientBrush pathGradientBrush2 = new PathGradientBrush(path);
        pathGradientBrush2.InterpolationColors = colors;
        return pathGradientBrush2;
    }

    /// <summary>
    /// 获取颜色块
    /// </summary>
    private ColorBlend CreateColorBlend(float factor)
    {
        // Stops are copied into an ArrayList so they can be sorted with ColorStopComparer without
        // reordering the stored collection.
        ArrayList arrayList = new ArrayList();
        int i = 0;
        int count = stops.Count;
        while (i < count)
        {
            arrayList.Add(stops.StopAt(i));
            i++;
        }
        ColorStopComparer comparer = new ColorStopComparer();
        arrayList.Sort(comparer);
        int count2 = arrayList.Count;
        ArrayList colorList = new ArrayList();
        ArrayList positionList = new ArrayList();
        for (int j = 0; j < count2; j++)
        {
            GradientStop stop = (GradientStop)arrayList[j];
            byte a = stop.Color().A;
            // RGB are scaled by factor without clamping, so a factor that takes a channel past 255
            // makes Color.FromArgb throw ArgumentException; alpha is kept as is.
            int r = (int)((float)stop.Color().R * factor);
            int g = (int)((float)stop.Color().G * factor);
            int b = (int)((float)stop.Color().B * factor);
            Color color = Color.FromArgb((int)a, r, g, b);
            // Stop positions are percentages: 25 becomes 0.25.
            float position = (float)(stop.Position() / 100f);
            colorList.Add(color);
            positionList.Add(position);
            // GDI+ needs blend positions that start at 0 and end at 1, so the end colors are
            // repeated there: stops at 20 and 80 give positions 0, 0.2, 0.8, 1, and a single stop
            // at 50 gives 0, 0.5, 1.
            if (j == 0 && position != 0f)
            {
                colorList.Insert(0, color);
                positionList.Insert(0, 0);
            }
            if (j == count2 - 1 && position != 1f)
            {
                colorList.Add(color);
                positionList.Add(1);
            }
        }
        Color[] array = new Color[colorList.Count];
        float[] array2 = new float[positionList.Count];
        // PathGradientBrush puts blend position 0 on the outline and 1 at the center, so for path
        // kinds the list is reversed and each position mirrored. This keeps positions ascending
        // and puts the first stop at the center: c0,c0,c1,c1 at 0,0.2,0.8,1 become c1,c1,c0,c0 at
        // 0,0.2,0.8,1.
        bool reversed = FillKind() != SizeKind.Linear;
        for (int k = 0; k < colorList.Count; k++)
        {
            int index = k;
            if (reversed)
            {
                index = colorList.Count - 1 - k;
            }
            Color color = (Color)colorList[index];
            float position = (float)Convert.ToDouble(positionList[index]);
            array[k] = color;
            array2[k] = reversed ? 1f - position : position;
        }
        return new ColorBlend
        {
            Colors = array,
            Positions = array2
        };
    }

    /// <summary>
    /// 创建渐变区域路径
    /// </summary>
    private GraphicsPath CreateFillPath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        if (Anchor() == GradientAnchor.Center)
        {
            if (FillKind() != SizeKind.Rectangular)
            {
                // The radius is half the diagonal, so the circle passes through all four corners
                // of the bounds: 60x80 gives radius 50.
                float num = (float)Math.Sqrt((double)(bounds.Width / 2f * bounds.Width / 2f + bounds.Height / 2f * bounds.Height / 2f));
                PointF pointF = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
                graphicsPath.AddEllipse(pointF.X - num, pointF.Y - num, 2f * num, 2f * num);
            }
            else
            {
                graphicsPath.AddRectangle(bounds);
            }
            return graphicsPath;
        }
        PointF location;
        if (Anchor() == GradientAnchor.BottomLeft)
        {
            location = new PointF(bounds.Left, bounds.Bottom);
        }
        else if (Anchor() == GradientAnchor.BottomRight)
        {
            location = new PointF(bounds.Right, bounds.Bottom);
        }
        else if (Anchor() == GradientAnchor.TopLeft)
        {
            location = new PointF(bounds.Left, bounds.Top);
        }
        else
        {
            // Any anchor other than the three tested above uses the top-right corner.
            location = new PointF(bounds.Right, bounds.Top);
        }
        if (FillKind() == SizeKind.Rectangular)
        {
            // A rectangle twice the size of the bounds, centered on the corner, so the bounds form
            // exactly one quadrant and the gradient center falls on the corner.
            RectangleF empty = RectangleF.Empty;
            empty.X = location.X - bounds.Width;
            empty.Y = location.Y - bounds.Height;
            empty.Width = 2f * bounds.Width;
            empty.Height = 2f * bounds.Height;
            graphicsPath.AddRectangle(empty);
            return graphicsPath;
        }
        // The radius is the full diagonal, so the circle around the corner reaches the opposite
        // corner: 60x80 gives radius 100.
        float num2 = (float)Math.Sqrt((double)(bounds.Width * bounds.Width + bounds.Height * bounds.Height));
        graphicsPath.AddEllipse(location.X - num2, location.Y - num2, 2f * num2, 2f * num2);
        return graphicsPath;
    }

    /// <summary>
    /// 判断渐变是否相等
    /// </summary>
    internal bool MatchesFill(FillStyle2 other)
    {
        // Fills match when kind, stop list (via HasSameStops), anchor and angle all agree; the
        // angle uses exact float equality.
        if (other == null)
        {
            return false;
        }
        if (FillKind() != other.FillKind())
        {
            return false;
        }
        if (!ColorStops().HasSameStops(other.ColorStops()))
        {
            return false;
        }
        if (Anchor() != other.Anchor())
        {
            return false;
        }
        if (Angle() != other.Angle())
        {
            return false;
        }
        if (FillKind() != other.FillKind())
        {
            return false;
        }
        return true;
    }
}
