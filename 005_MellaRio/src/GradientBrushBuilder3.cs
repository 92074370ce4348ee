/*
 * Builds a GDI+ brush that fills a path with a multi-stop gradient, using the gradient kind,
 * angle, stop list and path shape held in this object's fields. CreateBrush measures the path and
 * takes its colors and positions from CreateColorBlend. For the rectangle and circle kinds, it
 * also takes an outline from CreateGradientPath. IsEquivalentTo compares all four settings.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class GradientBrushBuilder3
{
    private GradientShape gradientKind;
    private float angle;
    private ColorStopList stops;
    private GradientShape pathShape;

    public GradientShape GradientKind
    {
        get => gradientKind;
        set => gradientKind = value;
    }

    public float Angle
    {
        get => angle;
        set => angle = value;
    }

    internal ColorStopList StopCollection => stops;

    public ColorStopList Stops => stops;

    public GradientShape PathShape
    {
        get => pathShape;
        set => pathShape = value;
    }

    internal GradientBrushBuilder3()
    {
        gradientKind = GradientShape.Linear;
        angle = 0f;
        stops = new ColorStopList();
        pathShape = GradientShape.Center;
    }

    /// <summary>
    /// Zero-area bounds give a transparent SolidBrush. Any kind other than Linear, Rectangle or
    /// Circle falls through to a path gradient shaped by the path itself.
    /// </summary>
    internal Brush CreateBrush(GraphicsPath path, Pen pen, bool option, float brightness)
    {
        if (pen != null)
        {
            // Widen changes the caller's path in place, so the bounds and the fallback gradient
            // cover the stroke outline rather than the original figure.
            path.Widen(pen);
        }
        RectangleF bounds = PathConverter.GetPathBounds(path);
        if (bounds.Width > 0f && bounds.Height > 0f)
        {
            ColorBlend blend = CreateColorBlend(brightness);
            if (GradientKind == GradientShape.Linear)
            {
                // The two colors passed here are replaced by InterpolationColors on the next line,
                // so only the bounds and angle matter.
                LinearGradientBrush linearBrush = new LinearGradientBrush(bounds, Color.Red, Color.Green, Angle);
                linearBrush.InterpolationColors = blend;
                return linearBrush;
            }
            if (GradientKind == GradientShape.Rectangle)
            {
                GraphicsPath gradientPath = CreateGradientPath(bounds);
                return new PathGradientBrush(gradientPath)
                {
                    InterpolationColors = blend
                };
            }
            if (GradientKind == GradientShape.Circle)
            {
                GraphicsPath gradientPath2 = CreateGradientPath(bounds);
                return new PathGradientBrush(gradientPath2)
                {
                    InterpolationColors = blend
                };
            }
            return new PathGradientBrush(path)
            {
                InterpolationColors = blend
            };
        }
        return new SolidBrush(Color.Empty);
    }

    /// <summary>
    /// Each stop's Opacity value divided by 100 becomes its blend position. For example, stops at
    /// 20 and 70 give 0.2 and 0.7. Copies of the first and last colors are then added at 0 and 1,
    /// giving 0, 0.2, 0.7, 1, because a ColorBlend must start at 0 and end at 1.
    /// </summary>
    private ColorBlend CreateColorBlend(float brightness)
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < stops.Count; i++)
        {
            arrayList.Add(stops.GetEntry(i));
        }
        // Stops are sorted with ZOrderComparer before positions are read, so the blend follows
        // that order.
        arrayList.Sort(new ZOrderComparer());
        int count = arrayList.Count;
        ArrayList arrayList2 = new ArrayList();
        ArrayList arrayList3 = new ArrayList();
        for (int i = 0; i < count; i++)
        {
            FillStyle4 stop = (FillStyle4)arrayList[i];
            Color color = stop.Tint();
            byte a = color.A;
            Color color2 = stop.Tint();
            // Each of red, green and blue is scaled by brightness and truncated while alpha is
            // kept. For example, R 255 at brightness 0.5 becomes 127.
            int r = (int)((float)(int)color2.R * brightness);
            Color color3 = stop.Tint();
            int g = (int)((float)(int)color3.G * brightness);
            Color color4 = stop.Tint();
            Color color5 = Color.FromArgb((int)a, r, g, (int)((float)(int)color4.B * brightness));
            float num = stop.Opacity() / 100f;
            arrayList2.Add(color5);
            arrayList3.Add(num);
            if (i == 0 && num != 0f)
            {
                arrayList2.Insert(0, color5);
                arrayList3.Insert(0, 0.0f);
            }
            if (i == count - 1 && num != 1f)
            {
                arrayList2.Add(color5);
                arrayList3.Add(1.0f);
            }
        }
        Color[] colors = new Color[arrayList2.Count];
        float[] positions = new float[arrayList3.Count];
        // PathGradientBrush positions run from the outline (0) to the centre point (1). For
        // non-linear kinds, the list is therefore reversed and each position mirrored. For
        // example, colors A, B, C at 0, 0.2, 1 become C, B, A at 0, 0.8, 1, which puts the first
        // stop at the centre.
        bool flag = GradientKind == GradientShape.Linear;
        for (int j = 0; j < arrayList2.Count; j++)
        {
            int index = (flag ? j : (arrayList2.Count - 1 - j));
            Color color6 = (Color)arrayList2[index];
            float num2 = Convert.ToSingle(arrayList3[index]);
            float num3 = (flag ? num2 : (1f - num2));
            colors[j] = color6;
            positions[j] = num3;
        }
        return new ColorBlend
        {
            Colors = colors,
            Positions = positions
        };
    }

    /// <summary>
    /// With a Center shape, the circle's radius is half the bounds' diagonal, so it passes through
    /// every corner. For a 6 by 8 box, the radius is 5. With a corner shape, the outline is centred
    /// on that corner and doubled in size, so the bounds fill one quadrant. The circle's radius is
    /// then the full diagonal, reaching the opposite corner.
    /// </summary>
    private GraphicsPath CreateGradientPath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        if (PathShape == GradientShape.Center)
        {
            if (GradientKind == GradientShape.Rectangle)
            {
                path.AddRectangle(bounds);
            }
            else
            {
                float num = (float)Math.Sqrt(bounds.Width / 2f * (bounds.Width / 2f) + bounds.Height / 2f * (bounds.Height / 2f));
                PointF pointF = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
                path.AddEllipse(pointF.X - num, pointF.Y - num, 2f * num, 2f * num);
            }
            return path;
        }
        PointF empty = PointF.Empty;
        if (PathShape == GradientShape.BottomLeft)
        {
            empty = new PointF(bounds.Left, bounds.Bottom);
        }
        else if (PathShape == GradientShape.BottomRight)
        {
            empty = new PointF(bounds.Right, bounds.Bottom);
        }
        else if (PathShape == GradientShape.TopLeft)
        {
            empty = new PointF(bounds.Left, bounds.Top);
        }
        else
        {
            empty = new PointF(bounds.Right, bounds.Top);
        }
        if (GradientKind == GradientShape.Rectangle)
        {
            RectangleF empty2 = RectangleF.Empty;
            empty2.X = empty.X - bounds.Width;
            empty2.Y = empty.Y - bounds.Height;
            empty2.Width = 2f * bounds.Width;
            empty2.Height = 2f * bounds.Height;
            path.AddRectangle(empty2);
        }
        else
        {
            float width = bounds.Width;
            float height = bounds.Height;
            float num2 = (float)Math.Sqrt(width * width + height * height);
            path.AddEllipse(empty.X - num2, empty.Y - num2, 2f * num2, 2f * num2);
        }
        return path;
    }

    /// <summary>
    /// A null argument yields false, and the angle must match exactly as a float.
    /// </summary>
    internal bool IsEquivalentTo(GradientBrushBuilder3 other)
    {
        if (other != null && GradientKind == other.GradientKind && StopCollection.ContentEquals(other.StopCollection) && PathShape == other.PathShape && Angle == other.Angle)
        {
            return true;
        }
        return false;
    }
}
