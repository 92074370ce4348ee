/*
 * Builds and draws a pie chart with an optional 3D side wall from an array of values, a colour
 * palette and per-slice offsets. Arrange copies angle, offset and label settings from a
 * DataSeries, then UpdateSlices turns the values into Slice objects stored in a reordered array,
 * with sliceIndexes mapping each array position back to its value index. Draw, DrawLabels, HitTest
 * and GetBounds all read that slices array, so UpdateSlices (through Arrange or a subclass) must
 * run first. Angles follow GDI+ pies: degrees clockwise from the positive x axis, so 270 is the
 * top of the ellipse and 90 the bottom.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PieChart : IDisposable
{
	protected float x;
	protected float y;
	protected float width;
	protected float height;
	/// <summary>
	/// Used as a fraction of the height: GetUnitSize keeps (1 - Depth) of it for the ellipse and
	/// GetEffectiveDepth gives the rest to the side wall.
	/// </summary>
	protected float Depth;
	protected float startAngle;
	protected Slice[] slices;
	protected SampleCollection dataSource;
	protected string[] labels;
	protected Font labelFont;
	protected PieStyle Style;
	protected bool showLabels;
	private bool disposed;
	/// <summary>
	/// Slice-array position to original value index, needed because UpdateSlices does not keep the
	/// slices in value order.
	/// </summary>
	protected ArrayList sliceIndexes = new ArrayList();
	protected double[] values = new double[0];
	protected Color[] palette = new Color[] { Color.Red, Color.Green, Color.Blue, Color.Yellow, Color.Purple, Color.Olive, Color.Navy, Color.Aqua, Color.Lime, Color.Maroon, Color.Teal, Color.Fuchsia };
	protected Color textColor = SystemColors.WindowText;
	/// <summary>
	/// Explosion per slice as a fraction of the unit size; UpdateSlices reuses the last entry for
	/// every slice beyond the array's length.
	/// </summary>
	protected float[] Offsets = new float[1];
	protected LabelPlacement LabelPlacement = LabelPlacement.Default;
	protected float StrokeWidth = 1f;
	/// <summary>
	/// -1 matches no value index, so by default no slice is built highlighted.
	/// </summary>
	protected int SelectedIndex = -1;

	protected PieChart()
	{
	}

	public PieChart(float x, float y, float width, float height, double[] values) : this()
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
		SetValues(values);
	}

	public PieChart(float x, float y, float width, float height, double[] values, float depth) : this(x, y, width, height, values)
	{
		Depth = depth;
	}

	public PieChart(RectangleF bounds, double[] values, float depth) : this(bounds.X, bounds.Y, bounds.Width, bounds.Height, values, depth)
	{
	}

	public PieChart(float x, float y, float width, float height, double[] values, Color[] colors, float depth) : this(x, y, width, height, values, depth)
	{
		palette = colors;
	}

	public PieChart(RectangleF bounds, double[] values, Color[] colors, float depth) : this(bounds, values, depth)
	{
		palette = colors;
	}

	public PieChart(float x, float y, float width, float height, double[] values, Color[] colors, float depth, string[] labels) : this(x, y, width, height, values, colors, depth)
	{
		this.labels = labels;
	}

	public PieChart(float x, float y, float width, float height, double[] values, Color[] colors, float depth, string[] labels, SampleCollection dataSource) : this(x, y, width, height, values, colors, depth, labels)
	{
		this.dataSource = dataSource;
	}

	public PieChart(float x, float y, float width, float height, double[] values, float depth, string[] labels) : this(x, y, width, height, values, depth)
	{
		this.labels = labels;
	}

	~PieChart()
	{
		Dispose3(false);
	}

	public void Dispose()
	{
		Dispose3(true);
		GC.SuppressFinalize(this);
	}

	public void Close()
	{
		Dispose();
	}

	/// <summary>
	/// Slices are disposed only on the Dispose path; the finalizer path only sets the flag. The
	/// flag makes repeated calls do nothing.
	/// </summary>
	protected virtual void Dispose3(bool disposing)
	{
		if (disposed)
			return;
		if (disposing && slices != null)
		{
			foreach (Slice slice in slices)
				slice.Dispose();
		}
		disposed = true;
	}

	public double[] Values
	{
		get { return values; }
	}

	public void SetValues(double[] values)
	{
		this.values = values;
	}

	public SampleCollection DataSource
	{
		get { return dataSource; }
	}

	public void SetDataSource(SampleCollection dataSource)
	{
		this.dataSource = dataSource;
	}

	public void SetPalette(Color[] colors)
	{
		palette = colors;
	}

	public void SetLabels(string[] labels)
	{
		this.labels = labels;
	}

	public Font LabelFont
	{
		get { return labelFont; }
	}

	public void SetLabelFont(Font font)
	{
		labelFont = font;
	}

	public Color TextColor
	{
		get { return textColor; }
	}

	public void SetTextColor(Color color)
	{
		textColor = color;
	}

	public void SetLabelPlacement(LabelPlacement placement)
	{
		LabelPlacement = placement;
	}

	public void SetStrokeWidth(float strokeWidth)
	{
		StrokeWidth = strokeWidth;
	}

	public void SetDepth(float depth)
	{
		Depth = depth;
	}

	public void SetOffset(float offset)
	{
		Offsets = new float[] { offset };
	}

	public void SetOffsets(float[] offsets)
	{
		Offsets = offsets;
	}

	public void SetSize(SizeF size)
	{
		width = size.Width;
		height = size.Height;
	}

	public float Width
	{
		get { return width; }
	}

	public void SetWidth(float width)
	{
		this.width = width;
	}

	public float Height
	{
		get { return height; }
	}

	public void SetHeight(float height)
	{
		this.height = height;
	}

	public float Top
	{
		get { return y; }
	}

	public float Bottom
	{
		get { return y + height; }
	}

	public float Left
	{
		get { return x; }
	}

	public float Right
	{
		get { return x + width; }
	}

	public float X
	{
		get { return x; }
	}

	public void SetLeft(float left)
	{
		x = left;
	}

	public float Y
	{
		get { return y; }
	}

	public void SetTop(float top)
	{
		y = top;
	}

	public void SetStyle(PieStyle style)
	{
		Style = style;
	}

	public void SetShowLabels(bool show)
	{
		showLabels = show;
	}

	public void SetStartAngle(float angle)
	{
		// C# % keeps the sign of the dividend, so negatives are shifted up: -90 % 360 is -90, and
		// adding 360 gives 270. The result lies in [0, 360).
		startAngle = angle % 360f;
		if (startAngle < 0f)
			startAngle += 360f;
	}

	public void SetSelectedIndex(int index)
	{
		SelectedIndex = index;
	}

	internal Slice[] Slices
	{
		get { return slices; }
	}

	internal void Arrange(DataSeries series)
	{
		SampleCollection samples = series.Samples();
		int firstSliceAngle = series.Format().FirstSliceAngle();
		// Subtracting 90 maps the series' first-slice angle onto GDI+ angles: 0 becomes 270, the
		// top of the pie.
		SetStartAngle(firstSliceAngle - 90);
		float[] offsets = new float[samples.Count];
		for (int i = 0; i < samples.Count; i++)
			offsets[i] = samples.ItemAt(i).Explosion() / 100f;
		SetOffsets(offsets);
		SliceLabel label = series.DataLabel();
		SetLabelFont(label.Format().Font());
		SetShowLabels(label.Format().IsVisible());
		UpdateSlices();
		// With labels shown, slices are rescaled so the union of their full bounds, side walls
		// included, fits the chart's width and height.
		if (showLabels)
		{
			RectangleF bounds = GetBounds();
			ResizeSlices(bounds);
		}
	}

	public void Draw(RenderContext g)
	{
		// Rendering happens only inside AdjustSliceAngles, which this method calls only when Depth
		// is above zero.
		TransformSlices(g);
		if (Depth > 0f)
			AdjustSliceAngles(g);
		ShiftSlices(g);
	}

	public virtual void DrawLabels(RenderContext g)
	{
		ChartModel2 chart = dataSource.Source();
		// The total feeds each label's share; with a zero total every label gets a fixed ratio of
		// 0.01.
		double total = 0d;
		foreach (double value in values)
			total += value;
		// The outline's centre is used by DrawLeaderLine to decide which way to nudge each line
		// end.
		GraphicsPath outlinePath = CreateOutlinePath();
		RectangleF outline = PathBounds.GetBounds(outlinePath);
		foreach (Slice slice in slices)
		{
			if (slice == null || slice.Text().Length < 1)
				continue;
			DataPoint3 point = slice.DataPoint();
			DataSeries series = point.Samples().Owner();
			SliceLabel label = point.Label();
			double ratio;
			if (total != 0d)
				ratio = Math.Abs(point.Value()) / total;
			else
				ratio = 0.01;
			float fontSize;
			if (label.Format().Frame().IsAutoSize())
				fontSize = chart.FontScale() * 0.175f;
			else
				fontSize = chart.FontScale() * 0.2f;
			float textScale = chart.TextScale();
			SizeF size = PieChartRenderer2.MeasureCellText(g, chart.TextStyle(), series.Index(), point.Index(), ratio, fontSize, textScale, 0d);
			LabelPosition2 position = label.Position();
			float angle;
			PointF location;
			switch (position)
			{
				case LabelPosition2.Center:
					// Center uses a label-point factor of 0.25; every other case uses 0.5 or more.
					location = slice.GetLabelPoint(0.25f, out angle);
					location.X -= size.Width / 2f;
					location.Y -= size.Height / 2f;
					break;
				case LabelPosition2.Outside:
				{
					location = slice.GetLabelPoint(0.5f, out angle);
					double radians = angle * Math.PI / 180d;
					// For points on the right half (cos > 0) X moves left by width·cos, and on the
					// lower half (sin > 0) Y moves up by height·sin. At angle 0 the label moves
					// left by its full width and Y is unchanged.
					if (angle > 270f || angle < 90f)
						location.X -= (float)(size.Width * Math.Cos(radians));
					if (angle > 0f && angle < 180f)
						location.Y -= (float)(size.Height * Math.Sin(radians));
					break;
				}
				case LabelPosition2.BestFit:
				{
					int rotation = 0;
					// The sine of the elevation scales the horizontal spread below: 0 collapses
					// labels onto their anchor and 90 degrees leaves them unchanged.
					float tilt = (float)Math.Sin(chart.Elevation() * Math.PI / 180d);
					if (!label.Format().IsAutoRotation())
						rotation = label.Format().Rotation();
					float distance = 0f;
					if (!label.Format().IsAutoOffset())
						distance = (float)(label.Format().Offset() / 500f);
					location = slice.GetLabelPoint(0.5f + distance / 2f, rotation, out angle);
					AdjustLabelPosition(slice, ref location, angle, size);
					float centerX = X + Width / 2f;
					float centerY = Y + Height / 2f;
					// The position and the anchor are made relative to the chart centre so that
					// the tilt and the depth push below act about the centre.
					location.X -= centerX;
					location.Y -= centerY;
					PointF anchor = GetLabelAnchor(slice, size);
					anchor.X -= centerX;
					anchor.Y -= centerY;
					// X is pulled toward the anchor by the tilt. With location.X 40, anchor.X 20
					// and tilt 0.5, X becomes 30.
					location.X = anchor.X + (location.X - anchor.X) * tilt;
					// A negative offset on a slice that is not exploded pushes the label away from
					// the centre by the tilted wall depth, up for labels above centre and down for
					// labels below.
					if (label.Format().Offset() < 0 && Offsets[point.Index()] == 0f)
					{
						if (location.Y < 0f)
							location.Y -= slice.Depth() * tilt;
						else
							location.Y += slice.Depth() * tilt;
					}
					location.X += centerX;
					location.Y += centerY;
					break;
				}
				case LabelPosition2.Inside:
				default:
					location = slice.GetLabelPoint(0.5f, out angle);
					AdjustLabelPosition(slice, ref location, angle, size);
					break;
			}
			RectangleF textBounds = new RectangleF(location, size);
			PieChartRenderer2.DrawCellText(g, chart, series.Index(), point.Index(), ratio, textBounds, 0d);
			// Leader lines are drawn only for BestFit labels of series that have them.
			if (!series.HasLeaderLines() || position != LabelPosition2.BestFit)
				continue;
			PointF lineAnchor = slice.GetLabelPoint(0.5f, out angle);
			// Points in the lower half (0 to 180) move down by the wall depth so the line meets
			// the visible side rather than the top face.
			if (angle >= 0f && angle <= 180f)
				lineAnchor.Y += slice.Depth();
			DrawLeaderLine(g, outline, slice, series.LeaderLineStyle(), textBounds, lineAnchor);
		}
	}

	private PointF GetLabelAnchor(Slice slice, SizeF size)
	{
		float angle;
		PointF point = slice.GetLabelPoint(0.5f, out angle);
		AdjustLabelPosition(slice, ref point, angle, size);
		return point;
	}

	/// <summary>
	/// Moves a label's top-left corner so the label sits beside its point. X: between 67.5 and
	/// 112.5 the shift grows from 0 to the full width (at 90, half the width, which centres it);
	/// from 112.5 to 247.5 it is the full width; from 247.5 to 292.5 it falls back to 0. Y: the
	/// lower half moves down by the wall depth; from 180 to 225 the rise grows from half to the
	/// full height; from 225 to 315 it is the full height; from 315 to 360 it falls from the full
	/// height to half.
	/// </summary>
	private void AdjustLabelPosition(Slice slice, ref PointF point, float angle, SizeF size)
	{
		if (angle > 67.5 && angle < 112.5)
			point.X = (float)(point.X - (angle - 67.5) * size.Width / 45d);
		else if (angle >= 112.5 && angle <= 247.5)
			point.X -= size.Width;
		else if (angle > 247.5 && angle < 292.5)
			point.X = (float)(point.X - size.Width + (angle - 247.5) * size.Width / 45d);

		if (angle >= 0f && angle <= 180f)
			point.Y += slice.Depth();
		else if (angle > 180f && angle < 225f)
			point.Y = point.Y - (angle - 135f) * size.Height / 90f;
		else if (angle >= 225f && angle <= 315f)
			point.Y -= size.Height;
		else if (angle > 315f && angle <= 360f)
			point.Y = point.Y - size.Height + (angle - 315f) * size.Height / 90f;
	}

	private void DrawLeaderLine(RenderContext g, RectangleF outline, Slice slice, LabelStyle2 style, RectangleF labelBounds, PointF anchor)
	{
		RectangleF sliceBounds = slice.Bounds();
		// The stub is 5% of the slice radius: a 200-wide slice gives 5.
		float stub = sliceBounds.Width / 2f * 0.05f;
		PointF center = new PointF(outline.X + outline.Width / 2f, outline.Y + outline.Height / 2f);
		// The test path ends one pixel past the anchor, away from the outline centre, while the
		// drawn line ends on the anchor itself.
		PointF target = anchor;
		if (anchor.X < center.X)
			target.X -= 1f;
		else
			target.X += 1f;
		if (anchor.Y < center.Y)
			target.Y -= 1f;
		else
			target.Y += 1f;
		PointF left = new PointF(labelBounds.Left, labelBounds.Top + labelBounds.Height / 2f);
		PointF top = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Top);
		PointF right = new PointF(labelBounds.Right, labelBounds.Top + labelBounds.Height / 2f);
		PointF bottom = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Bottom);
		// The region says where the anchor lies relative to the label: 1 right, then clockwise 2
		// bottom-right, 3 below, 4 bottom-left, 5 left, 6 top-left, 7 above, 8 top-right. 0 means
		// the anchor is within the label's horizontal and vertical span, and no case draws then.
		int region = GetRegion(anchor, labelBounds);
		using (Pen pen = PenFactory.CreatePen(style))
		{
			PointF rightBend = new PointF(right.X + stub, right.Y);
			PointF leftBend = new PointF(left.X - stub, left.Y);
			PointF topBend = new PointF(top.X, top.Y - stub);
			PointF bottomBend = new PointF(bottom.X, bottom.Y + stub);
			// Diagonal regions first try the side edge and fall back to the top or bottom edge if
			// that path hits a slice or bends past the anchor.
			switch (region)
			{
				case 1:
					TryDrawLeaderLine(g, pen, right, rightBend, target, anchor, rightBend.X <= anchor.X);
					break;
				case 2:
					if (!TryDrawLeaderLine(g, pen, right, rightBend, target, anchor, rightBend.X <= anchor.X))
						TryDrawLeaderLine(g, pen, bottom, bottomBend, target, anchor, bottomBend.Y <= anchor.Y);
					break;
				case 3:
					TryDrawLeaderLine(g, pen, bottom, bottomBend, target, anchor, bottomBend.Y <= anchor.Y);
					break;
				case 4:
					if (!TryDrawLeaderLine(g, pen, left, leftBend, target, anchor, leftBend.X >= anchor.X))
						TryDrawLeaderLine(g, pen, bottom, bottomBend, target, anchor, bottomBend.Y <= anchor.Y);
					break;
				case 5:
					TryDrawLeaderLine(g, pen, left, leftBend, target, anchor, leftBend.X >= anchor.X);
					break;
				case 6:
					if (!TryDrawLeaderLine(g, pen, left, leftBend, target, anchor, leftBend.X >= anchor.X))
						TryDrawLeaderLine(g, pen, top, topBend, target, anchor, topBend.Y >= anchor.Y);
					break;
				case 7:
					TryDrawLeaderLine(g, pen, top, topBend, target, anchor, topBend.Y >= anchor.Y);
					break;
				case 8:
					if (!TryDrawLeaderLine(g, pen, right, rightBend, target, anchor, rightBend.X <= anchor.X))
						TryDrawLeaderLine(g, pen, top, topBend, target, anchor, topBend.Y >= anchor.Y);
					break;
			}
		}
	}

	/// <summary>
	/// Returns false and draws nothing when the widened start-bend-target path overlaps any slice
	/// face, or when bendInRange says the stub would overshoot the anchor. Otherwise it draws start
	/// to bend to anchor and returns true.
	/// </summary>
	private bool TryDrawLeaderLine(RenderContext g, Pen pen, PointF start, PointF bend, PointF target, PointF anchor, bool bendInRange)
	{
		using (GraphicsPath testPath = new GraphicsPath())
		{
			testPath.AddLine(start, bend);
			testPath.AddLine(bend, target);
			// Widening turns the thin line into the area the pen would paint, so the overlap test
			// covers the line's real thickness.
			testPath.Widen(pen);
			if (!IsClearOfSlices(g, testPath) || !bendInRange)
				return false;
		}
		GraphicsPath line = new GraphicsPath();
		line.AddLine(start, bend);
		line.AddLine(bend, anchor);
		g.DrawPath(pen, line);
		line.Dispose();
		return true;
	}

	/// <summary>
	/// Tests each slice's top face and its bottom face (the same pie moved down by the depth) and
	/// returns false at the first non-empty intersection.
	/// </summary>
	private bool IsClearOfSlices(RenderContext g, GraphicsPath path)
	{
		foreach (Slice slice in slices)
		{
			GraphicsPath topPie = new GraphicsPath();
			RectangleF bounds = slice.Bounds();
			topPie.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, slice.StartAngle(), slice.SweepAngle());
			using (Region region = new Region(path))
			{
				region.Intersect(topPie);
				if (!g.Surface().IsEmpty(region))
					return false;
			}
			GraphicsPath bottomPie = new GraphicsPath();
			bounds = slice.Bounds();
			bottomPie.AddPie(bounds.X, bounds.Y + slice.Depth(), bounds.Width, bounds.Height, slice.StartAngle(), slice.SweepAngle());
			using (Region region = new Region(path))
			{
				region.Intersect(bottomPie);
				if (!g.Surface().IsEmpty(region))
					return false;
			}
		}
		return true;
	}

	private int GetRegion(PointF point, RectangleF rect)
	{
		if (rect.Right < point.X)
		{
			if (rect.Bottom < point.Y)
				return 2;
			if (rect.Top > point.Y)
				return 8;
			return 1;
		}
		if (rect.Left > point.X)
		{
			if (rect.Bottom < point.Y)
				return 4;
			if (rect.Top > point.Y)
				return 6;
			return 5;
		}
		if (rect.Bottom < point.Y)
			return 3;
		if (rect.Top > point.Y)
			return 7;
		return 0;
	}

	/// <summary>
	/// Adds the top and bottom pie faces of every slice to one path; DrawLabels uses only its
	/// bounding box.
	/// </summary>
	private GraphicsPath CreateOutlinePath()
	{
		GraphicsPath path = new GraphicsPath();
		foreach (Slice slice in slices)
		{
			RectangleF bounds = slice.Bounds();
			path.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, slice.StartAngle(), slice.SweepAngle());
			bounds = slice.Bounds();
			path.AddPie(bounds.X, bounds.Y + slice.Depth(), bounds.Width, bounds.Height, slice.StartAngle(), slice.SweepAngle());
		}
		return path;
	}

	/// <summary>
	/// Checks in order: top faces, then the curved outer walls, then the flat side walls, then
	/// bottom faces. Whatever matches first is returned as a value index via sliceIndexes, and -1
	/// means no slice.
	/// </summary>
	public int HitTest(PointF point)
	{
		for (int i = 0; i < slices.Length; i++)
		{
			if (slices[i].TopContains(point))
				return (int)sliceIndexes[i];
		}

		ArrayList list = new ArrayList();
		list.AddRange(slices);
		// The first slice is split at 270 so its two pieces can sit at both ends of the list. The
		// piece after 270 replaces it at position 0, and the piece before 270 is appended after
		// the last slice.
		Slice[] parts = slices[0].Split(270f);
		if (parts.Length > 1)
		{
			list[0] = parts[1];
			if (parts[0].SweepAngle() > 0f)
				list.Add(parts[0]);
		}
		Slice[] ordered = (Slice[])list.ToArray(typeof(Slice));
		int found = -1;
		int first = 0;
		int last = ordered.Length - 1;
		// Walks inward from both ends, each step taking the end whose angle measure is smaller. A
		// later match overwrites an earlier one, so the last matching slice visited wins.
		while (first <= last)
		{
			Slice lastSlice = ordered[last];
			float lastAngle = 270f - lastSlice.StartAngle();
			Slice firstSlice = ordered[first];
			float firstAngle = (firstSlice.EndAngle() + 90f) % 360f;
			if (firstAngle < lastAngle)
			{
				if (firstSlice.PeripheryContains(point))
					found = first;
				first++;
			}
			else
			{
				if (lastSlice.PeripheryContains(point))
					found = last;
				last--;
			}
		}

		if (found < 0)
		{
			// Flat walls are searched from the slice covering 90 degrees: start sides forward from
			// there, then end sides backward.
			int front = FindFrontIndex(ordered);
			for (int i = front; i < ordered.Length; i++)
			{
				if (ordered[i].StartSideContains(point))
				{
					found = i;
					break;
				}
			}
			if (found < 0)
			{
				for (int i = front; i >= 0; i--)
				{
					if (ordered[i].EndSideContains(point))
					{
						found = i;
						break;
					}
				}
			}
		}

		if (found < 0)
		{
			for (int i = 0; i < slices.Length; i++)
			{
				if (slices[i].BottomContains(point))
					return (int)sliceIndexes[i];
			}
		}

		if (found <= -1)
			return -1;
		// An appended split piece has index slices.Length. With 5 slices, index 5 becomes 0, the
		// slice that was split.
		found %= sliceIndexes.Count;
		return (int)sliceIndexes[found];
	}

	/// <summary>
	/// Returns the first slice whose range covers 90 degrees, or 450 for a range that wraps past
	/// 360, and -1 if none does.
	/// </summary>
	private int FindFrontIndex(Slice[] slices)
	{
		for (int i = 0; i < slices.Length; i++)
		{
			Slice slice = slices[i];
			if (slice.StartAngle() <= 90f && slice.StartAngle() + slice.SweepAngle() >= 90f)
				return i;
			if (slice.StartAngle() + slice.SweepAngle() > 360f && slice.StartAngle() <= 450f && slice.StartAngle() + slice.SweepAngle() >= 450f)
				return i;
		}
		return -1;
	}

	protected RectangleF GetBounds()
	{
		// Requires at least one slice.
		RectangleF bounds = slices[0].GetFullBounds();
		for (int i = 1; i < slices.Length; i++)
			bounds = RectangleF.Union(bounds, slices[i].GetFullBounds());
		return bounds;
	}

	/// <summary>
	/// Sizes and depth are scaled to the target size, while positions are only moved by the bounds'
	/// offset from (x, y). A 240-wide bounds on a 200-wide chart scales widths by about 0.833.
	/// </summary>
	protected void ResizeSlices(RectangleF bounds)
	{
		float scaleX = width / bounds.Width;
		float scaleY = height / bounds.Height;
		float shiftX = bounds.X - x;
		float shiftY = bounds.Y - y;
		foreach (Slice slice in slices)
		{
			RectangleF sliceBounds = slice.Bounds();
			float left = sliceBounds.X - shiftX;
			float top = sliceBounds.Y - shiftY;
			float sliceWidth = sliceBounds.Width * scaleX;
			float sliceHeight = sliceBounds.Height * scaleY;
			float depth = slice.Depth() * scaleY;
			slice.SetBounds(left, top, sliceWidth, sliceHeight, depth);
		}
	}

	protected float GetMaxOffset()
	{
		float max = 0f;
		// Only the first values.Length offsets count, so extra entries never shrink the pie.
		for (int i = 0; i < Offsets.Length && i < values.Length; i++)
		{
			if (Offsets[i] > max)
				max = Offsets[i];
		}
		return max;
	}

	protected SizeF GetUnitSize()
	{
		// Dividing by 1 + max offset leaves room for exploded slices, and (1 - Depth) leaves room
		// for the wall. For a 200×200 chart, max offset 0.25 and Depth 0.2: 160 wide and 128 high.
		float factor = 1f + GetMaxOffset();
		float unitWidth = width / factor;
		float unitHeight = height / factor * (1f - Depth);
		return new SizeF(unitWidth, unitHeight);
	}

	protected SizeF GetScaledSize()
	{
		float maxOffset = GetMaxOffset();
		SizeF unitSize = GetUnitSize();
		// The extra space taken by explosion. In the example above it is 40×32, and UpdateSlices
		// uses half of it as the margin, 20 and 16.
		float scaledWidth = unitSize.Width * maxOffset;
		float scaledHeight = GetUnitSize().Height * maxOffset;
		return new SizeF(scaledWidth, scaledHeight);
	}

	protected float GetEffectiveDepth()
	{
		// In the same example this is 200 / 1.25 × 0.2 = 32, and 128 + 32 equals the 160 left
		// after the offset margin.
		return height / (1f + GetMaxOffset()) * Depth;
	}

	protected virtual void UpdateSlices()
	{
		double total = 0d;
		foreach (double value in values)
			total += value;
		SizeF unitSize = GetUnitSize();
		SizeF scaledSize = GetScaledSize();
		int lastOffset = Offsets.Length - 1;
		ArrayList list = new ArrayList();
		sliceIndexes.Clear();
		int colorIndex = 0;
		int insertAt = -1;
		int offsetIndex = 0;
		double angle = startAngle;
		for (int i = 0; i < values.Length; i++)
		{
			double sweep;
			// Sweep is proportional to the value: values 1, 1, 2 give 90, 90 and 180 degrees. A
			// zero total gives every slice a zero sweep.
			if (total != 0d)
				sweep = values[i] / total * 360d;
			else
				sweep = 0d;
			float offsetX = Offsets[offsetIndex];
			float offsetY = Offsets[offsetIndex];
			// Only a positive offset is turned into a vector along the slice's mid-angle;
			// otherwise the raw offset value is used on both axes.
			if (offsetX > 0f)
			{
				SizeF offset = GetOffsetVector((float)(angle + sweep / 2d), Offsets[offsetIndex]);
				offsetX = offset.Width;
				offsetY = offset.Height;
			}
			DataPoint3 point = null;
			if (dataSource != null && i < dataSource.Count)
				point = dataSource.GetSample(i);
			Slice slice;
			// The slice at SelectedIndex is built by CreateColoredSlice and the others by
			// CreateSlice.
			if (i != SelectedIndex)
				slice = CreateSlice(x + scaledSize.Width / 2f + offsetX, y + scaledSize.Height / 2f + offsetY, unitSize.Width, unitSize.Height, GetEffectiveDepth(), (float)(angle % 360d), (float)sweep, palette[colorIndex], Style, LabelPlacement, StrokeWidth, point);
			else
				slice = CreateColoredSlice(x + scaledSize.Width / 2f + offsetX, y + scaledSize.Height / 2f + offsetY, unitSize.Width, unitSize.Height, GetEffectiveDepth(), (float)(angle % 360d), (float)sweep, palette[colorIndex], Style, LabelPlacement, StrokeWidth, point);
			// labels, when set, must have at least as many entries as values.
			slice.SetText(labels != null ? labels[i] : "");
			// The slice that crosses 270 degrees, and every slice after it, are inserted at the
			// front in their own order, so the array starts at the top of the pie. With start 0
			// and sweeps 90, 90, 180, the third slice crosses 270, giving slices [2, 0, 1] and
			// sliceIndexes [2, 0, 1].
			if (insertAt > -1 || (angle <= 270d && angle + sweep > 270d) || (angle >= 270d && angle + sweep > 630d))
			{
				insertAt++;
				list.Insert(insertAt, slice);
				sliceIndexes.Insert(insertAt, i);
			}
			else
			{
				list.Add(slice);
				sliceIndexes.Add(i);
			}
			// The offset index stops at the last entry, so a single offset applies to all later
			// slices.
			if (offsetIndex < lastOffset)
				offsetIndex++;
			colorIndex++;
			// Colours repeat once the palette is used up: with 12 colours, slice 12 takes colour
			// 0.
			if (colorIndex >= palette.Length)
				colorIndex = 0;
			angle += sweep;
			// Only angles past 360 wrap; exactly 360 is kept.
			if (angle > 360d)
				angle -= 360d;
		}
		slices = (Slice[])list.ToArray(typeof(Slice));
	}

	protected virtual Slice CreateSlice(float x, float y, float width, float height, float depth, float startAngle, float sweepAngle, Color color, PieStyle style, LabelPlacement placement, float strokeWidth, DataPoint3 point)
	{
		return new Slice(x, y, width, height, depth, startAngle % 360f, sweepAngle, color, style, placement, strokeWidth, point);
	}

	protected virtual Slice CreateColoredSlice(float x, float y, float width, float height, float depth, float startAngle, float sweepAngle, Color color, PieStyle style, LabelPlacement placement, float strokeWidth, DataPoint3 point)
	{
		// The highlighted colour is a blend of the slice colour with the highlight colour; the
		// data point is set afterward through SetDataPoint.
		Color highlighted = ColorUtil2.Blend(color, ColorUtil2.HighlightColor);
		Slice slice = new Slice(x, y, width, height, depth, startAngle % 360f, sweepAngle, highlighted, style, placement, strokeWidth);
		slice.SetDataPoint(point);
		return slice;
	}

	protected SizeF GetOffsetVector(float angle, float offset)
	{
		if (offset == 0f)
			return SizeF.Empty;
		SizeF unitSize = GetUnitSize();
		// The shift is half the unit size times the offset, along the angle, so it follows the
		// ellipse. At angle 0, offset 0.25 and unit width 160, it is (20, 0).
		float offsetX = (float)(unitSize.Width * offset / 2f * Math.Cos(angle * Math.PI / 180d));
		float offsetY = (float)(GetUnitSize().Height * offset / 2f * Math.Sin(angle * Math.PI / 180d));
		return new SizeF(offsetX, offsetY);
	}

	/// <summary>
	/// Renders the slices so that those whose measured distance from 90 degrees (the bottom of the
	/// ellipse) is larger are painted first, and those nearer 90 are painted over them.
	/// </summary>
	protected void AdjustSliceAngles(RenderContext g)
	{
		ArrayList ordered = new ArrayList();
		ordered.AddRange(slices);
		float start = slices[0].StartAngle();
		float end = slices[0].StartAngle() + slices[0].SweepAngle();
		// A first slice that starts in (90, 270] and runs past 450 is split at 0. The piece from 0
		// onward is inserted second when it has a positive sweep.
		if (start > 90f && start <= 270f && end > 450f)
		{
			Slice first = (Slice)ordered[0];
			Slice[] parts = first.Split(0f);
			ordered[0] = parts[0];
			if (parts[1].SweepAngle() > 0f)
				ordered.Insert(1, parts[1]);
		}
		else if ((start > 270f && end > 450f) || (start < 90f && end > 270f))
		{
			Slice first = (Slice)ordered[0];
			Slice[] parts = first.Split(180f);
			ordered[0] = parts[1];
			if (parts[0].SweepAngle() > 0f)
				ordered.Add(parts[0]);
		}

		Slice slice = (Slice)ordered[0];
		slice.Render(g);
		int front = 1;
		int back = ordered.Count - 1;
		while (front < back)
		{
			Slice backSlice = (Slice)ordered[back];
			// For a back slice, start - 90 is its distance from 90 degrees; for a front slice, 450
			// - end (mod 360) is its distance the other way. Values outside [0, 180] count as 0.
			float backAngle = backSlice.StartAngle() - 90f;
			if (backAngle > 180f || backAngle < 0f)
				backAngle = 0f;
			Slice frontSlice = (Slice)ordered[front];
			float frontAngle = (450f - frontSlice.EndAngle()) % 360f;
			if (frontAngle > 180f || frontAngle < 0f)
				frontAngle = 0f;
			// The slice with the larger distance is drawn now and the pointer on that side moves
			// inward; on ties the front slice goes first.
			if (frontAngle >= backAngle)
			{
				frontSlice.Render(g);
				front++;
			}
			else if (frontAngle < backAngle)
			{
				backSlice.Render(g);
				back--;
			}
		}
		// When the pointers meet, the remaining slice is drawn last, on top of the others.
		slice = (Slice)ordered[back];
		slice.Render(g);
	}

	protected void TransformSlices(RenderContext g)
	{
		// Each slice is transformed before any is rendered in Draw.
		foreach (Slice slice in slices)
			slice.Transform(g);
	}

	protected void ShiftSlices(RenderContext g)
	{
		// Each slice is shifted only after all rendering in Draw.
		foreach (Slice slice in slices)
			slice.Shift(g);
	}
}
