/*
 * Builds a closed outline with a rounded top and a downward-pointing head on its right leg. The
 * constructor mirrors the canvas according to Shape.ausl before anything is drawn. CreatePath
 * scales fixed fractions of the bounds into arcs and lines.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CloudShape : ShapeRenderer3
{
	internal CloudShape(RenderContext2 context, float offsetX, float offsetY, ShapeStyle style)
		: base(context, offsetX, offsetY, style)
	{
		// A value of 4 mirrors horizontally, 2 vertically and 3 both ways, while any other value
		// leaves the canvas as is. Each translation by the shape's width or height shifts the
		// mirrored drawing back into the same box.
		switch (Shape.ausl)
		{
		case 4:
		{
			Matrix flipHorizontal = new Matrix(-1f, 0f, 0f, 1f, Shape.auul().Width, 0f);
			Canvas.ApplyTransform(flipHorizontal);
			break;
		}
		case 2:
		{
			Matrix flipVertical = new Matrix(1f, 0f, 0f, -1f, 0f, Shape.auul().Height);
			Canvas.ApplyTransform(flipVertical);
			break;
		}
		case 3:
		{
			Matrix flipBoth = new Matrix(-1f, 0f, 0f, -1f, Shape.auul().Width, Shape.auul().Height);
			Canvas.ApplyTransform(flipBoth);
			break;
		}
		}
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float innerOffsetX = 0f;
		float innerOffsetY = 0f;
		float headHalfWidth = 0f;
		float headHeight = 0f;
		float radiusX = 0f;
		float radiusY = 0f;
		float headTipY = 0f;
		innerOffsetX = width * 0.28f;
		innerOffsetY = height * 0.26f;
		headHalfWidth = width * 0.28f;
		headHeight = height * 0.28f;
		radiusX = width * 0.4f;
		radiusY = height * 0.36f;
		headTipY = height * 0.66f;
		// headHalfWidth is zero only when the width is zero. In that case the inner offset comes
		// from Shape.autt().ayfh() divided by 4, and the head collapses.
		if (headHalfWidth == 0f)
		{
			innerOffsetX = Shape.autt().ayfh() / 4f;
			headHeight = 0f;
		}
		GraphicsPath path = new GraphicsPath();
		// For bounds of 100 by 100 at the origin, stemOffset is 28 - 14 = 14 and arcRight is 100 -
		// 40 - 14 = 46. The right leg then runs at x = 86, the head spans x 44 to 100 at y = 38,
		// and its tip sits at (72, 66).
		float stemOffset = headHalfWidth - innerOffsetX / 2f;
		float arcRight = x + (width - radiusX - stemOffset);
		float innerRadiusX = radiusX - innerOffsetX;
		float innerRadiusY = radiusY - innerOffsetY;
		path.AddArc(x, y, radiusX * 2f, radiusY * 2f, 180f, 90f);
		path.AddLine(x + radiusX, y, arcRight, y);
		path.AddArc(arcRight - radiusX, y, 2f * radiusX, 2f * radiusY, 270f, 90f);
		path.AddLine(x + (width - stemOffset), y + radiusY, x + (width - stemOffset), y + (headTipY - headHeight));
		path.AddLine(x + (width - stemOffset), y + (headTipY - headHeight), x + width, y + (headTipY - headHeight));
		path.AddLine(x + width, y + (headTipY - headHeight), x + (width - headHalfWidth), y + headTipY);
		path.AddLine(x + (width - headHalfWidth), y + headTipY, x + width - 2f * headHalfWidth, y + (headTipY - headHeight));
		path.AddLine(x + width - 2f * headHalfWidth, y + (headTipY - headHeight), x + (width - 2f * headHalfWidth) + stemOffset, y + (headTipY - headHeight));
		// Negative sweeps trace the inner arcs backwards, from (58, 36) to (46, 26) and then from
		// (40, 26) to (28, 36) in the 100 by 100 example. GraphicsPath joins each piece to the
		// previous end point.
		path.AddArc(arcRight - innerRadiusX, y + innerOffsetY, 2f * innerRadiusX, 2f * innerRadiusY, 0f, -90f);
		path.AddArc(x + innerOffsetX, y + innerOffsetY, 2f * innerRadiusX, 2f * innerRadiusY, 270f, -90f);
		path.AddLine(x + innerOffsetX, y + radiusY, x + innerOffsetX, y + height);
		path.AddLine(x + innerOffsetX, y + height, x, y + height);
		path.AddLine(x, y + height, x, y + radiusY);
		path.CloseFigure();
		return path;
	}
}
