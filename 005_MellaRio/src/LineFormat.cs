/*
 * Describes the line or border of a chart element and draws it with GDI+. Colour, fill mode, dash
 * and arrow settings and optional gradient shading live in fields, and ApplyThemeColor fills in a
 * default colour from the owner's style index and the workbook theme the first time a visible line
 * is drawn or given a pen. Every Draw overload turns its shape into a GraphicsPath and passes it
 * to Draw(GraphicsPath). That method builds a pen through CreatePen, CreateSolidPen,
 * ApplyDashStyle, ApplyArrows and SetArrowCap, then hands it to the owner's renderer.
 * HasVisibleLine guards each step, so a line with no fill, an empty colour or zero alpha draws
 * nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class LineFormat : ICloneable, BorderWriter
{
	private PlotArea2 owner;
	private ContentKind kind;
	private Color color;
	/// <summary>
	/// Holds the dash preset, compound mode, weight and both end caps; ArrowsView exposes the same
	/// object as IArrowFormat.
	/// </summary>
	private DisplayState arrows;
	/// <summary>
	/// Starts as solidFill; noFill hides the line and makes Color read as Empty.
	/// </summary>
	private AnchorMode fillMode;
	private bool isLocked;
	/// <summary>
	/// Used only in gradientFill mode; the Visibility setter clears it for any other mode.
	/// </summary>
	private ShadingEffect shading;
	private bool visible = true;
	/// <summary>
	/// Stays true until ApplyThemeColor runs to the end once; after that, theme defaults never
	/// overwrite color again.
	/// </summary>
	private bool themeColorPending = true;

	internal LineFormat(PlotArea2 owner, ContentKind kind)
	{
		fillMode = AnchorMode.solidFill;
		this.owner = owner;
		this.kind = kind;
		// Empty until a theme or explicit colour is set; HasVisibleLine treats Empty as nothing to
		// draw.
		color = Color.Empty;
		arrows = new DisplayState();
		isLocked = false;
	}

	internal PlotArea2 Owner => owner;

	public Color Color
	{
		// The stored colour is kept under noFill, so switching back to a fill mode brings it back.
		get => fillMode == AnchorMode.noFill ? Color.Empty : color;
		set => color = value;
	}

	public DisplayState Arrows
	{
		get => arrows;
		set => arrows = value;
	}

	public IArrowFormat ArrowsView => arrows;

	public bool IsShown => fillMode != AnchorMode.noFill;

	internal int Width
	{
		get
		{
			if (Visibility == AnchorMode.noFill)
			{
				return 0;
			}
			// Under a shown mode a rounded result of 0 or less becomes 1, so a shown line is
			// always at least one unit wide; noFill gives 0.
			int checkedWidth = MathHelper.ToRoundedInt(arrows.Weight());
			if (checkedWidth < 1)
			{
				checkedWidth = 1;
			}
			return checkedWidth;
		}
	}

	public AnchorMode Visibility
	{
		get => fillMode;
		set
		{
			// Leaving gradientFill drops the shading, so a later Gradient read starts a fresh
			// ShadingEffect.
			if (value != AnchorMode.gradientFill)
			{
				shading = null;
			}
			fillMode = value;
		}
	}

	internal ShadingEffect Shading
	{
		get => shading;
		set => shading = value;
	}

	public ColorScaleWriter Gradient
	{
		get
		{
			// Reading Gradient has side effects: it creates shading and switches the mode to
			// gradientFill. Shading is set first, and the setter keeps it because the new mode is
			// gradientFill.
			if (shading == null)
			{
				shading = new ShadingEffect();
				Visibility = AnchorMode.gradientFill;
			}
			return shading;
		}
	}

	/// <summary>
	/// other is dereferenced directly and must not be null. Two hidden lines are equal whatever
	/// their colour or dashes; gradient lines compare only shading; all others compare colour, then
	/// arrows.
	/// </summary>
	public bool Equals(LineFormat other)
	{
		if (IsShown != other.IsShown)
		{
			return false;
		}
		if (!IsShown)
		{
			return true;
		}
		if (!other.IsShown)
		{
			return true;
		}
		if (Visibility != other.Visibility)
		{
			return false;
		}
		if (Visibility == AnchorMode.gradientFill)
		{
			return Shading.Equals(other.Shading);
		}
		if (!Color.Equals(other.Color))
		{
			return false;
		}
		return arrows.Equals(other.Arrows);
	}

	internal bool IsLocked
	{
		get => isLocked;
		set => isLocked = value;
	}

	public bool Visible
	{
		get => visible;
		set => visible = value;
	}

	internal void UpdateColor(Color value)
	{
		// A visible line takes the colour in any shown mode; a hidden one takes it only in
		// solidFill.
		if (visible)
		{
			if (fillMode != AnchorMode.noFill)
			{
				Color = value;
			}
		}
		else if (fillMode == AnchorMode.solidFill)
		{
			Color = value;
		}
	}

	internal void ApplyThemeColor()
	{
		if (!themeColorPending)
		{
			return;
		}
		// Returns without clearing the pending flag, so a hidden line gets its theme colour later,
		// once it becomes visible.
		if (!visible)
		{
			return;
		}
		int style = owner.StyleIndex();
		switch (kind)
		{
			case ContentKind.categoryAxis:
			case ContentKind.valueAxis:
			case ContentKind.seriesAxis:
			case ContentKind.dropLines:
			case ContentKind.minorGridlines:
				// Axes, drop lines and minor gridlines use one of two theme colours, split at
				// style 32, each lightened by 0.75.
				if (style > 32)
				{
					color = owner.Workbook().Theme().GetColor(RecordTableEnumerator.Decode("ԛدزد˻ऺ<͔؊ྨ涡ߧٚ절쳣ؼڷŲҼ෡ҩⰩⰵ✷㞷ⸯ㨹㟦㓦⸷㟦佟灔涋涩努", 14));
					color = owner.Workbook().Theme().GetLighterColor(color, 0.75);
					// Forcing alpha to 255 keeps the theme colour opaque, so HasVisibleLine's
					// alpha check passes.
					color = Color.FromArgb(255, color);
				}
				else
				{
					color = owner.Workbook().Theme().GetColor(RecordTableEnumerator.Decode("ԛڕسڹ̼ऻ?͕ۣا߽ބؙ恰ĶقὂΓ䨜Ⴌ瓹뵨੬௱ŷࢠݬɸؿ߹ࠀ᩾", 14));
					color = owner.Workbook().Theme().GetLighterColor(color, 0.75);
					color = Color.FromArgb(255, color);
				}
				break;
			case ContentKind.chartArea:
			case ContentKind.floor:
			case ContentKind.backWall:
			case ContentKind.sideWall:
			case ContentKind.upBars:
			case ContentKind.downBars:
				// Area-like elements get no default border colour, so they draw no outline until
				// one is set.
				color = Color.Empty;
				break;
			case ContentKind.majorGridlines:
				// Major gridlines use three bands: up to 32 and 33 to 40 lighten by 0.5, above 40
				// lightens by 0.9.
				if (style > 32)
				{
					if (style > 40)
					{
						color = owner.Workbook().Theme().GetColor(RecordTableEnumerator.Decode("ԛڕسڹ̼ऻ?ࡀԪଶ浡弤砧砫䘭缯ܱ࠳䲵䜷杹《縼൶ॾ", 14));
						color = owner.Workbook().Theme().GetLighterColor(color, 0.9);
						color = Color.FromArgb(255, color);
					}
					else
					{
						color = owner.Workbook().Theme().GetColor(RecordTableEnumerator.Decode("ԛڕسڹ̼ऻ??؊պ荫卻拤ߢݺݫ݀࡯石育萚潑佥ୣݹۥذୡऻҶζऻғ", 14));
						color = owner.Workbook().Theme().GetLighterColor(color, 0.5);
						color = Color.FromArgb(255, color);
					}
				}
				else
				{
					color = owner.Workbook().Theme().GetColor(RecordTableEnumerator.Decode("ԛڕسڹ̼ऻ?͕ىݭҳ਽ʱ۶ʲۤуǺඎ੬௱Ͻऺԟٖطܱ", 14));
					color = owner.Workbook().Theme().GetLighterColor(color, 0.5);
					color = Color.FromArgb(255, color);
				}
				break;
			case ContentKind.plotArea:
				color = Color.Empty;
				break;
			case ContentKind.dataPoint:
			case ContentKind.series:
				// Series and points use bands: up to 16 one opaque theme colour, 17 to 32 Empty,
				// 33 to 34 another colour, 35 to 40 a shaded colour, above 40 Empty.
				if (style > 16)
				{
					if (style > 32)
					{
						if (style > 34)
						{
							if (style > 40)
							{
								color = Color.Empty;
							}
							else
							{
								// The shade number is appended to the decoded colour name; for
								// example, style 37 gives shade 3, darkened by 0.25.
								int shade = style - 34;
								color = owner.Workbook().Theme().GetColor(RecordTableEnumerator.Decode("ԛڕسڹ̼ऻ?͕ۣإ߼ބؙ恰ĶقྟΖ䩵ᵰ瓹뵨੬௱Ⱀࢡݭɸؿ߹ࠀ᩾ऽᡁƠ", 14) + shade);
								color = owner.Workbook().Theme().GetDarkerColor(color, 0.25);
								color = Color.FromArgb(255, color);
							}
						}
						else
						{
							color = owner.Workbook().Theme().GetColor(RecordTableEnumerator.Decode("ԛڕسڹ̼ऻ?͕ۣא߸ۺٹݽؽ温渵攷潺攲挳", 14));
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
					color = owner.Workbook().Theme().GetColor(RecordTableEnumerator.Decode("ԛڕسڹ̼ऻ?͕ۣא߸ۺٹݽؽ亻州劼廸浯奲潵䬸烆ᦂ㛆ܜൻ஽ᙹൢષàय़२ࢃᡣŉ؀", 14));
					color = Color.FromArgb(255, color);
				}
				break;
			case ContentKind.accent1:
			case ContentKind.accent2:
			case ContentKind.accent3:
			case ContentKind.accent4:
			case ContentKind.accent5:
			case ContentKind.accent6:
				// Accent kinds choose among four theme colours: up to 32, 33 to 34, 35 to 40 and
				// above 40.
				if (style > 32)
				{
					if (style > 34)
					{
						if (style > 40)
						{
							color = owner.Workbook().Theme().GetColor(RecordTableEnumerator.Decode("׸ऍͅଈҀߋॉ槀≃ࠇদƈмപु拦㸸㵳罀нಀ", 14));
							color = Color.FromArgb(255, color);
						}
						else
						{
							color = owner.Workbook().Theme().GetColor(RecordTableEnumerator.Decode("Էηऎիঙࠜ再檛¤ɿ܁⇻㎕⒵一㷆픸ヂ㥚㲰灎ण", 14));
							color = Color.FromArgb(255, color);
						}
					}
					else
					{
						color = owner.Workbook().Theme().GetColor(RecordTableEnumerator.Decode("żJAണଅଫଌସଢଚ൝അകര", 14));
						color = Color.FromArgb(255, color);
					}
				}
				else
				{
					color = owner.Workbook().Theme().GetColor(RecordTableEnumerator.Decode("ưLJഥ୪ഢଫଡ଼ଲ൮ഴമഀ൅", 14));
					color = Color.FromArgb(255, color);
				}
				break;
			default:
				break;
		}
		themeColorPending = false;
	}

	/// <summary>
	/// Resolves the theme colour on the source first, so the copy gets the resolved colour. Arrows
	/// are deep-cloned, but the copy shares the same shading object.
	/// </summary>
	public object Clone()
	{
		var result = new LineFormat(owner, kind);
		ApplyThemeColor();
		result.Color = Color;
		result.Visible = Visible;
		result.Arrows = (DisplayState)Arrows.Clone();
		result.Visibility = Visibility;
		result.Shading = shading;
		return result;
	}

	internal void Draw(float x1, float y1, float x2, float y2)
	{
		Draw(new PointF(x1, y1), new PointF(x2, y2));
	}

	internal void Draw(Point start, Point end)
	{
		Draw(new PointF(start.X, start.Y), new PointF(end.X, end.Y));
	}

	internal void Draw(PointF start, PointF end)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddLine(start, end);
		Draw(graphicsPath);
	}

	internal void Draw(Rectangle rectangle)
	{
		RectangleF rect = new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
		Draw(rect);
	}

	internal void Draw(RectangleF rectangle)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rectangle);
		Draw(graphicsPath);
	}

	internal void Draw(GraphicsPath path)
	{
		ApplyThemeColor();
		if (!HasVisibleLine())
		{
			return;
		}
		// The renderer gets its own copy of the path; the original still serves as the gradient
		// brush's geometry in CreatePen.
		var clonedPath = (GraphicsPath)path.Clone();
		var pen = CreatePen(path);
		owner.Renderer().DrawPath(pen, clonedPath);
		owner.Renderer().SetSmoothingMode(SmoothingMode.AntiAlias);
		// The pen is created here and disposed here.
		pen.Dispose();
	}

	/// <summary>
	/// The caller owns the returned pen. When nothing would be drawn, it is an Empty-coloured pen
	/// rather than null.
	/// </summary>
	internal Pen CreatePen(GraphicsPath path)
	{
		ApplyThemeColor();
		if (!HasVisibleLine())
		{
			return new Pen(Color.Empty);
		}
		Pen result = CreateSolidPen();
		var lineFill = Visibility;
		if (lineFill != AnchorMode.gradientFill)
		{
			return result;
		}
		if (Gradient == null)
		{
			return result;
		}
		// The solid pen is passed to the shading brush, and the gradient pen is then rebuilt at
		// Width with the same dash and caps.
		Brush sourceBrush = Shading.CreateBrush(path, result, false, 1f);
		Pen result2 = new Pen(sourceBrush, Width);
		ApplyDashStyle(result2);
		return result2;
	}

	private Pen CreateSolidPen()
	{
		if (!HasVisibleLine())
		{
			return new Pen(Color.Empty);
		}
		Color penColor = ShapeGeometry2.BlendWithWhite(Color);
		Pen pen = new Pen(penColor, Width);
		ApplyDashStyle(pen);
		return pen;
	}

	private void ApplyDashStyle(Pen pen)
	{
		var style = Arrows;
		// Unlisted presets leave the pen's default dash style but keep round dash caps.
		pen.DashCap = DashCap.Round;
		switch (style.Style())
		{
			case DashPreset.dash:
				pen.DashStyle = DashStyle.Custom;
				// GDI+ treats dash lengths as multiples of pen width; at width 2, this draws
				// 8-unit dashes with 6-unit gaps.
				pen.DashPattern = new float[2] { 4f, 3f };
				break;
			case DashPreset.dashDot:
				pen.DashStyle = DashStyle.Custom;
				pen.DashPattern = new float[4] { 4f, 3f, 1f, 3f };
				break;
			case DashPreset.longDash:
				pen.DashStyle = DashStyle.Custom;
				pen.DashPattern = new float[2] { 8f, 3f };
				break;
			case DashPreset.longDashDot:
				pen.DashStyle = DashStyle.Custom;
				pen.DashPattern = new float[4] { 8f, 3f, 1f, 3f };
				break;
			case DashPreset.longDashDotDot:
				pen.DashStyle = DashStyle.Custom;
				pen.DashPattern = new float[6] { 8f, 3f, 1f, 3f, 1f, 3f };
				break;
			case DashPreset.roundDot:
				pen.DashStyle = DashStyle.Dot;
				pen.DashCap = DashCap.Round;
				break;
			case DashPreset.solid:
				pen.DashStyle = DashStyle.Solid;
				break;
			case DashPreset.squareDot:
				pen.DashStyle = DashStyle.Custom;
				pen.DashPattern = new float[2] { 3f, 1f };
				break;
		}
		switch (style.Mode())
		{
			case DashKind2.triple:
				// Compound values are start and end fractions of the stroke width for each drawn
				// band; triple draws three bands, each one sixth wide.
				pen.CompoundArray = new float[6] { 0f, 0.16666667f, 0.33333334f, 0.6666667f, 5f / 6f, 1f };
				break;
			case DashKind2.thinThick:
				// thinThick draws 0 to 0.2 and 0.4 to 1; thickThin is the same pattern mirrored.
				pen.CompoundArray = new float[4] { 0f, 0.2f, 0.4f, 1f };
				break;
			case DashKind2.thickThin:
				pen.CompoundArray = new float[4] { 0f, 0.6f, 0.8f, 1f };
				break;
			case DashKind2.@double:
				pen.CompoundArray = new float[4] { 0f, 0.33333334f, 2f / 3f, 1f };
				break;
		}
		ApplyArrows(pen, style);
	}

	private void ApplyArrows(Pen pen, DisplayState style)
	{
		// The start cap uses Direction and Priority, the end cap uses Flow and Rank; an end set to
		// none keeps the pen's default cap.
		if (style.BeginAnchor() != AlignmentKind.none)
		{
			SetArrowCap(pen, style.BeginAnchor(), style.Direction(), style.Priority(), true);
		}
		if (style.Anchor() != AlignmentKind.none)
		{
			SetArrowCap(pen, style.Anchor(), style.Flow(), style.Rank(), false);
		}
	}

	private void SetArrowCap(Pen pen, AlignmentKind type, ArrowSize size, ArrowLength length, bool isStart)
	{
		float width;
		float height;
		// Small maps to 2, medium to 3, and any other value to 5. GDI+ scales custom cap sizes by
		// the pen width.
		if (size == ArrowSize.small)
		{
			width = 2f;
		}
		else if (size == ArrowSize.medium)
		{
			width = 3f;
		}
		else
		{
			width = 5f;
		}
		if (length == ArrowLength.small)
		{
			height = 2f;
		}
		else if (length == ArrowLength.medium)
		{
			height = 3f;
		}
		else
		{
			height = 5f;
		}
		switch (type)
		{
			case AlignmentKind.triangle:
				{
					AdjustableArrowCap cap = new AdjustableArrowCap(width, height);
					if (isStart)
					{
						pen.CustomStartCap = cap;
					}
					else
					{
						pen.CustomEndCap = cap;
					}
					break;
				}
			case AlignmentKind.stealth:
				{
					AdjustableArrowCap cap = new AdjustableArrowCap(width, height);
					// A 0.9 inset pulls the back of the triangle toward the tip, giving a notched
					// stealth head.
					cap.MiddleInset = 0.9f;
					if (isStart)
					{
						pen.CustomStartCap = cap;
					}
					else
					{
						pen.CustomEndCap = cap;
					}
					break;
				}
			case AlignmentKind.diamond:
				if (isStart)
				{
					pen.StartCap = LineCap.DiamondAnchor;
				}
				else
				{
					pen.EndCap = LineCap.DiamondAnchor;
				}
				break;
			case AlignmentKind.oval:
				if (isStart)
				{
					pen.StartCap = LineCap.RoundAnchor;
				}
				else
				{
					pen.EndCap = LineCap.RoundAnchor;
				}
				break;
			case AlignmentKind.arrow:
				{
					GraphicsPath graphicsPath = new GraphicsPath();
					// Two strokes meet at the tip, forming an open V that is twice as long as its
					// height value; medium/medium spans 3 each side and 6 back.
					graphicsPath.AddLine(new PointF(width, -height * 2f), new PointF(0f, 0f));
					graphicsPath.AddLine(new PointF(-width, -height * 2f), new PointF(0f, 0f));
					CustomLineCap cap = new CustomLineCap(null, graphicsPath);
					cap.BaseCap = LineCap.Flat;
					cap.StrokeJoin = LineJoin.Round;
					cap.SetStrokeCaps(LineCap.Round, LineCap.Round);
					if (isStart)
					{
						pen.CustomStartCap = cap;
					}
					else
					{
						pen.CustomEndCap = cap;
					}
					break;
				}
		}
	}

	internal bool HasVisibleLine()
	{
		if (!IsShown)
		{
			return false;
		}
		// Only noFill can give a width of 0 here, since shown widths are clamped to at least 1.
		if (Width <= 0)
		{
			return false;
		}
		if (Color.IsEmpty)
		{
			return false;
		}
		return Color.A != 0;
	}
}
