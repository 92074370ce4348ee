/*
 * Holds the stroke settings for a chart element and draws lines, rectangles and paths with them on
 * the drawing object the chart returns. These settings are a color, a dash format, a stroke mode
 * and an optional arrow-head style. SetLine and SetRectangle build a GraphicsPath and pass it to
 * DrawPath, which resolves the color, checks HasVisibleColor and builds a Pen through CreatePen,
 * ApplyDash and ApplyCaps. The color is derived lazily from the chart by UpdateColor the first
 * time the brush is drawn or cloned while enabled. For the fill modes its switch handles, that
 * derived value replaces any color set earlier through LineColor.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using MellaRio.Core.Spreadsheet.Collections;

internal class FillBrush : ICloneable, FillTarget {
	private ChartModel chart;
	private FillMode2 fillMode;
	private Color color;
	private DashFormat lineFormat;
	/// <summary>
	/// Stroke mode 0 means no stroke: LineColor returns Empty, IsFilled is false and LineWidth is
	/// 0. Mode 3 strokes with a brush taken from arrowHead.
	/// </summary>
	private StrokeMode fillType;
	private bool hidden;
	private ArrowHeadStyle arrowHead;
	/// <summary>
	/// Gates both ApplyColor and UpdateColor.
	/// </summary>
	private bool enabled = true;
	/// <summary>
	/// Stays true until UpdateColor runs once while enabled, so a disabled brush still gets the
	/// derived color after it is enabled.
	/// </summary>
	private bool colorPending = true;

	internal FillBrush(ChartModel chart, FillMode2 fillMode) {
		// New brushes start in mode 1, so they count as stroked before any mode is set.
		fillType = (StrokeMode)1;
		this.chart = chart;
		this.fillMode = fillMode;
		color = Color.Empty;
		lineFormat = new DashFormat();
		hidden = false;
	}

	internal ChartModel GetSheet() {
		return chart;
	}

	/// <summary>
	/// Returns Empty in mode 0 even when a color is stored, which makes HasVisibleColor reject the
	/// brush.
	/// </summary>
	public Color LineColor() {
		if ((int)fillType == 0)
			return Color.Empty;
		else
			return color;
	}

	public void LineColor(Color value) {
		color = value;
	}

	public DashFormat LineFormat() {
		return lineFormat;
	}

	public void LineFormat(DashFormat value) {
		lineFormat = value;
	}

	public LineFormatBase LineFormatBase() {
		return lineFormat;
	}

	public bool IsFilled() {
		if ((int)fillType == 0)
			return false;
		else
			return true;
	}

	/// <summary>
	/// Takes the format's width through CurrencyFormatter.achy and clamps it to at least 1, so a
	/// stroked brush whose width converts to 0 is still drawn 1 unit wide.
	/// </summary>
	internal int LineWidth() {
		if ((int)FillType() == 0)
			return 0;
		int width = CurrencyFormatter.achy(lineFormat.__n5feceb66ffc86f38d952786c());
		if (width < 1)
			width = 1;
		return width;
	}

	public StrokeMode FillType() {
		return fillType;
	}

	/// <summary>
	/// Any mode other than 3 drops the arrow head, so returning to mode 3 through
	/// GetOrCreateArrowHead builds a fresh one.
	/// </summary>
	public void FillType(StrokeMode value) {
		if (value != (StrokeMode)3)
			arrowHead = null;
		fillType = value;
	}

	internal ArrowHeadStyle ArrowHead() {
		return arrowHead;
	}

	internal void ArrowHead(ArrowHeadStyle value) {
		arrowHead = value;
	}

	/// <summary>
	/// The arrow head is assigned before switching to mode 3. FillType(3) does not clear it.
	/// </summary>
	public IItemSource GetOrCreateArrowHead() {
		if (arrowHead == null) {
			arrowHead = new ArrowHeadStyle();
			FillType((StrokeMode)3);
		}
		return arrowHead;
	}

	/// <summary>
	/// Two unstroked brushes match whatever their other settings. In mode 3 only the arrow heads
	/// are compared, and otherwise the color and then the format.
	/// </summary>
	public bool IsEquivalentTo(FillBrush other) {
		if (IsFilled() != other.IsFilled())
			return false;
		// After the check above both brushes share a stroked state, so this returns true only when
		// neither is stroked.
		if (!IsFilled() || !other.IsFilled())
			return true;
		if (FillType() != other.FillType())
			return false;
		if (FillType() == (StrokeMode)3)
			return ArrowHead().__n5feceb66ffc86f38d952786c(other.ArrowHead());
		Color current = LineColor();
		if (!current.Equals(other.LineColor()))
			return false;
		return lineFormat.__n5feceb66ffc86f38d952786c(other.LineFormat());
	}

	internal bool IsHidden() {
		return hidden;
	}

	internal void IsHidden(bool value) {
		hidden = value;
	}

	public bool IsEnabled() {
		return enabled;
	}

	public void IsEnabled(bool value) {
		enabled = value;
	}

	/// <summary>
	/// Mode 1 takes the color even when the brush is disabled. Other stroked modes take it only
	/// when enabled.
	/// </summary>
	internal void ApplyColor(Color value) {
		if ((enabled && (int)fillType != 0) || fillType == (StrokeMode)1)
			LineColor(value);
	}

	internal void UpdateColor() {
		int stringKey = 6;
		if (!colorPending)
			return;
		if (!enabled)
			return;
		switch (fillMode) {
			case (FillMode2)0:
			case (FillMode2)2:
			case (FillMode2)4:
			case (FillMode2)5:
			case (FillMode2)13:
				if (chart.__nf5ca38f748a1d6eaf726b8a4() > 32) {
					// The color is looked up through the chart from a key built by
					// RecordTableEnumerator.b, adjusted by akit with a factor, then forced to
					// alpha 255 so the alpha check in HasVisibleColor passes.
					color = chart.aiox().qby().akiv(RecordTableEnumerator.b("?2yt", stringKey));
					color = chart.aiox().qby().akit(color, 0.75);
					color = Color.FromArgb(255, color);
				} else {
					color = chart.aiox().qby().akiv(RecordTableEnumerator.b("?2yt", stringKey));
					color = chart.aiox().qby().akit(color, 0.75);
					color = Color.FromArgb(255, color);
				}
				break;

			case (FillMode2)1:
			case (FillMode2)10:
			case (FillMode2)11:
			case (FillMode2)12:
			case (FillMode2)14:
			case (FillMode2)15:
				// An empty color makes HasVisibleColor false, so nothing is drawn.
				color = Color.Empty;
				break;

			case (FillMode2)3:
				if (chart.__nf5ca38f748a1d6eaf726b8a4() > 32) {
					if (chart.__nf5ca38f748a1d6eaf726b8a4() > 40) {
						color = chart.aiox().qby().akiv(RecordTableEnumerator.b("?2yt", stringKey));
						color = chart.aiox().qby().akit(color, 0.9);
						color = Color.FromArgb(255, color);
					} else {
						color = chart.aiox().qby().akiv(RecordTableEnumerator.b("?2yt", stringKey));
						color = chart.aiox().qby().akit(color, 0.5);
						color = Color.FromArgb(255, color);
					}
				} else {
					color = chart.aiox().qby().akiv(RecordTableEnumerator.b("?2yt", stringKey));
					color = chart.aiox().qby().akit(color, 0.5);
					color = Color.FromArgb(255, color);
				}
				break;

			case (FillMode2)6:
				color = Color.Empty;
				break;

			case (FillMode2)16:
			case (FillMode2)17:
				if (chart.__nf5ca38f748a1d6eaf726b8a4() > 16) {
					if (chart.__nf5ca38f748a1d6eaf726b8a4() > 32) {
						if (chart.__nf5ca38f748a1d6eaf726b8a4() > 34) {
							if (chart.__nf5ca38f748a1d6eaf726b8a4() > 40) {
								color = Color.Empty;
							} else {
								// For chart values 35 to 40 this gives suffixes 1 to 6. For
								// example, 37 appends 3 to the decoded key.
								int index = chart.__nf5ca38f748a1d6eaf726b8a4() - 34;
								color = chart.aiox().qby().akiv(RecordTableEnumerator.b(") w{ ", stringKey) + index);
								color = chart.aiox().qby().akiu(color, 0.25);
								color = Color.FromArgb(255, color);
							}
						} else {
							color = chart.aiox().qby().akiv(RecordTableEnumerator.b("?2yt", stringKey));
							color = Color.FromArgb(255, color);
						}
					} else {
						color = Color.Empty;
					}
				} else {
					color = chart.aiox().qby().akiv(RecordTableEnumerator.b("?2yt", stringKey));
					color = Color.FromArgb(255, color);
				}
				break;

			case (FillMode2)18:
			case (FillMode2)19:
			case (FillMode2)20:
			case (FillMode2)21:
			case (FillMode2)22:
			case (FillMode2)23:
				if (chart.__nf5ca38f748a1d6eaf726b8a4() > 32) {
					if (chart.__nf5ca38f748a1d6eaf726b8a4() > 34) {
						if (chart.__nf5ca38f748a1d6eaf726b8a4() > 40) {
							color = chart.aiox().qby().akiv(RecordTableEnumerator.b("?2yt", stringKey));
							color = Color.FromArgb(255, color);
						} else {
							color = chart.aiox().qby().akiv(RecordTableEnumerator.b("?2yt", stringKey));
							color = Color.FromArgb(255, color);
						}
					} else {
						color = chart.aiox().qby().akiv(RecordTableEnumerator.b("?2yt", stringKey));
						color = Color.FromArgb(255, color);
					}
				} else {
					color = chart.aiox().qby().akiv(RecordTableEnumerator.b("?2yt", stringKey));
					color = Color.FromArgb(255, color);
				}
				break;
		}
		// Modes outside the listed cases keep their stored color but are still marked resolved.
		colorPending = false;
	}

	/// <summary>
	/// Resolves this brush's color first so the copy receives the derived value. The format is
	/// cloned, while the arrow-head reference is handed over as is.
	/// </summary>
	public object Clone() {
		FillBrush copy = new FillBrush(chart, fillMode);
		UpdateColor();
		copy.LineColor(LineColor());
		copy.IsEnabled(IsEnabled());
		copy.LineFormat((DashFormat)LineFormat().Clone());
		copy.FillType(FillType());
		// Set after FillType, because FillType clears the arrow head for any mode other than 3.
		copy.ArrowHead(arrowHead);
		return copy;
	}

	/// <summary>
	/// Both overloads convert to PointF and funnel into the PointF version.
	/// </summary>
	internal void SetLine(float x1, float y1, float x2, float y2) {
		SetLine(new PointF(x1, y1), new PointF(x2, y2));
	}

	internal void SetLine(Point start, Point end) {
		SetLine(new PointF((float)start.X, (float)start.Y), new PointF((float)end.X, (float)end.Y));
	}

	/// <summary>
	/// Draws a single-segment path.
	/// </summary>
	internal void SetLine(PointF start, PointF end) {
		GraphicsPath path = new GraphicsPath();
		path.AddLine(start, end);
		DrawPath(path);
	}

	internal void SetRectangle(Rectangle rect) {
		RectangleF bounds = new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
		SetRectangle(bounds);
	}

	internal void SetRectangle(RectangleF rect) {
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(rect);
		DrawPath(path);
	}

	/// <summary>
	/// Returns without drawing when the stroke is invisible. A clone of the path is drawn, while
	/// the caller's path feeds CreatePen, and the pen is disposed after the draw call.
	/// </summary>
	internal void DrawPath(GraphicsPath path) {
		UpdateColor();
		if (!HasVisibleColor())
			return;
		GraphicsPath copy = (GraphicsPath)path.Clone();
		Pen pen = CreatePen(path);
		chart.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(pen, copy);
		chart.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		pen.Dispose();
	}

	/// <summary>
	/// Returns an empty-colored pen when the stroke is invisible. In mode 3 the arrow head turns
	/// the path and the solid pen into a brush, which is wrapped in a new pen of the same width and
	/// dashing.
	/// </summary>
	internal Pen CreatePen(GraphicsPath path) {
		UpdateColor();
		if (!HasVisibleColor())
			return new Pen(Color.Empty);
		Pen pen = CreateSolidPen();
		StrokeMode mode = FillType();
		if (mode != (StrokeMode)3)
			return pen;
		if (GetOrCreateArrowHead() == null)
			return pen;
		Brush brush = ArrowHead().__n5feceb66ffc86f38d952786c(path, pen, false, 1f);
		Pen brushPen = new Pen(brush, (float)LineWidth());
		ApplyDash(brushPen);
		return brushPen;
	}

	private Pen CreateSolidPen() {
		if (!HasVisibleColor())
			return new Pen(Color.Empty);
		// The color passes through PathHelper.naa before the pen is built.
		Color penColor = PathHelper.naa(LineColor());
		Pen pen = new Pen(penColor, (float)LineWidth());
		ApplyDash(pen);
		return pen;
	}

	/// <summary>
	/// Dash lengths in GDI+ are multiples of the pen width. Kind 0 on a 2-unit pen gives 8-unit
	/// dashes with 6-unit gaps, and kinds not listed leave the default solid style.
	/// </summary>
	private void ApplyDash(Pen pen) {
		DashFormat format = LineFormat();
		pen.DashCap = DashCap.Round;
		DashKind kind = format.__nd4735e3a265e16eee03f5971();
		switch (kind) {
			case (DashKind)0:
				pen.DashStyle = DashStyle.Custom;
				pen.DashPattern = new float[] { 4f, 3f };
				break;
			case (DashKind)1:
				pen.DashStyle = DashStyle.Custom;
				pen.DashPattern = new float[] { 4f, 3f, 1f, 3f };
				break;
			case (DashKind)2:
				pen.DashStyle = DashStyle.Custom;
				pen.DashPattern = new float[] { 8f, 3f };
				break;
			case (DashKind)3:
				pen.DashStyle = DashStyle.Custom;
				pen.DashPattern = new float[] { 8f, 3f, 1f, 3f };
				break;
			case (DashKind)4:
				pen.DashStyle = DashStyle.Custom;
				pen.DashPattern = new float[] { 8f, 3f, 1f, 3f, 1f, 3f };
				break;
			case (DashKind)5:
				pen.DashStyle = DashStyle.Dot;
				pen.DashCap = DashCap.Round;
				break;
			case (DashKind)6:
				pen.DashStyle = DashStyle.Solid;
				break;
			case (DashKind)7:
				pen.DashStyle = DashStyle.Custom;
				pen.DashPattern = new float[] { 3f, 1f };
				break;
		}

		// Compound arrays are pairs of start and end fractions across the pen width. Kind 2 draws
		// a band from 0 to 0.2 and a wider band from 0.4 to 1.
		CompoundKind compound = format.__n6b86b273ff34fce19d6b804e();
		switch (compound) {
			case (CompoundKind)1:
				pen.CompoundArray = new float[] { 0f, 0.16666667f, 0.33333334f, 0.6666667f, 0.8333333f, 1f };
				break;
			case (CompoundKind)2:
				pen.CompoundArray = new float[] { 0f, 0.2f, 0.4f, 1f };
				break;
			case (CompoundKind)3:
				pen.CompoundArray = new float[] { 0f, 0.6f, 0.8f, 1f };
				break;
			case (CompoundKind)4:
				pen.CompoundArray = new float[] { 0f, 0.33333334f, 0.6666667f, 1f };
				break;
		}

		ApplyCaps(pen, format);
	}

	/// <summary>
	/// The first triple of format values sets the start cap and the second the end cap. A kind of 0
	/// leaves that end unchanged.
	/// </summary>
	private void ApplyCaps(Pen pen, DashFormat format) {
		if ((int)format.__nef2d127de37b942baad06145() != 0)
			ApplyCap(pen, format.__nef2d127de37b942baad06145(), format.__ne7f6c011776e8db7cd330b54(), format.__n7902699be42c8a8e46fbbb45(), true);
		if ((int)format.__n2c624232cdd221771294dfbb() != 0)
			ApplyCap(pen, format.__n2c624232cdd221771294dfbb(), format.__n19581e27de7ced00ff1ce50b(), format.__n4a44dc15364204a80fe80e90(), false);
	}

	/// <summary>
	/// Size and position each map 0 to 2, 1 to 3 and any other value to 5. GDI+ scales arrow caps
	/// by the pen width.
	/// </summary>
	private void ApplyCap(Pen pen, CapKind kind, CapSize size, CapPosition position, bool atStart) {
		float width;
		float length;
		if ((int)size == 0)
			width = 2f;
		else if (size == (CapSize)1)
			width = 3f;
		else
			width = 5f;

		if ((int)position == 0)
			length = 2f;
		else if (position == (CapPosition)1)
			length = 3f;
		else
			length = 5f;

		switch (kind) {
			case (CapKind)1: {
				AdjustableArrowCap cap = new AdjustableArrowCap(width, length);
				if (atStart)
					pen.CustomStartCap = cap;
				else
					pen.CustomEndCap = cap;
				break;
			}
			case (CapKind)2: {
				AdjustableArrowCap cap = new AdjustableArrowCap(width, length);
				// A middle inset of 0.9 notches the back of the filled arrow.
				cap.MiddleInset = 0.9f;
				if (atStart)
					pen.CustomStartCap = cap;
				else
					pen.CustomEndCap = cap;
				break;
			}
			case (CapKind)3:
				if (atStart)
					pen.StartCap = LineCap.DiamondAnchor;
				else
					pen.EndCap = LineCap.DiamondAnchor;
				break;
			case (CapKind)4:
				if (atStart)
					pen.StartCap = LineCap.RoundAnchor;
				else
					pen.EndCap = LineCap.RoundAnchor;
				break;
			case (CapKind)5: {
				GraphicsPath path = new GraphicsPath();
				// Builds an open V whose tip is at the origin. For size 1 and position 0 the arms
				// run from (3, -4) and (-3, -4) to (0, 0).
				path.AddLine(new PointF(width, -length * 2f), new PointF(0f, 0f));
				path.AddLine(new PointF(-width, -length * 2f), new PointF(0f, 0f));
				CustomLineCap cap = new CustomLineCap(null, path);
				cap.BaseCap = LineCap.Flat;
				cap.StrokeJoin = LineJoin.Round;
				cap.SetStrokeCaps(LineCap.Round, LineCap.Round);
				if (atStart)
					pen.CustomStartCap = cap;
				else
					pen.CustomEndCap = cap;
				break;
			}
		}
	}

	/// <summary>
	/// Requires a stroked mode, a positive width, a non-empty color and non-zero alpha. Because
	/// LineWidth clamps, the width test fails only in mode 0.
	/// </summary>
	internal bool HasVisibleColor() {
		if (!IsFilled())
			return false;
		if (LineWidth() <= 0)
			return false;
		Color current = LineColor();
		if (current.IsEmpty)
			return false;
		return current.A != 0;
	}
}
