/*
 * Draws a small bar chart onto a bitmap through a drawing context, both supplied by the caller,
 * with one bar per label. The constructor sizes the columns from the bitmap width and the label
 * count, then calls LoadPoints. LoadPoints reads and sorts the label values, picks a DrawState and
 * builds one positioned point per label. Render draws each point in layers, where later fills
 * cover earlier ones, in a style chosen by that DrawState. It then adds an optional axis line and
 * returns the same bitmap. Disposing the renderer disposes both the bitmap and the context,
 * including the bitmap that Render returned.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BarChartRenderer : IDisposable
{
    /// <summary>
    /// Supplies the colors and the Show* switches read for every layer in Render; EndRender is
    /// called once, after all drawing.
    /// </summary>
    private IColorScheme scheme;

    private Bitmap canvas; //画板

    private RenderContext context;

    private DrawState state;

    private int innerWidth;

    /// <summary>
    /// Bitmap height minus 8; half of it, rounded down by integer division, gives each bar's height
    /// and the axis position.
    /// </summary>
    private int usableHeight;

    private int height; //高度

    private int width; //宽度

    private float spacing; //柱间间距

    private float startX; //起始x

    private float columnWidth; //柱子宽

    /// <summary>
    /// Filled only by LoadPoints, in label order; Render uses its first and last entries to pick
    /// out the first and last bars.
    /// </summary>
    private ArrayList points;

    /// <summary>
    /// Label values sorted by SeriesUtil.SortValues, so their order no longer follows points;
    /// Render reads only the two ends for the low and high tests.
    /// </summary>
    private float[] values;

    private bool disposed = false;

    /// <summary>
    /// Rounded first sorted value, set only in the 负 state.
    /// </summary>
    private float firstValue;

    internal BarChartRenderer(IColorScheme scheme, EnumLabel[] labels, int iWidth, int iHeight, Bitmap MDImg, RenderContext g)
    {
        int iTick使用弧度制 = labels.Length; //刻度数

        this.scheme = scheme;

        this.innerWidth = (iWidth - Convert.ToInt32((iWidth * 0.3 - iWidth * 0.3 / iTick使用弧度制 * (iTick使用弧度制 - 1))));

        this.usableHeight = iHeight - 8;

        this.height = iHeight;

        this.width = iWidth;

        this.points = new ArrayList();

        values = new float[labels.Length];

        this.canvas = MDImg;

        // Columns take 70% of the width and gaps 30%, split evenly per label. startX is half of
        // the one gap slot left after n-1 gaps, so the row is centered. Example: width 100 and 4
        // labels give columnWidth 17.5, spacing 7.5 and startX 3.75, with bars at 3.75, 28.75,
        // 53.75 and 78.75, the last ending at 96.25.
        this.columnWidth = (float)(this.width * 0.7f / iTick使用弧度制)/*柱子宽*/;

        this.spacing = (float)(this.width * 0.3f / iTick使用弧度制)/*柱间间距*/;

        this.startX = Convert.ToSingle((this.width * 0.3f - this.width * 0.3f / iTick使用弧度制 * (iTick使用弧度制 - 1)) / 2);

        this.context = g;

        // Must run last, because the point positions depend on startX, spacing and columnWidth set
        // above.
        this.LoadPoints(labels);
    }


    private void LoadPoints(EnumLabel[] labels)
    {
        // The state decides both whether points are built here and how Render draws them.
        this.state = SeriesUtil.GetDrawState(labels);

        const string defaultValue = "";

        int iTick使用弧度制 = labels.Length;

        for (int v = 0; v < iTick使用弧度制; v++)
        {
            EnumLabel label = labels[v];

            // Labels whose text matches defaultValue, ignoring case, count as 0 in the sorted
            // values.
            if (!String.Equals(label.ToString(), defaultValue, StringComparison.InvariantCultureIgnoreCase))
            {
                this.values[v] = Convert.ToSingle(label.Value);
            }
            else
            {
                this.values[v] = 0;
            }
        }

        SeriesUtil.SortValues(this.values);

        switch (this.state)
        {
            case DrawState.负:
                this.firstValue = Convert.ToInt32(this.values[0]);
                break;
            case DrawState.零:
            case DrawState.正:
                break;
            // Any other state returns before a point is built, so Render then draws no bars.
            default:
                return;
        }

        for (int s = 1; s <= iTick使用弧度制; s++)
        {
            ChartPoint2 point = new ChartPoint2();
            // Bar s (1-based) starts s-1 column-plus-gap steps after startX.
            point.X = this.startX + (this.spacing + this.columnWidth) * (s - 1);

            // Points use SeriesUtil.HasValue rather than the text test above; a label without a
            // value gets Value 1 and so draws as a positive bar.
            if (!SeriesUtil.HasValue(labels[s - 1]))
            {
                point.Value = 1;
            }
            else
            {
                point.Value = Convert.ToSingle(labels[s - 1].Value);
            }

            this.points.Add(point);
        }
    }

    internal Bitmap Render()
    {
        float a; //柱子x轴起始点
        float barHeight = 0f;
        float baseline = 0f;
        float top;

        context.SmoothingMode = SmoothingMode.HighQuality;

        // For 负 and 零 the four transforms compose, in the GDI+ default prepend order, to (x, y) ->
        // (x, height - y). This is a vertical flip, so y values below are measured up from the
        // bottom edge.
        switch (this.state)
        {
            case DrawState.负:
            case DrawState.零:
                context.RotateTransform(180f);
                context.TranslateTransform(0.0f, 0.0f);
                context.ScaleTransform(-1.0f, 1.0f);
                context.TranslateTransform(0.0f, -this.height);
                break;
        }

        //绘制图表条目
        foreach (ChartPoint2 d in this.points)
        {
            a = d.X;
            // Every bar gets the same height. Because usableHeight / 2 is integer division, a
            // bitmap height of 21 gives usable 13 and bars of 6, not 6.5.
            barHeight = this.usableHeight / 2;

            switch (this.state)
            {
                case DrawState.负:
                    // Win/loss style: each bar runs barHeight from the middle baseline, one way
                    // for positive values and the other for negative ones. Every matching layer
                    // repaints the same rectangle, so the last matching color wins, with negative
                    // on top.
                    baseline = Math.Abs(barHeight) + 4f;

                    if (scheme.ShowMarkers())
                    {
                        FillWinLossBar(Color.FromArgb(255, scheme.MarkersColor().Color), a, baseline, barHeight, d.Value);
                    }

                    FillWinLossBar(Color.FromArgb(255, scheme.SeriesColor().Color), a, baseline, barHeight, d.Value);

                    if (scheme.ShowFirstPoint() && d.Equals(this.points[0]))
                    {
                        FillWinLossBar(Color.FromArgb(255, scheme.FirstPointColor().Color), a, baseline, barHeight, d.Value);
                    }

                    if (scheme.ShowLastPoint() && d.Equals(this.points[this.points.Count - 1]))
                    {
                        FillWinLossBar(Color.FromArgb(255, scheme.LastPointColor().Color), a, baseline, barHeight, d.Value);
                    }

                    // Low and high matches compare values rounded to int, so several bars can
                    // match. Convert.ToInt32 rounds halves to even, so 2.5 and 1.6 both become 2.
                    if (scheme.ShowLowPoint() && Convert.ToInt32(this.values[0]) == Convert.ToInt32(d.Value))
                    {
                        FillWinLossBar(Color.FromArgb(255, scheme.LowPointColor().Color), a, baseline, barHeight, d.Value);
                    }

                    if (scheme.ShowHighPoint() && Convert.ToInt32(this.values[this.values.Length - 1]) == Convert.ToInt32(d.Value))
                    {
                        FillWinLossBar(Color.FromArgb(255, scheme.HighPointColor().Color), a, baseline, barHeight, d.Value);
                    }

                    if (scheme.ShowNegativePoints() && d.Value < 0f)
                    {
                        FillWinLossBar(Color.FromArgb(255, scheme.NegativeColor().Color), a, baseline, barHeight, d.Value);
                    }
                    break;

                // Every bar is a fixed block starting at y 5, whatever its value. Here the low
                // test uses the last sorted value and the high test the first, the reverse of the
                // other two states, and negatives are painted before first and last.
                case DrawState.零:
                    if (scheme.ShowMarkers())
                    {
                        context.FillRectangle(new SolidBrush(Color.FromArgb(255, scheme.MarkersColor().Color)), a, 5f, columnWidth, barHeight);
                    }

                    context.FillRectangle(new SolidBrush(Color.FromArgb(255, scheme.SeriesColor().Color)), a, 5f, columnWidth, barHeight);

                    if (scheme.ShowNegativePoints() && d.Value < 0f)
                    {
                        context.FillRectangle(new SolidBrush(Color.FromArgb(255, scheme.NegativeColor().Color)), a, 5f, columnWidth, barHeight);
                    }

                    if (scheme.ShowFirstPoint() && d.Equals(this.points[0]))
                    {
                        context.FillRectangle(new SolidBrush(Color.FromArgb(255, scheme.FirstPointColor().Color)), a, 5f, columnWidth, barHeight);
                    }

                    if (scheme.ShowLastPoint() && d.Equals(this.points[this.points.Count - 1]))
                    {
                        context.FillRectangle(new SolidBrush(Color.FromArgb(255, scheme.LastPointColor().Color)), a, 5f, columnWidth, barHeight);
                    }

                    if (scheme.ShowLowPoint() && Convert.ToInt32(this.values[this.values.Length - 1]) == Convert.ToInt32(d.Value))
                    {
                        context.FillRectangle(new SolidBrush(Color.FromArgb(255, scheme.LowPointColor().Color)), a, 5f, columnWidth, barHeight);
                    }

                    if (scheme.ShowHighPoint() && Convert.ToInt32(this.values[0]) == Convert.ToInt32(d.Value))
                    {
                        context.FillRectangle(new SolidBrush(Color.FromArgb(255, scheme.HighPointColor().Color)), a, 5f, columnWidth, barHeight);
                    }
                    break;

                case DrawState.正:
                    // No transform is set in this state, so bars run down from y 4.5 in screen
                    // coordinates.
                    top = 4.5f;

                    if (scheme.ShowMarkers())
                    {
                        FillColumnBar(Color.FromArgb(255, scheme.MarkersColor().Color), a, top, barHeight, d.Value);
                    }

                    FillColumnBar(Color.FromArgb(255, scheme.SeriesColor().Color), a, top, barHeight, d.Value);

                    if (scheme.ShowFirstPoint() && d.Equals(this.points[0]))
                    {
                        FillColumnBar(Color.FromArgb(255, scheme.FirstPointColor().Color), a, top, barHeight, d.Value);
                    }

                    if (scheme.ShowLastPoint() && d.Equals(this.points[this.points.Count - 1]))
                    {
                        FillColumnBar(Color.FromArgb(255, scheme.LastPointColor().Color), a, top, barHeight, d.Value);
                    }

                    if (scheme.ShowLowPoint() && Convert.ToInt32(this.values[0]) == Convert.ToInt32(d.Value))
                    {
                        FillColumnBar(Color.FromArgb(255, scheme.LowPointColor().Color), a, top, barHeight, d.Value);
                    }

                    if (scheme.ShowHighPoint() && Convert.ToInt32(this.values[this.values.Length - 1]) == Convert.ToInt32(d.Value))
                    {
                        FillColumnBar(Color.FromArgb(255, scheme.HighPointColor().Color), a, top, barHeight, d.Value);
                    }

                    if (scheme.ShowNegativePoints() && d.Value < 0f)
                    {
                        FillColumnBar(Color.FromArgb(255, scheme.NegativeColor().Color), a, top, barHeight, d.Value);
                    }
                    break;
            }
        }

        //绘制横线轴标
        if (scheme.ShowAxis())
        {
            // A half-pixel line across the full width at usableHeight / 2 + 4, the same y as the 负
            // baseline. For height 40 that is 20, the vertical middle, so the flip leaves it in
            // place.
            Pen axisPen = new Pen(Color.FromArgb(255, scheme.AxisColor().Color), (float)0.5f);

            context.DrawLine(axisPen, 0.0f, this.usableHeight / 2 + 4f, (float)width/*宽度*/,
                this.usableHeight / 2 + 4f);
            axisPen.Dispose();
        }

        // Returns the bitmap passed to the constructor, which this renderer still disposes.
        scheme.EndRender();
        return canvas;
    }

    /// <summary>
    /// Example with bitmap height 40: barHeight 16 and baseline 20. A positive value fills y 20 to
    /// 36 and a negative one fills 4 to 20, which the flip shows above and below the middle. Zero
    /// passes 0 as the height.
    /// </summary>
    private void FillWinLossBar(Color color, float x, float baseline, float barHeight, float value)
    {
        if (value > 0f)
        {
            context.FillRectangle(new SolidBrush(color), x, baseline, columnWidth, barHeight);
        }
        else if (value != 0f)
        {
            context.FillRectangle(new SolidBrush(color), x, baseline - barHeight, columnWidth, barHeight);
        }
        else
        {
            context.FillRectangle(new SolidBrush(color), x, baseline, columnWidth, value);
        }
    }

    /// <summary>
    /// A positive value fills barHeight down from top; any other value is passed as the rectangle
    /// height itself.
    /// </summary>
    private void FillColumnBar(Color color, float x, float top, float barHeight, float value)
    {
        if (value > 0f)
        {
            context.FillRectangle(new SolidBrush(color), x, top, columnWidth, barHeight);
        }
        else
        {
            context.FillRectangle(new SolidBrush(color), x, top, columnWidth, value);
        }
    }

    #region
    /// <summary>
    /// Releases the resources used by the renderer.
    /// </summary>
    /// <param name="disposing"><b>true</b> to release both managed and unmanaged
    ///  resources;  otherwise, <b>false</b> to release only unmanaged resources.</param>
    protected virtual void DisposeResources(bool disposing)
    {
        // Only the disposing path releases canvas and context, and only once, because disposed is
        // set on every call.
        if (disposing)
        {
            if (disposed == false)
            {
                canvas.Dispose();
                context.Dispose();
            }
        }
        disposed = true;
    }

    /// <summary>
    /// Releases all resources used by the renderer.
    /// </summary>
    public void Dispose()
    {
        DisposeResources(true);
        // The finalizer would only set the flag, so it is suppressed after an explicit Dispose.
        GC.SuppressFinalize(this);
    }

    ~BarChartRenderer()
    {
        DisposeResources(false);
    }
    #endregion
}
