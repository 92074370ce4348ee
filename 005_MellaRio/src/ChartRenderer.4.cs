/*
 * Draws a line sparkline onto a bitmap that the caller supplies, through a RenderContext. The
 * constructor sizes the plot and calls BuildPoints. BuildPoints asks SeriesMath.fln for a trend
 * direction and turns each point into a PlotPoint: a slot-centred x and a value measured from a
 * reference value. Render picks a transform and vertical scale for that direction, draws a segment
 * from each point to the one before it, adds markers chosen by theme flags, and returns the same
 * bitmap. Dispose releases that bitmap and the context.
 */
using System;
using System.Collections;
using System.Drawing;

using MellaRio.Core.Spreadsheet.Collections;

internal class ChartRenderer : IDisposable
{
	private ChartTheme theme;
	private SparklinePoint[] dataPoints;
	private Bitmap bitmap;
	private RenderContext context;
	private int plotWidth;
	private int plotHeight;
	private int height;
	private int width;
	private float offsetX;
	private float offsetY;
	private ArrayList plotPoints;
	private float[] values;
	private bool disposed;
	private TrendDirection direction;
	private float valueRange;
	private float baseValue;
	internal ChartRenderer(ChartTheme chartTheme, SparklinePoint[] points, int chartWidth, int chartHeight, Bitmap image, RenderContext renderContext)
	{
		theme = chartTheme;
		dataPoints = points;
		// This reduces to chartWidth - 0.3*chartWidth/n: for width 100 and 5 points, 30 - 6*4 = 6
		// gives 94. An empty array makes the double infinite, so Convert.ToInt32 throws.
		plotWidth = chartWidth - Convert.ToInt32(chartWidth * 0.3 - (chartWidth * 0.3 / points.Length) * (points.Length - 1));
		// Leaves a 4-pixel band above and below, matching the +4f that Render adds to each y.
		plotHeight = chartHeight - 8;
		height = chartHeight;
		width = chartWidth;
		plotPoints = new ArrayList();
		values = new float[points.Length];
		bitmap = image;
		context = renderContext;
		BuildPoints(points);
	}

	private void BuildPoints(SparklinePoint[] points)
	{
		int num = points.Length;
		direction = SeriesMath.fln(points);
		// Integer slot width per point; for width 100 and 4 points it is 25.
		int num2 = width / num;
		int num3 = 0;
		foreach (SparklinePoint point in points)
		{
			// Points whose text matches the string from RecordTableEnumerator.b, ignoring case,
			// are stored as 0 instead of being converted.
			if (!string.Equals(point.ToString(), RecordTableEnumerator.b(" vermaak", 4), StringComparison.InvariantCultureIgnoreCase))
			{
				values[num3] = Convert.ToSingle(point.aixi);
			}
			else
			{
				values[num3] = 0f;
			}
			num3++;
		}
		SeriesMath.fln(values);
		float reference;
		// For each direction, valueRange is the span between the first and last value and
		// baseValue is the lower end. With values 2, 5, 9 ascending, the range is 7 and the base
		// is 2. Any other direction returns with plotPoints empty and both fields at zero.
		switch (direction)
		{
		case TrendDirection.Descending:
		{
			valueRange = values[0] - values[values.Length - 1];
			baseValue = values[values.Length - 1];
			reference = values[num - 1];
			break;
		}
		case TrendDirection.Ascending:
		{
			valueRange = values[values.Length - 1] - values[0];
			baseValue = values[0];
			reference = values[0];
			break;
		}
		case TrendDirection.Inverted:
		{
			valueRange = values[0] - values[num - 1];
			baseValue = values[num - 1];
			reference = values[num - 1];
			break;
		}
		default:
			return;
		}
		for (int j = 1; j <= num; j++)
		{
			// Reads the raw aixi of the point, not values, so the zero substitution above does not
			// apply to y offsets.
			if (SeriesMath.fln(points[j - 1]))
			{
				PlotPoint valuePoint = new PlotPoint();
				// Centre of slot j: with a slot of 25, j=1 gives 25-12=13 and j=4 gives 88.
				valuePoint.aqed = Convert.ToSingle((num2 * j) - (num2 / 2));
				valuePoint.aqee = Convert.ToSingle(points[j - 1].aixi) - reference;
				plotPoints.Add(valuePoint);
			}
			else
			{
				PlotPoint emptyPoint = new PlotPoint();
				emptyPoint.aqed = Convert.ToSingle((num2 * j) - (num2 / 2));
				// Points rejected by SeriesMath.fln get a fixed offset of 1 rather than a value.
				emptyPoint.aqee = 1f;
				plotPoints.Add(emptyPoint);
			}
		}
	}

