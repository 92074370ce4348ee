using System.Collections;
using System.Drawing;

/// <summary>
/// The shape a preset painter (ShapePainter2 and its ~140 subclasses) draws: its type, position
/// and size, rotation and flips, adjustment values, line, fill and text. The painters were written
/// against several versions of it and read the same values under several names (arnm, GetBounds,
/// Bounds ...); each name is one line over the same fields.
/// </summary>
internal partial class ShapeStyle5
{
	private FormatCode shapeType;
	private RectangleF bounds;
	private RectangleF outerBounds;
	private RectangleF anchorBounds;
	private int rotation;
	private bool flipHorizontal;
	private bool flipVertical;
	private LineStyle4 line;
	private FillInfo fill;
	private string text;
	private Font font;
	private Color fontColor = Color.Black;
	private FillStyle3 textDirection;
	private ShapeKind2 horizontalAlignment;
	private ShapeKind2 verticalAlignment;
	private ShapeOffset5 textOffset = new ShapeOffset5();
	private ShapeMargins5 margins = new ShapeMargins5();
	private readonly ArrayList points = new ArrayList();
	private ArrayList textRuns;

	/// <summary>The adjustment values of the preset geometry (null when the shape has none).</summary>
	internal ShapeAdjustments5 armr;

	/// <summary>The shape's direction or variant (1 to 4 for the painters that have them).</summary>
	internal int arme;

	/// <summary>The group that holds the shape (null for a shape on its own).</summary>
	internal ShapeGroup5 armg;

	/// <summary>Connector flags: the shape is drawn as a connector line.</summary>
	internal bool armh;

	internal bool armj;

	/// <summary>Set when the shape keeps its bounds unrotated.</summary>
	internal bool arkz;

	/// <summary>The start and end points of a connector.</summary>
	internal PointF armm;

	internal PointF armn;

	/// <summary>The warp of the shape's text (its adjustment values), null when the text is not warped.</summary>
	internal ShapeAdjustments5 WarpSettings;

	internal bool IsAnchored;

	internal bool IsFloating;

	internal bool IsInGroup;

	internal bool IsEmbedded;

	private System.Drawing.Drawing2D.GraphicsPath outlinePath;

	internal ShapeStyle5()
	{
		line = new LineStyle4(this);
		fill = new FillInfo();
	}

	internal ShapeStyle5(FormatCode shapeType) : this()
	{
		this.shapeType = shapeType;
	}

	// The shape type.
	internal FormatCode arne() { return shapeType; }
	internal void SetShapeType(FormatCode value) { shapeType = value; }

	// The drawn bounds (position and size).
	internal RectangleF arnm() { return bounds; }
	internal RectangleF GetBounds() { return bounds; }
	internal RectangleF Bounds() { return bounds; }
	internal RectangleF GetSize() { return bounds; }
	internal RectangleF GetFrame() { return bounds; }
	internal RectangleF GetRectangle() { return bounds; }
	internal RectangleF GetTextBounds() { return bounds; }
	internal RectangleF GetTextArea() { return bounds; }
	internal RectangleF GetTextSize() { return bounds; }
	internal void SetBounds(RectangleF value) { bounds = value; }

	internal float arni() { return bounds.X; }
	internal float GetLeft() { return bounds.X; }
	internal float Left() { return bounds.X; }
	internal float X() { return bounds.X; }
	internal float arnj() { return bounds.Y; }
	internal float GetTop() { return bounds.Y; }
	internal float Top() { return bounds.Y; }
	internal float Y() { return bounds.Y; }
	internal float arnf() { return bounds.Width; }
	internal float GetWidth() { return bounds.Width; }
	internal float Width() { return bounds.Width; }
	internal float arng() { return bounds.Height; }
	internal float GetHeight() { return bounds.Height; }
	internal float Height() { return bounds.Height; }

	/// <summary>The shorter side, the length the preset adjustments scale by.</summary>
	internal float GetScale() { return System.Math.Min(bounds.Width, bounds.Height); }
	internal float GetShortSide() { return System.Math.Min(bounds.Width, bounds.Height); }

	// The outer bounds (the box before flips and rotation; the same as the bounds unless set).
	internal RectangleF arok() { return outerBounds.IsEmpty ? bounds : outerBounds; }
	internal RectangleF GetFlipBounds() { return arok(); }
	internal RectangleF GetOutlineBounds() { return arok(); }
	internal void SetOuterBounds(RectangleF value) { outerBounds = value; }

