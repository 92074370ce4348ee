/*
 * Builds a line sparkline from a set of points and draws it through a render context onto a
 * supplied bitmap. The constructor stores the sizes and calls BuildBars, which turns each point
 * into a float, sorts a copy of the values, picks a render phase and creates one Bar per point: X
 * at the centre of its slot, Y shifted by a base value. Render maps each bar's Y to a pixel row
 * using m_range and m_drawHeight, draws a segment from the previous bar, and overlays markers
 * chosen by the format flags. It then resets the format and returns the bitmap, which Dispose
 * later releases together with the context.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial class SparklineRenderer : IDisposable
{
	private CellFormat8 m_format;

	private SparklinePoint[] m_points;

	private Bitmap m_bitmap;

	private RenderContext m_context;

	private int m_adjustedWidth;

	/// <summary>
	/// Height minus 8, leaving a 4-pixel band above and below the plotted line; Render adds the 4
	/// back as the top offset.
	/// </summary>
	private int m_drawHeight;

	private int m_height;

	private int m_width;

	private float m_offsetX;

	private float m_offsetY;

	private ArrayList m_bars;

	/// <summary>
	/// Values in point order until SortValues runs, after which the phase code reads the two ends
	/// as the extremes.
	/// </summary>
	private float[] m_values;

	private bool m_disposed;

	private RenderPhase m_phase;

	/// <summary>
	/// Distance between the extreme values, used as the divisor when mapping Y to pixels; it is
	/// zero when all values are equal.
	/// </summary>
	private float m_range;

	private float m_baseValue;

	internal SparklineRenderer(CellFormat8 A_0, SparklinePoint[] A_1, int A_2, int A_3, Bitmap A_4, RenderContext A_5)
	{
		m_format = A_0;
		m_points = A_1;
		// The subtraction equals round(0.3 * width / count): for width 100 and 5 points, 30 - 24 =
		// 6, giving 94. With an empty array the division yields infinity or NaN, so
		// Convert.ToInt32 throws OverflowException.
		m_adjustedWidth = A_2 - Convert.ToInt32(((double)A_2 * 0.3 - (double)A_2 * 0.3 / (double)A_1.Length * (double)(A_1.Length - 1)));
		m_drawHeight = A_3 - 8;
		m_height = A_3;
		m_width = A_2;
		m_bars = new ArrayList();
		m_values = new float[A_1.Length];
		m_bitmap = A_4;
		m_context = A_5;
		BuildBars(A_1);
	}

	private void BuildBars(SparklinePoint[] A_0)
	{
		int num = A_0.Length;
		m_phase = ChartHelper.GetRenderPhase(A_0);
		SparklinePoint point = null;
		// Integer slot width per point, so any remainder pixels on the right stay unused.
		int num2 = m_width / num;
		for (int num3 = 0; num3 < num; num3++)
		{
			point = A_0[num3];
			// A point whose text is "POINT" in any case counts as 0 for sorting and range
			// purposes.
			if (string.Equals(point.ToString(), "POINT", StringComparison.InvariantCultureIgnoreCase))
			{
				m_values[num3] = 0f;
			}
			else
			{
				m_values[num3] = Convert.ToSingle(point.Value);
			}
		}
		ChartHelper.SortValues(m_values);
		switch (m_phase)
		{
		case RenderPhase.Standard:
		{
			// Standard takes the first sorted value as the high end and the last as the base.
			m_range = m_values[0] - m_values[m_values.Length - 1];
			m_baseValue = m_values[m_values.Length - 1];
			for (int n = 1; n <= num; n++)
			{
				Bar bar = new Bar();
				if (ChartHelper.HasValue(A_0[n - 1]))
				{
					// Centre of slot n: with width 100 and 5 points the slots are 20 wide and X is
					// 10, 30, 50, 70, 90.
					bar.X = Convert.ToSingle(num2 * n - num2 / 2);
					bar.Y = Convert.ToSingle(A_0[n - 1].Value) - m_values[num - 1];
				}
				else
				{
					bar.X = Convert.ToSingle(num2 * n - num2 / 2);
					// Points without a value still get a bar, so every slot keeps its X position;
					// they are plotted at a fixed Y of 1.
					bar.Y = 1f;
				}
				m_bars.Add(bar);
			}
			break;
		}
		case RenderPhase.Direct:
		{
			// Direct reads the ends the other way round: the last sorted value minus the first,
			// with the first as the base.
			m_range = m_values[m_values.Length - 1] - m_values[0];
			m_baseValue = m_values[0];
			for (int i = 1; i <= num; i++)
			{
				Bar bar = new Bar();
				if (ChartHelper.HasValue(A_0[i - 1]))
				{
					bar.X = Convert.ToSingle(num2 * i - num2 / 2);
					bar.Y = Convert.ToSingle(A_0[i - 1].Value) - m_values[0];
				}
				else
				{
					bar.X = Convert.ToSingle(num2 * i - num2 / 2);
					bar.Y = 1f;
				}
				m_bars.Add(bar);
			}
			break;
		}
		case RenderPhase.Flipped:
		{
			m_range = m_values[0] - m_values[num - 1];
			m_baseValue = m_values[num - 1];
			for (int j = 1; j <= num; j++)
			{
				Bar bar = new Bar();
				if (ChartHelper.HasValue(A_0[j - 1]))
				{
					bar.X = Convert.ToSingle(num2 * j - num2 / 2);
					bar.Y = Convert.ToSingle(A_0[j - 1].Value) - m_values[num - 1];
				}
				else
				{
					bar.X = Convert.ToSingle(num2 * j - num2 / 2);
					bar.Y = 1f;
				}
				m_bars.Add(bar);
			}
			break;
		}
		}
	}

	private void DrawMarker(Color color, float x, float y, float size)
	{
		// Draws a filled circle whose bounding box has its top-left corner at (x, y) and sides of
		// length size.
		m_context.FillEllipse(new SolidBrush(color), x, y, size, size);
	}

	internal Bitmap Render()
	{
		// Vertical position of the axis line; only the Standard phase draws it.
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		switch (m_phase)
		{
		case RenderPhase.Standard:
			m_context.TranslateTransform(0f, 0f);
			// With height 30 (draw height 22) and values 10 and -5, the range is 15 and the axis
			// sits at 22 - 7.33 + 4 ≈ 18.67, the same row a value of 0 maps to.
			num = m_drawHeight - Math.Abs(m_drawHeight * m_values[m_values.Length - 1] / m_range) + 4f;
			break;
		case RenderPhase.Direct:
			m_context.TranslateTransform(0f, 0f);
			num = Math.Abs(m_drawHeight * m_values[m_values.Length - 1] / m_range) + 4f;
			break;
		case RenderPhase.Flipped:
			// Flipped mirrors the context and shifts it up by the full height before drawing, then
			// uses the Direct-style mapping.
			m_context.RotateTransform(180f);
			m_context.TranslateTransform(0f, 0f);
			m_context.ScaleTransform(-1f, 1f);
			m_context.TranslateTransform(0f, (float)(-m_height));
			num = Math.Abs(m_drawHeight * m_values[m_values.Length - 1] / m_range) + 4f;
			break;
		}
		// Starting from a copy of the first bar makes the first pass draw a zero-length segment,
		// so the first point still gets its markers.
		Bar previous = new Bar();
		previous.X = ((Bar)m_bars[0]).X;
		previous.Y = ((Bar)m_bars[0]).Y;
		foreach (Bar current in m_bars)
		{
			// Alpha is forced to 255, so any transparency in the series colour is ignored.
			Pen pen = new Pen(Color.FromArgb(255, m_format.GetSeriesColor().Color));
			float x1;
			float y1;
			float x2;
			float y2;
			switch (m_phase)
			{
			case RenderPhase.Standard:
				x1 = previous.X - m_offsetX;
				// Maps the base to the bottom and the full range to the top; with m_offsetY at 0
				// in the example above, 10 lands at row 4 and -5 at row 26.
				y1 = m_drawHeight - (m_drawHeight * (previous.Y - m_offsetY) * (1f / m_range) - 4f);
				x2 = current.X - m_offsetX;
				y2 = m_drawHeight - (m_drawHeight * (current.Y - m_offsetY) * (1f / m_range) - 4f);
				// 3-pixel marker box placed next to the segment's end point.
				num2 = x2 - 1f;
				num3 = y2 - 2f;
				num4 = 3f;
				m_context.DrawLine(pen, x1, y1, x2, y2);
				// Markers are drawn after the line and each later call paints over earlier ones,
				// so a negative point's colour wins in this phase.
				if (m_format.ShowMarkers())
				{
					DrawMarker(Color.FromArgb(255, m_format.GetMarkersColor().Color), num2, num3, num4);
				}
				if (m_format.ShowFirstPoint() && current.Equals(m_bars[0]))
				{
					DrawMarker(Color.FromArgb(255, m_format.GetFirstPointColor().Color), num2, num3, num4);
				}
				if (m_format.ShowLastPoint() && current.Equals(m_bars[m_bars.Count - 1]))
				{
					DrawMarker(Color.FromArgb(255, m_format.GetLastPointColor().Color), num2, num3, num4);
				}
				// Standard compares with exact float equality, while the other phases compare
				// rounded integers.
				if (m_format.ShowHighPoint() && Convert.ToSingle(m_values[0] - m_baseValue) == current.Y)
				{
					DrawMarker(Color.FromArgb(255, m_format.GetHighPointColor().Color), num2, num3, num4);
				}
				if (m_format.ShowLowPoint() && Convert.ToSingle(m_values[m_values.Length - 1] - m_baseValue) == current.Y)
				{
					DrawMarker(Color.FromArgb(255, m_format.GetLowPointColor().Color), num2, num3, num4);
				}
				if (m_format.ShowNegativePoints() && current.Y < 0f)
				{
					DrawMarker(Color.FromArgb(255, m_format.GetNegativePointsColor().Color), num2, num3, num4);
				}
				break;
			case RenderPhase.Direct:
				x1 = previous.X - m_offsetX;
				// No inversion here: the base maps to row 4 and higher values move down the
				// bitmap.
				y1 = m_drawHeight * (previous.Y - m_offsetY) / m_range + 4f;
				x2 = current.X - m_offsetX;
				y2 = m_drawHeight * (current.Y - m_offsetY) / m_range + 4f;
				m_context.DrawLine(pen, x1, y1, x2, y2);
				num2 = x2 - 1f;
				num3 = y2 - 2f;
				num4 = 3f;
				if (m_format.ShowMarkers())
				{
					DrawMarker(Color.FromArgb(255, m_format.GetMarkersColor().Color), num2, num3, num4);
				}
				if (m_format.ShowNegativePoints() && current.Y < 0f)
				{
					DrawMarker(Color.FromArgb(255, m_format.GetNegativePointsColor().Color), num2, num3, num4);
				}
				if (m_format.ShowFirstPoint() && current.Equals(m_bars[0]))
				{
					DrawMarker(Color.FromArgb(255, m_format.GetFirstPointColor().Color), num2, num3, num4);
				}
				// Convert.ToInt32 rounds to nearest with ties to even, so Y values of 3.6 and 4.4
				// both match a high of 4.
				if (m_format.ShowHighPoint() && Convert.ToInt32(m_values[m_values.Length - 1] - m_baseValue) == Convert.ToInt32(current.Y))
				{
					DrawMarker(Color.FromArgb(255, m_format.GetHighPointColor().Color), num2, num3, num4);
				}
				if (m_format.ShowLastPoint() && current.Equals(m_bars[m_bars.Count - 1]))
				{
					DrawMarker(Color.FromArgb(255, m_format.GetLastPointColor().Color), num2, num3, num4);
				}
				if (m_format.ShowLowPoint() && Convert.ToInt32(m_values[0] - m_baseValue) == Convert.ToInt32(current.Y))
				{
					DrawMarker(Color.FromArgb(255, m_format.GetLowPointColor().Color), num2, num3, num4);
				}
				break;
			case RenderPhase.Flipped:
				x1 = previous.X - m_offsetX;
				y1 = m_drawHeight * (previous.Y - m_offsetY) * (1f / m_range) + 4f;
				x2 = current.X - m_offsetX;
				y2 = m_drawHeight * (current.Y - m_offsetY) * (1f / m_range) + 4f;
				num2 = x2 - 1f;
				num3 = y2 - 2f;
				num4 = 3f;
				// A zero m_range makes the mapping produce NaN; only this phase skips such
				// segments instead of drawing them.
				if (float.IsNaN(x1) || float.IsNaN(x2) || float.IsNaN(y1) || float.IsNaN(y2))
				{
					continue;
				}
				m_context.DrawLine(pen, x1, y1, x2, y2);
				if (m_format.ShowMarkers())
				{
					DrawMarker(Color.FromArgb(255, m_format.GetMarkersColor().Color), num2, num3, num4);
				}
				if (m_format.ShowFirstPoint() && current.Equals(m_bars[0]))
				{
					DrawMarker(Color.FromArgb(255, m_format.GetFirstPointColor().Color), num2, num3, num4);
				}
				if (m_format.ShowLastPoint() && current.Equals(m_bars[m_bars.Count - 1]))
				{
					DrawMarker(Color.FromArgb(255, m_format.GetLastPointColor().Color), num2, num3, num4);
				}
				if (m_format.ShowHighPoint() && Convert.ToInt32(m_values[0] - m_baseValue) == Convert.ToInt32(current.Y))
				{
					DrawMarker(Color.FromArgb(255, m_format.GetHighPointColor().Color), num2, num3, num4);
				}
				if (m_format.ShowLowPoint() && Convert.ToInt32(m_values[m_values.Length - 1] - m_baseValue) == Convert.ToInt32(current.Y))
				{
					DrawMarker(Color.FromArgb(255, m_format.GetLowPointColor().Color), num2, num3, num4);
				}
				if (m_format.ShowNegativePoints() && current.Y < 0f)
				{
					DrawMarker(Color.FromArgb(255, m_format.GetNegativePointsColor().Color), num2, num3, num4);
				}
				break;
			}
			pen.Dispose();
			previous = current;
		}
		// The axis is drawn last, over the line and markers.
		if (m_format.ShowAxis() && m_phase == RenderPhase.Standard)
		{
			Pen pen2 = new Pen(Color.FromArgb(255, m_format.GetAxisColor().Color), 0.5f);
			m_context.DrawLine(pen2, 0f, num, (float)m_width, num);
			pen2.Dispose();
		}
		// Called after all the format getters have been read for this render.
		m_format.ResetState();
		// The returned bitmap is the one this renderer disposes, so it must not be used after
		// Dispose.
		return m_bitmap;
	}

	public void Dispose()
	{
		Dispose6(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose6(bool A_0)
	{
		if (!m_disposed)
		{
			// The managed bitmap and context are released only on an explicit Dispose, not from
			// the finalizer.
			if (A_0)
			{
				m_bitmap.Dispose();
				m_context.Dispose();
			}
			m_disposed = true;
		}
	}

	~SparklineRenderer()
	{
		// Passes false so finalization only sets the disposed flag.
		Dispose6(false);
	}
}
