/*
 * Holds a chart line's formatting (color, visibility, mode, dash and arrow settings, optional
 * gradient fill) and strokes lines and rectangles with it through GDI+. SetPoint and SetRectangle
 * build a GraphicsPath, and SetOutline draws it on the host's Graphics. Before drawing,
 * RecomputeColor resolves a theme-based default color from the line kind and the host's
 * StyleIndex, and CanDraw decides whether anything is visible. The pen comes from CreatePen, which
 * builds a solid pen or wraps the gradient fill's brush, then applies dashes, compound bands and
 * end caps. The mode and fill fields depend on each other: only Gradient mode keeps a fill.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class LineFormat : ICloneable, IFill
{
	/// <summary>
	/// Passed with each key string to RecordTableEnumerator.Decode when looking up theme colors.
	/// </summary>
	private const int StringKey = 16;

	/// <summary>
	/// Host supplying the drawing surface, the StyleIndex used for default colors, and the parent
	/// workbook whose theme colors are read.
	/// </summary>
	private Worksheet3 wb;

	/// <summary>
	/// Line kind; it selects the branch RecomputeColor uses for the default color.
	/// </summary>
	private LineStyleKind formatType;

	private Color color;

	private RenderSettings style;

	private AlignmentMode2 mode;

	private bool isDirty;

	private LineFill fill;

	private bool isVisible = true;

	/// <summary>
	/// Stays true until RecomputeColor has resolved the default color, so that work runs at most
	/// once per instance.
	/// </summary>
	private bool useDefaultColor = true;

	internal LineFormat(Worksheet3 book, LineStyleKind type)
	{
		mode = AlignmentMode2.Solid;
		wb = book;
		formatType = type;
		color = Color.Empty;
		style = new RenderSettings();
		isDirty = false;
	}

	internal Worksheet3 DrawingHost()
	{
		return wb;
	}

	/// <summary>
	/// Reports Empty in None mode whatever color is stored, so CanDraw then fails on both HasLine
	/// and the color check.
	/// </summary>
	public Color LineColor()
	{
		if (mode == AlignmentMode2.None)
		{
			return Color.Empty;
		}
		return color;
	}

	public void LineColor(Color value)
	{
		color = value;
	}

	public RenderSettings Arrows()
	{
		return style;
	}

	public void Arrows(RenderSettings value)
	{
		style = value;
	}

	public IArrowSettings ArrowsView()
	{
		return style;
	}

	public bool HasLine()
	{
		if (mode == AlignmentMode2.None)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Zero in None mode; otherwise the converted width is clamped to at least 1, so a width that
	/// converts to 0 still draws one unit wide.
	/// </summary>
	internal int LineWeight()
	{
		if (Mode() == AlignmentMode2.None)
		{
			return 0;
		}
		int result = DrawingHelper.ToFloorInt(style.get_Width());
		if (result < 1)
		{
			result = 1;
		}
		return result;
	}

	public AlignmentMode2 Mode()
	{
		return mode;
	}

	/// <summary>
	/// Any mode other than Gradient drops the fill, so switching from Gradient to Solid and back
	/// loses the previous gradient.
	/// </summary>
	public void Mode(AlignmentMode2 value)
	{
		if (value != AlignmentMode2.Gradient)
		{
			fill = null;
		}
		mode = value;
	}

	internal LineFill Fill()
	{
		return fill;
	}

	internal void Fill(LineFill value)
	{
		fill = value;
	}

	/// <summary>
	/// Creates a fill on demand and switches to Gradient mode. Reading the fill through this method
	/// therefore changes how the line is drawn.
	/// </summary>
	public ILineFill FillFormat()
	{
		if (fill == null)
		{
			fill = new LineFill();
			Mode(AlignmentMode2.Gradient);
		}
		return fill;
	}

	/// <summary>
	/// Two lines without a stroke are equal whatever else they hold. For Gradient only the fills
	/// are compared; otherwise color and arrow settings must both match.
	/// </summary>
	public bool Equals(LineFormat lineFrmt)
	{
		if (HasLine() != lineFrmt.HasLine())
		{
			return false;
		}
		if (!HasLine() || !lineFrmt.HasLine())
		{
			return true;
		}
		if (Mode() != lineFrmt.Mode())
		{
			return false;
		}
		if (Mode() == AlignmentMode2.Gradient)
		{
			return Fill().Equals(lineFrmt.Fill());
		}
		if (!LineColor().Equals(lineFrmt.LineColor()))
		{
			return false;
		}
		return style.Equals(lineFrmt.Arrows());
	}

	internal bool IsDirty()
	{
		return isDirty;
	}

	internal void SetDirty(bool value)
	{
		isDirty = value;
	}

	public bool IsVisible()
	{
		return isVisible;
	}

	public void IsVisible(bool value)
	{
		isVisible = value;
	}

	/// <summary>
	/// When visible, the color is applied unless the mode is None. When hidden, it is applied only
	/// in Solid mode.
	/// </summary>
	internal void ApplyColor(Color value)
	{
		if (isVisible)
		{
			if (mode == AlignmentMode2.None)
			{
				return;
			}
		}
		else if (mode != AlignmentMode2.Solid)
		{
			return;
		}
		LineColor(value);
	}

	/// <summary>
	/// Returns early while hidden and leaves useDefaultColor set, so a later call after the line
	/// becomes visible still resolves the default. Line kinds missing from the switch keep their
	/// current color but still clear the flag.
	/// </summary>
	internal void RecomputeColor()
	{
		if (!useDefaultColor)
		{
			return;
		}
		if (!isVisible)
		{
			return;
		}
		switch (formatType)
		{
		case LineStyleKind.ChartArea:
		case LineStyleKind.Axis:
		case LineStyleKind.MinorGridlines:
		case LineStyleKind.Legend:
		case LineStyleKind.DataTable:
			// Both arms are identical, so this kind gets the same shaded theme color at any
			// StyleIndex.
			if (wb.StyleIndex() > 32)
			{
				color = ThemeColor(RecordTableEnumerator.Decode("", StringKey));
				color = Shade(color, 0.75);
			}
			else
			{
				color = ThemeColor(RecordTableEnumerator.Decode("", StringKey));
				color = Shade(color, 0.75);
			}
			// FromArgb(255, color) forces full opacity, so the A != 0 check in CanDraw passes for
			// any non-empty result.
			color = Color.FromArgb(255, color);
			break;
		case LineStyleKind.PlotArea:
		case LineStyleKind.Title:
		case LineStyleKind.AxisTitle:
		case LineStyleKind.DataLabel:
		case LineStyleKind.UpBars:
		case LineStyleKind.DownBars:
			// Empty makes CanDraw return false, so these kinds draw no border by default.
			color = Color.Empty;
			break;
		case LineStyleKind.MajorGridlines:
			if (wb.StyleIndex() > 32)
			{
				if (wb.StyleIndex() > 40)
				{
					color = ThemeColor(RecordTableEnumerator.Decode("", StringKey));
					color = Shade(color, 0.9);
				}
				else
				{
					color = ThemeColor(RecordTableEnumerator.Decode("", StringKey));
					color = Shade(color, 0.5);
				}
			}
			else
			{
				color = ThemeColor(RecordTableEnumerator.Decode("", StringKey));
				color = Shade(color, 0.5);
			}
			color = Color.FromArgb(255, color);
			break;
		case LineStyleKind.Floor:
			color = Color.Empty;
			break;
		case LineStyleKind.DropLines:
		case LineStyleKind.HighLowLines:
			// Drop and high-low lines get a theme color at or below 16, no line above 16 up to 32,
			// and a theme color up to 34. Up to 40 they get a tinted theme color, and above 40 no
			// line.
			if (wb.StyleIndex() > 16)
			{
				if (wb.StyleIndex() > 32)
				{
					if (wb.StyleIndex() > 34)
					{
						if (wb.StyleIndex() > 40)
						{
							color = Color.Empty;
						}
						else
						{
							// Shifts the key string by how far StyleIndex is above 34; for
							// example, a StyleIndex of 37 appends 3.
							int offset = wb.StyleIndex() - 34;
							color = ThemeColor(RecordTableEnumerator.Decode("", StringKey) + offset);
							color = Tint(color, 0.25);
							color = Color.FromArgb(255, color);
						}
					}
					else
					{
						color = ThemeColor(RecordTableEnumerator.Decode("", StringKey));
						color = Color.FromArgb(255, color);
					}
				}
				else
				{
					color = Color.Empty;
				}
			}
			else
			{
				color = ThemeColor(RecordTableEnumerator.Decode("", StringKey));
				color = Color.FromArgb(255, color);
			}
			break;
		case LineStyleKind.SeriesLines:
		case LineStyleKind.TrendLine:
		case LineStyleKind.ErrorBars:
		case LineStyleKind.LeaderLines:
		case LineStyleKind.SideWall:
		case LineStyleKind.BackWall:
			if (wb.StyleIndex() > 32)
			{
				if (wb.StyleIndex() > 34)
				{
					if (wb.StyleIndex() > 40)
					{
						color = ThemeColor(RecordTableEnumerator.Decode("", StringKey));
					}
					else
					{
						color = ThemeColor(RecordTableEnumerator.Decode("", StringKey));
					}
				}
				else
				{
					color = ThemeColor(RecordTableEnumerator.Decode("", StringKey));
				}
			}
			else
			{
				color = ThemeColor(RecordTableEnumerator.Decode("", StringKey));
			}
			color = Color.FromArgb(255, color);
			break;
		}
		useDefaultColor = false;
	}

	private Color ThemeColor(string key)
	{
		return wb.ParentWorkbook().ThemeColors().GetColor(key);
	}

	private Color Shade(Color value, double factor)
	{
		return wb.ParentWorkbook().ThemeColors().Shade(value, factor);
	}

	private Color Tint(Color value, double factor)
	{
		return wb.ParentWorkbook().ThemeColors().Tint(value, factor);
	}

	/// <summary>
	/// Resolves this instance's default color first, so the copy receives the concrete color. Mode
	/// is set before Fill so the Mode setter cannot clear the assigned fill, and both instances end
	/// up holding the same fill object.
	/// </summary>
	public object Clone()
	{
		LineFormat lineFormat = new LineFormat(wb, formatType);
		RecomputeColor();
		lineFormat.LineColor(LineColor());
		lineFormat.IsVisible(IsVisible());
		lineFormat.Arrows((RenderSettings)Arrows().Clone());
		lineFormat.Mode(Mode());
		lineFormat.Fill(fill);
		return lineFormat;
	}

	internal void SetPoint(float x1, float y1, float x2, float y2)
	{
		SetPoint(new PointF(x1, y1), new PointF(x2, y2));
	}

	internal void SetPoint(Point p1, Point p2)
	{
		SetPoint(new PointF(p1.X, p1.Y), new PointF(p2.X, p2.Y));
	}

	/// <summary>
	/// Every point overload ends here as a single-segment path.
	/// </summary>
	internal void SetPoint(PointF p1, PointF p2)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddLine(p1, p2);
		SetOutline(graphicsPath);
	}

	internal void SetRectangle(Rectangle pts)
	{
		RectangleF pts2 = new RectangleF(pts.X, pts.Y, pts.Width, pts.Height);
		SetRectangle(pts2);
	}

	internal void SetRectangle(RectangleF pts)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(pts);
		SetOutline(graphicsPath);
	}

	/// <summary>
	/// Returns without drawing when CanDraw fails. The pen is built from the original path and the
	/// clone is what gets drawn; the pen is disposed after use.
	/// </summary>
	internal void SetOutline(GraphicsPath path)
	{
		RecomputeColor();
		if (!CanDraw())
		{
			return;
		}
		GraphicsPath path2 = (GraphicsPath)path.Clone();
		Pen pen = CreatePen(path);
		wb.GetGraphics().DrawPath(pen, path2);
		wb.GetGraphics().SmoothingMode = SmoothingMode.AntiAlias;
		pen.Dispose();
	}

	/// <summary>
	/// Returns a pen of Color.Empty when nothing is drawable, so callers always receive a Pen. In
	/// Gradient mode the solid pen goes to the fill's GetBrush, and a new brush-based pen with the
	/// same weight and settings is returned.
	/// </summary>
	internal Pen CreatePen(GraphicsPath path)
	{
		RecomputeColor();
		if (!CanDraw())
		{
			return new Pen(System.Drawing.Color.Empty);
		}
		Pen result = CreateSolidPen();
		AlignmentMode2 currentMode = Mode();
		if (currentMode != AlignmentMode2.Gradient)
		{
			return result;
		}
		if (FillFormat() == null)
		{
			return result;
		}
		Brush brush = Fill().GetBrush(path, result, false, 1f);
		Pen pen = new Pen(brush, LineWeight());
		ConfigurePen(pen);
		return pen;
	}

	/// <summary>
	/// Color and weight come from LineColor and LineWeight; dash, compound and cap settings are
	/// added by ConfigurePen.
	/// </summary>
	private Pen CreateSolidPen()
	{
		if (!CanDraw())
		{
			return new Pen(System.Drawing.Color.Empty);
		}
		System.Drawing.Color color = DrawingHelper2.ToGdiColor(LineColor());
		Pen pen = new Pen(color, LineWeight());
		ConfigurePen(pen);
		return pen;
	}

	/// <summary>
	/// GDI+ measures dash pattern lengths in multiples of pen width. For example, Dash { 4, 3 } at
	/// weight 2 draws 8-unit dashes with 6-unit gaps. Unlisted alignments keep the pen's default
	/// solid style.
	/// </summary>
	private void ConfigurePen(Pen pen)
	{
		RenderSettings settings = Arrows();
		pen.DashCap = DashCap.Round;
		switch (settings.get_Alignment())
		{
		case AlignmentMode.Dash:
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = new float[2] { 4f, 3f };
			break;
		case AlignmentMode.DashDot:
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = new float[4] { 4f, 3f, 1f, 3f };
			break;
		case AlignmentMode.LongDash:
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = new float[2] { 8f, 3f };
			break;
		case AlignmentMode.LongDashDot:
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = new float[4] { 8f, 3f, 1f, 3f };
			break;
		case AlignmentMode.LongDashDotDot:
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = new float[6] { 8f, 3f, 1f, 3f, 1f, 3f };
			break;
		case AlignmentMode.RoundDot:
			pen.DashStyle = DashStyle.Dot;
			pen.DashCap = DashCap.Round;
			break;
		case AlignmentMode.Solid:
			pen.DashStyle = DashStyle.Solid;
			break;
		case AlignmentMode.SquareDot:
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = new float[2] { 3f, 1f };
			break;
		}
		// Compound arrays list start and end fractions of the pen width for each band. Triple
		// draws three bands each one sixth wide; ThinThick draws a band from 0 to 0.2 and another
		// from 0.4 to 1.
		switch (settings.get_Anchor())
		{
		case AnchorPoint.Triple:
			pen.CompoundArray = new float[6] { 0f, 0.16666667f, 0.33333334f, 0.6666667f, 0.8333333f, 1f };
			break;
		case AnchorPoint.ThinThick:
			pen.CompoundArray = new float[4] { 0f, 0.2f, 0.4f, 1f };
			break;
		case AnchorPoint.ThickThin:
			pen.CompoundArray = new float[4] { 0f, 0.6f, 0.8f, 1f };
			break;
		case AnchorPoint.Double:
			pen.CompoundArray = new float[4] { 0f, 0.33333334f, 0.6666667f, 1f };
			break;
		}
		ConfigurePen(pen, settings);
	}

	/// <summary>
	/// The begin cap takes its sizes from get_Point and get_Color, and the end cap from get_Origin
	/// and get_Tint. A side whose kind is None keeps the pen's default cap.
	/// </summary>
	private void ConfigurePen(Pen pen, RenderSettings settings)
	{
		if (settings.get_BeginArrow() != ArrowKind.None)
		{
			ConfigurePen(pen, settings.get_BeginArrow(), settings.get_Point(), settings.get_Color(), true);
		}
		if (settings.get_Offset() != ArrowKind.None)
		{
			ConfigurePen(pen, settings.get_Offset(), settings.get_Origin(), settings.get_Tint(), false);
		}
	}

	/// <summary>
	/// Size values map to 2, 3 or 5; any value other than Narrow or Medium (or Short or Medium for
	/// length) gets 5. The adjustable arrow caps read them in multiples of the pen width.
	/// </summary>
	private void ConfigurePen(Pen pen, ArrowKind kind, CapKind width, ArrowHeadKind length, bool atStart)
	{
		float capWidth;
		float capLength;
		if (width == CapKind.Narrow)
		{
			capWidth = 2f;
		}
		else if (width == CapKind.Medium)
		{
			capWidth = 3f;
		}
		else
		{
			capWidth = 5f;
		}
		if (length == ArrowHeadKind.Short)
		{
			capLength = 2f;
		}
		else if (length == ArrowHeadKind.Medium)
		{
			capLength = 3f;
		}
		else
		{
			capLength = 5f;
		}
		switch (kind)
		{
		case ArrowKind.Triangle:
		{
			AdjustableArrowCap arrowCap = new AdjustableArrowCap(capWidth, capLength);
			if (atStart)
			{
				pen.CustomStartCap = arrowCap;
			}
			else
			{
				pen.CustomEndCap = arrowCap;
			}
			break;
		}
		case ArrowKind.Stealth:
		{
			AdjustableArrowCap arrowCap = new AdjustableArrowCap(capWidth, capLength);
			// A MiddleInset of 0.9 hollows the triangle's base to give the swept-back stealth
			// shape.
			arrowCap.MiddleInset = 0.9f;
			if (atStart)
			{
				pen.CustomStartCap = arrowCap;
			}
			else
			{
				pen.CustomEndCap = arrowCap;
			}
			break;
		}
		case ArrowKind.Diamond:
			if (atStart)
			{
				pen.StartCap = LineCap.DiamondAnchor;
			}
			else
			{
				pen.EndCap = LineCap.DiamondAnchor;
			}
			break;
		case ArrowKind.Oval:
			if (atStart)
			{
				pen.StartCap = LineCap.RoundAnchor;
			}
			else
			{
				pen.EndCap = LineCap.RoundAnchor;
			}
			break;
		case ArrowKind.Open:
		{
			// Two strokes meet at the line end, and each arm reaches out by capWidth and back by
			// twice capLength. For example, Medium width and Short length give arms ending at (3,
			// -4) and (-3, -4).
			GraphicsPath strokePath = new GraphicsPath();
			strokePath.AddLine(new PointF(capWidth, -capLength * 2f), new PointF(0f, 0f));
			strokePath.AddLine(new PointF(-capWidth, -capLength * 2f), new PointF(0f, 0f));
			// A null fill path makes this a stroke-only cap, so the open arrow is drawn as a V
			// outline rather than a filled head.
			CustomLineCap openCap = new CustomLineCap(null, strokePath);
			openCap.BaseCap = LineCap.Flat;
			openCap.StrokeJoin = LineJoin.Round;
			openCap.SetStrokeCaps(LineCap.Round, LineCap.Round);
			if (atStart)
			{
				pen.CustomStartCap = openCap;
			}
			else
			{
				pen.CustomEndCap = openCap;
			}
			break;
		}
		}
	}

	/// <summary>
	/// A line is drawable only when it has a stroke, a positive weight and a non-empty color with
	/// nonzero alpha.
	/// </summary>
	internal bool CanDraw()
	{
		if (!HasLine())
		{
			return false;
		}
		if (LineWeight() <= 0)
		{
			return false;
		}
		if (LineColor().IsEmpty)
		{
			return false;
		}
		return LineColor().A != 0;
	}
}
