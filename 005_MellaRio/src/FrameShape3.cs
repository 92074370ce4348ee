/*
 * Draws a shape made of five pieces: a central panel, left and right end pieces with notched
 * tails, and two small curled pieces under the panel's lower corners. The constructor may mirror
 * the canvas according to Shape.ausl. The draw method then gets each piece from CreatePartPath,
 * fills all five, outlines them, and hands text to the base RenderContent. CreatePartPath
 * recomputes bandHeight and bandInset from the adjustments on every call, so nothing is cached
 * between pieces.
 */
using Spire.License;
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class FrameShape3 : ShapeRenderer3
{
	/// <summary>
	/// Half the width of the central panel, which spans from inset to width - inset.
	/// </summary>
	private float bandInset;

	/// <summary>
	/// Vertical drop of the end pieces below the panel's top; the panel's lower edge stops this far
	/// above the bottom.
	/// </summary>
	private float bandHeight;

	internal FrameShape3(RenderContext2 context, float offsetX, float offsetY, ShapeStyle style) : base(context, offsetX, offsetY, style)
	{
		// Only values 1, 3 and 4 change the canvas. Each matrix mirrors one or both axes and
		// translates by the shape size, so the drawing stays in the same box; for example, case 3
		// maps (x, y) to (W - x, H - y).
		switch (Shape.ausl)
		{
		case 3:
		{
			Matrix matrix2 = new Matrix(-1f, 0f, 0f, -1f, Shape.auul().Width, Shape.auul().Height);
			Canvas.__n6b86b273ff34fce19d6b804e(matrix2);
			break;
		}
		case 1:
		{
			Matrix matrix3 = new Matrix(1f, 0f, 0f, -1f, 0f, Shape.auul().Height);
			Canvas.__n6b86b273ff34fce19d6b804e(matrix3);
			break;
		}
		case 4:
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, Shape.auul().Width, 0f);
			Canvas.__n6b86b273ff34fce19d6b804e(matrix);
			break;
		}
		}
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		float left = Shape.autk();
		float top = Shape.autm();
		float width = Shape.auth();
		float height = Shape.autj();
		RectangleF rect = new RectangleF(left, top, width, height);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rect);
		DrawingStyles.CreatePathBrush(Shape.auts(), graphicsPath);
		Pen pen = DrawingStyles.CreatePen(Shape.autt());
		GraphicsPath graphicsPath2 = CreatePartPath(left, top, width, height, 0);
		Brush brush = DrawingStyles.CreatePathBrush(Shape.auts(), graphicsPath2);
		GraphicsPath graphicsPath3 = CreatePartPath(left, top, width, height, 1);
		Brush brush2 = DrawingStyles.CreatePathBrush(Shape.auts(), graphicsPath3);
		GraphicsPath graphicsPath4 = CreatePartPath(left, top, width, height, 2);
		Brush brush3 = DrawingStyles.CreatePathBrush(Shape.auts(), graphicsPath4);
		GraphicsPath graphicsPath5 = CreatePartPath(left, top, width, height, 3);
		// The two curled pieces get their brushes from CreatePathBrushSized with fixed arguments,
		// unlike the other three pieces.
		Brush brush4 = DrawingStyles.CreatePathBrushSized(Shape.auts(), graphicsPath5, 0.8f, 0f);
		GraphicsPath graphicsPath6 = CreatePartPath(left, top, width, height, 4);
		Brush brush5 = DrawingStyles.CreatePathBrushSized(Shape.auts(), graphicsPath6, 0.8f, 0f);
		// All fills come before any outline, so no fill covers a stroke. Fills are skipped when
		// auts().xzt() is true, and outlines when autt().ayfa() is true.
		if (!Shape.auts().xzt())
		{
			Canvas.__n5feceb66ffc86f38d952786c(brush, graphicsPath2);
			Canvas.__n5feceb66ffc86f38d952786c(brush2, graphicsPath3);
			Canvas.__n5feceb66ffc86f38d952786c(brush3, graphicsPath4);
			Canvas.__n5feceb66ffc86f38d952786c(brush4, graphicsPath5);
			Canvas.__n5feceb66ffc86f38d952786c(brush5, graphicsPath6);
		}
		if (!Shape.autt().ayfa())
		{
			Canvas.__n5feceb66ffc86f38d952786c(pen, graphicsPath2);
			Canvas.__n5feceb66ffc86f38d952786c(pen, graphicsPath3);
			Canvas.__n5feceb66ffc86f38d952786c(pen, graphicsPath4);
			Canvas.__n5feceb66ffc86f38d952786c(pen, graphicsPath5);
			Canvas.__n5feceb66ffc86f38d952786c(pen, graphicsPath6);
		}
		base.RenderContent();
	}

	internal GraphicsPath CreatePartPath(float x, float y, float width, float height, int part)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		// Two adjustments set both values in order. A single adjustment sets only the value whose
		// yaa() id matches (327 for height, 328 for inset), and the other value falls back to its
		// default.
		if (Shape.ausx.agtn.Count == 2)
		{
			bandHeight = Shape.autj() * System.Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
			// The inset adjustment is reversed: 21600 gives a bandInset of 0, and 0 gives a third
			// of auth().
			bandInset = Shape.auth() / 3f * System.Convert.ToSingle(21600f - ((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f;
		}
		else if (Shape.ausx.agtn.Count == 1)
		{
			if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327)
			{
				bandHeight = Shape.autj() * System.Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
			}
			else
			{
				bandHeight = Shape.autj() * 5452f / 21600f;
			}
			if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 328)
			{
				bandInset = Shape.auth() / 3f * System.Convert.ToSingle(21600f - ((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
			}
			else
			{
				bandInset = Shape.auth() / 3f * 18753f / 21600f;
			}
		}
		else
		{
			// Defaults: with autj() at 216 and auth() at 300, bandHeight is 54.52 and bandInset is
			// 100 * 18753 / 21600 = 86.82.
			bandHeight = Shape.autj() * 5452f / 21600f;
			bandInset = Shape.auth() / 3f * 18753f / 21600f;
		}
		// With width 300 and bandInset 86.82, inset is 63.18. The value band is computed back from
		// bandTop and equals bandHeight.
		float inset = width / 2f - bandInset;
		float bandTop = height - bandHeight;
		float band = height - bandTop;
		switch (part)
		{
		// The first figure is the panel's lower edge at bandTop with rounded ends. The second runs
		// up the right side, across the top and down the left. 0.0277 * width is about half the
		// 0.0555 * width arc width, so the straight lines meet the arc ends.
		case 0:
			graphicsPath.AddArc(x + inset, y + bandTop, 0.0555f * width, band / 2f, 180f, 90f);
			graphicsPath.AddLine(x + inset + 0.0277f * width, y + bandTop, x + width - 0.0277f * width - inset, y + bandTop);
			graphicsPath.AddArc(x + width - 0.0555f * width - inset, y + bandTop, 0.0555f * width, band / 2f, -90f, 90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(x + width - inset, y + height - (3f * band / 4f), x + width - inset, y + band / 4f);
			graphicsPath.AddArc(x + width - 0.0555f * width - inset, y, 0.0555f * width, band / 2f, 0f, -90f);
			graphicsPath.AddLine(x + width - inset - 0.0277f * width, y, x + inset + 0.0277f * width, y);
			graphicsPath.AddArc(x + inset, y, 0.0555f * width, band / 2f, 270f, -90f);
			graphicsPath.AddLine(x + inset, y + band / 4f, x + inset, y + height - (3f * band / 4f));
			break;
		// Left end: from the left edge at depth band across to the panel, then down and around a
		// curl. Its tail notch points to 0.125 * width at y + band + bandTop / 2, halfway between
		// y + band and the bottom.
		case 1:
			graphicsPath.AddLine(x, y + band, x + inset, y + band);
			graphicsPath.AddLine(x + inset, y + band, x + inset, y + height - (3f * band / 4f));
			graphicsPath.AddArc(x + inset, y + bandTop, 0.0555f * width, band / 2f, 180f, -90f);
			graphicsPath.AddLine(x + inset + 0.0277f * width, y + height - (band / 2f), x + inset + 0.1f * width, y + height - (band / 2f));
			graphicsPath.AddArc(x + inset + 0.0722f * width, y + bandTop + (band / 2f), 0.0555f * width, band / 2f, 270f, 180f);
			graphicsPath.AddLine(x, y + height, x + 0.125f * width, y + band + (bandTop / 2f));
			graphicsPath.AddLine(x + 0.125f * width, y + band + (bandTop / 2f), x, y + band);
			graphicsPath.CloseFigure();
			break;
		// Right end: the mirror of part 1 about the vertical centre, with the notch tip at 0.875 *
		// width.
		case 2:
			graphicsPath.AddLine(x + width, y + band, x + width - inset, y + band);
			graphicsPath.AddLine(x + width - inset, y + band, x + width - inset, y + height - (3f * band / 4f));
			graphicsPath.AddArc(x + width - 0.0555f * width - inset, y + bandTop, 0.0555f * width, band / 2f, 0f, 90f);
			graphicsPath.AddArc(x + width - inset - 0.1277f * width, y + bandTop + (band / 2f), 0.0555f * width, band / 2f, 270f, -180f);
			graphicsPath.AddLine(x + width, y + height, x + 0.875f * width, y + band + (bandTop / 2f));
			graphicsPath.AddLine(x + 0.875f * width, y + band + (bandTop / 2f), x + width, y + band);
			graphicsPath.CloseFigure();
			break;
		// Left curl: two arcs under the panel's lower-left corner, then an open figure of two
		// lines up to bandTop.
		case 3:
			graphicsPath.AddArc(x + inset, y + bandTop, 0.0555f * width, band / 2f, 270f, -180f);
			graphicsPath.AddArc(x + inset + 0.0722f * width, y + bandTop + (band / 2f), 0.0555f * width, band / 2f, 270f, 90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(x + inset + 0.1277f * width, y + height - (band / 4f), x + inset + 0.1277f * width, y + bandTop);
			graphicsPath.AddLine(x + inset + 0.1277f * width, y + bandTop, x + inset + 0.0277f * width, y + bandTop);
			break;
		// Any part other than 0 to 3 draws the right curl, the mirror of part 3.
		default:
			graphicsPath.AddArc(x + width - 0.0555f * width - inset, y + bandTop, 0.0555f * width, band / 2f, 270f, 180f);
			graphicsPath.AddArc(x + width - inset - 0.1277f * width, y + bandTop + (band / 2f), 0.0555f * width, band / 2f, 270f, -90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(x + width - inset - 0.1277f * width, y + height - (band / 4f), x + width - inset - 0.1277f * width, y + bandTop);
			graphicsPath.AddLine(x + width - inset - 0.1277f * width, y + bandTop, x + width - inset - 0.0277f * width, y + bandTop);
			break;
		}
		return graphicsPath;
	}
}
