/*
 * Lays out a row of equal-width bars across a bitmap from an array of data points and passes them
 * to a shape context for output. The constructor derives bar width, gap and left margin from the
 * width and point count, then LoadPoints converts the data to floats, picks a trend and builds one
 * PlotPoint per bar. Render then works only from that stored state and returns the same bitmap it
 * was given. Disposing the renderer also disposes that bitmap and the context, so the returned
 * bitmap is unusable afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class SparklineRenderer : IDisposable
{
  private CellRangeFormat format;
  private Bitmap bitmap;
  private ShapeContext context;
  private TrendDirection trend;
  private int plotWidth;
  private int plotHeight;
  private int height;
  private int width;
  private float gapWidth;
  private float leftOffset;
  private float barWidth;
  private ArrayList points;
  private float[] values;
  private bool disposed;
  private float baseline;

  /// <summary>
  /// dataPoints must not be null, and an empty array divides by zero in the width maths. Bars take
  /// 70% of the width and gaps 30%, split evenly: for width 100 and 5 points, barWidth is 14,
  /// gapWidth is 6 and leftOffset is (30 - 6*4)/2 = 3, so bars start at 3, 23, 43, 63 and 83 and
  /// the last ends at 97.
  /// </summary>
  internal SparklineRenderer(CellRangeFormat format, DataPoint2[] dataPoints, int width, int height, Bitmap bitmap, ShapeContext context)
  {
    int length = dataPoints.Length;
    this.format = format;
    // Convert.ToInt32 rounds the leftover gap to the nearest integer (ties to even). For the
    // 100-wide, 5-point case this is 100 - 6 = 94.
    this.plotWidth = width - Convert.ToInt32((double) width * 0.3 - (double) width * 0.3 / (double) length * (double) (length - 1));
    this.plotHeight = height - 8;
    this.height = height;
    this.width = width;
    this.points = new ArrayList();
    this.values = new float[length];
    this.bitmap = bitmap;
    this.barWidth = (float) this.width * 0.7f / (float) length;
    this.gapWidth = (float) this.width * 0.3f / (float) length;
    this.leftOffset = Convert.ToSingle(((float) this.width * 0.3f - (float) this.width * 0.3f / (float) length * (float) (length - 1)) / 2f);
    this.context = context;
    this.LoadPoints(dataPoints);
  }

  private void LoadPoints(DataPoint2[] dataPoints)
  {
    // The trend is taken from the raw data points before any values are stored.
    this.trend = SeriesHelper.ebt(dataPoints);
    int length = dataPoints.Length;
    int index1 = 0;
    while (index1 < length)
    {
      DataPoint2 dataPoint = dataPoints[index1];
      // Points whose text equals this fixed marker string, ignoring case, count as zero rather
      // than being converted.
      if (string.Equals(dataPoint.ToString(), "实务", StringComparison.InvariantCultureIgnoreCase))
        this.values[index1] = 0.0f;
      else
        this.values[index1] = Convert.ToSingle(dataPoint.ahiw);
      ++index1;
    }
    SeriesHelper.ebt(this.values);
    // Any other trend returns before points are built, so Render then passes no bars at all.
    switch (this.trend)
    {
      case TrendDirection.Negative:
        // Only the Negative trend sets a baseline, from the first value rounded to an integer.
        this.baseline = (float) Convert.ToInt32(this.values[0]);
        break;
      case TrendDirection.Mixed:
      case TrendDirection.Positive:
        break;
      default:
        return;
    }
    for (int index2 = 1; index2 <= length; ++index2)
    {
      PlotPoint plotPoint = new PlotPoint();
      plotPoint.aoou = this.leftOffset + (this.gapWidth + this.barWidth) * (float) (index2 - 1);
      // Points that fail this check get a placeholder value of 1, which is positive and so takes
      // the full bar height in Render.
      if (SeriesHelper.ebt(dataPoints[index2 - 1]))
        plotPoint.aoov = Convert.ToSingle(dataPoints[index2 - 1].ahiw);
      else
        plotPoint.aoov = 1f;
      this.points.Add((object) plotPoint);
    }
  }

  internal Bitmap Render()
  {
    // For Negative and Mixed trends the context receives a fixed sequence of calls before any bar.
    this.context.__n5feceb66ffc86f38d952786c(SmoothingMode.HighQuality);
    switch (this.trend)
    {
      case TrendDirection.Negative:
      case TrendDirection.Mixed:
        this.context.__n5feceb66ffc86f38d952786c(180f);
        this.context.__n4e07408562bedb8b60ce05c1(0.0f, 0.0f);
        this.context.__n6b86b273ff34fce19d6b804e(-1f, 1f);
        this.context.__n4e07408562bedb8b60ce05c1(0.0f, (float) -this.height);
        break;
    }
    foreach (PlotPoint point in this.points)
    {
      float x = point.aoou;
      // The division is on integers, so an odd plotHeight drops its half: for height 31,
      // plotHeight 23 gives 11.
      float barHeight = this.plotHeight / 2;
      float y;
      float h;
      switch (this.trend)
      {
        case TrendDirection.Negative:
          // top equals plotHeight/2 + 4, the same y as the axis line below. Positive values start
          // there, negative ones move up by one bar height, and zero gets zero height.
          float top = Math.Abs(barHeight) + 4f;
          y = top;
          h = barHeight;
          if (!(point.aoov > 0.0f))
          {
            if (point.aoov != 0.0f)
              y = top - barHeight;
            else
              h = point.aoov;
          }
          break;
        case TrendDirection.Mixed:
          y = 5f;
          h = barHeight;
          break;
        case TrendDirection.Positive:
          y = 4.5f;
          // Zero or negative values use the value itself as the height, so only positive points
          // get a full bar.
          h = point.aoov > 0.0f ? barHeight : point.aoov;
          break;
        default:
          continue;
      }
      bool mixed = this.trend == TrendDirection.Mixed;
      if (this.format.xmr())
        this.context.__n6b86b273ff34fce19d6b804e((Brush) new SolidBrush(Color.FromArgb((int) byte.MaxValue, this.format.xms().Color)), x, y, this.barWidth, h);
      this.context.__n6b86b273ff34fce19d6b804e((Brush) new SolidBrush(Color.FromArgb((int) byte.MaxValue, this.format.xmt().Color)), x, y, this.barWidth, h);
      if (mixed && this.format.xmm() && point.aoov < 0.0f)
        this.context.__n6b86b273ff34fce19d6b804e((Brush) new SolidBrush(Color.FromArgb((int) byte.MaxValue, this.format.xmi().Color)), x, y, this.barWidth, h);
      if (this.format.xmn() && point.Equals(this.points[0]))
        this.context.__n6b86b273ff34fce19d6b804e((Brush) new SolidBrush(Color.FromArgb((int) byte.MaxValue, this.format.xmp().Color)), x, y, this.barWidth, h);
      if (this.format.xmq() && point.Equals(this.points[this.points.Count - 1]))
        this.context.__n6b86b273ff34fce19d6b804e((Brush) new SolidBrush(Color.FromArgb((int) byte.MaxValue, this.format.xmo().Color)), x, y, this.barWidth, h);
      // Both sides are rounded to integers before comparing, so 3.6 and 4.4 both match 4. The
      // first value is used unless the trend is Mixed, where the last is used instead.
      if (this.format.xmf() && Convert.ToInt32(this.values[mixed ? this.values.Length - 1 : 0]) == Convert.ToInt32(point.aoov))
        this.context.__n6b86b273ff34fce19d6b804e((Brush) new SolidBrush(Color.FromArgb((int) byte.MaxValue, this.format.xmh().Color)), x, y, this.barWidth, h);
      if (this.format.xmj() && Convert.ToInt32(this.values[mixed ? 0 : this.values.Length - 1]) == Convert.ToInt32(point.aoov))
        this.context.__n6b86b273ff34fce19d6b804e((Brush) new SolidBrush(Color.FromArgb((int) byte.MaxValue, this.format.xml().Color)), x, y, this.barWidth, h);
      if (!mixed && this.format.xmm() && point.aoov < 0.0f)
        this.context.__n6b86b273ff34fce19d6b804e((Brush) new SolidBrush(Color.FromArgb((int) byte.MaxValue, this.format.xmi().Color)), x, y, this.barWidth, h);
    }
    if (this.format.xmw())
    {
      Pen pen = new Pen(Color.FromArgb((int) byte.MaxValue, this.format.xmu().Color), 0.5f);
      // The axis line spans the full bitmap width at y = plotHeight/2 + 4.
      this.context.__n6b86b273ff34fce19d6b804e(pen, 0.0f, this.plotHeight / 2 + 4f, (float) this.width, this.plotHeight / 2 + 4f);
      pen.Dispose();
    }
    this.format.xmk();
    return this.bitmap;
  }

  public void Dispose()
  {
    this.Dispose3(true);
    GC.SuppressFinalize((object) this);
  }

  /// <summary>
  /// The disposed flag makes repeated calls do nothing. Managed objects are released only when
  /// called from Dispose, not from the finalizer.
  /// </summary>
  protected virtual void Dispose3(bool disposing)
  {
    if (this.disposed)
      return;
    if (disposing)
    {
      this.bitmap.Dispose();
      this.context.__n535fa30d7e25dd8a49f15367();
    }
    this.disposed = true;
  }

  ~SparklineRenderer()
  {
    this.Dispose3(false);
  }
}
