/*
 * Builds a wave-shaped outline for a shape so the base fill and outline drawing follow it.
 * CreatePath feeds the shape's own arni, arnj, arnf and arng values into CreateWavePath, which
 * joins a top and a bottom Bezier curve into one closed figure, then mirrors it when the shape has
 * a single flip.
 */
using System;

internal class WavePainter : ShapePainter2
{
	#region Constructors

	internal WavePainter(RenderContext2 graphics, float x, float y, ShapeStyle5 shape) : base(graphics, x, y, shape)
	{
	}

	#endregion

	#region Overwritten Methods

	/// <summary>
	/// The bounds argument is ignored, so the wave follows the shape's stored values rather than
	/// the rectangle DrawFill or DrawOutline pass in.
	/// </summary>
	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		float a = Shape.arni();
		float b = Shape.arnj();
		float c = Shape.arnf();
		float d = Shape.arng();

		return CreateWavePath(a, b, c, d);
	}

	#endregion

	#region Private Methods

	private System.Drawing.Drawing2D.GraphicsPath CreateWavePath(float x, float y, float shapeWidth, float shapeHeight)
	{
		var a_new = new System.Drawing.Drawing2D.GraphicsPath();
		float horOff = 0;
		float verOff = 0;

		if (Shape.armr != null && Shape.armr.mmn.Count > 0)
		{
			// The first adjustment sets wave amplitude relative to height, and the second sets
			// sideways skew relative to width. A missing second value means no skew.
			horOff = System.Convert.ToSingle(Shape.armr.mmn[0]) * shapeHeight / AdjustmentScale;
			verOff = Shape.armr.mmn.Count > 1 ? System.Convert.ToSingle(Shape.armr.mmn[1]) * shapeWidth / AdjustmentScale : 0;
		}
		else
		{
			// With no adjustments the amplitude is 12500/100000, one eighth of the height; for
			// example, height 80 gives horOff 10.
			horOff = 12500 * shapeHeight / AdjustmentScale;
			verOff = 0 * shapeWidth / AdjustmentScale;
		}

		// With shapeWidth 100 and verOff -5, width is 90, and one curve is shifted 10 along x.
		float width = shapeWidth - 2 * Math.Abs(verOff);

		// A single flip (horizontal or vertical, not both) mirrors the outline left to right.
		bool mirrored = Shape.aroj() != Shape.aroi();
		// The bottom curve runs right to left, so the two curves close into one outline.
		if (verOff >= 0)
		{
			a_new.AddBezier(x, y + horOff, x + width / 2, y - 2 * horOff, x + 1 * width / 2, y + 4 * horOff, x + width, y + horOff);
			a_new.AddBezier(x + shapeWidth, y + shapeHeight - horOff, x + 2 * Math.Abs(verOff) + 1 * width / 2, y + shapeHeight + 2 * horOff, x + 2 * Math.Abs(verOff) + width / 2, y + shapeHeight - 4 * horOff, x + 2 * Math.Abs(verOff), y + shapeHeight - horOff);
			a_new.CloseFigure();
		}
		else
		{
			a_new.AddBezier(x + 2 * Math.Abs(verOff), y + horOff, x + 2 * Math.Abs(verOff) + width / 2, y - 2 * horOff, x + 2 * Math.Abs(verOff) + width / 2, y + 4 * horOff, x + shapeWidth, y + horOff);
			a_new.AddBezier(x + width, y + shapeHeight - horOff, x + width / 2, y + shapeHeight + 2 * horOff, x + width / 2, y + shapeHeight - 4 * horOff, x, y + shapeHeight - horOff);
			a_new.CloseFigure();
		}
		if (mirrored)
		{
			// This reflects about x + shapeWidth/2; with x 10 and width 100, a point at 10 moves
			// to 110.
			using (var flip = new System.Drawing.Drawing2D.Matrix(-1, 0, 0, 1, 2 * x + shapeWidth, 0))
			{
				a_new.Transform(flip);
			}
		}

		return a_new;
	}

	#endregion
}
