/*
 * Holds the line style of one grid-line element of a chart area and strokes lines, rectangles and
 * paths with it through the area's renderer. Colour, fill type, gradient fill and the
 * StyleSettings object together define the pen. A default colour is taken lazily from the workbook
 * theme, the chart style and the axis kind, the first time the object is drawn or cloned while
 * visible. Drawing runs DrawLine or DrawRectangle, then StrokePath, CreatePen, CreateBasePen,
 * ApplyLineStyle and ApplyArrowheads, and CanDraw gates every stroke.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChartGridLines : ICloneable, IShapeStyle
{
	private ChartArea chartArea;

	private AxisKind2 axisKind;

	private Color color;

	private StyleSettings lineProperties;

	/// <summary>
	/// Value0 turns drawing off: IsFilled is false, width is 0 and ForeColor reads empty. Value3
	/// pairs with the gradient in fill. The constructor starts at Value1.
	/// </summary>
	private FontWeight2 fillType;

	/// <summary>
	/// Only stored and returned here; no drawing code in this class reads it.
	/// </summary>
	private bool suppressed;

	/// <summary>
	/// Gradient fill; SetFillType drops it for any type but Value3, and the Gradient getter creates
	/// it on demand.
	/// </summary>
	private FillFormat4 fill;

	private bool visible = true;

	/// <summary>
	/// Stays true until ResolveDefaultColor runs while visible, so a colour set before then is
	/// replaced for most axis kinds.
	/// </summary>
	private bool defaultColorPending = true;

	internal ChartGridLines(ChartArea owner, AxisKind2 kind)
	{
        fillType = FontWeight2.Value1;
		chartArea = owner;
		axisKind = kind;
		// An empty colour makes CanDraw refuse, so nothing is drawn until a colour is set or
		// resolved.
		color = Color.Empty;
		lineProperties = new StyleSettings();
        suppressed = false;
	}

	internal ChartArea GetShape()
	{
		return chartArea;
	}

	Color IShapeStyle.ForeColor
	{
		get
		{
			// The stored colour is kept, so switching the fill type back from Value0 restores it.
			if (fillType == FontWeight2.Value0)
			{
				return Color.Empty;
			}
			return color;
		}
		set
		{
			SetColor(value);
		}
	}

	public void SetColor(Color value)
	{
		color = value;
	}

	public StyleSettings GetLineProperties()
	{
		return lineProperties;
	}

	public void SetLineProperties(StyleSettings value)
	{
		lineProperties = value;
	}

	IThreeDFormat IShapeStyle.ThreeDFormat
	{
		get
		{
			return lineProperties;
		}
	}

	public bool IsFilled()
	{
		if (fillType == FontWeight2.Value0)
		{
			return false;
		}
		return true;
	}

	internal int GetLineWidth()
	{
		// Value0 yields width 0, which CanDraw uses to refuse drawing.
		if (((IShapeStyle)this).FillType == FontWeight2.Value0)
		{
			return 0;
		}
		int width = DrawingUtilities.FloorToInt(lineProperties.Depth);
		// A depth that converts to 0 or less still gives a one-unit line, so a visible line never
		// vanishes.
		if (width < 1)
		{
			width = 1;
		}
		return width;
	}

	FontWeight2 IShapeStyle.FillType
	{
		get
		{
			return fillType;
		}
		set
		{
			SetFillType(value);
		}
	}

	public void SetFillType(FontWeight2 value)
	{
		fillType = value;
		// Because of this, callers that copy a gradient must set the fill type before the fill, as
		// Clone does.
		if (value != FontWeight2.Value3)
		{
			fill = null;
		}
	}

	internal FillFormat4 GetFill()
	{
		return fill;
	}

	internal void SetFill(FillFormat4 value)
	{
		fill = value;
	}

	IGradientFormat IShapeStyle.Gradient
	{
		get
		{
			// Reading Gradient has side effects: it creates an empty fill and switches the fill
			// type to Value3.
			if (fill == null)
			{
				fill = new FillFormat4();
				SetFillType(FontWeight2.Value3);
			}
			return fill;
		}
	}

	/// <summary>
	/// Two unfilled styles are equal whatever their colours. Gradient styles compare only the fill,
	/// and other styles compare colour and line properties. other must not be null.
	/// </summary>
	public bool IsEquivalentTo(ChartGridLines other)
	{
		if (IsFilled() != other.IsFilled())
		{
			return false;
		}
		if (IsFilled() && other.IsFilled())
		{
			if (((IShapeStyle)this).FillType != ((IShapeStyle)other).FillType)
			{
				return false;
			}
			if (((IShapeStyle)this).FillType == FontWeight2.Value3)
			{
				if (!((FillFormat4)((IShapeStyle)this).Gradient).IsEquivalentTo((FillFormat4)((IShapeStyle)other).Gradient))
				{
					return false;
				}
			}
			else
			{
				if (!((IShapeStyle)this).ForeColor.Equals(((IShapeStyle)other).ForeColor))
				{
					return false;
				}
				if (!lineProperties.MatchesSettings(other.GetLineProperties()))
				{
					return false;
				}
			}
		}
		return true;
	}

	internal bool IsSuppressed()
	{
		return suppressed;
	}

	internal void SetSuppressed(bool value)
	{
		suppressed = value;
	}

	bool IShapeStyle.Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	/// <summary>
	/// When hidden, or when the fill type is Value0, the colour is set only if the fill type is
	/// still the constructor default Value1.
	/// </summary>
	internal void ApplyColorIfAllowed(Color value)
	{
		if (visible && fillType != FontWeight2.Value0)
		{
			SetColor(value);
		}
		else if (fillType == FontWeight2.Value1)
		{
			SetColor(value);
		}
	}

	/// <summary>
	/// Runs once while visible, then clears the flag. Axis kinds not listed keep their current
	/// colour. Theme colours are forced to alpha 255 so CanDraw's alpha test passes. Example for
	/// kinds Value16 and Value17 at chart style 37: 37 - 34 = 3, so accent3 is used with a 0.25
	/// shade.
	/// </summary>
	internal void ResolveDefaultColor()
	{
		if (defaultColorPending && visible)
		{
			switch (axisKind)
			{
			case AxisKind2.Value3:
				if (chartArea.ChartStyle > 32)
				{
					if (chartArea.ChartStyle > 40)
					{
						color = chartArea.GetWorkbook().GetTheme().GetThemeColor("dk1");
						color = chartArea.GetWorkbook().GetTheme().ApplyTint(color, 0.9);
						color = Color.FromArgb(255, color);
					}
					else
					{
						color = chartArea.GetWorkbook().GetTheme().GetThemeColor("dk1");
						color = chartArea.GetWorkbook().GetTheme().ApplyTint(color, 0.5);
						color = Color.FromArgb(255, color);
					}
				}
				else
				{
					color = chartArea.GetWorkbook().GetTheme().GetThemeColor("tx1");
					color = chartArea.GetWorkbook().GetTheme().ApplyTint(color, 0.5);
					color = Color.FromArgb(255, color);
				}
				break;
			case AxisKind2.Value6:
				color = Color.Empty;
				break;
			case AxisKind2.Value8:
			case AxisKind2.Value9:
				// White is applied only if no colour was set and the area's chart type is Value74
				// or Value75.
				if (defaultColorPending && color.IsEmpty && (chartArea.ChartType == ChartKind.Value75 || chartArea.ChartType == ChartKind.Value74))
				{
					color = Color.White;
				}
				break;
			case AxisKind2.Value0:
			case AxisKind2.Value2:
			case AxisKind2.Value4:
			case AxisKind2.Value5:
			case AxisKind2.Value13:
				if (chartArea.ChartStyle <= 32)
				{
					color = chartArea.GetWorkbook().GetTheme().GetThemeColor("tx1");
					color = chartArea.GetWorkbook().GetTheme().ApplyTint(color, 0.75);
					color = Color.FromArgb(255, color);
				}
				else
				{
					color = chartArea.GetWorkbook().GetTheme().GetThemeColor("dk1");
					color = chartArea.GetWorkbook().GetTheme().ApplyTint(color, 0.75);
					color = Color.FromArgb(255, color);
				}
				break;
			case AxisKind2.Value1:
			case AxisKind2.Value10:
			case AxisKind2.Value11:
			case AxisKind2.Value12:
			case AxisKind2.Value14:
			case AxisKind2.Value15:
				color = Color.Empty;
				break;
			case AxisKind2.Value16:
			case AxisKind2.Value17:
			{
				if (chartArea.ChartStyle <= 16)
				{
					color = chartArea.GetWorkbook().GetTheme().GetThemeColor("tx1");
					color = Color.FromArgb(255, color);
					break;
				}
				if (chartArea.ChartStyle <= 32)
				{
					color = Color.Empty;
					break;
				}
				if (chartArea.ChartStyle <= 34)
				{
					color = chartArea.GetWorkbook().GetTheme().GetThemeColor("dk1");
					color = Color.FromArgb(255, color);
					break;
				}
				// Styles 35 to 40 map to accent1 to accent6. Higher styles fall through to an
				// empty colour.
				if (chartArea.ChartStyle <= 40)
				{
					int accentIndex = chartArea.ChartStyle - 34;
					color = chartArea.GetWorkbook().GetTheme().GetThemeColor("accent" + accentIndex);
					color = chartArea.GetWorkbook().GetTheme().ApplyShade(color, 0.25);
					color = Color.FromArgb(255, color);
					break;
				}
				color = Color.Empty;
				break;
			}
			case AxisKind2.Value18:
			case AxisKind2.Value19:
			case AxisKind2.Value20:
			case AxisKind2.Value21:
			case AxisKind2.Value22:
			case AxisKind2.Value23:
				if (chartArea.ChartStyle <= 32)
				{
					color = chartArea.GetWorkbook().GetTheme().GetThemeColor("tx1");
					color = Color.FromArgb(255, color);
				}
				else if (chartArea.ChartStyle <= 34)
				{
					color = chartArea.GetWorkbook().GetTheme().GetThemeColor("dk1");
					color = Color.FromArgb(255, color);
				}
				else if (chartArea.ChartStyle <= 40)
				{
					color = chartArea.GetWorkbook().GetTheme().GetThemeColor("dk1");
					color = Color.FromArgb(255, color);
				}
				else
				{
					color = chartArea.GetWorkbook().GetTheme().GetThemeColor("lt1");
					color = Color.FromArgb(255, color);
				}
				break;
			}
			defaultColorPending = false;
		}
	}

	object ICloneable.Clone()
	{
		ChartGridLines clone = new ChartGridLines(chartArea, axisKind);
		// Resolving first gives the clone the theme colour rather than an empty one. The clone's
		// own flag stays pending, so its first visible draw resolves again.
		ResolveDefaultColor();
		clone.SetColor(((IShapeStyle)this).ForeColor);
		((IShapeStyle)clone).Visible = ((IShapeStyle)this).Visible;
		clone.SetLineProperties((StyleSettings)((ICloneable)GetLineProperties()).Clone());
		// The fill type is set before the fill so SetFillType does not clear it. The clone and the
		// original share the same FillFormat4 instance, while the line properties are cloned.
		clone.SetFillType(((IShapeStyle)this).FillType);
		clone.SetFill(fill);
		return clone;
	}

	internal void DrawLine(float x1, float y1, float x2, float y2)
	{
		DrawLine(new PointF(x1, y1), new PointF(x2, y2));
	}

	internal void DrawLine(Point start, Point end)
	{
		DrawLine(new PointF(start.X, start.Y), new PointF(end.X, end.Y));
	}

	internal void DrawLine(PointF start, PointF end)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddLine(start, end);
		StrokePath(path);
	}

	internal void DrawRectangle(Rectangle rectangle)
	{
		RectangleF bounds = new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
		DrawRectangle(bounds);
	}

	internal void DrawRectangle(RectangleF rectangle)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(rectangle);
		StrokePath(path);
	}

	internal void StrokePath(GraphicsPath path)
	{
		// CanDraw depends on the resolved colour, so resolving must come first.
		ResolveDefaultColor();
		if (CanDraw())
		{
			GraphicsPath pathCopy = (GraphicsPath)path.Clone();
			// The pen is built from the original path because a gradient brush is shaped from it,
			// and the stroke uses the copy.
			Pen pen = CreatePen(path);
			chartArea.Renderer.DrawPath(pen, pathCopy);
			// This is set after the draw, so it affects later renderer calls, not this stroke.
			chartArea.Renderer.SmoothingMode = SmoothingMode.HighQuality;
			pen.Dispose();
		}
	}

	/// <summary>
	/// When drawing is not possible, the result is an empty-colour pen. The caller owns the
	/// returned pen and must dispose it.
	/// </summary>
	internal Pen CreatePen(GraphicsPath path)
	{
		ResolveDefaultColor();
		if (!CanDraw())
		{
			return new Pen(Color.Empty);
		}
		Pen pen = CreateBasePen();
		if (((IShapeStyle)this).FillType == FontWeight2.Value3)
		{
			// The getter always returns a fill, creating one if needed. The gradient pen reuses
			// the same width, dash and arrowhead style as the base pen.
			if (((IShapeStyle)this).Gradient != null)
			{
				Pen gradientPen = new Pen(GetFill().CreateBrush(path, pen, false, 1f), GetLineWidth());
				ApplyLineStyle(gradientPen);
				return gradientPen;
			}
			return pen;
		}
		return pen;
	}

	private Pen CreateBasePen()
	{
		if (!CanDraw())
		{
			return new Pen(Color.Empty);
		}
		// The colour passes through GraphicsHelper.BlendWithWhite before the pen is made.
		Pen pen = new Pen(GraphicsHelper.BlendWithWhite(((IShapeStyle)this).ForeColor), GetLineWidth());
		ApplyLineStyle(pen);
		return pen;
	}

	/// <summary>
	/// GDI+ dash lengths are multiples of the pen width, so {4, 3} means a dash of four widths and
	/// a gap of three. Glow values not listed leave the pen's default solid style.
	/// </summary>
	private void ApplyLineStyle(Pen pen)
	{
		StyleSettings settings = GetLineProperties();
		pen.DashCap = DashCap.Round;
		switch (settings.Glow)
		{
		case GlowKind.Value0:
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = new float[2] { 4f, 3f };
			break;
		case GlowKind.Value1:
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = new float[4]
			{
				4f,
				3f,
				1f,
				3f
			};
			break;
		case GlowKind.Value2:
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = new float[2] { 8f, 3f };
			break;
		case GlowKind.Value3:
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = new float[4]
			{
				8f,
				3f,
				1f,
				3f
			};
			break;
		case GlowKind.Value4:
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = new float[6]
			{
				8f,
				3f,
				1f,
				3f,
				1f,
				3f
			};
			break;
		case GlowKind.Value5:
			pen.DashStyle = DashStyle.Dot;
			pen.DashCap = DashCap.Round;
			break;
		case GlowKind.Value6:
			pen.DashStyle = DashStyle.Solid;
			break;
		case GlowKind.Value7:
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = new float[2] { 3f, 1f };
			break;
		}
		// Each pair in CompoundArray bounds one sub-line across the pen width. For example, {0,
		// 0.2, 0.4, 1} draws a thin strip and a thicker one with a gap between them. Shadow values
		// not listed keep a single line.
		switch (settings.Shadow)
		{
		case SortField.Value1:
			pen.CompoundArray = new float[6] { 0f, 1f / 6f, 1f / 3f, 2f / 3f, 5f / 6f, 1f };
			break;
		case SortField.Value2:
			pen.CompoundArray = new float[4] { 0f, 0.2f, 0.4f, 1f };
			break;
		case SortField.Value3:
			pen.CompoundArray = new float[4] { 0f, 0.6f, 0.8f, 1f };
			break;
		case SortField.Value4:
			pen.CompoundArray = new float[4] { 0f, 1f / 3f, 2f / 3f, 1f };
			break;
		}
		ApplyArrowheads(pen, settings);
	}

	/// <summary>
	/// TopBevel, BottomBevel and Material describe the start cap, and FrontBevel, RearBevel and
	/// LightRig the end cap. A type of Value0 means no cap.
	/// </summary>
	private void ApplyArrowheads(Pen pen, StyleSettings settings)
	{
		if (settings.TopBevel != EventSource.Value0)
		{
			ApplyArrowhead(pen, settings.TopBevel, settings.BottomBevel, settings.Material, true);
		}
		if (settings.FrontBevel != EventSource.Value0)
		{
			ApplyArrowhead(pen, settings.FrontBevel, settings.RearBevel, settings.LightRig, false);
		}
	}

	private void ApplyArrowhead(Pen pen, EventSource arrowType, CompressionLevel arrowWidth, ShapeKind3 arrowLength, bool atStart)
	{
		// Width and length map Value0 to 2, Value1 to 3 and anything else to 5. These are scaled
		// by the pen width when the cap is drawn.
		float capWidth = 0f;
		float capHeight = 0f;
		if (arrowWidth == CompressionLevel.Value0)
		{
			capWidth = 2f;
		}
		else if (arrowWidth == CompressionLevel.Value1)
		{
			capWidth = 3f;
		}
		else
		{
			capWidth = 5f;
		}
		if (arrowLength == ShapeKind3.Value0)
		{
			capHeight = 2f;
		}
		else if (arrowLength == ShapeKind3.Value1)
		{
			capHeight = 3f;
		}
		else
		{
			capHeight = 5f;
		}
		switch (arrowType)
		{
		case EventSource.Value1:
		{
			GraphicsPath capPath = new GraphicsPath();
			// Two strokes from (±capWidth, -2·capHeight) meet at the origin and form an open V.
			// With width 3 and length 2 they start at (3, -4) and (-3, -4).
			capPath.AddLine(new PointF(capWidth, (0f - capHeight) * 2f), new PointF(0f, 0f));
			capPath.AddLine(new PointF(0f - capWidth, (0f - capHeight) * 2f), new PointF(0f, 0f));
			CustomLineCap customLineCap = new CustomLineCap(null, capPath);
			customLineCap.BaseCap = LineCap.Flat;
			customLineCap.StrokeJoin = LineJoin.Round;
			customLineCap.SetStrokeCaps(LineCap.Round, LineCap.Round);
			GraphicsHelper.SetCustomLineCap(pen, customLineCap, atStart);
			break;
		}
		case EventSource.Value2:
		{
			AdjustableArrowCap stealthCap = new AdjustableArrowCap(capWidth, capHeight);
			// The inset pulls the arrow's back edge toward its tip, giving a narrow, notched head.
			stealthCap.MiddleInset = 0.9f;
			GraphicsHelper.SetCustomLineCap(pen, stealthCap, atStart);
			break;
		}
		case EventSource.Value3:
			if (atStart)
			{
				pen.StartCap = LineCap.DiamondAnchor;
			}
			else
			{
				pen.EndCap = LineCap.DiamondAnchor;
			}
			break;
		case EventSource.Value4:
			if (atStart)
			{
				pen.StartCap = LineCap.RoundAnchor;
			}
			else
			{
				pen.EndCap = LineCap.RoundAnchor;
			}
			break;
		case EventSource.Value5:
		{
			AdjustableArrowCap arrowCap = new AdjustableArrowCap(capWidth, capHeight);
			GraphicsHelper.SetCustomLineCap(pen, arrowCap, atStart);
			break;
		}
		}
	}

	/// <summary>
	/// All three tests must pass: fill type not Value0, positive width, and a non-empty colour with
	/// non-zero alpha.
	/// </summary>
	internal bool CanDraw()
	{
		if (!IsFilled())
		{
			return false;
		}
		if (GetLineWidth() <= 0)
		{
			return false;
		}
		if (!((IShapeStyle)this).ForeColor.IsEmpty && ((IShapeStyle)this).ForeColor.A != 0)
		{
			return true;
		}
		return false;
	}
}
