/*
 * Renders a border from five GraphicsPath parts, all built from the shape's rectangle and one
 * scale value. The render override reads left, top, width and height from Shape and asks BuildPath
 * for parts 0 to 4. It gets one brush per part from DrawingStyles and hands each part to the
 * canvas with its brush unless Shape.auts().xzt() is true. It then hands each part over again with
 * the pen unless Shape.autt().ayfa() is true. RenderContent runs after both passes, and BuildPath
 * picks its layout from Shape.ausl.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcBorderElement : ShapeRenderer3
{
	internal ArcBorderElement(RenderContext2 context, float originLeft, float originTop, ShapeStyle style)
		: base(context, originLeft, originTop, style)
	{
	}

	/// <summary>
	/// All five paths and brushes are built before any painting, so the fill and outline passes use
	/// the same geometry. The four rectangle values are read once and passed to every BuildPath
	/// call.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c()
	{
		float left = Shape.autk();
		float top = Shape.autm();
		float width = Shape.auth();
		float height = Shape.autj();
		Pen pen = DrawingStyles.CreatePen(Shape.autt());
		GraphicsPath path0 = BuildPath(left, top, width, height, 0);
		Brush brush0 = DrawingStyles.CreatePathBrush(Shape.auts(), path0);
		GraphicsPath path1 = BuildPath(left, top, width, height, 1);
		Brush brush1 = DrawingStyles.CreatePathBrush(Shape.auts(), path1);
		GraphicsPath path2 = BuildPath(left, top, width, height, 2);
		// Parts 2 and 4 take their brush from CreatePathBrushSized with 0.8f and 0f, while parts
		// 0, 1 and 3 use CreatePathBrush. All five brushes start from the same Shape.auts() style.
		Brush brush2 = DrawingStyles.CreatePathBrushSized(Shape.auts(), path2, 0.8f, 0f);
		GraphicsPath path3 = BuildPath(left, top, width, height, 3);
		Brush brush3 = DrawingStyles.CreatePathBrush(Shape.auts(), path3);
		GraphicsPath path4 = BuildPath(left, top, width, height, 4);
		Brush brush4 = DrawingStyles.CreatePathBrushSized(Shape.auts(), path4, 0.8f, 0f);
		// The fill order is 0, 1, 3, 2, 4, so the two parts with sized brushes are handed to the
		// canvas after the other three.
		if (!Shape.auts().xzt())
		{
			Canvas.__n5feceb66ffc86f38d952786c(brush0, path0);
			Canvas.__n5feceb66ffc86f38d952786c(brush1, path1);
			Canvas.__n5feceb66ffc86f38d952786c(brush3, path3);
			Canvas.__n5feceb66ffc86f38d952786c(brush2, path2);
			Canvas.__n5feceb66ffc86f38d952786c(brush4, path4);
		}
		// The outline pass uses one pen for every part in plain 0 to 4 order. It runs after the
		// fill pass, so fills are not laid over strokes.
		if (!Shape.autt().ayfa())
		{
			Canvas.__n5feceb66ffc86f38d952786c(pen, path0);
			Canvas.__n5feceb66ffc86f38d952786c(pen, path1);
			Canvas.__n5feceb66ffc86f38d952786c(pen, path2);
			Canvas.__n5feceb66ffc86f38d952786c(pen, path3);
			Canvas.__n5feceb66ffc86f38d952786c(pen, path4);
		}
		// Content is rendered only after both border passes.
		RenderContent();
	}

	/// <summary>
	/// Returns one part of the border as a new GraphicsPath. Part 0 is the large body, parts 1 and
	/// 3 each hold a second figure begun with StartFigure, and part 4 ends with CloseFigure. Any
	/// part value other than 0 to 3 falls to the last branch.
	/// </summary>
	private GraphicsPath BuildPath(float left, float top, float width, float height, int part)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float baseSize = 0f;
		// The scale is the first adjustment value when one exists, or 2588 otherwise. It is
		// multiplied by the smaller of Shape.auth() and Shape.autj() (auth() on a tie) and divided
		// by 21600, using Shape's values rather than the width and height parameters. Example:
		// with no adjustments and 216 by 100, size = 2588 × 100 / 21600 ≈ 11.98.
		if (Shape.ausx.agtn.Count > 0)
		{
			baseSize = Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) * (float)((!(Shape.auth() > Shape.autj())) ? Shape.auth() : Shape.autj()) / 21600f;
		}
		else
		{
			baseSize = 2588f * (float)((!(Shape.auth() > Shape.autj())) ? Shape.auth() : Shape.autj()) / 21600f;
		}
		float size = baseSize;
		// Cases 1 to 4 lay the five parts out against different sides and corners of the bounds.
		// There is no default, so any other Shape.ausl value returns an empty path for every part.
		switch (Shape.ausl)
		{
		case 1:
			// Segments added to one figure are joined by straight lines, so part 0 forms a single
			// outline. Trace with left 0, top 0, width 200, height 100, size 10: the first arc
			// runs from (200,5) to (195,10) and the line goes to (5,10). The half arc curls
			// through (0,15) to (5,20), the line rises to (5,15) and the small arc ends at
			// (10,15). A join then drops to (10,90), the line runs to (195,90), and the last arc
			// and line climb the right edge to (200,5).
			if (part == 0)
			{
				graphicsPath.AddArc(left + width - size, top, size, size, 0f, 90f);
				graphicsPath.AddLine(left + width - size / 2f, top + size, left + size / 2f, top + size);
				graphicsPath.AddArc(left, top + size, size, size, 270f, -180f);
				graphicsPath.AddLine(left + size / 2f, top + 2f * size, left + size / 2f, top + 1.5f * size);
				graphicsPath.AddArc(left + 0.5f * size, top + 1.25f * size, size / 2f, size / 2f, 180f, 180f);
				graphicsPath.AddLine(left + size, top + height - size, left + width - size / 2f, top + height - size);
				graphicsPath.AddArc(left + width - size, top + height - 2f * size, size, size, 90f, -90f);
				graphicsPath.AddLine(left + width, top + height - 1.5f * size, left + width, top + size / 2f);
			}
			else if (part == 1)
			{
				graphicsPath.AddArc(left + width - size, top + 0.25f * size, size / 2f, size / 2f, 180f, -180f);
				// StartFigure keeps the three lines below from being joined to the small arc, so
				// this part holds two separate figures.
				graphicsPath.StartFigure();
				graphicsPath.AddLine(left + width - size / 2f, top + size / 2f, left + width - size / 2f, top + size);
				graphicsPath.AddLine(left + width - size / 2f, top + size, left + width - size, top + size);
				graphicsPath.AddLine(left + width - size, top + size, left + width - size, top + size / 2f);
			}
			else if (part == 2)
			{
				graphicsPath.AddArc(left + width - size, top + 0.25f * size, size / 2f, size / 2f, 0f, 180f);
				graphicsPath.AddArc(left + width - size, top, size, size, 180f, 270f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(left + width - size / 2f, top + size, left + width - size / 2f, top + size / 2f);
			}
			else if (part == 3)
			{
				graphicsPath.AddLine(left + size, top + 1.5f * size, left + size, top + height - size / 2f);
				graphicsPath.AddArc(left, top + height - size, size, size, 0f, 180f);
				graphicsPath.AddLine(left, top + height - size / 2f, left, top + 1.5f * size);
				// The arc after StartFigure becomes its own open figure, not joined to the band
				// traced before it.
				graphicsPath.StartFigure();
				graphicsPath.AddArc(left, top + size, size, size, 180f, -180f);
			}
			else
			{
				graphicsPath.AddArc(left + 0.5f * size, top + 1.25f * size, size / 2f, size / 2f, 180f, 180f);
				graphicsPath.AddArc(left, top + size, size, size, 0f, 90f);
				// CloseFigure joins the end of the second arc back to the start of the first,
				// giving a closed region.
				graphicsPath.CloseFigure();
			}
			break;
		// Case 2 follows the same pattern with y positions measured up from top + height. Pieces
		// that case 1 places near the top sit near the bottom here.
		case 2:
			if (part == 0)
			{
				graphicsPath.AddArc(left + width - size, top + height - size, size, size, 0f, -90f);
				graphicsPath.AddLine(left + width - size / 2f, top + height - size, left + size / 2f, top + height - size);
				graphicsPath.AddArc(left, top + height - 2f * size, size, size, 90f, 180f);
				graphicsPath.AddLine(left + size / 2f, top + height - 2f * size, left + size / 2f, top + height - 1.5f * size);
				graphicsPath.AddArc(left + 0.5f * size, top + height - 1.75f * size, size / 2f, size / 2f, 180f, -180f);
				graphicsPath.AddLine(left + size, top + size, left + width - size / 2f, top + size);
				graphicsPath.AddArc(left + width - size, top + size, size, size, 270f, 90f);
				graphicsPath.AddLine(left + width, top + 1.5f * size, left + width, top + height - size / 2f);
			}
			else if (part == 1)
			{
				graphicsPath.AddArc(left + width - size, top + height - 0.75f * size, size / 2f, size / 2f, 180f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(left + width - size / 2f, top + height - size / 2f, left + width - size / 2f, top + height - size);
				graphicsPath.AddLine(left + width - size / 2f, top + height - size, left + width - size, top + height - size);
				graphicsPath.AddLine(left + width - size, top + height - size, left + width - size, top + height - size / 2f);
			}
			else if (part == 2)
			{
				graphicsPath.AddArc(left + width - size, top + height - 0.75f * size, size / 2f, size / 2f, 0f, -180f);
				graphicsPath.AddArc(left + width - size, top + height - size, size, size, 180f, -270f);
				graphicsPath.AddLine(left + width - size / 2f, top + height - size, left + width - size / 2f, top + height - size / 2f);
			}
			else if (part == 3)
			{
				graphicsPath.AddLine(left, top + height - 1.5f * size, left, top + size / 2f);
				graphicsPath.AddArc(left, top, size, size, 180f, 180f);
				graphicsPath.AddLine(left + size, top + size / 2f, left + size, top + height - 1.5f * size);
				graphicsPath.StartFigure();
				graphicsPath.AddArc(left, top + height - 2f * size, size, size, 0f, -180f);
			}
			else
			{
				graphicsPath.AddArc(left + 0.5f * size, top + height - 1.75f * size, size / 2f, size / 2f, 180f, -180f);
				graphicsPath.AddArc(left, top + height - 2f * size, size, size, 0f, -90f);
				graphicsPath.CloseFigure();
			}
			break;
		// Case 3 measures x positions in from left + width instead of from left. This moves the
		// curled turn to the right side and the corner arc to the top-left.
		case 3:
			if (part == 0)
			{
				graphicsPath.AddArc(left, top, size, size, 180f, -90f);
				graphicsPath.AddLine(left + size / 2f, top + size, left + width - size / 2f, top + size);
				graphicsPath.AddArc(left + width - size, top + size, size, size, 270f, 180f);
				graphicsPath.AddLine(left + width - size / 2f, top + 2f * size, left + width - size / 2f, top + 1.5f * size);
				graphicsPath.AddArc(left + width - size, top + 1.25f * size, size / 2f, size / 2f, 0f, -180f);
				graphicsPath.AddLine(left + width - size, top + height - size, left + size / 2f, top + height - size);
				graphicsPath.AddArc(left, top + height - 2f * size, size, size, 90f, 90f);
				graphicsPath.AddLine(left, top + height - 1.5f * size, left, top + size / 2f);
			}
			else if (part == 1)
			{
				graphicsPath.AddArc(left + 0.5f * size, top + 0.25f * size, size / 2f, size / 2f, 180f, -180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(left + size, top + size / 2f, left + size, top + size);
				graphicsPath.AddLine(left + size, top + size, left + size / 2f, top + size);
				graphicsPath.AddLine(left + size / 2f, top + size, left + size / 2f, top + size / 2f);
			}
			else if (part == 2)
			{
				graphicsPath.AddArc(left + size / 2f, top + 0.25f * size, size / 2f, size / 2f, 180f, -180f);
				graphicsPath.AddArc(left, top, size, size, 0f, -270f);
			}
			else if (part == 3)
			{
				graphicsPath.AddLine(left + width, top + 1.5f * size, left + width, top + height - size / 2f);
				graphicsPath.AddArc(left + width - size, top + height - size, size, size, 0f, 180f);
				graphicsPath.AddLine(left + width - size, top + height - size / 2f, left + width - size, top + 1.5f * size);
				graphicsPath.StartFigure();
				graphicsPath.AddArc(left + width - size, top + size, size, size, 180f, -180f);
			}
			else
			{
				graphicsPath.AddArc(left + width - size, top + 1.25f * size, size / 2f, size / 2f, 0f, -180f);
				graphicsPath.AddArc(left + width - size, top + size, size, size, 180f, -90f);
				graphicsPath.CloseFigure();
			}
			break;
		// Case 4 applies both changes relative to case 1: x is measured from the right and y from
		// the bottom.
		case 4:
			if (part == 0)
			{
				graphicsPath.AddArc(left, top + height - size, size, size, 180f, 90f);
				graphicsPath.AddLine(left + size / 2f, top + height - size, left + width - size / 2f, top + height - size);
				graphicsPath.AddArc(left + width - size, top + height - 2f * size, size, size, 90f, -180f);
				graphicsPath.AddLine(left + width - size / 2f, top + height - 2f * size, left + width - size / 2f, top + height - 1.5f * size);
				graphicsPath.AddArc(left + width - size, top + height - 1.75f * size, size / 2f, size / 2f, 0f, 180f);
				graphicsPath.AddLine(left + width - size, top + size, left + size / 2f, top + size);
				graphicsPath.AddArc(left, top + size, size, size, 270f, -90f);
				graphicsPath.AddLine(left, top + 1.5f * size, left, top + height - size / 2f);
			}
			else if (part == 1)
			{
				graphicsPath.AddArc(left + 0.5f * size, top + height - 0.75f * size, size / 2f, size / 2f, 180f, 180f);
				graphicsPath.StartFigure();
				graphicsPath.AddLine(left + size, top + height - size / 2f, left + size, top + height - size);
				graphicsPath.AddLine(left + size, top + height - size, left + size / 2f, top + height - size);
				graphicsPath.AddLine(left + size / 2f, top + height - size, left + size / 2f, top + height - size / 2f);
			}
			else if (part == 2)
			{
				graphicsPath.AddArc(left + size / 2f, top + height - 0.75f * size, size / 2f, size / 2f, 180f, 180f);
				graphicsPath.AddArc(left, top + height - size, size, size, 0f, 270f);
			}
			else if (part == 3)
			{
				graphicsPath.AddLine(left + width, top + height - 1.5f * size, left + width, top + size / 2f);
				graphicsPath.AddArc(left + width - size, top, size, size, 0f, -180f);
				graphicsPath.AddLine(left + width - size, top + size / 2f, left + width - size, top + height - 1.5f * size);
				graphicsPath.StartFigure();
				graphicsPath.AddArc(left + width - size, top + height - 2f * size, size, size, 180f, 180f);
			}
			else
			{
				graphicsPath.AddArc(left + width - size, top + height - 1.75f * size, size / 2f, size / 2f, 0f, 180f);
				graphicsPath.AddArc(left + width - size, top + height - 2f * size, size, size, 180f, 90f);
				graphicsPath.CloseFigure();
			}
			break;
		}
		return graphicsPath;
	}
}
