// The older painters (ShapeRenderer3's, the 97-2003 drawing layer) draw the same shape through the
// same base under other names: ShapeRenderer3 is ShapePainter2 (ShapeRenderer3.2.cs is its older
// copy), ShapeStyle the shape ShapeStyle5, NodeStyle its line LineStyle4, ShapeStyle2 its fill
// FillInfo, and DrawingStyles the pen, brush and text helpers of LabelLayout3.
global using ShapeRenderer3 = ShapePainter2;
global using ShapeStyle = ShapeStyle5;
global using NodeStyle = LineStyle4;
global using ShapeStyle2 = FillInfo;
global using DrawingStyles = LabelLayout3;

using System.Collections;
using System.Drawing;

/// <summary>
/// The shape's values under the names the older painters read them by.
/// </summary>
internal partial class ShapeStyle5
{
	/// <summary>The adjustments as the 97-2003 drawing stores them (ShapeAdjustment: id and value, in 21600ths).</summary>
	private readonly ShapeAdjustments5 legacyAdjustments = new ShapeAdjustments5();

	internal FormatCode auun() { return shapeType; }
	internal RectangleF autr() { return bounds; }
	internal float autk() { return bounds.X; }
	internal float autm() { return bounds.Y; }
	internal float auth() { return bounds.Width; }
	internal float autj() { return bounds.Height; }
	internal RectangleF auul() { return arok(); }
	internal int autp() { return rotation; }
	internal void autq(int value) { rotation = value; }
	internal bool auuj() { return flipVertical; }
	internal bool auuk() { return flipHorizontal; }
	internal bool auso { get { return armh; } }
	internal bool ausq { get { return armj; } }
	internal PointF aust { get { return armm; } set { armm = value; } }
	internal PointF ausu { get { return armn; } set { armn = value; } }
	internal int ausl { get { return arme; } set { arme = value; } }
	internal LineStyle4 autt() { return line; }
	internal FillInfo auts() { return fill; }
	internal string auti() { return text; }
	internal Font autu() { return arnp(); }
	internal Color autv() { return fontColor; }
	internal ShapeKind2 autw() { return horizontalAlignment; }
	internal ShapeKind2 autx() { return verticalAlignment; }
	internal FillStyle3 autz() { return textDirection; }
	internal ShapeMargins5 aute() { return margins; }
	internal ArrayList auud() { return GetTextRuns(); }
	internal ShapeAdjustments5 ausx { get { return legacyAdjustments; } }
	internal ShapeAdjustments5 ShapeProperties { get { return legacyAdjustments; } }
	internal ShapeAdjustments5 Data { get { return legacyAdjustments; } }
	internal int ShapeKind { get { return arme; } }
	// The corner, orientation or direction value (1 to 4) and the adjustments (scaled by 100000)
	// under the names other preset painters read them by.
	internal int aurq { get { return arme; } }
	internal int aqec { get { return arme; } }
	internal int aomw { get { return arme; } }
	internal int CornerRadius { get { return arme; } }
	internal ShapeAdjustments5 aqep { get { return armr; } }
	internal ShapeAdjustments5 Segments { get { return armr; } }
	internal ArrayList ShapeAdjustments { get { return legacyAdjustments.ShapeAdjustments; } }
	internal FillInfo GetFillStyle() { return fill; }
	internal LineStyle4 GetLineStyle() { return line; }
}

/// <summary>One adjustment of a 97-2003 drawing shape: the property id (327 for the first, 328 for
/// the second ...) and its value.</summary>
internal class ShapeAdjustment
{
	private readonly int id;
	private readonly int value;

	internal ShapeAdjustment(int id, int value)
	{
		this.id = id;
		this.value = value;
	}

	internal int yaa() { return id; }
	internal int GetId() { return id; }
	internal int GetPropertyId() { return id; }
	internal int GetFormulaId() { return id; }
	internal int xzz() { return value; }
	internal int GetValue() { return value; }
}
