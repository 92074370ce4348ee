/*
 * Draws a bar-style sparkline onto a bitmap the caller supplies, through a RenderContext2. The
 * constructor splits the width into equal bar slots, and LoadPoints turns the data points into
 * sorted values and positioned ChartPoints, with the layout chosen by SortUtil.CollectMatches.
 * Render then paints colour fills for each point in a fixed order, draws the optional axis and
 * returns the same bitmap. Dispose releases both that bitmap and the context, so the returned
 * bitmap must be used before the renderer is disposed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BarChartRenderer : IDisposable
{
	private CellFormat8 format;

	private Bitmap bitmap;

	private RenderContext2 context;

	private MatchResult matchResult;

	private int barAreaWidth;

	private int chartHeight;

	private int height;

	private int width;

	private float barSpacing;

	private float leftMargin;

	private float barWidth;

	private ArrayList points;

	private float[] values;

	private bool disposed;

	private float minValue;

	internal BarChartRenderer(CellFormat8 format, SparklinePoint[] dataPoints, int width, int height, Bitmap bitmap, RenderContext2 context)
	{
		int count = dataPoints.Length;
		this.format = format;
		// An empty dataPoints array makes width * 0.3 / count infinite, so Convert.ToInt32 throws
		// an OverflowException here.
		barAreaWidth = width - Convert.ToInt32(width * 0.3 - width * 0.3 / count * (count - 1));
		// This keeps 4 pixels above and below the chart, which matches the +4 offsets that Render
		// uses for bar tops and the axis.
		chartHeight = height - 8;
		this.height = height;
		this.width = width;
		points = new ArrayList();
		values = new float[count];
		this.bitmap = bitmap;
		// Each slot takes width/count: 70% of it is bar and 30% is gap. For width 100 and 4
		// points, barWidth is 17.5 and barSpacing is 7.5.
		barWidth = this.width * 0.7f / count;
		barSpacing = this.width * 0.3f / count;
		// This simplifies to half a gap. With the numbers above it is (30 - 22.5) / 2 = 3.75, so
		// bars start at 3.75, 28.75, 53.75 and 78.75, and the last one ends 3.75 from the right
		// edge.
		leftMargin = Convert.ToSingle((this.width * 0.3f - this.width * 0.3f / count * (count - 1)) / 2f);
		this.context = context;
		LoadPoints(dataPoints);
	}

	private void LoadPoints(SparklinePoint[] dataPoints)
	{
		matchResult = SortUtil.CollectMatches(dataPoints);
		int count = dataPoints.Length;
		for (int i = 0; i < count; i++)
		{
			SparklinePoint dataPoint = dataPoints[i];
			// A point whose text is empty counts as zero in the values used for low and high
			// matching.
			if (string.Equals(dataPoint.ToString(), string.Empty, StringComparison.InvariantCultureIgnoreCase))
			{
				values[i] = 0f;
			}
			else
			{
				values[i] = Convert.ToSingle(dataPoint.Value);
			}
		}
		// Render compares each bar against values[0] and the last element, so this sort must come
		// before any point is drawn.
		SortUtil.SortSingles(values);
		switch (matchResult)
		{
			case MatchResult.Less:
				minValue = Convert.ToInt32(values[0]);
				break;
			case MatchResult.Equal:
			case MatchResult.Greater:
				break;
			// For any other result no ChartPoints are built, so Render draws only the axis.
			default:
				return;
		}
		for (int i = 0; i < count; i++)
		{
			ChartPoint point = new ChartPoint();
			point.X = leftMargin + (barSpacing + barWidth) * i;
			// Points that SortUtil.IsMatch rejects get Y = 1, and that value then takes part in
			// the sign and low/high tests.
			point.Y = SortUtil.IsMatch(dataPoints[i]) ? Convert.ToSingle(dataPoints[i].Value) : 1f;
			points.Add(point);
		}
	}

	internal Bitmap Render()
	{
		float half = 0f;
		float top = 0f;
		context.SetSmoothingMode(SmoothingMode.HighQuality);
		// With Graphics-style prepended transforms, a point (x, y) ends up at (x, height - y).
		// This turns the drawing upside down for these two layouts, and the later axis line is
		// flipped with it.
		if (matchResult == MatchResult.Less || matchResult == MatchResult.Equal)
		{
			context.RotateTransform(180f);
			context.TranslateTransform(0f, 0f);
			context.ScaleTransform(-1f, 1f);
			context.TranslateTransform(0f, (float)(-height));
		}
		foreach (ChartPoint point in points)
		{
			float x = point.X;
			// chartHeight is an int, so the division truncates. For height 25, chartHeight is 17
			// and half is 8. Every bar has this fixed size, and the point's value only picks the
			// direction.
			half = chartHeight / 2;
			switch (matchResult)
			{
				case MatchResult.Less:
					top = Math.Abs(half) + 4f;
					if (format.ShowMarkers())
					{
						// Fills go on one after another over the same rectangle, so the last
						// matching highlight in this sequence is the colour that stays visible.
						FillColumn(Opaque(format.GetMarkersColor().Color), x, top, half, point.Y);
					}
					FillColumn(Opaque(format.GetSeriesColor().Color), x, top, half, point.Y);
					if (format.ShowFirstPoint() && point.Equals(points[0]))
					{
						FillColumn(Opaque(format.GetFirstPointColor().Color), x, top, half, point.Y);
					}
					if (format.ShowLastPoint() && point.Equals(points[points.Count - 1]))
					{
						FillColumn(Opaque(format.GetLastPointColor().Color), x, top, half, point.Y);
					}
					// Both sides are rounded with Convert.ToInt32 (banker's rounding), so a lowest
					// value of 2.4 also highlights a bar of 1.6 because both round to 2.
					if (format.ShowLowPoint() && Convert.ToInt32(values[0]) == Convert.ToInt32(point.Y))
					{
						FillColumn(Opaque(format.GetLowPointColor().Color), x, top, half, point.Y);
					}
					if (format.ShowHighPoint() && Convert.ToInt32(values[values.Length - 1]) == Convert.ToInt32(point.Y))
					{
						FillColumn(Opaque(format.GetHighPointColor().Color), x, top, half, point.Y);
					}
					if (format.ShowNegativePoints() && point.Y < 0f)
					{
						FillColumn(Opaque(format.GetNegativePointsColor().Color), x, top, half, point.Y);
					}
					break;
				// Every bar here is a block from y = 5 with no sign handling. Low is tested
				// against the last sorted value and high against the first, the reverse of the
				// other layouts.
				case MatchResult.Equal:
					if (format.ShowMarkers())
					{
						FillBlock(Opaque(format.GetMarkersColor().Color), x, half);
					}
					FillBlock(Opaque(format.GetSeriesColor().Color), x, half);
					if (format.ShowNegativePoints() && point.Y < 0f)
					{
						FillBlock(Opaque(format.GetNegativePointsColor().Color), x, half);
					}
					if (format.ShowFirstPoint() && point.Equals(points[0]))
					{
						FillBlock(Opaque(format.GetFirstPointColor().Color), x, half);
					}
					if (format.ShowLastPoint() && point.Equals(points[points.Count - 1]))
					{
						FillBlock(Opaque(format.GetLastPointColor().Color), x, half);
					}
					if (format.ShowLowPoint() && Convert.ToInt32(values[values.Length - 1]) == Convert.ToInt32(point.Y))
					{
						FillBlock(Opaque(format.GetLowPointColor().Color), x, half);
					}
					if (format.ShowHighPoint() && Convert.ToInt32(values[0]) == Convert.ToInt32(point.Y))
					{
						FillBlock(Opaque(format.GetHighPointColor().Color), x, half);
					}
					break;
				case MatchResult.Greater:
					// Bars start just below the top pad. Positive values get the full half height,
					// and other values use the value itself as the height.
					top = 4.5f;
					if (format.ShowMarkers())
					{
						FillBar(Opaque(format.GetMarkersColor().Color), x, top, half, point.Y);
					}
					FillBar(Opaque(format.GetSeriesColor().Color), x, top, half, point.Y);
					if (format.ShowFirstPoint() && point.Equals(points[0]))
					{
						FillBar(Opaque(format.GetFirstPointColor().Color), x, top, half, point.Y);
					}
					if (format.ShowLastPoint() && point.Equals(points[points.Count - 1]))
					{
						FillBar(Opaque(format.GetLastPointColor().Color), x, top, half, point.Y);
					}
					if (format.ShowLowPoint() && Convert.ToInt32(values[0]) == Convert.ToInt32(point.Y))
					{
						FillBar(Opaque(format.GetLowPointColor().Color), x, top, half, point.Y);
					}
					if (format.ShowHighPoint() && Convert.ToInt32(values[values.Length - 1]) == Convert.ToInt32(point.Y))
					{
						FillBar(Opaque(format.GetHighPointColor().Color), x, top, half, point.Y);
					}
					if (format.ShowNegativePoints() && point.Y < 0f)
					{
						FillBar(Opaque(format.GetNegativePointsColor().Color), x, top, half, point.Y);
					}
					break;
			}
		}
		if (format.ShowAxis())
		{
			// The axis sits at the vertical middle of the padded chart and spans the whole width.
			// The pen is released right after use.
			Pen pen = new Pen(Color.FromArgb(255, format.GetAxisColor().Color), 0.5f);
			context.DrawLine(pen, 0f, chartHeight / 2 + 4f, (float)width, chartHeight / 2 + 4f);
			pen.Dispose();
		}
		format.CompleteRender();
		return bitmap;
	}

	private static Color Opaque(Color color)
	{
		return Color.FromArgb(255, color);
	}

	/// <summary>
	/// A positive value fills downward from top and a negative one fills upward by half. Zero gives
	/// a rectangle of zero height.
	/// </summary>
	private void FillColumn(Color color, float x, float top, float half, float value)
	{
		if (value > 0f)
		{
			context.FillRectangle(new SolidBrush(color), x, top, barWidth, half);
		}
		else if (value != 0f)
		{
			context.FillRectangle(new SolidBrush(color), x, top - half, barWidth, half);
		}
		else
		{
			context.FillRectangle(new SolidBrush(color), x, top, barWidth, value);
		}
	}

	private void FillBar(Color color, float x, float top, float half, float value)
	{
		context.FillRectangle(new SolidBrush(color), x, top, barWidth, value > 0f ? half : value);
	}

	/// <summary>
	/// The value plays no part here: every block is half tall and starts at y = 5.
	/// </summary>
	private void FillBlock(Color color, float x, float half)
	{
		context.FillRectangle(new SolidBrush(color), x, 5f, barWidth, half);
	}

	public void Dispose()
	{
		Dispose5(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Only an explicit Dispose releases the bitmap and context. The flag makes later calls do
	/// nothing.
	/// </summary>
	protected virtual void Dispose5(bool disposing)
	{
		if (!disposed)
		{
			if (disposing)
			{
				bitmap.Dispose();
				context.Dispose();
			}
			disposed = true;
		}
	}

	/// <summary>
	/// The finalizer passes false, so it only sets the flag and never touches the managed bitmap or
	/// context.
	/// </summary>
	~BarChartRenderer()
	{
		Dispose5(false);
	}
}
