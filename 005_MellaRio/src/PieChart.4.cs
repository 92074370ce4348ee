/*
 * Builds a pie chart from an array of values, places and draws per-slice labels with leader lines,
 * orders the slices for drawing, and maps a point back to the value it hits. Configure copies
 * settings from ChartData and then calls UpdateSlices, which fills two parallel collections:
 * slices, in drawing order, and sliceIndices, which gives the value index of each entry in slices.
 * Geometry fields such as width, height, depth, startAngle and explodeOffsets are read only while
 * UpdateSlices runs, so a change to them shows up only after slices are rebuilt. Paint,
 * PaintSlices and HitTestSlice all work from the built slices, and Dispose disposes each one.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PieChart : IDisposable
{
	/// <summary>
	/// Left edge of the chart area; Left, Right and the slice positions in UpdateSlices are all
	/// measured from it.
	/// </summary>
	protected float originX;

	protected float originY;

	protected float width;

	protected float height;

	/// <summary>
	/// Fraction of the usable height given to the slice side wall: GetBaseSize keeps (1 - depth) of
	/// it for the top face and GetDepthOffset uses depth of it, so values from 0 to 1 make sense.
	/// </summary>
	protected float depth;

	/// <summary>
	/// Kept in [0, 360) by SetStartAngle; UpdateSlices starts the first value's slice here.
	/// </summary>
	protected float startAngle;

	/// <summary>
	/// Parallel to slices: entry k is the position in values of slices[k], because UpdateSlices may
	/// move slices ahead of earlier values.
	/// </summary>
	protected ArrayList sliceIndices = new ArrayList();

	/// <summary>
	/// Stays empty until Values is set; GetBounds, SpreadLabels and HitTestSlice read slices[0], so
	/// they need at least one value.
	/// </summary>
	protected double[] values = new double[0];

	/// <summary>
	/// Null until UpdateSlices runs; ordered for drawing, not by value position.
	/// </summary>
	protected PieSlice[] slices;

	/// <summary>
	/// Slice i takes palette[i % palette.Length], so colours repeat after twelve values; the array
	/// must not be empty.
	/// </summary>
	protected Color[] palette = new Color[12]
	{
		Color.Red,
		Color.Green,
		Color.Blue,
		Color.Yellow,
		Color.Purple,
		Color.Olive,
		Color.Navy,
		Color.Aqua,
		Color.Lime,
		Color.Maroon,
		Color.Teal,
		Color.Fuchsia
	};

	protected Color outlineColor = SystemColors.WindowText;

	protected SliceCollection series;

	protected string[] labels;

	/// <summary>
	/// One offset per value as a fraction of the base size; if the array is shorter than values,
	/// its last entry is reused for every remaining value, so the default single zero means no
	/// slice is pulled out. It must hold at least one entry.
	/// </summary>
	protected float[] explodeOffsets = new float[1];

	protected LabelAlignment2 alignment = LabelAlignment2.Center;

	protected float scale = 1f;

	protected Font font;

	/// <summary>
	/// Value position whose slice is built by CreateStyledSlice instead of CreateSlice; -1 matches
	/// no value.
	/// </summary>
	protected int selectedIndex = -1;

	protected SliceBorder border;

	protected bool showLabels;

	/// <summary>
	/// Makes Dispose2 run its body only once, however often Dispose, Close or the finalizer call
	/// it.
	/// </summary>
	private bool disposed;

	protected PieChart()
	{
	}

	/// <summary>
	/// Only stores geometry and data; no slices exist until UpdateSlices runs, which the shown code
	/// does through Configure.
	/// </summary>
	public PieChart(float x, float y, float chartWidth, float chartHeight, double[] data)
		: this()
	{
		originX = x;
		originY = y;
		width = chartWidth;
		height = chartHeight;
		Values = data;
	}

	public PieChart(float x, float y, float chartWidth, float chartHeight, double[] data, float chartDepth)
		: this(x, y, chartWidth, chartHeight, data)
	{
		depth = chartDepth;
	}

	public PieChart(RectangleF bounds, double[] data, float chartDepth)
		: this(bounds.X, bounds.Y, bounds.Width, bounds.Height, data, chartDepth)
	{
	}

	/// <summary>
	/// A supplied colour array replaces the default palette, so it must also be non-empty.
	/// </summary>
	public PieChart(float x, float y, float chartWidth, float chartHeight, double[] data, Color[] colors, float chartDepth)
		: this(x, y, chartWidth, chartHeight, data, chartDepth)
	{
		palette = colors;
	}

	public PieChart(RectangleF bounds, double[] data, Color[] colors, float chartDepth)
		: this(bounds, data, chartDepth)
	{
		palette = colors;
	}

	public PieChart(float x, float y, float chartWidth, float chartHeight, double[] data, Color[] colors, float chartDepth, string[] sliceLabels)
		: this(x, y, chartWidth, chartHeight, data, colors, chartDepth)
	{
		labels = sliceLabels;
	}

	public PieChart(float x, float y, float chartWidth, float chartHeight, double[] data, Color[] colors, float chartDepth, string[] sliceLabels, SliceCollection sliceSeries)
		: this(x, y, chartWidth, chartHeight, data, colors, chartDepth, sliceLabels)
	{
		series = sliceSeries;
	}

	public PieChart(float x, float y, float chartWidth, float chartHeight, double[] data, float chartDepth, string[] sliceLabels)
		: this(x, y, chartWidth, chartHeight, data, chartDepth)
	{
		labels = sliceLabels;
	}

	/// <summary>
	/// Passes false so that slices, which are managed objects, are not touched from the finalizer
	/// thread.
	/// </summary>
	~PieChart()
	{
		Dispose2(false);
	}

	public void Dispose()
	{
		Dispose2(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Same as Dispose, so the object must not be used after either call.
	/// </summary>
	public void Close()
	{
		Dispose();
	}

	/// <summary>
	/// Disposes the slices only on an explicit Dispose; the finalizer path just sets the flag.
	/// </summary>
	protected virtual void Dispose2(bool disposing)
	{
		if (!disposed)
		{
			if (disposing)
			{
				PieSlice[] array = slices;
				foreach (PieSlice slice in array)
				{
					slice.Dispose();
				}
			}
			disposed = true;
		}
	}

	public double[] Values
	{
		get
		{
			return values;
		}
		set
		{
			values = value;
		}
	}

	public SliceCollection Series
	{
		get
		{
			return series;
		}
		set
		{
			series = value;
		}
	}

	public Color[] Palette
	{
		set
		{
			palette = value;
		}
	}

	public string[] Labels
	{
		set
		{
			labels = value;
		}
	}

	public Font Font
	{
		get
		{
			return font;
		}
		set
		{
			font = value;
		}
	}

	public Color OutlineColor
	{
		get
		{
			return outlineColor;
		}
		set
		{
			outlineColor = value;
		}
	}

	public LabelAlignment2 Alignment
	{
		set
		{
			alignment = value;
		}
	}

	public float Scale
	{
		set
		{
			scale = value;
		}
	}

	public float Depth
	{
		set
		{
			depth = value;
		}
	}

	/// <summary>
	/// Stores a one-element array, so by the reuse rule in UpdateSlices every slice gets this same
	/// offset.
	/// </summary>
	public float ExplodeOffset
	{
		set
		{
			explodeOffsets = new float[1] { value };
		}
	}

	public float[] ExplodeOffsets
	{
		set
		{
			explodeOffsets = value;
		}
	}

	public SizeF Size
	{
		set
		{
			width = value.Width;
			height = value.Height;
		}
	}

	public float Width
	{
		get
		{
			return width;
		}
		set
		{
			width = value;
		}
	}

	public float Height
	{
		get
		{
			return height;
		}
		set
		{
			height = value;
		}
	}

	public float Top
	{
		get
		{
			return originY;
		}
		set
		{
			originY = value;
		}
	}

	/// <summary>
	/// Derived from originY and height and has no setter; set Top or Height instead.
	/// </summary>
	public float Bottom
	{
		get
		{
			return originY + height;
		}
	}

	public float Left
	{
		get
		{
			return originX;
		}
		set
		{
			originX = value;
		}
	}

	public float Right
	{
		get
		{
			return originX + width;
		}
	}

	public float OriginX
	{
		get
		{
			return originX;
		}
	}

	public float OriginY
	{
		get
		{
			return originY;
		}
	}

	public SliceBorder Border
	{
		set
		{
			border = value;
		}
	}

	public bool ShowLabels
	{
		set
		{
			showLabels = value;
		}
	}

	/// <summary>
	/// The C# % operator keeps the sign of the left operand, so negative input needs one more 360
	/// added: -30 gives -30 and then 330, while 450 gives 90.
	/// </summary>
	public void SetStartAngle(float angle)
	{
		startAngle = angle % 360f;
		if (startAngle < 0f)
		{
			startAngle += 360f;
		}
	}

	public int SelectedIndex
	{
		set
		{
			selectedIndex = value;
		}
	}

	/// <summary>
	/// Entries follow drawing order; use sliceIndices to find the value each one stands for.
	/// </summary>
	internal PieSlice[] Slices
	{
		get
		{
			return slices;
		}
	}

	/// <summary>
	/// The ChartData angle is shifted by -90 before normalising, so 0 becomes -90 and then 270.
	/// Offsets come in as percentages and are divided by 100, so 25 becomes 0.25. ShowLabels must
	/// be set before this call, because the rescale to the chart area is decided here.
	/// </summary>
	internal void Configure(ChartData data)
	{
		SliceCollection points = data.muo();
		int firstAngle = data.mug().__nd029fa3a95e174a19934857f();
		SetStartAngle((float)(firstAngle - 90));
		float[] offsets = new float[points.Count];
		for (int i = 0; i < points.Count; i++)
		{
			offsets[i] = points.__n5feceb66ffc86f38d952786c(i).__n785f3ec7eb32f30b90cd0fcf() / 100f;
		}
		ExplodeOffsets = offsets;
		LabelInfo labelInfo = data.muh();
		Font = labelInfo.ablr().__nb17ef6d19c7a5b1ee83b907c();
		OutlineColor = labelInfo.ablr().__n4e07408562bedb8b60ce05c1();
		UpdateSlices();
		if (showLabels)
		{
			ScaleSlices(GetBounds());
		}
	}

	/// <summary>
	/// Slices are drawn first; the ordered SpreadLabels pass runs only when the chart has depth,
	/// and RenderHighlights comes last so its output lies over the rest.
	/// </summary>
	public void Paint(RenderContext context)
	{
		RenderSlices(context);
		if (depth > 0f)
		{
			SpreadLabels(context);
		}
		RenderHighlights(context);
	}

	/// <summary>
	/// Sums the signed values but takes each point's absolute value for its ratio. With a zero
	/// total, every label gets the fixed ratio 0.01, so no division by zero occurs. Label size
	/// depends on that ratio and on a font size of 17.5% or 20% of a layout value.
	/// </summary>
	public virtual void PaintSlices(RenderContext context)
	{
		LayoutContext layout = series.owb();
		double total = 0.0;
		double[] array = values;
		foreach (double value in array)
		{
			total += value;
		}
		// Holds both pie outlines of every slice, the face and the copy moved down by arvr(); its
		// bounds give the pie centre that DrawLeaderLine uses.
		GraphicsPath outline = CreateOutlinePath();
		RectangleF outlineBounds = PathBounds.adrq(outline);
		PieSlice[] pieSlices = slices;
		for (int i = 0; i < pieSlices.Length; i++)
		{
			PieSlice slice = pieSlices[i];
			// Slices that are null or whose arvn() array is empty get no label.
			if (slice == null || slice.arvn().Length < 1)
			{
				continue;
			}
			DataPoint2 point = slice.arvv();
			ChartData chartData = point.ydc().owa();
			LabelInfo labelInfo = point.ydg();
			double ratio;
			if (total != 0.0)
			{
				ratio = Math.Abs(point.__n8527a891e224136950ff32ca()) / total;
			}
			else
			{
				ratio = 0.01;
			}
			float fontSize;
			if (labelInfo.ablr().agyq().ayjj())
			{
				fontSize = layout.__nd4735e3a265e16eee03f5971() * 0.175f;
			}
			else
			{
				fontSize = layout.__nd4735e3a265e16eee03f5971() * 0.2f;
			}
			float lineSpacing = layout.__nc6f3ac57944a531490cd3990();
			SizeF labelSize = PieChartRenderer.MeasureCellText(context, layout.ahbh(), chartData.muz(), point.__n4b227777d4dd1fc61c6f884f(), ratio, fontSize, lineSpacing, 0.0);
			LabelPosition position = labelInfo.__n7902699be42c8a8e46fbbb45();
			PointF labelPoint;
			float angle;
			switch (position)
			{
			case LabelPosition.Center:
				// Asks the slice for a point at parameter 0.25 and then centres the label box on
				// it by subtracting half its size.
				labelPoint = slice.__n5feceb66ffc86f38d952786c(0.25f, out angle);
				labelPoint.X -= labelSize.Width / 2f;
				labelPoint.Y -= labelSize.Height / 2f;
				break;
			// For the right half (angle under 90 or over 270) the box moves left by width*cos, and
			// for angles in (0, 180) it moves by height*sin, so it stays inside the slice. At 45
			// degrees both shifts are about 0.707 of the box size.
			case LabelPosition.InsideEnd:
				{
					labelPoint = slice.__n5feceb66ffc86f38d952786c(0.5f, out angle);
					double radians = angle * Math.PI / 180.0;
					if (angle > 270f || angle < 90f)
					{
						labelPoint.X -= (float)(labelSize.Width * Math.Cos(radians));
					}
					if (angle > 0f && angle < 180f)
					{
						labelPoint.Y -= (float)(labelSize.Height * Math.Sin(radians));
					}
					break;
				}
			// factor is the sine of a layout angle in degrees: 90 gives 1, so nothing changes, and
			// 30 gives 0.5, halving the horizontal spread from the base point. A stored distance
			// of 100 becomes 0.2, which moves the sampling parameter from 0.5 to 0.6.
			case LabelPosition.BestFit:
				{
					int level = 0;
					float factor = (float)Math.Sin(layout.__n59e19706d51d39f66711c265() * Math.PI / 180.0);
					if (!labelInfo.ablr().__n19581e27de7ced00ff1ce50b())
					{
						level = labelInfo.ablr().__ne7f6c011776e8db7cd330b54();
					}
					float distance = 0f;
					if (!labelInfo.ablr().__neb1e33e8a81b697b75855af6())
					{
						distance = (float)(labelInfo.ablr().__n7902699be42c8a8e46fbbb45() / 500f);
					}
					labelPoint = slice.__n5feceb66ffc86f38d952786c(0.5f + distance / 2f, level, out angle);
					AdjustLabelPoint(slice, ref labelPoint, angle, labelSize);
					float centerX = OriginX + Width / 2f;
					float centerY = OriginY + Height / 2f;
					// Works relative to the chart centre so that the scaling about the base point
					// and the sign test on Y below are taken about the centre.
					labelPoint.X -= centerX;
					labelPoint.Y -= centerY;
					PointF basePoint = GetLabelPoint(slice, labelSize);
					basePoint.X -= centerX;
					basePoint.Y -= centerY;
					labelPoint.X = basePoint.X + (labelPoint.X - basePoint.X) * factor;
					// When that label value is negative and the slice is not pulled out, Y moves
					// farther from the centre by arvr()*factor, up for points above it and down
					// for points below it. explodeOffsets is indexed by the point's index here, so
					// it must hold that index.
					if (labelInfo.ablr().__n7902699be42c8a8e46fbbb45() < 0 && explodeOffsets[slice.arvv().__n4b227777d4dd1fc61c6f884f()] == 0f)
					{
						if (labelPoint.Y < 0f)
						{
							labelPoint.Y -= slice.arvr() * factor;
						}
						else
						{
							labelPoint.Y += slice.arvr() * factor;
						}
					}
					labelPoint.X += centerX;
					labelPoint.Y += centerY;
					break;
				}
			default:
				labelPoint = slice.__n5feceb66ffc86f38d952786c(0.5f, out angle);
				AdjustLabelPoint(slice, ref labelPoint, angle, labelSize);
				break;
			}
			RectangleF labelBounds = new RectangleF(labelPoint, labelSize);
			PieChartRenderer.DrawCellText(context, layout, chartData.muz(), point.__n4b227777d4dd1fc61c6f884f(), ratio, labelBounds, 0.0);
			// Leader lines are drawn only for BestFit labels whose chart flag is set; for angles 0
			// to 180 the anchor is moved down by arvr(), as AdjustLabelPoint does.
			if (point.ydc().owa().__nc2356069e9d1e79ca9243781() && labelInfo.__n7902699be42c8a8e46fbbb45() == LabelPosition.BestFit)
			{
				PointF anchor = slice.__n5feceb66ffc86f38d952786c(0.5f, out angle);
				if (angle >= 0f && angle <= 180f)
				{
					anchor.Y += slice.arvr();
				}
				DrawLeaderLine(context, outlineBounds, slice, point.ydc().owa().mus(), labelBounds, anchor);
			}
		}
	}

	private PointF GetLabelPoint(PieSlice slice, SizeF size)
	{
		float angle;
		PointF point = slice.__n5feceb66ffc86f38d952786c(0.5f, out angle);
		AdjustLabelPoint(slice, ref point, angle, size);
		return point;
	}

	private void AdjustLabelPoint(PieSlice slice, ref PointF point, float angle, SizeF size)
	{
		if (angle > 67.5f && angle < 112.5f)
		{
			point.X = (float)(point.X - (angle - 67.5) * size.Width / 45.0);
		}
		else if (angle >= 112.5f && angle <= 247.5f)
		{
			point.X -= size.Width;
		}
		else if (angle > 247.5f && angle < 292.5f)
		{
			point.X = (float)(point.X - size.Width + (angle - 247.5) * size.Width / 45.0);
		}
		if (angle >= 0f && angle <= 180f)
		{
			point.Y += slice.arvr();
		}
		else if (angle > 180f && angle < 225f)
		{
			point.Y = point.Y - (angle - 135f) * size.Height / 90f;
		}
		else if (angle >= 225f && angle <= 315f)
		{
			point.Y -= size.Height;
		}
		else if (angle > 315f && angle <= 360f)
		{
			point.Y = point.Y - size.Height + (angle - 315f) * size.Height / 90f;
		}
	}

	/// <summary>
	/// gap is 5% of half the slice bounds width, so a width of 200 gives elbows 5 units off the
	/// label edge. start is the anchor moved 1 unit away from the pie centre on each axis and is
	/// used only as the end of the clearance test path. For corner regions one edge is tried and
	/// then the next; region 0, anchor inside the label, draws nothing.
	/// </summary>
	private void DrawLeaderLine(RenderContext context, RectangleF pieBounds, PieSlice slice, ValueList lineFormat, RectangleF labelBounds, PointF anchor)
	{
		RectangleF sliceBounds = slice.arvq();
		float gap = sliceBounds.Width / 2f * 0.05f;
		PointF center = new PointF(pieBounds.X + pieBounds.Width / 2f, pieBounds.Y + pieBounds.Height / 2f);
		PointF start = anchor;
		if (anchor.X < center.X)
		{
			start.X -= 1f;
		}
		else
		{
			start.X += 1f;
		}
		if (anchor.Y < center.Y)
		{
			start.Y -= 1f;
		}
		else
		{
			start.Y += 1f;
		}
		PointF left = new PointF(labelBounds.Left, labelBounds.Top + labelBounds.Height / 2f);
		PointF top = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Top);
		PointF right = new PointF(labelBounds.Right, labelBounds.Top + labelBounds.Height / 2f);
		PointF bottom = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Bottom);
		int region = GetRegionCode(anchor, labelBounds);
		using (Pen pen = ShapeDrawer.CreatePen(lineFormat))
		{
			PointF leftElbow = new PointF(left.X - gap, left.Y);
			PointF topElbow = new PointF(top.X, top.Y - gap);
			PointF rightElbow = new PointF(right.X + gap, right.Y);
			PointF bottomElbow = new PointF(bottom.X, bottom.Y + gap);
			switch (region)
			{
			case 1:
				TryDrawConnector(context, pen, right, rightElbow, start, anchor, rightElbow.X <= anchor.X);
				break;
			case 2:
				if (!TryDrawConnector(context, pen, right, rightElbow, start, anchor, rightElbow.X <= anchor.X))
				{
					TryDrawConnector(context, pen, bottom, bottomElbow, start, anchor, bottomElbow.Y <= anchor.Y);
				}
				break;
			case 3:
				TryDrawConnector(context, pen, bottom, bottomElbow, start, anchor, bottomElbow.Y <= anchor.Y);
				break;
			case 4:
				if (!TryDrawConnector(context, pen, left, leftElbow, start, anchor, leftElbow.X >= anchor.X))
				{
					TryDrawConnector(context, pen, bottom, bottomElbow, start, anchor, bottomElbow.Y <= anchor.Y);
				}
				break;
			case 5:
				TryDrawConnector(context, pen, left, leftElbow, start, anchor, leftElbow.X >= anchor.X);
				break;
			case 6:
				if (!TryDrawConnector(context, pen, left, leftElbow, start, anchor, leftElbow.X >= anchor.X))
				{
					TryDrawConnector(context, pen, top, topElbow, start, anchor, topElbow.Y >= anchor.Y);
				}
				break;
			case 7:
				TryDrawConnector(context, pen, top, topElbow, start, anchor, topElbow.Y >= anchor.Y);
				break;
			case 8:
				if (!TryDrawConnector(context, pen, right, rightElbow, start, anchor, rightElbow.X <= anchor.X))
				{
					TryDrawConnector(context, pen, top, topElbow, start, anchor, topElbow.Y >= anchor.Y);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Widens the edge-elbow-clearanceEnd path by the pen, so the line's full thickness is checked
	/// against every slice. The line goes to lineEnd only if that path is clear and reachesEnd
	/// holds, meaning the elbow lies on the anchor's side of the label. A false return lets the
	/// caller try another label edge.
	/// </summary>
	private bool TryDrawConnector(RenderContext context, Pen pen, PointF edgePoint, PointF elbow, PointF clearanceEnd, PointF lineEnd, bool reachesEnd)
	{
		GraphicsPath clearance = new GraphicsPath();
		clearance.AddLine(edgePoint, elbow);
		clearance.AddLine(elbow, clearanceEnd);
		clearance.Widen(pen);
		if (!IsPathClear(context, clearance) || !reachesEnd)
		{
			return false;
		}
		GraphicsPath line = new GraphicsPath();
		line.AddLine(edgePoint, elbow);
		line.AddLine(elbow, lineEnd);
		context.__n5feceb66ffc86f38d952786c(pen, line);
		line.Dispose();
		return true;
	}

	/// <summary>
	/// Each slice is checked twice, its face pie and the same pie moved down by arvr(), both using
	/// the same angles as CreateOutlinePath. It returns false at the first failed context test and
	/// true only when all slices pass.
	/// </summary>
	private bool IsPathClear(RenderContext context, GraphicsPath path)
	{
		PieSlice[] array = slices;
		foreach (PieSlice slice in array)
		{
			RectangleF bounds = slice.arvq();
			GraphicsPath topPie = new GraphicsPath();
			topPie.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, slice.arvk(), slice.arvl());
			using (Region region = new Region(path))
			{
				region.Intersect(topPie);
				if (!context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region))
				{
					return false;
				}
			}
			GraphicsPath bottomPie = new GraphicsPath();
			bottomPie.AddPie(bounds.X, bounds.Y + slice.arvr(), bounds.Width, bounds.Height, slice.arvk(), slice.arvl());
			using (Region region = new Region(path))
			{
				region.Intersect(bottomPie);
				if (!context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Codes run around the label box: 1 right, 2 right-below, 3 below, 4 left-below, 5 left, 6
	/// left-above, 7 above, 8 right-above. Comparisons are strict, so a point on an edge counts as
	/// inside that row or column, and a point inside or on the box gives 0.
	/// </summary>
	private int GetRegionCode(PointF point, RectangleF bounds)
	{
		int code;
		if (bounds.Right < point.X)
		{
			if (bounds.Bottom < point.Y)
			{
				code = 2;
			}
			else if (bounds.Top > point.Y)
			{
				code = 8;
			}
			else
			{
				code = 1;
			}
		}
		else if (bounds.Left > point.X)
		{
			if (bounds.Bottom < point.Y)
			{
				code = 4;
			}
			else if (bounds.Top > point.Y)
			{
				code = 6;
			}
			else
			{
				code = 5;
			}
		}
		else if (bounds.Bottom < point.Y)
		{
			code = 3;
		}
		else if (bounds.Top > point.Y)
		{
			code = 7;
		}
		else
		{
			code = 0;
		}
		return code;
	}

	/// <summary>
	/// Adds two pies per slice, the face and one moved down by arvr(), so the bounds cover the side
	/// wall too.
	/// </summary>
	private GraphicsPath CreateOutlinePath()
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PieSlice[] array = slices;
		foreach (PieSlice slice in array)
		{
			RectangleF bounds = slice.arvq();
			graphicsPath.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, slice.arvk(), slice.arvl());
			graphicsPath.AddPie(bounds.X, bounds.Y + slice.arvr(), bounds.Width, bounds.Height, slice.arvk(), slice.arvl());
		}
		return graphicsPath;
	}

	/// <summary>
	/// Any direct arvt() hit wins first. Otherwise slices[0] is split at 270, and the two ends are
	/// walked by angle, keeping the last arvr() hit. Then arvn() is tried forward and arvo()
	/// backward from the first visible slice. A final arvs() pass runs over slices. The modulo maps
	/// the appended split piece back: with 5 slices its index is 5, and 5 % 5 = 0, which is
	/// slices[0].
	/// </summary>
	public int HitTestSlice(PointF point)
	{
		for (int i = 0; i < slices.Length; i++)
		{
			if (slices[i].arvt(point))
			{
				return (int)sliceIndices[i];
			}
		}
		ArrayList list = new ArrayList();
		list.AddRange(slices);
		PieSlice[] parts = slices[0].arvs(270f);
		if (parts.Length > 1)
		{
			list[0] = parts[1];
			if (parts[0].arvl() > 0f)
			{
				list.Add(parts[0]);
			}
		}
		PieSlice[] ordered = (PieSlice[])list.ToArray(typeof(PieSlice));
		int found = -1;
		int front = 0;
		int back = ordered.Length - 1;
		while (front <= back)
		{
			PieSlice backSlice = ordered[back];
			float backAngle = 270f - backSlice.arvk();
			PieSlice frontSlice = ordered[front];
			// Each step takes the end slice whose angle comes first, so later steps, whose hits
			// overwrite found, cover slices met later in this order.
			float frontAngle = (frontSlice.arvm() + 90f) % 360f;
			if (frontAngle < backAngle)
			{
				if (frontSlice.arvr(point))
				{
					found = front;
				}
				front++;
			}
			else
			{
				if (backSlice.arvr(point))
				{
					found = back;
				}
				back--;
			}
		}
		if (found < 0)
		{
			int firstVisible = FindFirstVisibleIndex(ordered);
			for (int j = firstVisible; j < ordered.Length; j++)
			{
				if (ordered[j].arvn(point))
				{
					found = j;
					break;
				}
			}
			if (found < 0)
			{
				for (int k = firstVisible; k >= 0; k--)
				{
					if (ordered[k].arvo(point))
					{
						found = k;
						break;
					}
				}
			}
		}
		if (found < 0)
		{
			for (int m = 0; m < slices.Length; m++)
			{
				if (slices[m].arvs(point))
				{
					return (int)sliceIndices[m];
				}
			}
		}
		if (found <= -1)
		{
			return -1;
		}
		found %= sliceIndices.Count;
		return (int)sliceIndices[found];
	}

	/// <summary>
	/// Picks the first slice whose span covers 90 degrees, or, for a span running past 360, covers
	/// 450 (90 plus a full turn). A start of 300 with sweep 200 ends at 500 and covers 450. Returns
	/// -1 when none matches.
	/// </summary>
	private int FindFirstVisibleIndex(PieSlice[] ordered)
	{
		for (int i = 0; i < ordered.Length; i++)
		{
			PieSlice slice = ordered[i];
			if (slice.arvk() <= 90f && slice.arvk() + slice.arvl() >= 90f)
			{
				return i;
			}
			if (slice.arvk() + slice.arvl() > 360f && slice.arvk() <= 450f && slice.arvk() + slice.arvl() >= 450f)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Union of every slice's arvu() rectangle; needs at least one slice.
	/// </summary>
	protected RectangleF GetBounds()
	{
		RectangleF result = slices[0].arvu();
		for (int i = 1; i < slices.Length; i++)
		{
			result = RectangleF.Union(result, slices[i].arvu());
		}
		return result;
	}

	/// <summary>
	/// Scales sizes so the union of the rectangles spans width by height, and moves each slice by
	/// the union's offset from the origin without scaling that position. A union starting at x=10
	/// with originX=0 moves every slice 10 left. Depth scales with the vertical factor.
	/// </summary>
	protected void ScaleSlices(RectangleF bounds)
	{
		float scaleX = width / bounds.Width;
		float scaleY = height / bounds.Height;
		float shiftX = bounds.X - originX;
		float shiftY = bounds.Y - originY;
		PieSlice[] array = slices;
		foreach (PieSlice slice in array)
		{
			float x = slice.arvq().X - shiftX;
			float y = slice.arvq().Y - shiftY;
			float sliceWidth = slice.arvq().Width * scaleX;
			float sliceHeight = slice.arvq().Height * scaleY;
			float sliceDepth = slice.arvr() * scaleY;
			slice.arvo(x, y, sliceWidth, sliceHeight, sliceDepth);
		}
	}

	/// <summary>
	/// Looks only at entries that have a matching value and starts from 0, so negative offsets
	/// never raise it: [0.1, 0.3] with three values gives 0.3.
	/// </summary>
	protected float MaxExplodeOffset
	{
		get
		{
			float max = 0f;
			for (int i = 0; i < explodeOffsets.Length && i < values.Length; i++)
			{
				if (explodeOffsets[i] > max)
				{
					max = explodeOffsets[i];
				}
			}
			return max;
		}
	}

	/// <summary>
	/// Leaves room for the widest pull-out and the wall: width 300, height 200, max offset 0.5 and
	/// depth 0.2 give 200 by 200/1.5*0.8, about 106.7.
	/// </summary>
	protected SizeF GetBaseSize()
	{
		float factor = 1f + MaxExplodeOffset;
		float baseWidth = width / factor;
		float baseHeight = height / factor * (1f - depth);
		return new SizeF(baseWidth, baseHeight);
	}

	/// <summary>
	/// Base size times the largest offset (200*0.5 = 100 above); UpdateSlices adds half of it to
	/// the origin so the unexploded pie sits centred.
	/// </summary>
	protected SizeF GetExplodedSize()
	{
		float offset = MaxExplodeOffset;
		float explodedWidth = GetBaseSize().Width * offset;
		float explodedHeight = GetBaseSize().Height * offset;
		return new SizeF(explodedWidth, explodedHeight);
	}

	/// <summary>
	/// With the numbers above it is 200/1.5*0.2, about 26.7; added to the base height this gives
	/// height/(1 + max offset), about 133.3.
	/// </summary>
	protected float GetDepthOffset()
	{
		return height / (1f + MaxExplodeOffset) * depth;
	}

	/// <summary>
	/// Sweeps are shares of 360: values [1, 3] give 90 and 270. A zero total gives every slice
	/// sweep 0. Once a slice crosses 270 degrees, it and every later slice are inserted at the
	/// front in order. Start 0 with sweeps 90, 180, 90 makes the third slice (270 to 360) cross, so
	/// slices and sliceIndices come out as [2, 0, 1].
	/// </summary>
	protected virtual void UpdateSlices()
	{
		double total = 0.0;
		double[] array = values;
		foreach (double value in array)
		{
			total += value;
		}
		SizeF baseSize = GetBaseSize();
		SizeF explodedSize = GetExplodedSize();
		int lastOffset = explodeOffsets.Length - 1;
		ArrayList list = new ArrayList();
		sliceIndices.Clear();
		int colorIndex = 0;
		int insertIndex = -1;
		int offsetIndex = 0;
		double angle = startAngle;
		for (int i = 0; i < values.Length; i++)
		{
			double sweep = values[i] / total * 360.0;
			if (total == 0.0)
			{
				sweep = 0.0;
			}
			// With a zero offset both shifts stay 0; a positive one becomes a vector from
			// GetExplodeOffset along the slice's middle angle.
			float offsetX = explodeOffsets[offsetIndex];
			float offsetY = explodeOffsets[offsetIndex];
			if (offsetX > 0f)
			{
				SizeF offset = GetExplodeOffset((float)(angle + sweep / 2.0), explodeOffsets[offsetIndex]);
				offsetX = offset.Width;
				offsetY = offset.Height;
			}
			DataPoint2 point = null;
			// Slices past the end of series, or all slices when series is null, are built without
			// a data point.
			if (series != null && i < series.Count)
			{
				point = series.owb(i);
			}
			PieSlice slice;
			if (i == selectedIndex)
			{
				slice = CreateStyledSlice(originX + explodedSize.Width / 2f + offsetX, originY + explodedSize.Height / 2f + offsetY, baseSize.Width, baseSize.Height, GetDepthOffset(), (float)(angle % 360.0), (float)sweep, palette[colorIndex], border, alignment, scale, point);
			}
			else
			{
				slice = CreateSlice(originX + explodedSize.Width / 2f + offsetX, originY + explodedSize.Height / 2f + offsetY, baseSize.Width, baseSize.Height, GetDepthOffset(), (float)(angle % 360.0), (float)sweep, palette[colorIndex], border, alignment, scale, point);
			}
			// labels, when set, must hold at least as many entries as values, because it is
			// indexed by value position.
			slice.__n5feceb66ffc86f38d952786c(labels != null ? labels[i] : "");
			// The second test catches a slice starting at or past 270 whose end reaches past 630,
			// that is, past 270 on the next turn.
			if (insertIndex > -1 || (angle <= 270.0 && angle + sweep > 270.0) || (angle >= 270.0 && angle + sweep > 630.0))
			{
				insertIndex++;
				list.Insert(insertIndex, slice);
				sliceIndices.Insert(insertIndex, i);
			}
			else
			{
				list.Add(slice);
				sliceIndices.Add(i);
			}
			if (offsetIndex < lastOffset)
			{
				offsetIndex++;
			}
			colorIndex++;
			if (colorIndex >= palette.Length)
			{
				colorIndex = 0;
			}
			angle += sweep;
			// Only one 360 is removed, so angle stays in (0, 360] for the next slice; the
			// constructors also apply % 360.
			if (angle > 360.0)
			{
				angle -= 360.0;
			}
		}
		slices = (PieSlice[])list.ToArray(typeof(PieSlice));
	}

	/// <summary>
	/// Applies % 360 once more to the start angle before building the slice.
	/// </summary>
	protected virtual PieSlice CreateSlice(float x, float y, float sliceWidth, float sliceHeight, float sliceDepth, float sliceStart, float sweep, Color color, SliceBorder sliceBorder, LabelAlignment2 sliceAlignment, float sliceScale, DataPoint2 point)
	{
		return new PieSlice(x, y, sliceWidth, sliceHeight, sliceDepth, sliceStart % 360f, sweep, color, sliceBorder, sliceAlignment, sliceScale, point);
	}

	/// <summary>
	/// The colour is first passed through ColorPalette.avbl with ColorPalette.avbj, and the data
	/// point is attached by a separate call, not through the constructor.
	/// </summary>
	protected virtual PieSlice CreateStyledSlice(float x, float y, float sliceWidth, float sliceHeight, float sliceDepth, float sliceStart, float sweep, Color color, SliceBorder sliceBorder, LabelAlignment2 sliceAlignment, float sliceScale, DataPoint2 point)
	{
		Color styledColor = ColorPalette.avbl(color, ColorPalette.avbj);
		PieSlice slice = new PieSlice(x, y, sliceWidth, sliceHeight, sliceDepth, sliceStart % 360f, sweep, styledColor, sliceBorder, sliceAlignment, sliceScale);
		slice.__n5feceb66ffc86f38d952786c(point);
		return slice;
	}

	/// <summary>
	/// Returns half the base size times the offset along the angle in degrees: base 200 by 100,
	/// offset 0.5 and angle 0 give (50, 0); 90 gives about (0, 25).
	/// </summary>
	protected SizeF GetExplodeOffset(float angle, float offset)
	{
		if (offset == 0f)
		{
			return SizeF.Empty;
		}
		SizeF baseSize = GetBaseSize();
		float offsetWidth = (float)(baseSize.Width * offset / 2f * Math.Cos(angle * Math.PI / 180.0));
		float offsetHeight = (float)(GetBaseSize().Height * offset / 2f * Math.Sin(angle * Math.PI / 180.0));
		return new SizeF(offsetWidth, offsetHeight);
	}

	/// <summary>
	/// If the first slice wraps past 450 and starts in (90, 270], it is split at 0, and its second
	/// part goes second. If it starts over 270 and wraps past 450, or starts under 90 and ends past
	/// 270, it is split at 180, and its first part moves to the end. Then the first entry is
	/// called, the two ends are walked, and the last remaining entry is called.
	/// </summary>
	protected void SpreadLabels(RenderContext context)
	{
		ArrayList ordered = new ArrayList();
		ordered.AddRange(slices);
		if (slices[0].arvk() > 90f && slices[0].arvk() <= 270f && slices[0].arvk() + slices[0].arvl() > 450f)
		{
			PieSlice split = (PieSlice)ordered[0];
			PieSlice[] parts = split.arvs(0f);
			ordered[0] = parts[0];
			if (parts[1].arvl() > 0f)
			{
				ordered.Insert(1, parts[1]);
			}
		}
		else if ((slices[0].arvk() > 270f && slices[0].arvk() + slices[0].arvl() > 450f) || (slices[0].arvk() < 90f && slices[0].arvk() + slices[0].arvl() > 270f))
		{
			PieSlice split = (PieSlice)ordered[0];
			PieSlice[] parts = split.arvs(180f);
			ordered[0] = parts[1];
			if (parts[0].arvl() > 0f)
			{
				ordered.Add(parts[0]);
			}
		}
		PieSlice firstSlice = (PieSlice)ordered[0];
		firstSlice.__n5feceb66ffc86f38d952786c(context);
		int front = 1;
		int back = ordered.Count - 1;
		while (front < back)
		{
			PieSlice backSlice = (PieSlice)ordered[back];
			// Both angles are clamped to 0 outside 0 to 180, and the front slice goes first when
			// its angle is greater or equal.
			float backAngle = backSlice.arvk() - 90f;
			if (backAngle > 180f || backAngle < 0f)
			{
				backAngle = 0f;
			}
			PieSlice frontSlice = (PieSlice)ordered[front];
			float frontAngle = (450f - frontSlice.arvm()) % 360f;
			if (frontAngle > 180f || frontAngle < 0f)
			{
				frontAngle = 0f;
			}
			if (frontAngle >= backAngle)
			{
				frontSlice.__n5feceb66ffc86f38d952786c(context);
				front++;
			}
			else
			{
				backSlice.__n5feceb66ffc86f38d952786c(context);
				back--;
			}
		}
		PieSlice lastSlice = (PieSlice)ordered[back];
		lastSlice.__n5feceb66ffc86f38d952786c(context);
	}

	/// <summary>
	/// Calls each slice in slices order, which is the order UpdateSlices produced.
	/// </summary>
	protected void RenderSlices(RenderContext context)
	{
		PieSlice[] array = slices;
		foreach (PieSlice slice in array)
		{
			slice.arvs(context);
		}
	}

	/// <summary>
	/// Calls each slice in the same order as RenderSlices, after the other steps of Paint.
	/// </summary>
	protected void RenderHighlights(RenderContext context)
	{
		PieSlice[] array = slices;
		foreach (PieSlice slice in array)
		{
			slice.arvr(context);
		}
	}
}