	internal Bitmap Render()
	{
		float baseline = 0f;
		switch (direction)
		{
		case TrendDirection.Descending:
			context.translateTransform(0f, 0f);
			// Ascending example with plotHeight 22: for the values 9, 5, 2, 22 - |22*2/7| + 4 is
			// about 19.71. Only the Descending baseline is drawn, at the end.
			baseline = plotHeight - Math.Abs(plotHeight * values[values.Length - 1] / valueRange) + 4f;
			break;
		case TrendDirection.Ascending:
			context.translateTransform(0f, 0f);
			baseline = Math.Abs(plotHeight * values[values.Length - 1] / valueRange) + 4f;
			break;
		// Rotating 180 degrees and then mirroring x flips the drawing vertically; the last
		// translate moves it back into the bitmap.
		case TrendDirection.Inverted:
			context.rotateTransform(180f);
			context.translateTransform(0f, 0f);
			context.scaleTransform(-1f, 1f);
			context.translateTransform(0f, -height);
			baseline = Math.Abs(plotHeight * values[values.Length - 1] / valueRange) + 4f;
			break;
		}

		// Starts as a copy of the first point, so the first segment has zero length and only its
		// markers show.
		PlotPoint previous = new PlotPoint();
		previous.aqed = ((PlotPoint) plotPoints[0]).aqed;
		previous.aqee = ((PlotPoint) plotPoints[0]).aqee;
		foreach (PlotPoint point in plotPoints)
		{
			Pen pen = new Pen(Color.FromArgb(0xff, theme.zar().Color));
			float x1, y1, x2, y2;
			float markerX, markerY, markerSize;
			switch (direction)
			{
			case TrendDirection.Descending:
			{
				x1 = previous.aqed - offsetX;
				// offsetX and offsetY are never assigned in this class, so they stay 0. For 9, 5,
				// 2 (offsets 7, 3, 0, range 7, plotHeight 22), the first point lands at y=4 and
				// the last at y=26.
				y1 = plotHeight - (plotHeight * (previous.aqee - offsetY) * (1f / valueRange) - 4f);
				x2 = point.aqed - offsetX;
				y2 = plotHeight - (plotHeight * (point.aqee - offsetY) * (1f / valueRange) - 4f);
				// The marker box is shifted up and left so the 3-pixel ellipse sits over the line
				// end. Later fills paint over earlier ones, so the order of the checks decides
				// which colour wins.
				markerX = x2 - 1f;
				markerY = y2 - 2f;
				markerSize = 3f;
				context.drawLine(pen, x1, y1, x2, y2);
				if (theme.zap())
				{
					FillMarker(Color.FromArgb(0xff, theme.zaq().Color), markerX, markerY, markerSize);
				}
				if (theme.zal() && point.Equals(plotPoints[0]))
				{
					FillMarker(Color.FromArgb(0xff, theme.zan().Color), markerX, markerY, markerSize);
				}
				if (theme.zao() && point.Equals(plotPoints[plotPoints.Count - 1]))
				{
					FillMarker(Color.FromArgb(0xff, theme.zam().Color), markerX, markerY, markerSize);
				}
				// The offset of the first value from baseValue equals valueRange here, so this
				// marks the top end of the range. The zah check below marks offset 0.
				if (theme.zad() && Convert.ToSingle(values[0] - baseValue) == point.aqee)
				{
					FillMarker(Color.FromArgb(0xff, theme.zaf().Color), markerX, markerY, markerSize);
				}
				if (theme.zah() && Convert.ToSingle(values[values.Length - 1] - baseValue) == point.aqee)
				{
					FillMarker(Color.FromArgb(0xff, theme.zaj().Color), markerX, markerY, markerSize);
				}
				// A negative offset means the point lies below the reference value.
				if (theme.zak() && point.aqee < 0f)
				{
					FillMarker(Color.FromArgb(0xff, theme.zag().Color), markerX, markerY, markerSize);
				}
				break;
			}
			case TrendDirection.Ascending:
			{
				x1 = previous.aqed - offsetX;
				// Ascending example: offset 3 with range 7 and plotHeight 22 gives 22*3/7+4, about
				// 13.43.
				y1 = (plotHeight * (previous.aqee - offsetY) / valueRange) + 4f;
				x2 = point.aqed - offsetX;
				y2 = (plotHeight * (point.aqee - offsetY) / valueRange) + 4f;
				context.drawLine(pen, x1, y1, x2, y2);
				markerX = x2 - 1f;
				markerY = y2 - 2f;
				markerSize = 3f;
				if (theme.zap())
				{
					FillMarker(Color.FromArgb(0xff, theme.zaq().Color), markerX, markerY, markerSize);
				}
				if (theme.zak() && point.aqee < 0f)
				{
					FillMarker(Color.FromArgb(0xff, theme.zag().Color), markerX, markerY, markerSize);
				}
				if (theme.zal() && point.Equals(plotPoints[0]))
				{
					FillMarker(Color.FromArgb(0xff, theme.zan().Color), markerX, markerY, markerSize);
				}
				// Unlike Descending, these checks round both sides to int, so values that are near
				// but not equal still match.
				if (theme.zad() && Convert.ToInt32(values[values.Length - 1] - baseValue) == Convert.ToInt32(point.aqee))
				{
					FillMarker(Color.FromArgb(0xff, theme.zaf().Color), markerX, markerY, markerSize);
				}
				if (theme.zao() && point.Equals(plotPoints[plotPoints.Count - 1]))
				{
					FillMarker(Color.FromArgb(0xff, theme.zam().Color), markerX, markerY, markerSize);
				}
				if (theme.zah() && Convert.ToInt32(values[0] - baseValue) == Convert.ToInt32(point.aqee))
				{
					FillMarker(Color.FromArgb(0xff, theme.zaj().Color), markerX, markerY, markerSize);
				}
				break;
			}
			case TrendDirection.Inverted:
			{
				x1 = previous.aqed - offsetX;
				y1 = (plotHeight * (previous.aqee - offsetY) * (1f / valueRange)) + 4f;
				x2 = point.aqed - offsetX;
				y2 = (plotHeight * (point.aqee - offsetY) * (1f / valueRange)) + 4f;
				markerX = x2 - 1f;
				markerY = y2 - 2f;
				markerSize = 3f;
				// A zero valueRange times a zero offset gives NaN. Skipping here also leaves
				// previous unchanged, so the next segment starts from the last point drawn.
				if (float.IsNaN(x1) || float.IsNaN(x2) || float.IsNaN(y1) || float.IsNaN(y2))
				{
					continue;
				}
				context.drawLine(pen, x1, y1, x2, y2);
				if (theme.zap())
				{
					FillMarker(Color.FromArgb(0xff, theme.zaq().Color), markerX, markerY, markerSize);
				}
				if (theme.zal() && point.Equals(plotPoints[0]))
				{
					FillMarker(Color.FromArgb(0xff, theme.zan().Color), markerX, markerY, markerSize);
				}
				if (theme.zao() && point.Equals(plotPoints[plotPoints.Count - 1]))
				{
					FillMarker(Color.FromArgb(0xff, theme.zam().Color), markerX, markerY, markerSize);
				}
				if (theme.zad() && Convert.ToInt32(values[0] - baseValue) == Convert.ToInt32(point.aqee))
				{
					FillMarker(Color.FromArgb(0xff, theme.zaf().Color), markerX, markerY, markerSize);
				}
				if (theme.zah() && Convert.ToInt32(values[values.Length - 1] - baseValue) == Convert.ToInt32(point.aqee))
				{
					FillMarker(Color.FromArgb(0xff, theme.zaj().Color), markerX, markerY, markerSize);
				}
				if (theme.zak() && point.aqee < 0f)
				{
					FillMarker(Color.FromArgb(0xff, theme.zag().Color), markerX, markerY, markerSize);
				}
				break;
			}
			}
			pen.Dispose();
			previous = point;
		}

		if (theme.zau() && direction == TrendDirection.Descending)
		{
			Pen pen = new Pen(Color.FromArgb(0xff, theme.zas().Color), 0.5f);
			context.drawLine(pen, 0f, baseline, (float) width, baseline);
			pen.Dispose();
		}
		theme.zai();
		// The same instance passed to the constructor; Dispose disposes it too.
		return bitmap;
	}

	private void FillMarker(Color color, float x, float y, float size)
	{
		context.fillEllipse(new SolidBrush(color), x, y, size, size);
	}

	public void Dispose()
	{
		Dispose2(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The disposed flag makes repeat calls do nothing. The finalizer passes false, so the bitmap
	/// and context are only released from Dispose.
	/// </summary>
	protected virtual void Dispose2(bool disposing)
	{
		if (this.disposed)
		{
			return;
		}
		if (disposing)
		{
			this.bitmap.Dispose();
			this.context.dispose();
		}
		this.disposed = true;
	}

	~ChartRenderer()
	{
		this.Dispose2(false);
	}
}
