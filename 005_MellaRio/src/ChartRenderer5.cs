/*
 * Draws a bar sparkline into a supplied bitmap through a render context. The constructor stores
 * the size, format and drawing targets, then calls LoadPoints, which reads each point's number,
 * sorts a copy and builds one ChartPoint per input. The sign class from SortUtil.CollectMatches
 * picks the offset, range and drawing path. Render lays out equal bars across the width, paints a
 * base colour and then any matching highlight colours over each bar, and returns the same bitmap
 * that Dispose later releases.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChartRenderer5 : IDisposable
{
    /// <summary>
    /// Supplies the on/off flags and colours that Render checks for each bar and for the axis line.
    /// </summary>
    private CellFormat8 format;
    private Bitmap bitmap;
    private RenderContext2 context;
    private int innerWidth;
    /// <summary>
    /// Vertical space for the bars, leaving 4 pixels at the top and bottom; Render starts bars at y
    /// 4 and adds 4 to the baseline.
    /// </summary>
    private int plotHeight;
    private int height;
    private int width;
    /// <summary>
    /// Holds one ChartPoint per input point, in input order; Render compares entries with the first
    /// and last items to find the end bars.
    /// </summary>
    private ArrayList points;
    /// <summary>
    /// Sorted copy of the point values, so the first and last entries are the extremes used for
    /// range, offset and highlight tests.
    /// </summary>
    private float[] values;
    private bool disposed;
    private MatchResult matchResult;
    /// <summary>
    /// Spread between the extreme values; every bar height is plotHeight times a point's offset
    /// divided by this.
    /// </summary>
    private float range;
    /// <summary>
    /// Offset subtracted from values in the Positive and Negative paths; it stays 0 for Mixed.
    /// </summary>
    private float baseValue;

    internal ChartRenderer5(CellFormat8 format, SparklinePoint[] dataPoints, int width, int height, Bitmap bitmap, RenderContext2 context)
    {
        this.format = format;
        // Takes away one gap of 0.3 * width / count, rounded to even: width 100 and 4 points give
        // 100 - round(7.5) = 92.
        this.innerWidth = width - Convert.ToInt32(0.3 * width - 0.3 * width / dataPoints.Length * (dataPoints.Length - 1));
        this.plotHeight = height - 8;
        this.height = height;
        this.width = width;
        this.points = new ArrayList();
        this.values = new float[dataPoints.Length];
        this.bitmap = bitmap;
        this.context = context;
        this.LoadPoints(dataPoints);
    }

    private void LoadPoints(SparklinePoint[] dataPoints)
    {
        int count = dataPoints.Length;
        this.matchResult = SortUtil.CollectMatches(dataPoints);
        // Integer division, so any remainder pixels fall to the right of the last slot.
        int slotWidth = this.width / count;

        for (int index = 0; index < count; index++)
        {
            SparklinePoint dataPoint = dataPoints[index];
            // A point whose text form is empty counts as 0 in the sorted values.
            if (string.Equals(dataPoint.ToString(), "", StringComparison.InvariantCultureIgnoreCase))
            {
                this.values[index] = 0f;
            }
            else
            {
                this.values[index] = Convert.ToSingle(dataPoint.ajze);
            }
        }

        // Sorting only changes values; dataPoints keeps its order, so the bars still follow the
        // input sequence.
        SortUtil.SortSingles(this.values);

        switch (this.matchResult)
        {
            case MatchResult.Mixed:
                // Mixed points keep their raw signed value, so a bar's height is measured from the
                // zero baseline that Render computes.
                this.range = this.values[0] - this.values[this.values.Length - 1];
                for (int n = 1; n <= count; n++)
                {
                    ChartPoint item = new ChartPoint();
                    // Slot centre in whole pixels: width 100 and 4 points give slotWidth 25, and
                    // the first centre is 25 - 12 = 13.
                    item.arjx = Convert.ToSingle(slotWidth * n - slotWidth / 2);
                    // When IsMatch is false, the point gets height value 1 rather than its own
                    // number.
                    item.arjy = SortUtil.IsMatch(dataPoints[n - 1])
                        ? Convert.ToSingle(dataPoints[n - 1].ajze)
                        : 1f;
                    this.points.Add(item);
                }
                break;

            case MatchResult.Positive:
                // The spread is converted to an int, so a fractional range is rounded before it
                // scales the bars.
                this.range = Convert.ToInt32(this.values[this.values.Length - 1] - this.values[0]);
                this.baseValue = this.values[0];
                for (int i = 1; i <= count; i++)
                {
                    ChartPoint item = new ChartPoint();
                    item.arjx = Convert.ToSingle(slotWidth * i - slotWidth / 2);
                    item.arjy = SortUtil.IsMatch(dataPoints[i - 1])
                        ? Convert.ToSingle(dataPoints[i - 1].ajze) - this.values[0]
                        : 1f;
                    this.points.Add(item);
                }
                break;

            case MatchResult.Negative:
                this.range = this.values[0] - this.values[count - 1];
                // The offset is taken from the other end of the sorted array than in the Positive
                // path, so the heights measure distance from values[count - 1].
                this.baseValue = this.values[count - 1];
                for (int i = 1; i <= count; i++)
                {
                    ChartPoint item = new ChartPoint();
                    item.arjx = Convert.ToSingle(slotWidth * i - slotWidth / 2);
                    item.arjy = SortUtil.IsMatch(dataPoints[i - 1])
                        ? Convert.ToSingle(dataPoints[i - 1].ajze) - this.values[count - 1]
                        : 1f;
                    this.points.Add(item);
                }
                break;
        }
    }

    internal Bitmap Render()
    {
        float baseline = 0f;
        this.context.__n5feceb66ffc86f38d952786c(SmoothingMode.HighQuality);

        switch (this.matchResult)
        {
            case MatchResult.Mixed:
            case MatchResult.Negative:
                // Only Mixed and Negative get this sequence of calls (180, then 0,0, then -1,1,
                // then 0,-height), so they draw in a different coordinate setup from Positive,
                // which gets only the 0,0 call.
                this.context.__n5feceb66ffc86f38d952786c(180f);
                this.context.__n4e07408562bedb8b60ce05c1(0f, 0f);
                this.context.__n6b86b273ff34fce19d6b804e(-1f, 1f);
                this.context.__n4e07408562bedb8b60ce05c1(0f, -this.height);
                // Zero line measured from the end value: plotHeight 22, end value -5 and range 10
                // give 22 * 5 / 10 + 4 = 15.
                baseline = Math.Abs(this.plotHeight * this.values[this.values.Length - 1] / this.range) + 4f;
                break;

            case MatchResult.Positive:
                this.context.__n4e07408562bedb8b60ce05c1(0f, 0f);
                baseline = Math.Abs(this.plotHeight * this.values[this.values.Length - 1] / this.range) + 4f;
                break;
        }

        // Works out to half of one gap: width 100 and 4 points give (30 - 7.5 * 3) / 2 = 3.75,
        // which centres the bars.
        float left = Convert.ToSingle((this.width * 0.3 - this.width * 0.3 / this.points.Count * (this.points.Count - 1)) / 2d);
        // Bars take 70 percent of the width and gaps the other 30: width 100 and 4 points give
        // bars 17.5 wide with gaps 7.5, so x steps by 25 from 3.75.
        float barWidth = Convert.ToSingle(this.width * 0.7 / this.points.Count);
        float gap = Convert.ToSingle(this.width * 0.3 / this.points.Count);
        int index = 0;

        foreach (ChartPoint point in this.points)
        {
            float x = left + (gap + barWidth) * index;
            float barHeight;

            switch (this.matchResult)
            {
                case MatchResult.Mixed:
                    // Each later DrawSignedBar call in this case covers the same rectangle, so the
                    // last matching condition sets the visible colour; barHeight is passed by
                    // reference and a negative point resets it.
                    barHeight = Math.Abs(this.plotHeight * (point.arjy / this.range));
                    if (this.format.zvf())
                    {
                        this.DrawSignedBar(Color.FromArgb(255, this.format.zvg().Color), x, baseline, barWidth, ref barHeight, point);
                    }
                    this.DrawSignedBar(Color.FromArgb(255, this.format.zvh().Color), x, baseline, barWidth, ref barHeight, point);
                    if (this.format.zvb() && point.Equals(this.points[0]))
                    {
                        this.DrawSignedBar(Color.FromArgb(255, this.format.zvc().Color), x, baseline, barWidth, ref barHeight, point);
                    }
                    if (this.format.zvd() && point.Equals(this.points[this.points.Count - 1]))
                    {
                        this.DrawSignedBar(Color.FromArgb(255, this.format.zve().Color), x, baseline, barWidth, ref barHeight, point);
                    }
                    // The low-end test compares the float value with the point's height rounded to
                    // an int, so only whole-number values can match exactly.
                    if (this.format.zuu() && Convert.ToSingle(this.values[0]) == Convert.ToInt32(point.arjy))
                    {
                        this.DrawSignedBar(Color.FromArgb(255, this.format.zuv().Color), x, baseline, barWidth, ref barHeight, point);
                    }
                    if (this.format.zuw() && Convert.ToSingle(this.values[this.values.Length - 1]) == Convert.ToInt32(point.arjy))
                    {
                        this.DrawSignedBar(Color.FromArgb(255, this.format.zux().Color), x, baseline, barWidth, ref barHeight, point);
                    }
                    if (this.format.zuy() && point.arjy < 0f)
                    {
                        this.DrawSignedBar(Color.FromArgb(255, this.format.zuz().Color), x, baseline, barWidth, ref barHeight, point);
                    }
                    break;

                case MatchResult.Positive:
                    // The extra pixel keeps a bar whose offset is 0 visible as a 1-pixel sliver.
                    barHeight = Math.Abs(this.plotHeight * point.arjy / this.range + 1f);
                    if (this.format.zvf())
                    {
                        this.DrawBar(Color.FromArgb(255, this.format.zvg().Color), x, 4f, barWidth, barHeight);
                    }
                    this.DrawBar(Color.FromArgb(255, this.format.zvh().Color), x, 4f, barWidth, barHeight);
                    if (this.format.zuy() && point.arjy < 0f)
                    {
                        this.DrawBar(Color.FromArgb(255, this.format.zuz().Color), x, 4f, barWidth, barHeight);
                    }
                    if (this.format.zvb() && point.Equals(this.points[0]))
                    {
                        this.DrawBar(Color.FromArgb(255, this.format.zvc().Color), x, 4f, barWidth, barHeight);
                    }
                    // Since baseValue equals values[0], the left side is 0 here, so this matches
                    // points whose offset rounds to 0.
                    if (this.format.zuu() && Convert.ToInt32(this.values[0] - this.baseValue) == Convert.ToInt32(point.arjy))
                    {
                        this.DrawBar(Color.FromArgb(255, this.format.zuv().Color), x, 4f, barWidth, barHeight);
                    }
                    if (this.format.zvd() && point.Equals(this.points[this.points.Count - 1]))
                    {
                        this.DrawBar(Color.FromArgb(255, this.format.zve().Color), x, 4f, barWidth, barHeight);
                    }
                    if (this.format.zuw() && Convert.ToInt32(this.values[this.values.Length - 1] - this.baseValue) == Convert.ToInt32(point.arjy))
                    {
                        this.DrawBar(Color.FromArgb(255, this.format.zux().Color), x, 4f, barWidth, barHeight);
                    }
                    break;

                case MatchResult.Negative:
                    barHeight = Math.Abs(this.plotHeight * point.arjy / this.range + 1f);
                    if (this.format.zvf())
                    {
                        // This overlay starts at y 0, while every other bar in this case starts at
                        // y 4.
                        this.DrawBar(Color.FromArgb(255, this.format.zvg().Color), x, 0f, barWidth, barHeight);
                    }
                    this.DrawBar(Color.FromArgb(255, this.format.zvh().Color), x, 4f, barWidth, barHeight);
                    if (this.format.zvb() && point.Equals(this.points[0]))
                    {
                        this.DrawBar(Color.FromArgb(255, this.format.zvc().Color), x, 4f, barWidth, barHeight);
                    }
                    if (this.format.zvd() && point.Equals(this.points[this.points.Count - 1]))
                    {
                        this.DrawBar(Color.FromArgb(255, this.format.zve().Color), x, 4f, barWidth, barHeight);
                    }
                    if (this.format.zuu() && Convert.ToInt32(this.values[0] - this.baseValue) == Convert.ToInt32(point.arjy))
                    {
                        this.DrawBar(Color.FromArgb(255, this.format.zuv().Color), x, 4f, barWidth, barHeight);
                    }
                    // Since baseValue equals values[count - 1] in this case, the left side is 0,
                    // so the match is any point whose offset rounds to 0.
                    if (this.format.zuw() && Convert.ToInt32(this.values[this.values.Length - 1] - this.baseValue) == Convert.ToInt32(point.arjy))
                    {
                        this.DrawBar(Color.FromArgb(255, this.format.zux().Color), x, 4f, barWidth, barHeight);
                    }
                    // Here the negative-point test is last, so its colour covers every earlier
                    // highlight, while in the Positive case later ones can cover it.
                    if (this.format.zuy() && point.arjy < 0f)
                    {
                        this.DrawBar(Color.FromArgb(255, this.format.zuz().Color), x, 4f, barWidth, barHeight);
                    }
                    break;
            }

            index++;
        }

        // Draws the zero line only for Mixed, where bars extend on both sides of the baseline; the
        // pen is disposed right after use.
        if (this.format.zvk() && this.matchResult == MatchResult.Mixed)
        {
            Pen pen = new Pen(Color.FromArgb(255, this.format.zva().Color), 0.5f);
            this.context.__n6b86b273ff34fce19d6b804e(pen, 0f, baseline, (float)this.width, baseline);
            pen.Dispose();
        }

        this.format.zvi();
        // The caller receives the bitmap field itself, which Dispose also disposes, so it must be
        // done with the image before the renderer is disposed.
        return this.bitmap;
    }

    private void DrawBar(Color color, float x, float y, float barWidth, float barHeight)
    {
        // Makes a new opaque brush for every bar and overlay.
        this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(color), x, y, barWidth, barHeight);
    }

    private void DrawSignedBar(Color color, float x, float baseline, float barWidth, ref float barHeight, ChartPoint point)
    {
        // Zero and positive values draw from the baseline with the height Render gave; negative
        // values recompute the height and start that many pixels before the baseline so the bar
        // ends on it.
        if (point.arjy >= 0f)
        {
            this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(color), x, baseline, barWidth, barHeight);
        }
        else
        {
            barHeight = Math.Abs(this.plotHeight * point.arjy / this.range);
            this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(color), x, baseline - barHeight, barWidth, Math.Abs(barHeight));
        }
    }

    public void Dispose()
    {
        this.Dispose7(true);
        GC.SuppressFinalize(this);
    }

    ~ChartRenderer5()
    {
        this.Dispose7(false);
    }

    /// <summary>
    /// The disposed flag makes repeat calls do nothing; the bitmap and context are released only
    /// when disposing is true, because the finalizer path must not touch other managed objects.
    /// </summary>
    protected virtual void Dispose7(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }
        if (disposing)
        {
            this.bitmap.Dispose();
            this.context.__n624b60c58c9d8bfb6ff1886c();
        }
        this.disposed = true;
    }
}
