/*
 * Builds a 3D pie chart from an array of values and draws it, its labels and its leader lines, and
 * maps a point back to a value. The constructors and setters only store geometry, colors,
 * explosions and labels. CalculateSlices turns these into ChartElement slices, so it must run
 * before Draw, DrawLabels or HitTest. Initialize calls it after reading settings from a
 * ChartModel3. Slices are kept in drawing order, and SliceOrder maps each position back to its
 * value index. Draw paints bottoms, then sides, then tops, so later faces cover earlier ones.
 * Dispose releases the slices.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PieChart : IDisposable
{
	protected float Left;

	protected float Top;

	protected float Width;

	protected float Height;

	protected float Depth;

	/// <summary>
	/// Kept in the range 0 to 360 (upper bound excluded) by the Rotation setter; the constructors
	/// leave it at 0.
	/// </summary>
	protected float StartAngle;

	/// <summary>
	/// Null until CalculateSlices runs. Draw, HitTest and GetBounds read Slices[0], so at least one
	/// value is needed.
	/// </summary>
	protected ChartElement[] Slices;

	protected DataPointCollection2 Data;

	protected string[] Labels;

	protected Font LabelFont;

	protected SliceShading ShadingStyle;

	protected bool ShowLabels;

	private bool disposed;

	/// <summary>
	/// Parallel to Slices: entry i holds the index into Values of the slice stored at Slices[i].
	/// </summary>
	protected ArrayList SliceOrder = new ArrayList();

	protected double[] Values = new double[0];

	/// <summary>
	/// Cycled through by CalculateSlices, wrapping to the start after the last entry, so any
	/// replacement array must hold at least one color.
	/// </summary>
	protected Color[] Colors = new Color[12]
	{
		Color.Red, Color.Green, Color.Blue, Color.Yellow, Color.Purple, Color.Olive,
		Color.Navy, Color.Aqua, Color.Lime, Color.Maroon, Color.Teal, Color.Fuchsia
	};

	protected Color TextColor = SystemColors.WindowText;

	/// <summary>
	/// Fractions of the pie size. CalculateSlices steps through the entries, and the last entry
	/// repeats for every remaining slice, so a single entry applies to all slices.
	/// </summary>
	protected float[] Explosions = new float[1];

	protected RenderQuality Quality = RenderQuality.Normal;

	protected float Scale = 1f;

	/// <summary>
	/// -1 matches no slice index, so no slice is highlighted.
	/// </summary>
	protected int HighlightIndex = -1;

	protected PieChart()
	{
	}

	public PieChart(float x, float y, float width, float height, double[] values)
		: this()
	{
		Left = x;
		Top = y;
		Width = width;
		Height = height;
		SliceValues = values;
	}

	public PieChart(float x, float y, float width, float height, double[] values, float depth)
		: this(x, y, width, height, values)
	{
		Depth = depth;
	}

	public PieChart(RectangleF bounds, double[] values, float depth)
		: this(bounds.X, bounds.Y, bounds.Width, bounds.Height, values, depth)
	{
	}

	public PieChart(float x, float y, float width, float height, double[] values, Color[] colors, float depth)
		: this(x, y, width, height, values, depth)
	{
		Colors = colors;
	}

	public PieChart(RectangleF bounds, double[] values, Color[] colors, float depth)
		: this(bounds, values, depth)
	{
		Colors = colors;
	}

	public PieChart(float x, float y, float width, float height, double[] values, Color[] colors, float depth, string[] labels)
		: this(x, y, width, height, values, colors, depth)
	{
		Labels = labels;
	}

	public PieChart(float x, float y, float width, float height, double[] values, Color[] colors, float depth, string[] labels, DataPointCollection2 data)
		: this(x, y, width, height, values, colors, depth, labels)
	{
		Data = data;
	}

	public PieChart(float x, float y, float width, float height, double[] values, float depth, string[] labels)
		: this(x, y, width, height, values, depth)
	{
		Labels = labels;
	}

	/// <summary>
	/// Passes false so the slices, which are managed objects, are not touched during finalization.
	/// </summary>
	~PieChart()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	public void ReleaseResources()
	{
		Dispose();
	}

	protected virtual void Dispose(bool disposing)
	{
		// The flag makes repeated calls no-ops.
		if (disposed)
		{
			return;
		}
		if (disposing && Slices != null)
		{
			foreach (ChartElement slice in Slices)
			{
				slice.Dispose();
			}
		}
		disposed = true;
	}

	public double[] SliceValues
	{
		get { return Values; }
		set { Values = value; }
	}

	public DataPointCollection2 DataPoints
	{
		get { return Data; }
		set { Data = value; }
	}

	public Color[] SliceColors
	{
		set { Colors = value; }
	}

	public string[] SliceLabels
	{
		set { Labels = value; }
	}

	public Font TextFont
	{
		get { return LabelFont; }
		set { LabelFont = value; }
	}

	public Color ForeColor
	{
		get { return TextColor; }
		set { TextColor = value; }
	}

	public RenderQuality SmoothingQuality
	{
		set { Quality = value; }
	}

	public float ScaleFactor
	{
		set { Scale = value; }
	}

	/// <summary>
	/// Depth is a fraction of the usable height: PieSize removes it from the ellipse height and
	/// SliceDepth gives it to the sides.
	/// </summary>
	public float DepthRatio
	{
		set { Depth = value; }
	}

	public float Explosion
	{
		set { Explosions = new float[1] { value }; }
	}

	public float[] SliceExplosions
	{
		set { Explosions = value; }
	}

	public SizeF Size
	{
		set
		{
			Width = value.Width;
			Height = value.Height;
		}
	}

	public float ChartWidth
	{
		get { return Width; }
		set { Width = value; }
	}

	public float ChartHeight
	{
		get { return Height; }
		set { Height = value; }
	}

	public float TopEdge
	{
		get { return Top; }
	}

	public float BottomEdge
	{
		get { return Top + Height; }
	}

	public float LeftEdge
	{
		get { return Left; }
	}

	public float RightEdge
	{
		get { return Left + Width; }
	}

	public float X
	{
		get { return Left; }
		set { Left = value; }
	}

	public float Y
	{
		get { return Top; }
		set { Top = value; }
	}

	public SliceShading Shading
	{
		set { ShadingStyle = value; }
	}

	public bool LabelsVisible
	{
		set { ShowLabels = value; }
	}

	public float Rotation
	{
		set
		{
			// The remainder keeps the sign of value, so negatives are moved up by 360: -30 gives
			// 330, and 725 gives 5.
			StartAngle = value % 360f;
			if (StartAngle < 0f)
			{
				StartAngle += 360f;
			}
		}
	}

	public int HighlightedSlice
	{
		set { HighlightIndex = value; }
	}

	internal ChartElement[] PieSlices
	{
		get { return Slices; }
	}

	internal void Initialize(ChartModel3 model)
	{
		DataPointCollection2 points = model.mvy();
		int firstSliceAngle = model.mvq().__nd029fa3a95e174a19934857f();
		// GDI+ measures angles clockwise from the positive x axis, so subtracting 90 makes a model
		// angle of 0 start at the top: 0 becomes -90, which Rotation stores as 270.
		Rotation = (float)(firstSliceAngle - 90);
		float[] explosions = new float[points.Count];
		for (int index = 0; index < points.Count; index++)
		{
			// Each point's value is divided by 100, so 20 becomes an explosion of 0.2.
			explosions[index] = points.__n5feceb66ffc86f38d952786c(index).__n785f3ec7eb32f30b90cd0fcf() / 100f;
		}
		SliceExplosions = explosions;
		LabelInfo labelInfo = model.mvr();
		TextFont = labelInfo.abnb().__nb17ef6d19c7a5b1ee83b907c();
		ForeColor = labelInfo.abnb().__n4e07408562bedb8b60ce05c1();
		// Must follow the rotation and explosion setup, because CalculateSlices reads StartAngle
		// and Explosions.
		CalculateSlices();
		if (ShowLabels)
		{
			RectangleF bounds = GetBounds();
			// Rescales the slices so that the union of their arxf() rectangles fills the chart's
			// Width and Height.
			FitToBounds(bounds);
		}
	}

	public void Draw(RenderContext2 context)
	{
		DrawBottoms(context);
		if (Depth > 0f)
		{
			DrawSides(context);
		}
		DrawTops(context);
	}

	/// <summary>
	/// For each slice with at least one arwy() entry, measures the label text, picks a position
	/// from the label's LabelPosition and draws it. For BestFit it can also add a leader line. Data
	/// must be set, because its series supplies the font size and rotation.
	/// </summary>
	public virtual void DrawLabels(RenderContext2 context)
	{
		ChartModel4 series = Data.Series();
		double total = 0d;
		foreach (double value in Values)
		{
			total += value;
		}
		GraphicsPath outline = BuildOutlinePath();
		RectangleF pieBounds = PathConverter.adtb(outline);
		ChartElement[] slices = Slices;
		for (int index = 0; index < slices.Length; index++)
		{
			ChartElement slice = slices[index];
			if (slice == null || slice.arwy().Length < 1)
			{
				continue;
			}
			DataPoint3 point = slice.arxg();
			ChartModel3 chart = point.yem().Chart();
			LabelInfo labelInfo = point.yeq();
			// The share is the absolute point value over the sum of Values. When that sum is 0 it
			// falls back to 0.01.
			double percent = (total != 0d) ? (Math.Abs(point.__n8527a891e224136950ff32ca()) / total) : 0.01;
			float fontSize = series.__nd4735e3a265e16eee03f5971() * (labelInfo.abnb().ahab().IsShown() ? 0.175f : 0.2f);
			float rotation = series.__nc6f3ac57944a531490cd3990();
			SizeF labelSize = PieChartRenderer.MeasureCellContent(context, series.ahcs(), chart.mwj(), point.__n4b227777d4dd1fc61c6f884f(), percent, fontSize, rotation, 0d);
			LabelPosition position = labelInfo.__n7902699be42c8a8e46fbbb45();
			PointF location;
			float angle;
			switch (position)
			{
			case LabelPosition.Center:
				location = slice.__n5feceb66ffc86f38d952786c(0.25f, out angle);
				location.X -= labelSize.Width / 2f;
				location.Y -= labelSize.Height / 2f;
				break;
			// The label is pulled back toward the centre by its own size, but only on the right
			// half (cos term) and lower half (sin term, y grows downward). At angle 0 it moves
			// left by its full width.
			case LabelPosition.InsideEnd:
			{
				location = slice.__n5feceb66ffc86f38d952786c(0.5f, out angle);
				double radians = angle * Math.PI / 180d;
				if (angle > 270f || angle < 90f)
				{
					location.X = location.X - (float)(labelSize.Width * Math.Cos(radians));
				}
				if (angle > 0f && angle < 180f)
				{
					location.Y = location.Y - (float)(labelSize.Height * Math.Sin(radians));
				}
				break;
			}
			// Starts from a point pushed outward by distance/2: a stored value of 100 gives 0.2,
			// so the ratio is 0.6. The horizontal offset from the plain OutsideEnd position is
			// then scaled by sin of the series angle, so a factor of 1 keeps it and 0 collapses
			// it.
			case LabelPosition.BestFit:
			{
				int offsetIndex = 0;
				float factor = (float)Math.Sin(series.__n59e19706d51d39f66711c265() * Math.PI / 180d);
				if (!labelInfo.abnb().__n19581e27de7ced00ff1ce50b())
				{
					offsetIndex = labelInfo.abnb().__ne7f6c011776e8db7cd330b54();
				}
				float distance = 0f;
				if (!labelInfo.abnb().__neb1e33e8a81b697b75855af6())
				{
					distance = (float)(labelInfo.abnb().__n7902699be42c8a8e46fbbb45() / 500f);
				}
				location = slice.__n5feceb66ffc86f38d952786c(0.5f + distance / 2f, offsetIndex, out angle);
				AdjustLabelPosition(slice, ref location, angle, labelSize);
				float centerX = X + ChartWidth / 2f;
				float centerY = Y + ChartHeight / 2f;
				// Coordinates become relative to the chart centre, so the sign of Y tells which
				// half the label is in.
				location.X -= centerX;
				location.Y -= centerY;
				PointF basePoint = GetLabelAnchor(slice, labelSize);
				basePoint.X -= centerX;
				basePoint.Y -= centerY;
				location.X = basePoint.X + (location.X - basePoint.X) * factor;
				// For a negative setting on an unexploded slice, the label is pushed further up or
				// down, away from the centre, by arxc() scaled by the same factor.
				if (labelInfo.abnb().__n7902699be42c8a8e46fbbb45() < 0 && Explosions[slice.arxg().__n4b227777d4dd1fc61c6f884f()] == 0f)
				{
					if (location.Y < 0f)
					{
						location.Y -= slice.arxc() * factor;
					}
					else
					{
						location.Y += slice.arxc() * factor;
					}
				}
				location.X += centerX;
				location.Y += centerY;
				break;
			}
			case LabelPosition.OutsideEnd:
			default:
				location = slice.__n5feceb66ffc86f38d952786c(0.5f, out angle);
				AdjustLabelPosition(slice, ref location, angle, labelSize);
				break;
			}
			RectangleF labelRect = new RectangleF(location, labelSize);
			PieChartRenderer.DrawCellContent(context, series, chart.mwj(), point.__n4b227777d4dd1fc61c6f884f(), percent, labelRect, 0d);
			// Leader lines are drawn only for BestFit labels, and only when the chart flag is set.
			if (chart.__nc2356069e9d1e79ca9243781() && position == LabelPosition.BestFit)
			{
				PointF anchor = slice.__n5feceb66ffc86f38d952786c(0.5f, out angle);
				if (angle >= 0f && angle <= 180f)
				{
					// Lower-half anchors are shifted down by arxc(), matching the shift
					// AdjustLabelPosition applies to the label.
					anchor.Y += slice.arxc();
				}
				DrawLeaderLine(context, pieBounds, slice, chart.mwc(), labelRect, anchor);
			}
		}
	}

	private PointF GetLabelAnchor(ChartElement slice, SizeF size)
	{
		float angle;
		PointF location = slice.__n5feceb66ffc86f38d952786c(0.5f, out angle);
		AdjustLabelPosition(slice, ref location, angle, size);
		return location;
	}

	/// <summary>
	/// Places the label's corner so the box sits outside the pie at the given angle. Near 90, X
	/// slides smoothly: at 90 it shifts by (90-67.5)*w/45 = w/2, centring it. From 112.5 to 247.5
	/// the box is fully to the left. Near 270 it slides back, so at 270 the shift is -w/2.
	/// Vertically, 225 to 315 moves the box up by its full height. The 180 to 225 and 315 to 360
	/// bands interpolate between half and full height.
	/// </summary>
	private void AdjustLabelPosition(ChartElement slice, ref PointF location, float angle, SizeF size)
	{
		if (angle > 67.5 && angle < 112.5)
		{
			location.X = (float)(location.X - (angle - 67.5) * size.Width / 45d);
		}
		else if (angle >= 112.5 && angle <= 247.5)
		{
			location.X = location.X - size.Width;
		}
		else if (angle > 247.5 && angle < 292.5)
		{
			location.X = (float)(location.X - size.Width + (angle - 247.5) * size.Width / 45d);
		}
		if (angle >= 0f && angle <= 180f)
		{
			location.Y += slice.arxc();
		}
		else if (angle > 180f && angle < 225f)
		{
			location.Y = (float)(location.Y - (angle - 135f) * size.Height / 90f);
		}
		else if (angle >= 225f && angle <= 315f)
		{
			location.Y -= size.Height;
		}
		else if (angle > 315f && angle <= 360f)
		{
			location.Y = (float)(location.Y - size.Height + (angle - 315f) * size.Height / 90f);
		}
	}

	private void DrawLeaderLine(RenderContext2 context, RectangleF pieBounds, ChartElement slice, AxisLabelOptions lineFormat, RectangleF labelRect, PointF anchor)
	{
		RectangleF sliceBounds = slice.arxb();
		// The bend extends 5% of the slice radius beyond the label edge: a width of 200 gives 100
		// * 0.05 = 5.
		float offset = sliceBounds.Width / 2f * 0.05f;
		PointF center = new PointF(pieBounds.X + pieBounds.Width / 2f, pieBounds.Y + pieBounds.Height / 2f);
		// The clearance test ends at this probe, one unit further from the pie centre on each axis
		// than the anchor, not at the anchor itself.
		PointF probe = anchor;
		if (anchor.X < center.X)
		{
			probe.X -= 1f;
		}
		else
		{
			probe.X += 1f;
		}
		if (anchor.Y < center.Y)
		{
			probe.Y -= 1f;
		}
		else
		{
			probe.Y += 1f;
		}
		PointF left = new PointF(labelRect.Left, labelRect.Top + labelRect.Height / 2f);
		PointF top = new PointF(labelRect.Left + labelRect.Width / 2f, labelRect.Top);
		PointF right = new PointF(labelRect.Right, labelRect.Top + labelRect.Height / 2f);
		PointF bottom = new PointF(labelRect.Left + labelRect.Width / 2f, labelRect.Bottom);
		PointF leftBend = new PointF(left.X - offset, left.Y);
		PointF topBend = new PointF(top.X, top.Y - offset);
		PointF rightBend = new PointF(right.X + offset, right.Y);
		PointF bottomBend = new PointF(bottom.X, bottom.Y + offset);
		// Region 0 means the anchor lies within the label's extent on both axes, and no case
		// handles it, so no line is drawn.
		int side = GetRegion(anchor, labelRect);
		using (Pen pen = LineRenderer.CreatePen(lineFormat))
		{
			switch (side)
			{
			// Straight regions use the matching edge. Diagonal regions try the horizontal side
			// first and fall back to the top or bottom edge.
			case 1:
				TryDrawConnector(context, pen, right, rightBend, probe, anchor, rightBend.X <= anchor.X);
				break;
			case 2:
				if (!TryDrawConnector(context, pen, right, rightBend, probe, anchor, rightBend.X <= anchor.X))
				{
					TryDrawConnector(context, pen, bottom, bottomBend, probe, anchor, bottomBend.Y <= anchor.Y);
				}
				break;
			case 3:
				TryDrawConnector(context, pen, bottom, bottomBend, probe, anchor, bottomBend.Y <= anchor.Y);
				break;
			case 4:
				if (!TryDrawConnector(context, pen, left, leftBend, probe, anchor, leftBend.X >= anchor.X))
				{
					TryDrawConnector(context, pen, bottom, bottomBend, probe, anchor, bottomBend.Y <= anchor.Y);
				}
				break;
			case 5:
				TryDrawConnector(context, pen, left, leftBend, probe, anchor, leftBend.X >= anchor.X);
				break;
			case 6:
				if (!TryDrawConnector(context, pen, left, leftBend, probe, anchor, leftBend.X >= anchor.X))
				{
					TryDrawConnector(context, pen, top, topBend, probe, anchor, topBend.Y >= anchor.Y);
				}
				break;
			case 7:
				TryDrawConnector(context, pen, top, topBend, probe, anchor, topBend.Y >= anchor.Y);
				break;
			case 8:
				if (!TryDrawConnector(context, pen, right, rightBend, probe, anchor, rightBend.X <= anchor.X))
				{
					TryDrawConnector(context, pen, top, topBend, probe, anchor, topBend.Y >= anchor.Y);
				}
				break;
			}
		}
	}

	/// <summary>
	/// The widened start-bend-probe path must pass IsPathClear, and the bend must not overshoot the
	/// anchor. Only then is the start-bend-end line drawn. On false nothing is drawn, so the caller
	/// can try another edge.
	/// </summary>
	private bool TryDrawConnector(RenderContext2 context, Pen pen, PointF start, PointF bend, PointF probe, PointF end, bool bendFits)
	{
		GraphicsPath probePath = new GraphicsPath();
		probePath.AddLine(start, bend);
		probePath.AddLine(bend, probe);
		// Widening by the pen makes the test cover the stroke's thickness, not just its centre
		// line.
		probePath.Widen(pen);
		if (!IsPathClear(context, probePath) || !bendFits)
		{
			return false;
		}
		GraphicsPath line = new GraphicsPath();
		line.AddLine(start, bend);
		line.AddLine(bend, end);
		context.__n5feceb66ffc86f38d952786c(pen, line);
		line.Dispose();
		return true;
	}

	/// <summary>
	/// Intersects the path with the top pie face and the arxc()-offset bottom face of each slice.
	/// Each intersection goes to the context's check, and the first rejection returns false.
	/// </summary>
	private bool IsPathClear(RenderContext2 context, GraphicsPath path)
	{
		ChartElement[] slices = Slices;
		for (int index = 0; index < slices.Length; index++)
		{
			ChartElement slice = slices[index];
			RectangleF bounds = slice.arxb();
			GraphicsPath topPie = new GraphicsPath();
			topPie.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, slice.arwv(), slice.arww());
			using (Region region = new Region(path))
			{
				region.Intersect(topPie);
				if (!context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region))
				{
					return false;
				}
			}
			GraphicsPath bottomPie = new GraphicsPath();
			bottomPie.AddPie(bounds.X, bounds.Y + slice.arxc(), bounds.Width, bounds.Height, slice.arwv(), slice.arww());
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
	/// Numbers the eight areas around rect clockwise from the right: 1 right, 2 below-right, 3
	/// below, 4 below-left, 5 left, 6 above-left, 7 above, 8 above-right, and 0 for none of them.
	/// </summary>
	private int GetRegion(PointF point, RectangleF rect)
	{
		if (rect.Right < point.X)
		{
			if (rect.Bottom < point.Y)
			{
				return 2;
			}
			if (rect.Top > point.Y)
			{
				return 8;
			}
			return 1;
		}
		if (rect.Left > point.X)
		{
			if (rect.Bottom < point.Y)
			{
				return 4;
			}
			if (rect.Top > point.Y)
			{
				return 6;
			}
			return 5;
		}
		if (rect.Bottom < point.Y)
		{
			return 3;
		}
		if (rect.Top > point.Y)
		{
			return 7;
		}
		return 0;
	}

	/// <summary>
	/// Holds the top and offset bottom faces of every slice. DrawLabels uses its bounding box
	/// centre to decide which way leader probes step.
	/// </summary>
	private GraphicsPath BuildOutlinePath()
	{
		GraphicsPath path = new GraphicsPath();
		ChartElement[] slices = Slices;
		for (int index = 0; index < slices.Length; index++)
		{
			ChartElement slice = slices[index];
			RectangleF bounds = slice.arxb();
			path.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, slice.arwv(), slice.arww());
			path.AddPie(bounds.X, bounds.Y + slice.arxc(), bounds.Width, bounds.Height, slice.arwv(), slice.arww());
		}
		return path;
	}

	/// <summary>
	/// Returns the index into Values of the slice under point, or -1. The first pass uses arxe() in
	/// drawing order. If that finds nothing, later passes try arxc(), then arwy() and arwz(), and
	/// finally arxd().
	/// </summary>
	public int HitTest(PointF point)
	{
		for (int index = 0; index < Slices.Length; index++)
		{
			if (Slices[index].arxe(point))
			{
				return (int)SliceOrder[index];
			}
		}
		ArrayList sides = new ArrayList();
		sides.AddRange(Slices);
		// The first slice is split at 270. The piece after 270 replaces it, and a non-empty piece
		// before 270 is appended, so ordered can hold one extra entry.
		ChartElement[] parts = Slices[0].arxd(270f);
		if (parts.Length > 1)
		{
			sides[0] = parts[1];
			if (parts[0].arww() > 0f)
			{
				sides.Add(parts[0]);
			}
		}
		ChartElement[] ordered = (ChartElement[])sides.ToArray(typeof(ChartElement));
		int hit = -1;
		int first = 0;
		int last = ordered.Length - 1;
		// Walks inward from both ends, advancing whichever side has the smaller computed angle. A
		// later match overwrites hit, so the last tested slice that matches wins.
		while (first <= last)
		{
			ChartElement lastSlice = ordered[last];
			float lastAngle = 270f - lastSlice.arwv();
			ChartElement firstSlice = ordered[first];
			float firstAngle = (firstSlice.arwx() + 90f) % 360f;
			if (firstAngle < lastAngle)
			{
				if (firstSlice.arxc(point))
				{
					hit = first;
				}
				first++;
			}
			else
			{
				if (lastSlice.arxc(point))
				{
					hit = last;
				}
				last--;
			}
		}
		if (hit < 0)
		{
			// Searches forward from the slice covering 90 with arwy(), then backward from it with
			// arwz().
			int start = FindSliceAtBottom(ordered);
			for (int index = start; index < ordered.Length; index++)
			{
				if (ordered[index].arwy(point))
				{
					hit = index;
					break;
				}
			}
			if (hit < 0)
			{
				for (int index = start; index >= 0; index--)
				{
					if (ordered[index].arwz(point))
					{
						hit = index;
						break;
					}
				}
			}
		}
		if (hit < 0)
		{
			for (int index = 0; index < Slices.Length; index++)
			{
				if (Slices[index].arxd(point))
				{
					return (int)SliceOrder[index];
				}
			}
		}
		if (hit <= -1)
		{
			return -1;
		}
		// The appended split piece sits at index Slices.Length. With 5 slices, hit 5 becomes 0,
		// which maps to the same value as the first slice.
		hit %= SliceOrder.Count;
		return (int)SliceOrder[hit];
	}

	/// <summary>
	/// Finds the first slice whose span covers 90. A slice wrapping past 360 also counts if it
	/// covers 450: start 350 with sweep 120 ends at 470, so it matches. Returns -1 if none match.
	/// </summary>
	private int FindSliceAtBottom(ChartElement[] slices)
	{
		for (int index = 0; index < slices.Length; index++)
		{
			ChartElement slice = slices[index];
			if (slice.arwv() <= 90f && slice.arwv() + slice.arww() >= 90f)
			{
				return index;
			}
			if (slice.arwv() + slice.arww() > 360f && slice.arwv() <= 450f && slice.arwv() + slice.arww() >= 450f)
			{
				return index;
			}
		}
		return -1;
	}

	protected RectangleF GetBounds()
	{
		RectangleF bounds = Slices[0].arxf();
		for (int index = 1; index < Slices.Length; index++)
		{
			bounds = RectangleF.Union(bounds, Slices[index].arxf());
		}
		return bounds;
	}

	protected void FitToBounds(RectangleF bounds)
	{
		// With a Width of 200 and a union width of 250, every slice width is scaled by 0.8.
		float scaleX = Width / bounds.Width;
		float scaleY = Height / bounds.Height;
		// Every slice is moved by the same amount so the union's corner lands on Left and Top. The
		// depth from arxc() is scaled by the vertical factor.
		float shiftX = bounds.X - Left;
		float shiftY = bounds.Y - Top;
		ChartElement[] slices = Slices;
		for (int index = 0; index < slices.Length; index++)
		{
			ChartElement slice = slices[index];
			RectangleF sliceBounds = slice.arxb();
			float x = sliceBounds.X - shiftX;
			float y = sliceBounds.Y - shiftY;
			float width = sliceBounds.Width * scaleX;
			float height = sliceBounds.Height * scaleY;
			float depth = slice.arxc() * scaleY;
			slice.arwz(x, y, width, height, depth);
		}
	}

	protected float MaxExplosion
	{
		get
		{
			float max = 0f;
			// Only explosions paired with a value count, and the result is at least 0.
			for (int index = 0; index < Explosions.Length && index < Values.Length; index++)
			{
				if (Explosions[index] > max)
				{
					max = Explosions[index];
				}
			}
			return max;
		}
	}

	protected SizeF PieSize
	{
		get
		{
			// Example: Width 300, Height 200, largest explosion 0.2 and Depth 0.25 give width 250
			// and height 200/1.2*0.75 = 125. SliceDepth adds 41.67, filling 200/1.2.
			float divisor = 1f + MaxExplosion;
			float width = Width / divisor;
			float height = Height / divisor * (1f - Depth);
			return new SizeF(width, height);
		}
	}

	protected SizeF ExplosionOffset
	{
		get
		{
			float explosion = MaxExplosion;
			// CalculateSlices adds half of this offset to Left and Top. With the 250 by 125 pie
			// above and explosion 0.2, that is 25 and 12.5, which leaves room for exploded slices
			// on every side.
			float width = PieSize.Width * explosion;
			float height = PieSize.Height * explosion;
			return new SizeF(width, height);
		}
	}

	protected float SliceDepth
	{
		get { return Height / (1f + MaxExplosion) * Depth; }
	}

	protected virtual void CalculateSlices()
	{
		double total = 0d;
		foreach (double value in Values)
		{
			total += value;
		}
		SizeF pieSize = PieSize;
		SizeF offset = ExplosionOffset;
		int lastExplosion = Explosions.Length - 1;
		ArrayList slices = new ArrayList();
		SliceOrder.Clear();
		int colorIndex = 0;
		int frontCount = -1;
		int explosionIndex = 0;
		double angle = StartAngle;
		for (int index = 0; index < Values.Length; index++)
		{
			// Values 1, 1 and 2 give sweeps of 90, 90 and 180. A zero total would give NaN, so the
			// sweep is forced to 0.
			double sweep = Values[index] / total * 360d;
			if (total == 0d)
			{
				sweep = 0d;
			}
			float shiftX = Explosions[explosionIndex];
			float shiftY = Explosions[explosionIndex];
			// Only positive explosions are converted into a shift along the slice's mid-angle.
			if (shiftX > 0f)
			{
				SizeF shift = ExplosionShift((float)(angle + sweep / 2d), Explosions[explosionIndex]);
				shiftX = shift.Width;
				shiftY = shift.Height;
			}
			// Left null when Data is missing or has fewer points than Values.
			DataPoint3 dataPoint = (Data != null && index < Data.Count) ? Data.GetAt(index) : null;
			ChartElement slice;
			if (index != HighlightIndex)
			{
				slice = CreateSlice(Left + offset.Width / 2f + shiftX, Top + offset.Height / 2f + shiftY, pieSize.Width, pieSize.Height, SliceDepth, (float)(angle % 360d), (float)sweep, Colors[colorIndex], ShadingStyle, Quality, Scale, dataPoint);
			}
			else
			{
				slice = CreateHighlightedSlice(Left + offset.Width / 2f + shiftX, Top + offset.Height / 2f + shiftY, pieSize.Width, pieSize.Height, SliceDepth, (float)(angle % 360d), (float)sweep, Colors[colorIndex], ShadingStyle, Quality, Scale, dataPoint);
			}
			// Labels is indexed directly, so when set it must hold at least as many entries as
			// Values.
			slice.__n5feceb66ffc86f38d952786c(Labels != null ? Labels[index] : "");
			// The first slice that covers 270, the top in GDI+ angles, and every slice after it
			// are inserted in sequence at the front. With start 0 and sweeps 90, 90, 180, only the
			// third covers 270, so both Slices and SliceOrder become [2, 0, 1]. The 630 test
			// catches a span that wraps past 360 to reach 270 again.
			if (frontCount > -1 || (angle <= 270d && angle + sweep > 270d) || (angle >= 270d && angle + sweep > 630d))
			{
				frontCount++;
				slices.Insert(frontCount, slice);
				SliceOrder.Insert(frontCount, index);
			}
			else
			{
				slices.Add(slice);
				SliceOrder.Add(index);
			}
			if (explosionIndex < lastExplosion)
			{
				explosionIndex++;
			}
			colorIndex++;
			if (colorIndex >= Colors.Length)
			{
				colorIndex = 0;
			}
			angle += sweep;
			// Only values above 360 are reduced, so angle stays at or below 360.
			if (angle > 360d)
			{
				angle -= 360d;
			}
		}
		Slices = (ChartElement[])slices.ToArray(typeof(ChartElement));
	}

	protected virtual ChartElement CreateSlice(float x, float y, float width, float height, float depth, float startAngle, float sweepAngle, Color color, SliceShading shading, RenderQuality quality, float scale, DataPoint3 dataPoint)
	{
		return new ChartElement(x, y, width, height, depth, startAngle % 360f, sweepAngle, color, shading, quality, scale, dataPoint);
	}

	protected virtual ChartElement CreateHighlightedSlice(float x, float y, float width, float height, float depth, float startAngle, float sweepAngle, Color color, SliceShading shading, RenderQuality quality, float scale, DataPoint3 dataPoint)
	{
		// The slice color is passed through ColorHelper2.avcx, and the data point is attached by a
		// separate call rather than through the constructor.
		Color highlightColor = ColorHelper2.avcx(color, ColorHelper2.avcv);
		ChartElement slice = new ChartElement(x, y, width, height, depth, startAngle % 360f, sweepAngle, highlightColor, shading, quality, scale);
		slice.__n5feceb66ffc86f38d952786c(dataPoint);
		return slice;
	}

	/// <summary>
	/// Moves a slice half of explosion times the pie size along angle. With a 250 by 125 pie,
	/// explosion 0.2 and angle 90, the shift is about 0 across and 12.5 down, since y grows
	/// downward.
	/// </summary>
	protected SizeF ExplosionShift(float angle, float explosion)
	{
		if (explosion == 0f)
		{
			return SizeF.Empty;
		}
		float width = (float)(PieSize.Width * explosion / 2f * Math.Cos(angle * Math.PI / 180d));
		float height = (float)(PieSize.Height * explosion / 2f * Math.Sin(angle * Math.PI / 180d));
		return new SizeF(width, height);
	}

	/// <summary>
	/// Paints side walls back to front. A first slice that wraps around is split at 0 or 180,
	/// depending on where it starts. Then the walk closes in from both ends of the list, painting
	/// whichever end has the smaller computed angle, so the nearest walls are painted last.
	/// </summary>
	protected void DrawSides(RenderContext2 context)
	{
		ArrayList ordered = new ArrayList();
		ordered.AddRange(Slices);
		ChartElement slice = null;
		ChartElement first = Slices[0];
		if (first.arwv() > 90f && first.arwv() <= 270f && first.arwv() + first.arww() > 450f)
		{
			slice = (ChartElement)ordered[0];
			ChartElement[] parts = slice.arxd(0f);
			ordered[0] = parts[0];
			if (parts[1].arww() > 0f)
			{
				ordered.Insert(1, parts[1]);
			}
		}
		else if ((first.arwv() > 270f && first.arwv() + first.arww() > 450f) || (first.arwv() < 90f && first.arwv() + first.arww() > 270f))
		{
			slice = (ChartElement)ordered[0];
			ChartElement[] parts = slice.arxd(180f);
			ordered[0] = parts[1];
			if (parts[0].arww() > 0f)
			{
				ordered.Add(parts[0]);
			}
		}
		slice = (ChartElement)ordered[0];
		slice.__n5feceb66ffc86f38d952786c(context);
		int front = 1;
		int back = ordered.Count - 1;
		while (front < back)
		{
			ChartElement backSlice = (ChartElement)ordered[back];
			float backAngle = backSlice.arwv() - 90f;
			// Angles outside 0 to 180 are treated as 0, so such slices are painted before the
			// other end.
			if (backAngle > 180f || backAngle < 0f)
			{
				backAngle = 0f;
			}
			ChartElement frontSlice = (ChartElement)ordered[front];
			float frontAngle = (450f - frontSlice.arwx()) % 360f;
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
		// After the loop front equals back, so this paints the one slice left, the last wall
		// painted.
		slice = (ChartElement)ordered[back];
		slice.__n5feceb66ffc86f38d952786c(context);
	}

	protected void DrawBottoms(RenderContext2 context)
	{
		ChartElement[] slices = Slices;
		for (int index = 0; index < slices.Length; index++)
		{
			// Runs before DrawSides and DrawTops, in Slices order.
			slices[index].arxd(context);
		}
	}

	protected void DrawTops(RenderContext2 context)
	{
		ChartElement[] slices = Slices;
		for (int index = 0; index < slices.Length; index++)
		{
			slices[index].arxc(context);
		}
	}
}
