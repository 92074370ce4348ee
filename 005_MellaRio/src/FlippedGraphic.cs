/*
 * Draws a shape assembled from five GraphicsPath parts (a central band, a left and a right end
 * piece, and a left and a right fold), chosen by the part numbers 0 to 4 that Draw passes to
 * BuildPath. The constructor may first apply a mirror matrix to fhx, picked by fib.uxr. Each
 * BuildPath call recomputes the shared fields foldHeight and centerHalfWidth from the path
 * commands in fib.ᜮ.ᜀ, so all five parts use the same proportions. Draw fills every part first and
 * outlines them afterwards, each pass guarded by its own check.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlippedGraphic : ShapeBase2
{
	/// <summary>
	/// Rewritten by each BuildPath call; width / 2 minus this value gives the width of each end
	/// piece.
	/// </summary>
	private float centerHalfWidth;

	/// <summary>
	/// Rewritten by each BuildPath call as a share, out of 21600, of fib.uya().
	/// </summary>
	private float foldHeight;

	internal FlippedGraphic(RenderContext context, float x, float y, ShapeProperties properties) : base(context, x, y, properties)
	{
		// Values 1, 3 and 4 pick a vertical, a combined and a horizontal mirror; any other value
		// leaves the drawing unflipped.
		switch (fib.uxr)
		{
		case 1:
		{
			// Maps (x, y) to (x, Height - y), so y = 0 lands at Height and the image stays within
			// the same bounds.
			Matrix verticalFlip = new Matrix(1f, 0f, 0f, -1f, 0f, fib.uyk().Height);
			fhx.ᜁ(verticalFlip);
			break;
		}
		case 3:
		{
			// Negating both axes and translating by Width and Height maps (0, 0) to (Width,
			// Height).
			Matrix bothFlip = new Matrix(-1f, 0f, 0f, -1f, fib.uyk().Width, fib.uyk().Height);
			fhx.ᜁ(bothFlip);
			break;
		}
		case 4:
		{
			Matrix horizontalFlip = new Matrix(-1f, 0f, 0f, 1f, fib.uyk().Width, 0f);
			fhx.ᜁ(horizontalFlip);
			break;
		}
		}
	}

	internal override void Draw()
	{
		float x = fib.ᜆ();
		float y = fib.ᜦ();
		float width = fib.ᜏ();
		float height = fib.uya();
		RectangleF bounds = new RectangleF(x, y, width, height);
		GraphicsPath boundsPath = new GraphicsPath();
		boundsPath.AddRectangle(bounds);
		BrushFactory.ᜀ(fib.ᜧ(), boundsPath);
		Pen pen = BrushFactory.ᜀ(fib.ᜇ());
		GraphicsPath centerPath = BuildPath(x, y, width, height, 0);
		Brush centerBrush = BrushFactory.ᜀ(fib.ᜧ(), centerPath);
		GraphicsPath leftEndPath = BuildPath(x, y, width, height, 1);
		Brush leftEndBrush = BrushFactory.ᜀ(fib.ᜧ(), leftEndPath);
		GraphicsPath rightEndPath = BuildPath(x, y, width, height, 2);
		Brush rightEndBrush = BrushFactory.ᜀ(fib.ᜧ(), rightEndPath);
		GraphicsPath leftFoldPath = BuildPath(x, y, width, height, 3);
		// Only the two folds pass the extra arguments 0.8f and 0f to BrushFactory.
		Brush leftFoldBrush = BrushFactory.ᜀ(fib.ᜧ(), leftFoldPath, 0.8f, 0f);
		GraphicsPath rightFoldPath = BuildPath(x, y, width, height, 4);
		Brush rightFoldBrush = BrushFactory.ᜀ(fib.ᜧ(), rightFoldPath, 0.8f, 0f);
		// Every fill runs before any outline, so strokes are painted over all fills, including
		// where parts overlap.
		if (!fib.ᜧ().ᜁ())
		{
			fhx.ᜀ(centerBrush, centerPath);
			fhx.ᜀ(leftEndBrush, leftEndPath);
			fhx.ᜀ(rightEndBrush, rightEndPath);
			fhx.ᜀ(leftFoldBrush, leftFoldPath);
			fhx.ᜀ(rightFoldBrush, rightFoldPath);
		}
		if (!fib.ᜇ().ᜊ())
		{
			fhx.ᜀ(pen, centerPath);
			fhx.ᜀ(pen, leftEndPath);
			fhx.ᜀ(pen, rightEndPath);
			fhx.ᜀ(pen, leftFoldPath);
			fhx.ᜀ(pen, rightFoldPath);
		}
		base.ᜁ();
	}

	internal GraphicsPath BuildPath(float x, float y, float width, float height, int part)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		if (fib.ᜮ.ᜀ.Count == 2)
		{
			// Two commands are read by position, not by code. For example, height 216 and a first
			// value of 5452 give 216 * 5452 / 21600 = 54.52, and width 300 and a second value of
			// 2847 give 100 * (21600 - 2847) / 21600 = 86.82.
			foldHeight = fib.uya() * Convert.ToSingle(((PathCommand)fib.ᜮ.ᜀ[0]).ᜁ()) / 21600f;
			centerHalfWidth = fib.ᜏ() / 3f * Convert.ToSingle(21600f - ((PathCommand)fib.ᜮ.ᜀ[1]).ᜁ()) / 21600f;
		}
		else if (fib.ᜮ.ᜀ.Count == 1)
		{
			// With one command, code 327 sets the fold depth and 328 sets the half width. The
			// measure it does not set takes its default of 5452 or 18753 out of 21600.
			if (((PathCommand)fib.ᜮ.ᜀ[0]).ᜀ() == 327)
			{
				foldHeight = fib.uya() * Convert.ToSingle(((PathCommand)fib.ᜮ.ᜀ[0]).ᜁ()) / 21600f;
			}
			else
			{
				foldHeight = fib.uya() * 5452f / 21600f;
			}
			if (((PathCommand)fib.ᜮ.ᜀ[0]).ᜀ() == 328)
			{
				centerHalfWidth = fib.ᜏ() / 3f * Convert.ToSingle(21600f - ((PathCommand)fib.ᜮ.ᜀ[0]).ᜁ()) / 21600f;
			}
			else
			{
				centerHalfWidth = fib.ᜏ() / 3f * 18753f / 21600f;
			}
		}
		else
		{
			// With no commands, or more than two, both defaults apply.
			foldHeight = fib.uya() * 5452f / 21600f;
			centerHalfWidth = fib.ᜏ() / 3f * 18753f / 21600f;
		}
		// With the defaults and a 300 x 216 box: sideWidth = 150 - 86.82 = 63.18, bandHeight = 216
		// - 54.52 = 161.48. tail then equals foldHeight whenever height matches fib.uya(), as it
		// does in Draw.
		float sideWidth = width / 2f - centerHalfWidth;
		float bandHeight = height - foldHeight;
		float tail = height - bandHeight;
		if (part == 0)
		{
			// Arcs are 0.0555 of the width wide, so the straight lines start 0.0277 of the width
			// in, where the arcs end.
			graphicsPath.AddArc(x + sideWidth, y + bandHeight, 0.0555f * width, tail / 2f, 180f, 90f);
			graphicsPath.AddLine(x + sideWidth + 0.0277f * width, y + bandHeight, x + width - 0.0277f * width - sideWidth, y + bandHeight);
			graphicsPath.AddArc(x + width - 0.0555f * width - sideWidth, y + bandHeight, 0.0555f * width, tail / 2f, -90f, 90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(x + width - sideWidth, y + height - 3f * tail / 4f, x + width - sideWidth, y + tail / 4f);
			graphicsPath.AddArc(x + width - 0.0555f * width - sideWidth, y, 0.0555f * width, tail / 2f, 0f, -90f);
			graphicsPath.AddLine(x + width - sideWidth - 0.0277f * width, y, x + sideWidth + 0.0277f * width, y);
			graphicsPath.AddArc(x + sideWidth, y, 0.0555f * width, tail / 2f, 270f, -90f);
			graphicsPath.AddLine(x + sideWidth, y + tail / 4f, x + sideWidth, y + height - 3f * tail / 4f);
		}
		else if (part == 1)
		{
			// The left end runs from the band side down to a notch pointing in to 0.125 of the
			// width, then closes back to its start.
			graphicsPath.AddLine(x, y + tail, x + sideWidth, y + tail);
			graphicsPath.AddLine(x + sideWidth, y + tail, x + sideWidth, y + height - 3f * tail / 4f);
			graphicsPath.AddArc(x + sideWidth, y + bandHeight, 0.0555f * width, tail / 2f, 180f, -90f);
			graphicsPath.AddLine(x + sideWidth + 0.0277f * width, y + height - tail / 2f, x + sideWidth + 0.1f * width, y + height - tail / 2f);
			graphicsPath.AddArc(x + sideWidth + 0.0722f * width, y + bandHeight + tail / 2f, 0.0555f * width, tail / 2f, 270f, 180f);
			graphicsPath.AddLine(x, y + height, x + 0.125f * width, y + tail + bandHeight / 2f);
			graphicsPath.AddLine(x + 0.125f * width, y + tail + bandHeight / 2f, x, y + tail);
			graphicsPath.CloseFigure();
		}
		else if (part == 2)
		{
			// Mirrors part 1 about the vertical centre line, with its notch at 0.875 of the width.
			graphicsPath.AddLine(x + width, y + tail, x + width - sideWidth, y + tail);
			graphicsPath.AddLine(x + width - sideWidth, y + tail, x + width - sideWidth, y + height - 3f * tail / 4f);
			graphicsPath.AddArc(x + width - 0.0555f * width - sideWidth, y + bandHeight, 0.0555f * width, tail / 2f, 0f, 90f);
			graphicsPath.AddArc(x + width - sideWidth - 0.1277f * width, y + bandHeight + tail / 2f, 0.0555f * width, tail / 2f, 270f, -180f);
			graphicsPath.AddLine(x + width, y + height, x + 0.875f * width, y + tail + bandHeight / 2f);
			graphicsPath.AddLine(x + 0.875f * width, y + tail + bandHeight / 2f, x + width, y + tail);
			graphicsPath.CloseFigure();
		}
		else if (part == 3)
		{
			// Neither fold is closed. A fill joins each open figure implicitly, while the outline
			// leaves the open side undrawn.
			graphicsPath.AddArc(x + sideWidth, y + bandHeight, 0.0555f * width, tail / 2f, 270f, -180f);
			graphicsPath.AddArc(x + sideWidth + 0.0722f * width, y + bandHeight + tail / 2f, 0.0555f * width, tail / 2f, 270f, 90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(x + sideWidth + 0.1277f * width, y + height - tail / 4f, x + sideWidth + 0.1277f * width, y + bandHeight);
			graphicsPath.AddLine(x + sideWidth + 0.1277f * width, y + bandHeight, x + sideWidth + 0.0277f * width, y + bandHeight);
		}
		else
		{
			// Any part value other than 0 to 3, not only 4, yields this right fold, the mirror of
			// part 3.
			graphicsPath.AddArc(x + width - 0.0555f * width - sideWidth, y + bandHeight, 0.0555f * width, tail / 2f, 270f, 180f);
			graphicsPath.AddArc(x + width - sideWidth - 0.1277f * width, y + bandHeight + tail / 2f, 0.0555f * width, tail / 2f, 270f, -90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(x + width - sideWidth - 0.1277f * width, y + height - tail / 4f, x + width - sideWidth - 0.1277f * width, y + bandHeight);
			graphicsPath.AddLine(x + width - sideWidth - 0.1277f * width, y + bandHeight, x + width - sideWidth - 0.0277f * width, y + bandHeight);
		}
		return graphicsPath;
	}
}
