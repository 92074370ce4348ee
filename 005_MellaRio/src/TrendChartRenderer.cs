/*
 * Draws a bar chart of per-label values onto a bitmap supplied by the caller, through a
 * RenderContext. The constructor stores the sizes and runs BuildPoints. BuildPoints turns each
 * label into a float, takes a DrawState from SeriesUtil, derives a value range and offset from the
 * first and last values, and builds one ChartPoint2 per label. Render lays the bars out across the
 * width, paints a base colour for each bar, overlays optional highlight colours chosen by
 * IColorScheme flags, and returns the same bitmap. Dispose releases both the bitmap and the
 * context, so the returned bitmap is usable only until then.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TrendChartRenderer : IDisposable
{
    private IColorScheme colorScheme;
    private Bitmap bitmap;
    private RenderContext context;
    private int barAreaWidth;
    /// <summary>
    /// Height used to scale the bars, 8 pixels less than the full height; bars in the Rising and
    /// Falling layouts start at y 4.
    /// </summary>
    private int plotHeight;
    private int height;
    private int width;
    /// <summary>
    /// Holds ChartPoint2 items in label order; it stays empty when BuildPoints leaves early for an
    /// unhandled DrawState, and Render then draws no bars.
    /// </summary>
    private ArrayList points;
    private float[] values;
    private bool disposed;
    private DrawState state;
    /// <summary>
    /// Divisor for every bar height; when the first and last values are equal it is 0, and the
    /// float divisions give infinity or NaN instead of throwing.
    /// </summary>
    private float valueRange;
    /// <summary>
    /// Subtracted from the first and last values before they are compared with point heights in the
    /// Rising and Falling layouts; it stays 0 for Negative.
    /// </summary>
    private float baseValue;

    internal TrendChartRenderer(IColorScheme colorScheme, EnumLabel[] labels, int width, int height, Bitmap bitmap, RenderContext context)
    {
        this.colorScheme = colorScheme;
        // The subtracted term reduces to 0.3 * width / labels.Length: width 200 with 4 labels
        // gives 60 - 15 * 3 = 15 and barAreaWidth 185. An empty labels array makes the term
        // infinite, and Convert.ToInt32 throws OverflowException.
        barAreaWidth = width - Convert.ToInt32(width * 0.3 - width * 0.3 / labels.Length * (labels.Length - 1));
        plotHeight = height - 8;
        this.height = height;
        this.width = width;

        points = new ArrayList();
        values = new float[labels.Length];

        this.bitmap = bitmap;
        this.context = context;

        // Must run before Render, which reads the state, values, valueRange and points set here.
        BuildPoints(labels);
    }

    private void BuildPoints(EnumLabel[] labels)
    {
        int count = labels.Length;
        state = SeriesUtil.fkp(labels);
        int slotWidth = width / count;

        for (int index = 0; index < count; index++)
        {
            EnumLabel label = labels[index];
            // A label whose text is empty counts as 0; any other label contributes its ajxt field
            // converted to float.
            if (string.Equals(label.ToString(), "", StringComparison.InvariantCultureIgnoreCase))
            {
                values[index] = 0f;
            }
            else
            {
                values[index] = Convert.ToSingle(label.ajxt);
            }
        }

        SeriesUtil.fkp(values);

        float offset;
        // Each layout measures the range between the first and last entries of values, and the
        // offset is subtracted from every point. For example, a first value of 2 and a last value
        // of 9 in Rising give valueRange 7 and offset 2, so a label of 5 becomes height 3.
        switch (state)
        {
            case DrawState.Negative:
                valueRange = values[0] - values[values.Length - 1];
                offset = 0f;
                break;
            case DrawState.Rising:
                // Only the Rising range is rounded to a whole number; Convert.ToInt32 rounds
                // halves to the nearest even integer.
                valueRange = Convert.ToInt32(values[values.Length - 1] - values[0]);
                baseValue = values[0];
                offset = values[0];
                break;
            case DrawState.Falling:
                valueRange = values[0] - values[count - 1];
                baseValue = values[count - 1];
                offset = values[count - 1];
                break;
            default:
                // Any other state leaves points empty and valueRange and baseValue at 0.
                return;
        }

        for (int position = 1; position <= count; position++)
        {
            ChartPoint2 point = new ChartPoint2();
            // Integer arithmetic puts each x at the middle of its slot: width 200 with 4 labels
            // gives slotWidth 50 and x values 25, 75, 125 and 175.
            point.arim = Convert.ToSingle(slotWidth * position - slotWidth / 2);
            // Labels that fail this SeriesUtil check get a fixed height of 1 instead of their
            // value.
            if (SeriesUtil.fkp(labels[position - 1]))
            {
                point.arin = Convert.ToSingle(labels[position - 1].ajxt) - offset;
            }
            else
            {
                point.arin = 1f;
            }
            points.Add(point);
        }
    }

    internal Bitmap Render()
    {
        float baseLine = 0f;
        context.__n5feceb66ffc86f38d952786c(SmoothingMode.HighQuality);

        // Negative and Falling make four context calls before drawing, while Rising makes only the
        // (0, 0) call. baseLine is used only by the Negative bars and the zero line: plotHeight
        // 92, last value -5 and valueRange 20 give 23 + 4 = 27.
        switch (state)
        {
            case DrawState.Negative:
            case DrawState.Falling:
                context.__n5feceb66ffc86f38d952786c(180f);
                context.__n4e07408562bedb8b60ce05c1(0f, 0f);
                context.__n6b86b273ff34fce19d6b804e(-1f, 1f);
                context.__n4e07408562bedb8b60ce05c1(0f, (float)(-height));
                baseLine = Math.Abs(plotHeight * values[values.Length - 1] / valueRange) + 4f;
                break;
            case DrawState.Rising:
                context.__n4e07408562bedb8b60ce05c1(0f, 0f);
                baseLine = Math.Abs(plotHeight * values[values.Length - 1] / valueRange) + 4f;
                break;
        }

        // Each slot of width / count is split into a 70% bar and a 30% gap, with a margin of half
        // a gap. Width 200 with 4 points gives margin 7.5, barWidth 35 and gap 15, so the bars
        // start at 7.5, 57.5, 107.5 and 157.5 and are centred on the slot middles from
        // BuildPoints.
        float margin = Convert.ToSingle((width * 0.3 - width * 0.3 / points.Count * (points.Count - 1)) / 2d);
        float barWidth = Convert.ToSingle(width * 0.7 / points.Count);
        float gap = Convert.ToSingle(width * 0.3 / points.Count);
        int index = 0;

        foreach (ChartPoint2 point in points)
        {
            float x = margin + (gap + barWidth) * index;
            float barHeight;
            switch (state)
            {
                case DrawState.Negative:
                    // Each fill paints over the previous one, so the last matching highlight wins;
                    // in this layout the negative-value colour is tested last and overrides the
                    // first, last and matching-value colours.
                    barHeight = Math.Abs(plotHeight * (point.arin / valueRange));
                    if (colorScheme.ztv())
                    {
                        FillBar(Color.FromArgb(255, colorScheme.ztw().Color), x, baseLine, barWidth, ref barHeight, point.arin);
                    }
                    FillBar(Color.FromArgb(255, colorScheme.ztx().Color), x, baseLine, barWidth, ref barHeight, point.arin);
                    if (colorScheme.ztr() && point.Equals(points[0]))
                    {
                        FillBar(Color.FromArgb(255, colorScheme.zts().Color), x, baseLine, barWidth, ref barHeight, point.arin);
                    }
                    if (colorScheme.ztt() && point.Equals(points[points.Count - 1]))
                    {
                        FillBar(Color.FromArgb(255, colorScheme.ztu().Color), x, baseLine, barWidth, ref barHeight, point.arin);
                    }
                    // Negative uses offset 0, so arin is the raw value, and it is rounded before
                    // comparing: 2.4 matches a first value of 2, but 2.6 does not.
                    if (colorScheme.ztk() && Convert.ToSingle(values[0]) == Convert.ToInt32(point.arin))
                    {
                        FillBar(Color.FromArgb(255, colorScheme.ztl().Color), x, baseLine, barWidth, ref barHeight, point.arin);
                    }
                    if (colorScheme.ztm() && Convert.ToSingle(values[values.Length - 1]) == Convert.ToInt32(point.arin))
                    {
                        FillBar(Color.FromArgb(255, colorScheme.ztn().Color), x, baseLine, barWidth, ref barHeight, point.arin);
                    }
                    if (colorScheme.zto() && point.arin < 0f)
                    {
                        FillBar(Color.FromArgb(255, colorScheme.ztp().Color), x, baseLine, barWidth, ref barHeight, point.arin);
                    }
                    break;
                case DrawState.Rising:
                    // Adding 1 before taking the absolute value keeps a point of height 0 one
                    // pixel tall.
                    barHeight = Math.Abs(plotHeight * point.arin / valueRange + 1f);
                    if (colorScheme.ztv())
                    {
                        Fill(Color.FromArgb(255, colorScheme.ztw().Color), x, 4f, barWidth, barHeight);
                    }
                    Fill(Color.FromArgb(255, colorScheme.ztx().Color), x, 4f, barWidth, barHeight);
                    // Here the negative-value colour comes before the first, last and
                    // matching-value colours, so those paint over it.
                    if (colorScheme.zto() && point.arin < 0f)
                    {
                        Fill(Color.FromArgb(255, colorScheme.ztp().Color), x, 4f, barWidth, barHeight);
                    }
                    if (colorScheme.ztr() && point.Equals(points[0]))
                    {
                        Fill(Color.FromArgb(255, colorScheme.zts().Color), x, 4f, barWidth, barHeight);
                    }
                    // Points here have the offset subtracted, so the first and last values are
                    // shifted by baseValue and both sides are rounded; with baseValue 2, a first
                    // value of 2 matches a point of height 0.
                    if (colorScheme.ztk() && Convert.ToInt32(values[0] - baseValue) == Convert.ToInt32(point.arin))
                    {
                        Fill(Color.FromArgb(255, colorScheme.ztl().Color), x, 4f, barWidth, barHeight);
                    }
                    if (colorScheme.ztt() && point.Equals(points[points.Count - 1]))
                    {
                        Fill(Color.FromArgb(255, colorScheme.ztu().Color), x, 4f, barWidth, barHeight);
                    }
                    if (colorScheme.ztm() && Convert.ToInt32(values[values.Length - 1] - baseValue) == Convert.ToInt32(point.arin))
                    {
                        Fill(Color.FromArgb(255, colorScheme.ztn().Color), x, 4f, barWidth, barHeight);
                    }
                    break;
                case DrawState.Falling:
                    barHeight = Math.Abs(plotHeight * point.arin / valueRange + 1f);
                    if (colorScheme.ztv())
                    {
                        // This optional fill starts at y 0, while the other Falling fills start at
                        // y 4.
                        Fill(Color.FromArgb(255, colorScheme.ztw().Color), x, 0f, barWidth, barHeight);
                    }
                    Fill(Color.FromArgb(255, colorScheme.ztx().Color), x, 4f, barWidth, barHeight);
                    if (colorScheme.ztr() && point.Equals(points[0]))
                    {
                        Fill(Color.FromArgb(255, colorScheme.zts().Color), x, 4f, barWidth, barHeight);
                    }
                    if (colorScheme.ztt() && point.Equals(points[points.Count - 1]))
                    {
                        Fill(Color.FromArgb(255, colorScheme.ztu().Color), x, 4f, barWidth, barHeight);
                    }
                    if (colorScheme.ztk() && Convert.ToInt32(values[0] - baseValue) == Convert.ToInt32(point.arin))
                    {
                        Fill(Color.FromArgb(255, colorScheme.ztl().Color), x, 4f, barWidth, barHeight);
                    }
                    if (colorScheme.ztm() && Convert.ToInt32(values[values.Length - 1] - baseValue) == Convert.ToInt32(point.arin))
                    {
                        Fill(Color.FromArgb(255, colorScheme.ztn().Color), x, 4f, barWidth, barHeight);
                    }
                    if (colorScheme.zto() && point.arin < 0f)
                    {
                        Fill(Color.FromArgb(255, colorScheme.ztp().Color), x, 4f, barWidth, barHeight);
                    }
                    break;
            }
            index++;
        }

        // The zero line is drawn only in the Negative layout, across the full width at baseLine,
        // with a 0.5 pixel pen that is disposed right after.
        if (colorScheme.zua() && state == DrawState.Negative)
        {
            Pen pen = new Pen(Color.FromArgb(255, colorScheme.ztq().Color), 0.5f);
            context.__n6b86b273ff34fce19d6b804e(pen, 0f, baseLine, (float)width, baseLine);
            pen.Dispose();
        }

        colorScheme.zty();
        // The bitmap returned is the one passed to the constructor, and this renderer's Dispose
        // still disposes it.
        return bitmap;
    }

    private void Fill(Color color, float x, float y, float barWidth, float barHeight)
    {
        context.__n6b86b273ff34fce19d6b804e(new SolidBrush(color), x, y, barWidth, barHeight);
    }

    private void FillBar(Color color, float x, float baseLine, float barWidth, ref float barHeight, float value)
    {
        // Non-negative values start at baseLine. Negative values have their height recomputed from
        // the value and written back through ref to the caller, and their bar is placed so that it
        // ends at baseLine.
        if (value >= 0f)
        {
            Fill(color, x, baseLine, barWidth, barHeight);
            return;
        }
        barHeight = Math.Abs(plotHeight * value / valueRange);
        Fill(color, x, baseLine - barHeight, barWidth, barHeight);
    }

    public void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed flag makes repeated calls do nothing; the bitmap and context are released only
    /// on the explicit Dispose path, never from the finalizer.
    /// </summary>
    protected virtual void ReleaseResources(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                bitmap.Dispose();
                context.__n624b60c58c9d8bfb6ff1886c();
            }
            disposed = true;
        }
    }

    /// <summary>
    /// Runs only if Dispose was never called, and passes false so the bitmap and context are left
    /// untouched.
    /// </summary>
    ~TrendChartRenderer()
    {
        ReleaseResources(false);
    }
}
