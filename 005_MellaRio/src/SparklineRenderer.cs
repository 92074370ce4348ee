internal partial class SparklineRenderer : System.IDisposable
{
    private CellFormat8 format;
    
    private SparklinePoint[] dataPoints;
    
    private System.Drawing.Bitmap bitmap;
    
    private RenderContext2 context;
    
    private int adjustedWidth;
    
    private int plotHeight;
    
    private int height;
    
    private int width;
    
    private float offsetX;
    
    private float offsetY;
    
    private System.Collections.ArrayList points;

    private float[] values;
    
    private bool disposed;
    
    private MatchResult matchResult;
    
    private float valueRange;
    
    private float baseValue;
    
    internal SparklineRenderer(CellFormat8 format, SparklinePoint[] dataPoints, int width, int height, System.Drawing.Bitmap bitmap, RenderContext2 context)
    {
        this.format = format;
        this.dataPoints = dataPoints;
        // The subtracted amount simplifies to 30% of width divided by the point count, rounded to
        // an int; for width 100 and 5 points, 30 - 6 * 4 = 6, so adjustedWidth is 94. An empty
        // dataPoints array makes this conversion throw before BuildPoints runs.
        this.adjustedWidth = width - System.Convert.ToInt32(width * 0.3 - width * 0.3 / dataPoints.Length * (dataPoints.Length - 1));
        // Eight pixels are held back so that the +4f added to every y coordinate in Render leaves
        // a 4-pixel margin at the top and at the bottom.
        this.plotHeight = (height - 8);
        this.height = height;
        this.width = width;
        this.points = new System.Collections.ArrayList();
        this.values = new float[dataPoints.Length];
        this.bitmap = bitmap;
        this.context = context;
        // Building the points here means Render can be called straight away, and it relies on
        // matchResult, valueRange and baseValue having been set.
        this.BuildPoints(dataPoints);
    }
    
    /// <summary>
    /// Fills values with a sorted copy of the numbers, picks the range and base for the current
    /// match result, then builds one ChartPoint per input, evenly spaced across width.
    /// </summary>
    private void BuildPoints(SparklinePoint[] dataPoints)
    {
        int count = dataPoints.Length;
        // The result chosen here selects the scaling branch both here and in every switch in
        // Render.
        this.matchResult = SortUtil.CollectMatches(dataPoints);
        // Integer division; for width 100 and 4 points the step is 25 and the x positions come out
        // as 13, 38, 63 and 88, because step / 2 truncates to 12. If there are more points than
        // pixels, step is 0 and every x is 0.
        int step = (this.width / count);
        for (int index = 0; index < count; index++)
        {
            SparklinePoint point = dataPoints[index];
            // A point whose text matches this string counts as 0 in the sorted values but still
            // gets its own ChartPoint below.
            if (string.Equals(point.ToString(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), System.StringComparison.InvariantCultureIgnoreCase))
            {
                this.values[index] = 0f;
            }
            else
            {
                this.values[index] = System.Convert.ToSingle(point.ajze);
            }
        }

        // Sorting puts the extremes at the two ends of the array. Each case below takes valueRange
        // as the gap between those ends and baseValue as one end, so point heights become offsets
        // from that base.
        SortUtil.SortSingles(this.values);
        switch (this.matchResult)
        {
            case MatchResult.Mixed:
                this.valueRange = (this.values[0] - this.values[(this.values.Length - 1)]);
                this.baseValue = this.values[(this.values.Length - 1)];
                break;
            case MatchResult.Positive:
                this.valueRange = (this.values[(this.values.Length - 1)] - this.values[0]);
                this.baseValue = this.values[0];
                break;
            case MatchResult.Negative:
                this.valueRange = (this.values[0] - this.values[(count - 1)]);
                this.baseValue = this.values[(count - 1)];
                break;
            default:
                // For any other match result no ChartPoints are added.
                return;
        }

        for (int position = 1; position <= count; position++)
        {
            ChartPoint chartPoint = new ChartPoint();
            chartPoint.arjx = System.Convert.ToSingle(step * position - step / 2);
            // Points that SortUtil.IsMatch rejects get a fixed height of 1 instead of an offset
            // from baseValue.
            if (SortUtil.IsMatch(dataPoints[(position - 1)]))
            {
                chartPoint.arjy = System.Convert.ToSingle(dataPoints[(position - 1)].ajze) - this.baseValue;
            }
            else
            {
                chartPoint.arjy = 1f;
            }

            this.points.Add(chartPoint);
        }
    }
    
    /// <summary>
    /// Sets up the context for the match result, draws a line from each point to the next with
    /// optional markers, optionally draws an axis line, and returns the same bitmap given to the
    /// constructor.
    /// </summary>
    internal System.Drawing.Bitmap Render()
    {
        float axisY = 0f;
        switch (this.matchResult)
        {
            case MatchResult.Mixed:
                this.context.__n4e07408562bedb8b60ce05c1(0f, 0f);
                // For example, with plotHeight 22, a last sorted value of -5 and valueRange 20,
                // the result is 22 - 5.5 + 4 = 20.5.
                axisY = this.plotHeight - System.Math.Abs(this.plotHeight * this.values[(this.values.Length - 1)] / this.valueRange) + 4f;
                break;
            case MatchResult.Positive:
                this.context.__n4e07408562bedb8b60ce05c1(0f, 0f);
                axisY = System.Math.Abs(this.plotHeight * this.values[(this.values.Length - 1)] / this.valueRange) + 4f;
                break;
            case MatchResult.Negative:
                // The Negative case makes extra context calls, including a shift by -height,
                // before drawing with the same +4 formulas as Positive.
                this.context.__n5feceb66ffc86f38d952786c(180f);
                this.context.__n4e07408562bedb8b60ce05c1(0f, 0f);
                this.context.__n6b86b273ff34fce19d6b804e(-1f, 1f);
                this.context.__n4e07408562bedb8b60ce05c1(0f, -(float)this.height);
                axisY = System.Math.Abs(this.plotHeight * this.values[(this.values.Length - 1)] / this.valueRange) + 4f;
                break;
        }

        // previous starts as a copy of the first point, so the first segment has zero length; it
        // still lets the first point's markers be drawn.
        ChartPoint previous = new ChartPoint();
        previous.arjx = ((ChartPoint)this.points[0]).arjx;
        previous.arjy = ((ChartPoint)this.points[0]).arjy;
        foreach (ChartPoint current in this.points)
        {
            float startX;
            float startY;
            float endX;
            float endY;
            float markerX;
            float markerY;
            float markerSize;
            // A new pen is made for each segment, with alpha forced to 255 so only the RGB of the
            // format colour is used, and it is disposed at the end of the iteration.
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(255, this.format.zvh().Color));
            switch (this.matchResult)
            {
                case MatchResult.Mixed:
                    startX = (previous.arjx - this.offsetX);
                    // Mixed subtracts the scaled height from plotHeight, so larger values sit
                    // higher. With plotHeight 22, valueRange 20 and a height of 10, y = 22 - (11 -
                    // 4) = 15.
                    startY = this.plotHeight - (this.plotHeight * (previous.arjy - this.offsetY) * (1f / this.valueRange) - 4f);
                    endX = (current.arjx - this.offsetX);
                    endY = this.plotHeight - (this.plotHeight * (current.arjy - this.offsetY) * (1f / this.valueRange) - 4f);
                    // Markers are 3x3 squares placed just up and to the left of the segment end.
                    // Fills that come later in each case paint over earlier ones at the same spot.
                    markerX = (endX - 1f);
                    markerY = (endY - 2f);
                    markerSize = 3f;
                    this.context.__n6b86b273ff34fce19d6b804e(pen, startX, startY, endX, endY);
                    if (this.format.zvf())
                    {
                        this.FillMarker(this.format.zvg().Color, markerX, markerY, markerSize);
                    }

                    if (this.format.zvb() && current.Equals(this.points[0]))
                    {
                        this.FillMarker(this.format.zvc().Color, markerX, markerY, markerSize);
                    }

                    if (this.format.zvd() && current.Equals(this.points[(this.points.Count - 1)]))
                    {
                        this.FillMarker(this.format.zve().Color, markerX, markerY, markerSize);
                    }

                    // Mixed finds high and low points by exact float equality, while the other
                    // cases compare values after Convert.ToInt32 rounding.
                    if (this.format.zuu() && System.Convert.ToSingle(this.values[0] - this.baseValue) == current.arjy)
                    {
                        this.FillMarker(this.format.zuv().Color, markerX, markerY, markerSize);
                    }

                    if (this.format.zuw() && System.Convert.ToSingle(this.values[(this.values.Length - 1)] - this.baseValue) == current.arjy)
                    {
                        this.FillMarker(this.format.zux().Color, markerX, markerY, markerSize);
                    }

                    if (this.format.zuy() && current.arjy < 0f)
                    {
                        this.FillMarker(this.format.zuz().Color, markerX, markerY, markerSize);
                    }

                    break;

                case MatchResult.Positive:
                    startX = (previous.arjx - this.offsetX);
                    startY = this.plotHeight * (previous.arjy - this.offsetY) / this.valueRange + 4f;
                    endX = (current.arjx - this.offsetX);
                    endY = this.plotHeight * (current.arjy - this.offsetY) / this.valueRange + 4f;
                    this.context.__n6b86b273ff34fce19d6b804e(pen, startX, startY, endX, endY);
                    markerX = (endX - 1f);
                    markerY = (endY - 2f);
                    markerSize = 3f;
                    if (this.format.zvf())
                    {
                        this.FillMarker(this.format.zvg().Color, markerX, markerY, markerSize);
                    }

                    if (this.format.zuy() && current.arjy < 0f)
                    {
                        this.FillMarker(this.format.zuz().Color, markerX, markerY, markerSize);
                    }

                    if (this.format.zvb() && current.Equals(this.points[0]))
                    {
                        this.FillMarker(this.format.zvc().Color, markerX, markerY, markerSize);
                    }

                    // Comparing rounded ints also matches a point whose value is close to the
                    // extreme; for example, 3.4 and 2.6 both round to 3.
                    if (this.format.zuu() && System.Convert.ToInt32(this.values[(this.values.Length - 1)] - this.baseValue) == System.Convert.ToInt32(current.arjy))
                    {
                        this.FillMarker(this.format.zuv().Color, markerX, markerY, markerSize);
                    }

                    if (this.format.zvd() && current.Equals(this.points[(this.points.Count - 1)]))
                    {
                        this.FillMarker(this.format.zve().Color, markerX, markerY, markerSize);
                    }

                    if (this.format.zuw() && System.Convert.ToInt32(this.values[0] - this.baseValue) == System.Convert.ToInt32(current.arjy))
                    {
                        this.FillMarker(this.format.zux().Color, markerX, markerY, markerSize);
                    }

                    break;

                case MatchResult.Negative:
                    startX = (previous.arjx - this.offsetX);
                    startY = this.plotHeight * (previous.arjy - this.offsetY) * (1f / this.valueRange) + 4f;
                    endX = (current.arjx - this.offsetX);
                    endY = this.plotHeight * (current.arjy - this.offsetY) * (1f / this.valueRange) + 4f;
                    markerX = (endX - 1f);
                    markerY = (endY - 2f);
                    markerSize = 3f;
                    // If valueRange is 0 and a point sits at the offset, then 0 * (1 / 0) is NaN.
                    // Such a segment is skipped with continue, which also skips the pen disposal
                    // and the update of previous below.
                    if (float.IsNaN(startX) || float.IsNaN(endX) || float.IsNaN(startY) || float.IsNaN(endY))
                    {
                        continue;
                    }

                    this.context.__n6b86b273ff34fce19d6b804e(pen, startX, startY, endX, endY);
                    if (this.format.zvf())
                    {
                        this.FillMarker(this.format.zvg().Color, markerX, markerY, markerSize);
                    }

                    if (this.format.zvb() && current.Equals(this.points[0]))
                    {
                        this.FillMarker(this.format.zvc().Color, markerX, markerY, markerSize);
                    }

                    if (this.format.zvd() && current.Equals(this.points[(this.points.Count - 1)]))
                    {
                        this.FillMarker(this.format.zve().Color, markerX, markerY, markerSize);
                    }

                    if (this.format.zuu() && System.Convert.ToInt32(this.values[0] - this.baseValue) == System.Convert.ToInt32(current.arjy))
                    {
                        this.FillMarker(this.format.zuv().Color, markerX, markerY, markerSize);
                    }

                    if (this.format.zuw() && System.Convert.ToInt32(this.values[(this.values.Length - 1)] - this.baseValue) == System.Convert.ToInt32(current.arjy))
                    {
                        this.FillMarker(this.format.zux().Color, markerX, markerY, markerSize);
                    }

                    if (this.format.zuy() && current.arjy < 0f)
                    {
                        this.FillMarker(this.format.zuz().Color, markerX, markerY, markerSize);
                    }

                    break;
            }

            pen.Dispose();
            previous = current;
        }

        // The axis line is drawn only for mixed data. It crosses the whole width at the axisY
        // worked out before the loop, using a 0.5-width pen.
        if (this.format.zvk() && this.matchResult == MatchResult.Mixed)
        {
            System.Drawing.Pen axisPen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(255, this.format.zva().Color), 0.5f);
            this.context.__n6b86b273ff34fce19d6b804e(axisPen, 0f, axisY, this.width, axisY);
            axisPen.Dispose();
        }

        this.format.zvi();
        // The returned bitmap is the same object that Dispose releases, so callers must not use it
        // after disposing this renderer.
        return this.bitmap;
    }

    /// <summary>
    /// Each call makes a new SolidBrush at full opacity and fills a square of the given size at (x,
    /// y).
    /// </summary>
    private void FillMarker(System.Drawing.Color color, float x, float y, float size)
    {
        this.context.__n5feceb66ffc86f38d952786c(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255, color)), x, y, size, size);
    }
    
    public void Dispose()
    {
        // Passing true releases the bitmap and the context. SuppressFinalize then stops the
        // finalizer from running ReleaseResources again.
        this.ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }
    
    protected virtual void ReleaseResources(bool disposing)
    {
        // The disposed flag makes repeated Dispose calls do nothing.
        if (this.disposed)
        {
            return;
        }

        // The bitmap and context are touched only on an explicit Dispose, never from the finalizer
        // path.
        if (disposing)
        {
            this.bitmap.Dispose();
            this.context.__n624b60c58c9d8bfb6ff1886c();
        }

        this.disposed = true;
    }
    
    ~SparklineRenderer()
    {
        // Passing false skips the managed bitmap and context; it only marks the instance as
        // disposed.
        this.ReleaseResources(false);
    }
}
