/*
 * Draws a parallelogram whose top and bottom edges are shifted sideways against each other by an
 * offset taken from the shape's adjustment, then lays out its text inside it. CreatePath turns the
 * adjustment into an offset and picks the slant direction from Style.Variant. DrawContent shrinks
 * and moves the text box according to line weight and horizontal alignment, then hands the drawing
 * to LabelLayout3.DrawRotatedText.
 */
using System;
using MellaRio.Base.Drawing;

using System.Drawing;
using System.Drawing.Drawing2D;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.ConditionalFormat;
using MellaRio.Core.Spreadsheet.CellDataValidation;
using MellaRio.Core.Spreadsheet.Worksheet;
using MellaRio.Core.Spreadsheet.PageSetup;
using MellaRio.Core.Parsing;
using MellaRio.Core.Parsing.Excel;
using MellaRio.Core.Parsing.Excel.Operator;
using MellaRio.Utilities;
using Spire.License;
using Spire.License.Utilities;
using MellaRio.Core;



internal class QuadrilateralShape : ShapePainter2
{
	internal QuadrilateralShape(RenderContext2 context, float originX, float originY, ShapeStyle5 style)
		: base(context, originX, originY, style)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds){
	float offset = default(float);
	System.Drawing.PointF[] points = default(System.Drawing.PointF[]);
	int variant = default(int);
	System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
	if (Style.Adjustments == null)
	{
		// Without adjustment values the offset defaults to 0.23958 of the shorter side, about 24
		// for a shape 100 units high.
		offset = System.Math.Min(bounds.Width, bounds.Height) * 0.23958f;
	}
	else if (Style.Adjustments.Values.Count <= 0)
	{
		offset = System.Math.Min(bounds.Width, bounds.Height) * 0.23958f;
	}
	else
	{
		// The adjustment is a fraction of the shorter side in hundred-thousandths: a 200 by 100
		// box with value 25000 gives 100 * 25000 / 100000 = 25.
		offset = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(Style.Adjustments.Values[0]) / 100000.0f;
	}
	// A zero or negative offset falls back to a plain rectangle, placed at the position of bounds
	// rather than at OriginX and OriginY.
	if (offset <= 0)
	{
		path.AddRectangle(bounds);
		path.CloseFigure();
		return path;
	}
	points = new System.Drawing.PointF[4];
	variant = Style.Variant;
	switch (variant)
	{
	// Variants 1 and 3 place the top edge further right than the bottom edge by the offset, and
	// variants 2 and 4 mirror this. Any other Variant value leaves all four points at (0,0).
	case 1:
	case 3:
		points[0] = new System.Drawing.PointF(offset + OriginX, OriginY);
		points[1] = new System.Drawing.PointF(bounds.Width + OriginX, OriginY);
		points[2] = new System.Drawing.PointF(bounds.Width - offset + OriginX, bounds.Height + OriginY);
		points[3] = new System.Drawing.PointF(OriginX, bounds.Height + OriginY);
		break;
	case 2:
	case 4:
		points[0] = new System.Drawing.PointF(OriginX, OriginY);
		points[1] = new System.Drawing.PointF(bounds.Width - offset + OriginX, OriginY);
		points[2] = new System.Drawing.PointF(bounds.Width + OriginX, bounds.Height + OriginY);
		points[3] = new System.Drawing.PointF(offset + OriginX, bounds.Height + OriginY);
		break;
	}
	path.AddLine(points[0], points[1]);
	path.AddLine(points[1], points[2]);
	path.AddLine(points[2], points[3]);
	path.AddLine(points[3], points[0]);
	path.CloseFigure();
	return path;
	}

	internal override void DrawContent(){
	System.Drawing.RectangleF textBounds = default;
	float indent = default(float), lineSpacing = default(float);
	textBounds = Style.GetBounds();
	if (!Style.GetLine().IsNone())
	{
		// Inflate with a negative half weight pulls each side in, so the text box loses one full
		// line weight in both width and height.
		textBounds.Inflate(-(Style.GetLine().GetWeight() / 2.0f), -(Style.GetLine().GetWeight() / 2.0f));
	}
	System.Drawing.RectangleF shapeBounds = Style.GetBounds();
	// For example, a shape 200 wide gives an indent of 50. With a line spacing of 12, left or
	// justified text moves 62 units right without narrowing, and right or distributed text keeps
	// its X but loses 62 of width. Other alignments leave the box unchanged.
	indent = shapeBounds.Width / 4.0f;
	lineSpacing = LabelLayout3.LineSpacing(Style.GetFont());
	if (Style.GetHorizontalAlignment() == ShapeKind2.Left || Style.GetHorizontalAlignment() == ShapeKind2.Justify)
	{
		textBounds.X += lineSpacing + indent;
	}
	else if (Style.GetHorizontalAlignment() == ShapeKind2.Distributed || Style.GetHorizontalAlignment() == ShapeKind2.Right)
	{
		textBounds.Width -= lineSpacing + indent;
	}
	LabelLayout3.DrawRotatedText(Graphics, Style, textBounds, Style.GetText(), Style.GetTextFormat(), Style.GetFont(), Style.GetFontColor(), Style.GetHorizontalAlignment(), Style.GetVerticalAlignment());
	}
}