	// The anchor bounds in the sheet.
	internal RectangleF arna() { return anchorBounds; }
	internal RectangleF GetAnchorBounds() { return anchorBounds; }
	internal void SetAnchorBounds(RectangleF value) { anchorBounds = value; }

	// Rotation in degrees.
	internal int arnl() { return rotation; }
	internal int GetRotation() { return rotation; }
	internal void armw(int value) { rotation = value; }
	internal void SetRotation(int value) { rotation = value; }

	// Flips.
	internal bool aroi() { return flipVertical; }
	internal bool IsFlipVertical() { return flipVertical; }
	internal bool IsFlippedVertically() { return flipVertical; }
	internal bool FlipVertical() { return flipVertical; }
	internal bool aroj() { return flipHorizontal; }
	internal bool IsFlipHorizontal() { return flipHorizontal; }
	internal bool IsFlippedHorizontally() { return flipHorizontal; }
	internal bool FlipHorizontal() { return flipHorizontal; }
	internal bool IsFlipped() { return flipHorizontal || flipVertical; }
	internal void SetFlips(bool horizontal, bool vertical) { flipHorizontal = horizontal; flipVertical = vertical; }

	/// <summary>The number of flips (0, 1 or 2).</summary>
	internal int arnw() { return (flipHorizontal ? 1 : 0) + (flipVertical ? 1 : 0); }

	// The adjustment values under the painters' names.
	internal ShapeAdjustments5 Adjustments { get { return armr; } set { armr = value; } }
	internal ShapeAdjustments5 AdjustValues { get { return armr; } }
	internal ShapeAdjustments5 Geometry { get { return armr; } }
	internal ShapeAdjustments5 arlw { get { return armr; } }

	// The direction or variant under the painters' names.
	internal int Direction { get { return arme; } set { arme = value; } }
	internal int FlipMode { get { return arme; } }
	internal int FlipType { get { return arme; } }
	internal int Variant { get { return arme; } }
	internal int Corner { get { return arme; } }
	internal int Orientation { get { return arme; } }
	internal int arlj { get { return arme; } }

	// The group under the painters' names.
	internal ShapeGroup5 Group { get { return armg; } set { armg = value; } }
	internal ShapeGroup5 Parent { get { return armg; } }
	internal ShapeGroup5 TextFrame { get { return armg; } }
	internal ShapeGroup5 TextOptions { get { return armg; } }

	// The line.
	internal LineStyle4 arno() { return line; }
	internal LineStyle4 GetLine() { return line; }
	internal LineStyle4 Line() { return line; }
	internal LineStyle4 GetLineFormat() { return line; }
	internal LineStyle4 GetOutline() { return line; }
	internal LineStyle4 GetBorder() { return line; }
	internal LineStyle4 Border() { return line; }

	// The fill.
	internal FillInfo arnn() { return fill; }
	internal FillInfo GetFill() { return fill; }
	internal FillInfo Fill() { return fill; }
	internal FillInfo GetFillFormat() { return fill; }

	// The text and how it is drawn.
	internal string arob() { return text; }
	internal string GetText() { return text; }
	internal string Text() { return text; }
	internal void SetText(string value) { text = value; }
	internal Font arnp() { return font ?? SystemFonts.DefaultFont; }
	internal Font GetFont() { return arnp(); }
	internal Font Font() { return arnp(); }
	internal void SetFont(Font value) { font = value; }
	internal Color arnq() { return fontColor; }
	internal Color GetFontColor() { return fontColor; }
	internal Color FontColor() { return fontColor; }
	internal Color GetTextColor() { return fontColor; }
	internal void SetFontColor(Color value) { fontColor = value; }
	internal FillStyle3 arnv() { return textDirection; }
	internal FillStyle3 GetTextFormat() { return textDirection; }
	internal FillStyle3 TextFormat() { return textDirection; }
	internal FillStyle3 GetTextRotation() { return textDirection; }
	internal FillStyle3 GetTextOptions() { return textDirection; }
	internal FillStyle3 GetOrientation() { return textDirection; }
	internal FillStyle3 GetTextDirection() { return textDirection; }
	internal void SetTextDirection(FillStyle3 value) { textDirection = value; }
	internal ShapeKind2 arnr() { return horizontalAlignment; }
	internal ShapeKind2 GetHorizontalAlignment() { return horizontalAlignment; }
	internal ShapeKind2 HorizontalAlignment() { return horizontalAlignment; }
	internal ShapeKind2 GetAlignment() { return horizontalAlignment; }
	internal ShapeKind2 arnt() { return verticalAlignment; }
	internal ShapeKind2 GetVerticalAlignment() { return verticalAlignment; }
	internal ShapeKind2 VerticalAlignment() { return verticalAlignment; }
	internal ShapeKind2 GetAnchor() { return verticalAlignment; }
	internal void SetAlignment(ShapeKind2 horizontal, ShapeKind2 vertical) { horizontalAlignment = horizontal; verticalAlignment = vertical; }

