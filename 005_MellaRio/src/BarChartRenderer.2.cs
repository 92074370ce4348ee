/*
 * Draws one bar per sparkline point onto a bitmap that the caller supplies, through a
 * RenderContext. The constructor works out bar width, spacing and the side margin from the width
 * and the point count, then InitCalculate reads each point's value, sorts a copy and builds one
 * Bar per point with its x position. Render sets up the drawing transform for the render phase,
 * fills each bar in the series color and then in each enabled highlight color, and optionally
 * draws the axis line. It returns the same bitmap it was given, which Dispose later releases
 * together with the context.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Draws the bars of a small bar chart into a bitmap
/// </summary>
internal class BarChartRenderer : IDisposable
{
	#region Fields
	CellFormat8 chart;
	Bitmap bmp;
	RenderContext graph;
	RenderPhase phase;

	int frameWidth;
	/// <summary>
	/// Usable drawing height: the full height minus 8 pixels; half of it becomes the height of
	/// every bar.
	/// </summary>
	int frameHeight3D;
	int frameTop3D;
	int frameWidth3D;

	float spaceWidth;
	float gap;
	float maxPointWidth;
	ArrayList bars;
	/// <summary>
	/// Sorted copy of the point values; the highlight checks in Render compare each bar against
	/// index 0 and the last index.
	/// </summary>
	float[] sortedValues;
	bool Disposed = false;
	float minValue;
	#endregion

	#region Constructors

	internal BarChartRenderer(CellFormat8 chart, SparklinePoint[] points, int width, int height, Bitmap bitmap, RenderContext useGraph)
	{
		int count = points.Length;
		this.chart = chart;
		this.frameWidth = width - Convert.ToInt32(width * 0.3 - width * 0.3 / count * (count - 1));
		this.frameHeight3D = height - 8;
		this.frameTop3D = height;
		this.frameWidth3D = width;
		this.bars = new ArrayList();
		this.sortedValues = new float[count];
		this.bmp = bitmap;
		// Bars take 70% of the width and gaps take 30%. For example, width 100 and 4 points give
		// bars 17.5 wide with 7.5 between them.
		maxPointWidth = frameWidth3D * 0.7f / count;
		spaceWidth = frameWidth3D * 0.3f / count;
		// The 30% left over after count - 1 inner gaps is split over the two ends. For width 100
		// and 4 points this gives (30 - 22.5) / 2 = 3.75, so bars start at 3.75, 28.75, 53.75 and
		// 78.75, and the last one ends 3.75 short of the edge.
		gap = Convert.ToSingle((frameWidth3D * 0.3f - frameWidth3D * 0.3f / count * (count - 1)) / 2f);
		this.graph = useGraph;

		InitCalculate(points);
	}

	void InitCalculate(SparklinePoint[] points)
	{
		phase = ChartHelper.GetRenderPhase(points);
		int count = points.Length;
		SparklinePoint textItem = null;

		for (int i = 0; i < count; i++)
		{
			textItem = points[i];

			// A point whose text matches this string, ignoring case, counts as 0 in the sorted
			// values instead of being converted.
			if (string.Equals(textItem.ToString(), RecordTableEnumerator.b("", 2), StringComparison.InvariantCultureIgnoreCase))
			{
				sortedValues[i] = 0f;
			}
			else
			{
				sortedValues[i] = Convert.ToSingle(textItem.Value);
			}
		}

		ChartHelper.SortValues(sortedValues);

		switch (phase)
		{
			case RenderPhase.Negative:
				minValue = Convert.ToInt32(sortedValues[0]);
				break;

			case RenderPhase.Mixed:
			case RenderPhase.Positive:
				break;

			// For any other phase no bars are built, so Render draws only the optional axis.
			default:
				return;
		}

		for (int i = 1; i <= count; i++)
		{
			Bar bar = new Bar();

			bar.Position = gap + (spaceWidth + maxPointWidth) * (i - 1);
			if (ChartHelper.IsNumeric(points[i - 1]))
			{
				bar.Value = Convert.ToSingle(points[i - 1].Value);
			}
			else
			{
				// Non-numeric points still get a bar, with value 1, so they draw like positive
				// bars.
				bar.Value = 1f;
			}
			bars.Add(bar);
		}
	}

	#endregion

	#region Methods

	internal Bitmap Render()
	{
		float top = 0f;
		float barHeight = 0f;

		graph.SetSmoothingMode(SmoothingMode.HighQuality);

		// Rotating 180 degrees and then mirroring x amounts to flipping y; translating by the full
		// height keeps the flipped drawing on the bitmap.
		if (phase == RenderPhase.Negative ||
			phase == RenderPhase.Mixed)
		{
			// reverse graphic object;
			graph.RotateTransform(180f);
			graph.TranslateTransform(0f, 0f);
			graph.ScaleTransform(-1f, 1f);
			graph.TranslateTransform(0f, (float)(-frameTop3D));
		}

		foreach (Bar bar in bars)
		{
			float x = bar.Position;
			// Integer division, so every bar has the same height. For example, height 20 gives
			// frameHeight3D 12 and a bar height of 6. A bar's value only decides its direction or
			// whether it is drawn at zero height.
			barHeight = frameHeight3D / 2;

			switch (phase)
			{
				case RenderPhase.Negative:
					top = Math.Abs(barHeight) + 4f;

					// The fills that follow all cover the same rectangle, so the last enabled
					// highlight that matches a bar is the color that shows.
					if (chart.ShowMarkers())
						FillFlippedBar(Color.FromArgb(255, chart.MarkersColor().Color), x, top, barHeight, bar.Value);

					FillFlippedBar(Color.FromArgb(255, chart.SeriesColor().Color), x, top, barHeight, bar.Value);

					if (chart.ShowFirstPoint() && bar.Equals(bars[0]))
						FillFlippedBar(Color.FromArgb(255, chart.FirstPointColor().Color), x, top, barHeight, bar.Value);

					if (chart.ShowLastPoint() && bar.Equals(bars[bars.Count - 1]))
						FillFlippedBar(Color.FromArgb(255, chart.LastPointColor().Color), x, top, barHeight, bar.Value);

					// Values are rounded to integers before comparing, so several bars can match.
					// For example, with a minimum of 1.6, a bar of 2.4 also counts as low, because
					// both round to 2.
					if (chart.ShowLowPoint() && Convert.ToInt32(sortedValues[0]) == Convert.ToInt32(bar.Value))
						FillFlippedBar(Color.FromArgb(255, chart.LowPointColor().Color), x, top, barHeight, bar.Value);

					if (chart.ShowHighPoint() && Convert.ToInt32(sortedValues[sortedValues.Length - 1]) == Convert.ToInt32(bar.Value))
						FillFlippedBar(Color.FromArgb(255, chart.HighPointColor().Color), x, top, barHeight, bar.Value);

					if (chart.ShowNegativePoints() && bar.Value < 0f)
						FillFlippedBar(Color.FromArgb(255, chart.NegativePointColor().Color), x, top, barHeight, bar.Value);
					break;

				// Mixed bars all start at y = 5 with the same height whatever their sign, within
				// the flipped transform.
				case RenderPhase.Mixed:
					if (chart.ShowMarkers())
						graph.FillRectangle(new SolidBrush(Color.FromArgb(255, chart.MarkersColor().Color)), x, 5f, maxPointWidth, barHeight);

					graph.FillRectangle(new SolidBrush(Color.FromArgb(255, chart.SeriesColor().Color)), x, 5f, maxPointWidth, barHeight);

					if (chart.ShowNegativePoints() && bar.Value < 0f)
						graph.FillRectangle(new SolidBrush(Color.FromArgb(255, chart.NegativePointColor().Color)), x, 5f, maxPointWidth, barHeight);

					if (chart.ShowFirstPoint() && bar.Equals(bars[0]))
						graph.FillRectangle(new SolidBrush(Color.FromArgb(255, chart.FirstPointColor().Color)), x, 5f, maxPointWidth, barHeight);

					if (chart.ShowLastPoint() && bar.Equals(bars[bars.Count - 1]))
						graph.FillRectangle(new SolidBrush(Color.FromArgb(255, chart.LastPointColor().Color)), x, 5f, maxPointWidth, barHeight);

					if (chart.ShowLowPoint() && Convert.ToInt32(sortedValues[sortedValues.Length - 1]) == Convert.ToInt32(bar.Value))
						graph.FillRectangle(new SolidBrush(Color.FromArgb(255, chart.LowPointColor().Color)), x, 5f, maxPointWidth, barHeight);

					if (chart.ShowHighPoint() && Convert.ToInt32(sortedValues[0]) == Convert.ToInt32(bar.Value))
						graph.FillRectangle(new SolidBrush(Color.FromArgb(255, chart.HighPointColor().Color)), x, 5f, maxPointWidth, barHeight);
					break;

				case RenderPhase.Positive:
					float columnTop = 4.5f;

					if (chart.ShowMarkers())
						FillColumn(Color.FromArgb(255, chart.MarkersColor().Color), x, columnTop, barHeight, bar.Value);

					FillColumn(Color.FromArgb(255, chart.SeriesColor().Color), x, columnTop, barHeight, bar.Value);

					if (chart.ShowFirstPoint() && bar.Equals(bars[0]))
						FillColumn(Color.FromArgb(255, chart.FirstPointColor().Color), x, columnTop, barHeight, bar.Value);

					if (chart.ShowLastPoint() && bar.Equals(bars[bars.Count - 1]))
						FillColumn(Color.FromArgb(255, chart.LastPointColor().Color), x, columnTop, barHeight, bar.Value);

					if (chart.ShowLowPoint() && Convert.ToInt32(sortedValues[0]) == Convert.ToInt32(bar.Value))
						FillColumn(Color.FromArgb(255, chart.LowPointColor().Color), x, columnTop, barHeight, bar.Value);

					if (chart.ShowHighPoint() && Convert.ToInt32(sortedValues[sortedValues.Length - 1]) == Convert.ToInt32(bar.Value))
						FillColumn(Color.FromArgb(255, chart.HighPointColor().Color), x, columnTop, barHeight, bar.Value);

					if (chart.ShowNegativePoints() && bar.Value < 0f)
						FillColumn(Color.FromArgb(255, chart.NegativePointColor().Color), x, columnTop, barHeight, bar.Value);
					break;
			}
		}

		if (chart.ShowAxis())
		{
			Pen zeroPen = new Pen(Color.FromArgb(255, chart.AxisColor().Color), 0.5f);
			// The axis is drawn last so it stays visible over the bars, at the same y as the
			// negative-phase baseline.
			graph.DrawLine(zeroPen, 0f, frameHeight3D / 2 + 4f, (float)frameWidth3D, frameHeight3D / 2 + 4f);
			zeroPen.Dispose();
		}

		chart.FinishRender();
		return bmp;
	}

	/// <summary>
	/// A positive value draws the bar from top downward, a negative one from top - barHeight up to
	/// top, and zero passes the value itself, 0, as the height.
	/// </summary>
	void FillFlippedBar(Color color, float x, float top, float barHeight, float value)
	{
		if (value > 0f)
			graph.FillRectangle(new SolidBrush(color), x, top, maxPointWidth, barHeight);
		else if (value != 0f)
			graph.FillRectangle(new SolidBrush(color), x, top - barHeight, maxPointWidth, barHeight);
		else
			graph.FillRectangle(new SolidBrush(color), x, top, maxPointWidth, value);
	}

	/// <summary>
	/// Only positive values get the full bar height; zero or negative values are passed straight
	/// through as the rectangle height.
	/// </summary>
	void FillColumn(Color color, float x, float top, float barHeight, float value)
	{
		if (value > 0f)
			graph.FillRectangle(new SolidBrush(color), x, top, maxPointWidth, barHeight);
		else
			graph.FillRectangle(new SolidBrush(color), x, top, maxPointWidth, value);
	}
	#endregion

	#region IDisposable Members
	/// <summary>
	/// Disposes the allocated resources
	/// </summary>
	public void Dispose()
	{
		// The bitmap disposed here is the same object that Render returns, so callers must finish
		// with it before disposing the renderer.
		Dispose7(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Disposes the allocated resources
	/// </summary>
	protected virtual void Dispose7(bool disposing)
	{
		// The flag makes repeated calls do nothing, so the bitmap and context are disposed at most
		// once.
		if (Disposed)
			return;

		if (disposing)
		{
			bmp.Dispose();
			graph.Dispose();
		}

		Disposed = true;
	}

	/// <summary>
	/// Finalize destroyer
	/// </summary>
	~BarChartRenderer()
	{
		// The finalizer passes false, so the bitmap and context are left alone and only the flag
		// is set.
		Dispose7(false);
	}
	#endregion
}
