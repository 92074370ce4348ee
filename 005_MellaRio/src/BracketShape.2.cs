/*
 * Draws a shape built from five separate pieces: a central band with rounded corners, two end
 * pieces with a notch cut into their outer edge, and two small fold pieces that join the band to
 * the ends. The render method asks CreatePartPath for each piece by index and makes one brush per
 * piece. It fills all five unless the fill style's xzt() is true, outlines all five unless the
 * line style's ayfa() is true, then calls base.RenderContent(). CreatePartPath recomputes the two
 * size fields from the shape's adjustments on every call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BracketShape : ShapeRenderer3 {
    /// <summary>
    /// Half the width of the central band, overwritten by each CreatePartPath call.
    /// </summary>
    private float bandHalfWidth;
    /// <summary>
    /// Vertical depth of the folds at the bottom, also overwritten by each CreatePartPath call.
    /// </summary>
    private float foldDepth;
    internal BracketShape(RenderContext2 context, float originLeft, float originTop, ShapeStyle style) : base(context, originLeft, originTop, style) { }

    /// <summary>
    /// Fills come before outlines, so the pen strokes land on top of every piece. One pen outlines
    /// all five paths.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c() {
		float left = Shape.autk();
		float top = Shape.autm();
		float width = Shape.auth();
		float height = Shape.autj();
		Pen pen = DrawingStyles.CreatePen(Shape.autt());
		GraphicsPath bodyPath = CreatePartPath(left, top, width, height, 0);
		Brush bodyBrush = DrawingStyles.CreatePathBrush(Shape.auts(), bodyPath);
		GraphicsPath leftEndPath = CreatePartPath(left, top, width, height, 1);
		Brush leftEndBrush = DrawingStyles.CreatePathBrush(Shape.auts(), leftEndPath);
		GraphicsPath rightEndPath = CreatePartPath(left, top, width, height, 2);
		Brush rightEndBrush = DrawingStyles.CreatePathBrush(Shape.auts(), rightEndPath);
		GraphicsPath leftFoldPath = CreatePartPath(left, top, width, height, 3);
		Brush leftFoldBrush = DrawingStyles.CreatePathBrushSized(Shape.auts(), leftFoldPath, 0.8f, 0f);
		GraphicsPath rightFoldPath = CreatePartPath(left, top, width, height, 4);
		Brush rightFoldBrush = DrawingStyles.CreatePathBrushSized(Shape.auts(), rightFoldPath, 0.8f, 0f);

		if (!Shape.auts().xzt()) {
			Canvas.__n5feceb66ffc86f38d952786c(bodyBrush, bodyPath);
			Canvas.__n5feceb66ffc86f38d952786c(leftEndBrush, leftEndPath);
			Canvas.__n5feceb66ffc86f38d952786c(rightEndBrush, rightEndPath);
			Canvas.__n5feceb66ffc86f38d952786c(leftFoldBrush, leftFoldPath);
			Canvas.__n5feceb66ffc86f38d952786c(rightFoldBrush, rightFoldPath);
		}

		if (!Shape.autt().ayfa()) {
			Canvas.__n5feceb66ffc86f38d952786c(pen, bodyPath);
			Canvas.__n5feceb66ffc86f38d952786c(pen, leftEndPath);
			Canvas.__n5feceb66ffc86f38d952786c(pen, rightEndPath);
			Canvas.__n5feceb66ffc86f38d952786c(pen, leftFoldPath);
			Canvas.__n5feceb66ffc86f38d952786c(pen, rightFoldPath);
		}

		base.RenderContent();
    }
    /// <summary>
    /// Part 0 is the band, 1 the left end, 2 the right end, 3 the left fold, and any other value
    /// the right fold. Sizes come from Shape.autj() and Shape.auth(), not from the height and width
    /// arguments.
    /// </summary>
    internal GraphicsPath CreatePartPath(float x, float y, float width, float height, int part) {
        GraphicsPath graphicsPath = new GraphicsPath();

        // With two adjustments, the first scales the fold depth against the height and the second
        // scales the band half-width against a third of the width, both out of 21600.
        if (Shape.ausx.agtn.Count == 2) {
            foldDepth = Shape.autj() * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
            bandHalfWidth = Shape.auth() / 3f * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) / 21600f;
        }
        else if (Shape.ausx.agtn.Count == 1) {
            // With one adjustment, id 327 drives the fold depth and id 328 the band half-width.
            // The other value keeps its default of 5452 or 18753 out of 21600.
            if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327) {
                foldDepth = Shape.autj() * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
                bandHalfWidth = Shape.auth() / 3f * 18753f / 21600f;
            }
            else if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 328) {
                foldDepth = Shape.autj() * 5452f / 21600f;
                bandHalfWidth = Shape.auth() / 3f * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 21600f;
            }
            else {
                foldDepth = Shape.autj() * 5452f / 21600f;
                bandHalfWidth = Shape.auth() / 3f * 18753f / 21600f;
            }
        }
        else {
            foldDepth = Shape.autj() * 5452f / 21600f;
            bandHalfWidth = Shape.auth() / 3f * 18753f / 21600f;
        }

        // With defaults on a 300 x 100 shape, foldDepth ≈ 25.24 and bandHalfWidth = 100 * 18753 /
        // 21600 ≈ 86.82. That gives endWidth ≈ 63.18, bandTop ≈ 74.76 and foldHeight ≈ 25.24, the
        // same as foldDepth whenever the height argument matches Shape.autj().
        var endWidth = width / 2f - bandHalfWidth;
        var bandTop = height - foldDepth;
        var foldHeight = height - bandTop;
        // The band's first figure is the lower edge at bandTop, whose rounded corners are 0.0555
        // of the width across. The second figure traces the right side, the top edge and the left
        // side. Neither figure is closed explicitly.
        if (part == 0) {
            graphicsPath.AddArc(x + endWidth, y + bandTop, 0.0555f * width, foldHeight / 2f, 180f, 90f);
            graphicsPath.AddLine(x + endWidth + 0.0277f * width, y + bandTop, x + width - 0.0277f * width - endWidth, y + bandTop);
            graphicsPath.AddArc(x + width - 0.0555f * width - endWidth, y + bandTop, 0.0555f * width, foldHeight / 2f, -90f, 90f);
            graphicsPath.StartFigure();
            graphicsPath.AddLine(x + width - endWidth, y + height - 3f * foldHeight / 4f, x + width - endWidth, y + foldHeight / 4f);
            graphicsPath.AddArc(x + width - 0.0555f * width - endWidth, y, 0.0555f * width, foldHeight / 2f, 0f, -90f);
            graphicsPath.AddLine(x + width - endWidth - 0.0277f * width, y, x + endWidth + 0.0277f * width, y);
            graphicsPath.AddArc(x + endWidth, y, 0.0555f * width, foldHeight / 2f, 270f, -90f);
            graphicsPath.AddLine(x + endWidth, y + foldHeight / 4f, x + endWidth, y + height - 3f * foldHeight / 4f);
        }
        else if (part == 1) {
            // The left end runs from the outer edge at foldHeight in to the band, down and round
            // the fold, then to the bottom-left corner. It goes in to a notch point at 12.5% of
            // the width before closing.
            graphicsPath.AddLine(x, y + foldHeight, x + endWidth, y + foldHeight);
            graphicsPath.AddLine(x + endWidth, y + foldHeight, x + endWidth, y + height - 3f * foldHeight / 4f);
            graphicsPath.AddArc(x + endWidth, y + bandTop, 0.0555f * width, foldHeight / 2f, 180f, -90f);
            graphicsPath.AddLine(x + endWidth + 0.0277f * width, y + height - foldHeight / 2f, x + endWidth + 0.1f * width, y + height - foldHeight / 2f);
            graphicsPath.AddArc(x + endWidth + 0.0722f * width, y + bandTop + foldHeight / 2f, 0.0555f * width, foldHeight / 2f, 270f, 180f);
            graphicsPath.AddLine(x, y + height, x + 0.125f * width, y + foldHeight + bandTop / 2f);
            graphicsPath.AddLine(x + 0.125f * width, y + foldHeight + bandTop / 2f, x, y + foldHeight);
            graphicsPath.CloseFigure();
        }
        else if (part == 2) {
            // The right end mirrors the left, with its notch at 87.5% of the width.
            graphicsPath.AddLine(x + width, y + foldHeight, x + width - endWidth, y + foldHeight);
            graphicsPath.AddLine(x + width - endWidth, y + foldHeight, x + width - endWidth, y + height - 3f * foldHeight / 4f);
            graphicsPath.AddArc(x + width - 0.0555f * width - endWidth, y + bandTop, 0.0555f * width, foldHeight / 2f, 0f, 90f);
            graphicsPath.AddArc(x + width - endWidth - 0.1277f * width, y + bandTop + foldHeight / 2f, 0.0555f * width, foldHeight / 2f, 270f, -180f);
            graphicsPath.AddLine(x + width, y + height, x + 0.875f * width, y + foldHeight + bandTop / 2f);
            graphicsPath.AddLine(x + 0.875f * width, y + foldHeight + bandTop / 2f, x + width, y + foldHeight);
            graphicsPath.CloseFigure();
        }
        else if (part == 3) {
            // The left fold is a curl of two arcs plus a separate open figure for its inner edge,
            // 0.1277 of the width past the band edge.
            graphicsPath.AddArc(x + endWidth, y + bandTop, 0.0555f * width, foldHeight / 2f, 270f, -180f);
            graphicsPath.AddArc(x + endWidth + 0.0722f * width, y + bandTop + foldHeight / 2f, 0.0555f * width, foldHeight / 2f, 270f, 90f);
            graphicsPath.StartFigure();
            graphicsPath.AddLine(x + endWidth + 0.1277f * width, y + height - foldHeight / 4f, x + endWidth + 0.1277f * width, y + bandTop);
            graphicsPath.AddLine(x + endWidth + 0.1277f * width, y + bandTop, x + endWidth + 0.0277f * width, y + bandTop);
        }
        else {
            // Mirror of the left fold, for the right side.
            graphicsPath.AddArc(x + width - 0.0555f * width - endWidth, y + bandTop, 0.0555f * width, foldHeight / 2f, 270f, 180f);
            graphicsPath.AddArc(x + width - endWidth - 0.1277f * width, y + bandTop + foldHeight / 2f, 0.0555f * width, foldHeight / 2f, 270f, -90f);
            graphicsPath.StartFigure();
            graphicsPath.AddLine(x + width - endWidth - 0.1277f * width, y + height - foldHeight / 4f, x + width - endWidth - 0.1277f * width, y + bandTop);
            graphicsPath.AddLine(x + width - endWidth - 0.1277f * width, y + bandTop, x + width - endWidth - 0.0277f * width, y + bandTop);
        }

        return graphicsPath;
    }
}