	// The text offset and margins.
	internal ShapeOffset5 armz() { return textOffset; }
	internal ShapeOffset5 GetTextOffset() { return textOffset; }
	internal ShapeMargins5 GetMargins() { return margins; }

	/// <summary>Whether the text wraps in the shape's box.</summary>
	internal bool WrapText = true;

	/// <summary>How text that does not fit is handled, vertically and horizontally.</summary>
	internal Level2 Overflow;

	internal Level2 HorizontalOverflow = Level2.Modern;

	internal Level2 VerticalLevel { get { return Overflow; } }

	internal Level2 HorizonmiteTro { get { return HorizontalOverflow; } }

	/// <summary>The runs of the shape's text (one run of the whole text in the shape's font and colour unless runs were set).</summary>
	internal ArrayList GetTextRuns()
	{
		if (textRuns != null)
		{
			return textRuns;
		}
		ArrayList runs = new ArrayList();
		if (!string.IsNullOrEmpty(text))
		{
			TextRun4 run = new TextRun4(text, arnp(), fontColor, RunKind2.Text);
			run.FontSize = arnp().SizeInPoints;
			runs.Add(run);
		}
		return runs;
	}

	internal void SetTextRuns(ArrayList runs) { textRuns = runs; }

	/// <summary>The points of a free-form shape.</summary>
	internal ArrayList aroc() { return points; }

	/// <summary>Keeps the outline path the painter last stroked (the painters hand it over before drawing).</summary>
	internal void armw(System.Drawing.Drawing2D.GraphicsPath path) { outlinePath = path; }

	internal System.Drawing.Drawing2D.GraphicsPath GetOutlinePath() { return outlinePath; }
}

/// <summary>The adjustment values of a preset shape (in 100,000ths of the reference side, or 60,000ths of a degree).</summary>
internal class ShapeAdjustments5
{
	/// <summary>The values, in the order of the preset's adjustment handles.</summary>
	internal ArrayList mmn = new ArrayList();

	internal ArrayList Values { get { return mmn; } }

	internal ArrayList AdjustValues { get { return mmn; } }

	internal ArrayList Adjustments { get { return mmn; } }

	internal ArrayList Items { get { return mmn; } }

	internal ArrayList List { get { return mmn; } }

	internal ArrayList mls { get { return mmn; } }

	internal ArrayList mdr { get { return mmn; } }

	internal ArrayList Values2 { get { return mmn; } }

	/// <summary>The adjustments as the 97-2003 drawing stores them: ShapeAdjustment items (id and value).</summary>
	internal ArrayList agtn = new ArrayList();

	internal ArrayList ShapeAdjustments { get { return agtn; } }
}

/// <summary>The group (or text frame) that holds a shape: its anchor mode, 0 for a free anchor.</summary>
internal class ShapeGroup5
{
	private int anchorMode;
	private ShapeKind2 anchor;

	internal int arnd() { return anchorMode; }
	internal int Kind() { return anchorMode; }
	internal int GetKind() { return anchorMode; }
	internal int GetAnchorMode() { return anchorMode; }
	internal int GetPlacement() { return anchorMode; }
	internal int GetMode() { return anchorMode; }
	internal int GetRotation() { return anchorMode; }
	internal void SetAnchorMode(int value) { anchorMode = value; }
	internal ShapeKind2 GetAnchor() { return anchor; }
	internal void SetAnchor(ShapeKind2 value) { anchor = value; }
}

/// <summary>The offset of a shape's text from its bounds.</summary>
internal class ShapeOffset5
{
	internal double X;
	internal double Y;

	internal double aegp() { return X; }
	internal double GetX() { return X; }
	internal double aegr() { return Y; }
	internal double GetY() { return Y; }
}

/// <summary>The inner margins of a shape's text.</summary>
internal class ShapeMargins5
{
	internal double Left;
	internal double Top;
	internal double Right;
	internal double Bottom;

	internal double GetLeft() { return Left; }
	internal double GetTop() { return Top; }
	internal double aenp() { return Left; }
	internal double aenr() { return Top; }
	internal double aenq() { return Right; }
	internal double aens() { return Bottom; }
	internal double GetRight() { return Right; }
	internal double GetBottom() { return Bottom; }
}

