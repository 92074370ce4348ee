/*
 * Builds five GraphicsPath parts inside the area read from ShapeContext and hands each to Canvas2
 * twice, once with a brush and once with a shared pen. The draw method asks CreatePartPath for
 * parts 0 to 4 in turn and makes a brush for each from ShapeContext.ausf(). It then runs a brush
 * pass and a pen pass, each skipped on its own check, and ends with the base class call.
 * CreatePartPath scales every coordinate by one length taken from the smaller side, and picks the
 * layout from ShapeContext.InitialState. States 2, 4 and 3 place parts matching those of state 1,
 * flipped top to bottom, left to right, or both.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DecoratedShapeRenderer : ShapeBase2
{
	internal DecoratedShapeRenderer(RenderContext context, float offsetX, float offsetY, ShapeStyle style)
		: base(context, offsetX, offsetY, style)
	{
	}

	/// <summary>
	/// Each part's path is built before its brush because brushes after the pen are created from
	/// their own path, so the path must exist first.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c()
	{
		// These four values become CreatePartPath's x, y, width and height; CreatePartPath reads
		// aurv() and aurx() again itself to size its parts.
		float left = ShapeContext.aury();
		float top = ShapeContext.ausa();
		float width = ShapeContext.aurv();
		float height = ShapeContext.aurx();
		// This single pen from ausg() serves all five paths in the pen pass, while the brushes
		// come from ausf().
		Pen pen = BrushFactory2.hev(ShapeContext.ausg());
		GraphicsPath graphicsPath = CreatePartPath(left, top, width, height, 0);
		Brush brush = BrushFactory2.hev(ShapeContext.ausf(), graphicsPath);
		GraphicsPath graphicsPath2 = CreatePartPath(left, top, width, height, 1);
		Brush brush2 = BrushFactory2.hev(ShapeContext.ausf(), graphicsPath2);
		GraphicsPath graphicsPath3 = CreatePartPath(left, top, width, height, 2);
		// Only parts 2 and 4 get the extra arguments 0.8f and 0f; the other three brushes take
		// only the source and the path.
		Brush brush3 = BrushFactory2.hev(ShapeContext.ausf(), graphicsPath3, 0.8f, 0f);
		GraphicsPath graphicsPath4 = CreatePartPath(left, top, width, height, 3);
		Brush brush4 = BrushFactory2.hev(ShapeContext.ausf(), graphicsPath4);
		GraphicsPath graphicsPath5 = CreatePartPath(left, top, width, height, 4);
		Brush brush5 = BrushFactory2.hev(ShapeContext.ausf(), graphicsPath5, 0.8f, 0f);
		// The brush pass is skipped when ausf().xyj() returns true, and the pen pass when
		// ausg().aydn() does; all paths and brushes are created either way.
		if (!ShapeContext.ausf().xyj())
		{
			// Parts reach Canvas2 in the order 0, 1, 3, 2, 4, so parts 2 and 4 come after the
			// parts they share corners with; the pen pass keeps plain 0 to 4 order.
			Canvas2.__n5feceb66ffc86f38d952786c(brush, graphicsPath);
			Canvas2.__n5feceb66ffc86f38d952786c(brush2, graphicsPath2);
			Canvas2.__n5feceb66ffc86f38d952786c(brush4, graphicsPath4);
			Canvas2.__n5feceb66ffc86f38d952786c(brush3, graphicsPath3);
			Canvas2.__n5feceb66ffc86f38d952786c(brush5, graphicsPath5);
		}
		if (!ShapeContext.ausg().aydn())
		{
			Canvas2.__n5feceb66ffc86f38d952786c(pen, graphicsPath);
			Canvas2.__n5feceb66ffc86f38d952786c(pen, graphicsPath2);
			Canvas2.__n5feceb66ffc86f38d952786c(pen, graphicsPath3);
			Canvas2.__n5feceb66ffc86f38d952786c(pen, graphicsPath4);
			Canvas2.__n5feceb66ffc86f38d952786c(pen, graphicsPath5);
		}
		// Runs last, after both passes.
		base.__n6b86b273ff34fce19d6b804e();
	}

	/// <summary>
	/// Returns one piece of the shape for the given part number. Parts 0 to 3 each have their own
	/// branch, and any other value, including 4, takes the default branch.
	/// </summary>
	private GraphicsPath CreatePartPath(float x, float y, float width, float height, int part)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float baseSize = 0f;
		// The length comes from the first entry of aurl.agsc when one exists, otherwise from the
		// fixed 2761, in both cases times the smaller of aurv() and aurx() over 21600. With no
		// entry, aurv() 200 and aurx() 100, size is 2761 * 100 / 21600, about 12.78; with an entry
		// whose xyp() is 5400 it is 25.
		if (ShapeContext.aurl.agsc.Count > 0)
		{
			baseSize = System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) * ((ShapeContext.aurv() > ShapeContext.aurx()) ? ShapeContext.aurx() : ShapeContext.aurv()) / 21600f;
		}
		else
		{
			baseSize = 2761f * ((ShapeContext.aurv() > ShapeContext.aurx()) ? ShapeContext.aurx() : ShapeContext.aurv()) / 21600f;
		}
		// size is the only unit below: large arcs have diameter size, small arcs size/2, and long
		// lines run between offsets of size from the edges.
		float size = baseSize;
		// InitialState values other than 1 to 4 match no case and leave the path empty.
		switch (ShapeContext.InitialState)
		{
		case 1:
			switch (part)
			{
			case 0:
				// GDI+ measures angles clockwise from the positive x axis with y pointing down, so
				// start 0 and sweep -180 trace the upper half of the circle in the square at (x +
				// size, y), right point over the top to left point.
				graphicsPath.AddArc(x + size, y, size, size, 0f, -180f);
				graphicsPath.AddLine(x + size, y + size / 2f, x + size, y + height - size / 2f);
				graphicsPath.AddArc(x, y + height - size, size, size, 0f, 90f);
				// StartFigure begins a new subpath so the bottom run is not joined to the previous
				// arc; within one figure GDI+ links each segment to the one before it.
				graphicsPath.StartFigure();
				// With size 25 and width 200 this line runs from x + 12.5 to x + 162.5 along y +
				// height.
				graphicsPath.AddLine(x + size / 2f, y + height, x + width - 1.5f * size, y + height);
				graphicsPath.AddArc(x + width - 2f * size, y + height - size, size, size, 90f, -90f);
				graphicsPath.AddLine(x + width - size, y + height - size / 2f, x + width - size, y + size);
				graphicsPath.AddArc(x + 1.25f * size, y + size / 2f, size / 2f, size / 2f, 90f, 180f);
				graphicsPath.AddLine(x + 1.5f * size, y + size / 2f, x + 2f * size, y + size / 2f);
				break;
			case 1:
				// Part 1 is the right half of the top-left circle plus a separate band between y
				// and y + size, from x + 1.5 size to x + width - size/2, closed on the right by a
				// half circle.
				graphicsPath.AddArc(x + size, y, size, size, -90f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + 1.5f * size, y + size, x + width - size / 2f, y + size);
				graphicsPath.AddArc(x + width - size, y, size, size, 90f, -180f);
				graphicsPath.AddLine(x + width - size / 2f, y, x + 1.5f * size, y);
				break;
			case 2:
				// A quarter of the top-left circle joined to half of the small circle below it;
				// CloseFigure adds the line back to the start, giving a closed region.
				graphicsPath.AddArc(x + size, y, size, size, 0f, 90f);
				graphicsPath.AddArc(x + 1.25f * size, y + size / 2f, size / 2f, size / 2f, 90f, 180f);
				graphicsPath.CloseFigure();
				break;
			case 3:
				// Parts 3 and 4 build the small pieces at the bottom-left corner from the circle
				// of diameter size/2 at (x + 0.25 size, y + height - size) and lines or an arc
				// around the corner square of side size.
				graphicsPath.AddArc(x + 0.25f * size, y + height - size, size / 2f, size / 2f, -90f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + size / 2f, y + height - size / 2f, x + size, y + height - size / 2f);
				graphicsPath.AddLine(x + size, y + height - size / 2f, x + size, y + height - size);
				graphicsPath.AddLine(x + size, y + height - size, x + size / 2f, y + height - size);
				break;
			default:
				graphicsPath.AddArc(x + 0.25f * size, y + height - size, size / 2f, size / 2f, 90f, -180f);
				graphicsPath.StartFigure();
				graphicsPath.AddArc(x, y + height - size, size, size, -90f, -270f);
				graphicsPath.AddLine(x + size, y + height - size / 2f, x + size / 2f, y + height - size / 2f);
				break;
			}
			break;
		// State 2 places the state 1 parts mirrored top to bottom: offsets measured down from y
		// become offsets up from y + height, and arc angles are reflected to match.
		case 2:
			switch (part)
			{
			case 0:
				graphicsPath.AddArc(x + size, y + height - size, size, size, 0f, 180f);
				graphicsPath.AddLine(x + size, y + height - size / 2f, x + size, y + size / 2f);
				graphicsPath.AddArc(x, y, size, size, 0f, -90f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + size / 2f, y, x + width - 1.5f * size, y);
				graphicsPath.AddArc(x + width - 2f * size, y, size, size, 270f, 90f);
				graphicsPath.AddLine(x + width - size, y + size / 2f, x + width - size, y + height - size);
				graphicsPath.AddArc(x + 1.25f * size, y + height - size, size / 2f, size / 2f, 270f, -180f);
				graphicsPath.AddLine(x + 1.5f * size, y + height - size / 2f, x + 2f * size, y + height - size / 2f);
				break;
			case 1:
				graphicsPath.AddArc(x + size, y + height - size, size, size, 270f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + 1.5f * size, y + height, x + width - size / 2f, y + height);
				graphicsPath.AddArc(x + width - size, y + height - size, size, size, 90f, -180f);
				graphicsPath.AddLine(x + width - size / 2f, y + height - size, x + 1.5f * size, y + height - size);
				break;
			case 2:
				graphicsPath.AddArc(x + size, y + height - size, size, size, 0f, -90f);
				graphicsPath.AddArc(x + 1.25f * size, y + height - size, size / 2f, size / 2f, 270f, -180f);
				graphicsPath.CloseFigure();
				break;
			case 3:
				graphicsPath.AddArc(x + 0.25f * size, y + size * 0.5f, size / 2f, size / 2f, 270f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + size * 0.5f, y + size, x + size, y + size);
				graphicsPath.AddLine(x + size, y + size, x + size, y + size * 0.5f);
				graphicsPath.AddLine(x + size, y + size * 0.5f, x + size * 0.5f, y + size * 0.5f);
				break;
			default:
				graphicsPath.AddArc(x + 0.25f * size, y + size / 2f, size / 2f, size / 2f, 270f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddArc(x, y, size, size, 90f, 270f);
				graphicsPath.AddLine(x + size, y + size / 2f, x + size / 2f, y + size / 2f);
				break;
			}
			break;
		// State 4 mirrors state 1 left to right, measuring from x + width where state 1 measures
		// from x.
		case 4:
			// In states 4 and 3 part 0 is handled here, and its break leaves the outer switch, so
			// the inner switch only sees other part values.
			if (part == 0)
			{
				graphicsPath.AddArc(x + width - 2f * size, y, size, size, 180f, 180f);
				graphicsPath.AddLine(x + width - size, y + size * 0.5f, x + width - size, y + height - size * 0.5f);
				graphicsPath.AddArc(x + width - size, y + height - size, size, size, 180f, -90f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + width - size * 0.5f, y + height, x + 1.5f * size, y + height);
				graphicsPath.AddArc(x + size, y + height - size, size, size, 90f, 90f);
				graphicsPath.AddLine(x + size, y + height - size * 0.5f, x + size, y + size);
				graphicsPath.AddArc(x + width - 1.75f * size, y + size * 0.5f, size / 2f, size / 2f, 90f, -180f);
				graphicsPath.AddLine(x + width - 1.5f * size, y + size * 0.5f, x + width - 2f * size, y + size * 0.5f);
				break;
			}
			switch (part)
			{
			case 1:
				// The top band runs from x + width - 1.5 size back to x + size/2, closed on the
				// left by a half circle; the left half of the top-right circle forms a second
				// figure.
				graphicsPath.AddLine(x + width - 1.5f * size, y, x + size * 0.5f, y);
				graphicsPath.AddArc(x, y, size, size, 270f, -180f);
				graphicsPath.AddLine(x + size * 0.5f, y + size, x + width - 1.5f * size, y + size);
				graphicsPath.StartFigure();
				graphicsPath.AddArc(x + width - 2f * size, y, size, size, 90f, 180f);
				break;
			case 2:
				graphicsPath.AddArc(x + width - 2f * size, y, size, size, 180f, -90f);
				graphicsPath.AddArc(x + width - 1.75f * size, y + size * 0.5f, size / 2f, size / 2f, 90f, -180f);
				graphicsPath.CloseFigure();
				break;
			case 3:
				graphicsPath.AddArc(x + width - 0.75f * size, y + height - size, size / 2f, size / 2f, 90f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + width - size * 0.5f, y + height - size, x + width - size, y + height - size);
				graphicsPath.AddLine(x + width - size, y + height - size * 0.5f, x + width - size * 0.5f, y + height - size * 0.5f);
				break;
			// As elsewhere, part 4 and any other value land here; StartFigure comes after both
			// arcs, so they share one figure and the closing line stands alone.
			default:
				graphicsPath.AddArc(x + width - 0.75f * size, y + height - size, size / 2f, size / 2f, 90f, 180f);
				graphicsPath.AddArc(x + width - size, y + height - size, size, size, 270f, 270f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + width - size, y + height - size / 2f, x + width - size / 2f, y + height - size / 2f);
				break;
			}
			break;
		// State 3 combines both flips: its parts sit at the bottom-right corner and along the
		// bottom edge where state 1 puts them at the top-left and along the top.
		case 3:
			if (part == 0)
			{
				graphicsPath.AddArc(x + width - 2f * size, y + height - size, size, size, 180f, -180f);
				graphicsPath.AddLine(x + width - size, y + height - size * 0.5f, x + width - size, y + size * 0.5f);
				graphicsPath.AddArc(x + width - size, y, size, size, 180f, 90f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + width - size * 0.5f, y, x + 1.5f * size, y);
				graphicsPath.AddArc(x + size, y, size, size, 270f, -90f);
				graphicsPath.AddLine(x + size, y + size * 0.5f, x + size, y + height - size);
				graphicsPath.AddLine(x + size, y + height - size, x + width - 1.5f * size, y + height - size);
				graphicsPath.AddArc(x + width - 1.75f * size, y + height - size, size / 2f, size / 2f, 270f, 180f);
				graphicsPath.AddLine(x + width - 1.5f * size, y + height - size * 0.5f, x + width - 2f * size, y + height - size * 0.5f);
				break;
			}
			switch (part)
			{
			case 1:
				graphicsPath.AddLine(x + width - 1.5f * size, y + height - size, x + size * 0.5f, y + height - size);
				graphicsPath.AddArc(x, y + height - size, size, size, 270f, -180f);
				graphicsPath.AddLine(x + size * 0.5f, y + height, x + width - 1.5f * size, y + height);
				graphicsPath.StartFigure();
				graphicsPath.AddArc(x + width - 2f * size, y + height - size, size, size, 90f, 180f);
				break;
			case 2:
				graphicsPath.AddArc(x + width - 2f * size, y + height - size, size, size, 270f, -90f);
				graphicsPath.AddArc(x + width - 1.75f * size, y + height - size, size / 2f, size / 2f, 90f, -180f);
				graphicsPath.CloseFigure();
				break;
			case 3:
				graphicsPath.AddArc(x + width - 0.75f * size, y + size * 0.5f, size / 2f, size / 2f, 270f, -180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(x + width - size * 0.5f, y + size, x + width - size, y + size);
				graphicsPath.AddLine(x + width - size, y + size, x + width - size, y + size * 0.5f);
				graphicsPath.AddLine(x + width - size, y + size * 0.5f, x + width - size * 0.5f, y + size * 0.5f);
				break;
			default:
				// Here the line stays in the same figure as the two arcs, and the trailing
				// StartFigure adds no segment.
				graphicsPath.AddArc(x + width - 0.75f * size, y + size / 2f, size / 2f, size / 2f, 270f, -180f);
				graphicsPath.AddArc(x + width - size, y, size, size, 90f, -270f);
				graphicsPath.AddLine(x + width - size, y + size / 2f, x + width - size / 2f, y + size / 2f);
				graphicsPath.StartFigure();
				break;
			}
			break;
		}
		// An unmatched InitialState returns the empty path created at the start.
		return graphicsPath;
	}
}
