/*
 * Builds a twelve-point star outline inside the bounds and draws an inset graphic in a
 * sub-rectangle of the shape model's box. The outline zigzags between the outer ellipse that fills
 * the bounds and a smaller concentric ellipse. That ellipse's size comes from the first adjust
 * value, or 38541 per 100000 when there is none.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcSegmentShape : ShapeBase
{
	internal ArcSegmentShape(RenderContext context, float offsetX, float offsetY, ShapeStyle2 style) : base(context, offsetX, offsetY, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float innerWidth = 0f;
		float innerHeight = 0f;
		GraphicsPath graphicsPath = null;
		PointF[] points = null;
		int segment = 0;
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float depth = 0f;
		// Both branches scale the height: in a wide box the minimum is the height, and in a tall
		// or square box the maximum is. Height 100 with no adjust value gives a depth of 38.541.
		if (ShapeModel.arlg == null || ShapeModel.arlg.mld.Count <= 0)
		{
			if (width > height)
			{
				depth = Math.Min(width, height) * 38541f / 100000f;
			}
			else
			{
				depth = Math.Max(width, height) * 38541f / 100000f;
			}
		}
		else if (width > height)
		{
			depth = Math.Min(width, height) * Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f;
		}
		else
		{
			depth = Math.Max(width, height) * Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f;
		}
		// innerHeight works out to twice depth, which is 77.082 here; with width 200, innerWidth
		// keeps the 2:1 ratio at 154.164.
		float margin = bounds.Height / 2f - depth;
		innerHeight = height - 2f * margin;
		innerWidth = innerHeight * width / height;
		graphicsPath = new GraphicsPath();
		points = new PointF[3];
		for (segment = 0; segment < 12; segment++)
		{
			// Each pass adds two lines: from the outer point at angle segment × 30, to the inner
			// point at the midway angle, to the outer point at the next step. All coordinates are
			// truncated to whole numbers.
			points[0] = new PointF((float)((int)(x + width / 2f + Math.Cos(AngleHelper.agru(segment * 30)) * width / 2)), (float)((int)(y + height / 2f + -Math.Sin(AngleHelper.agru(segment * 30)) * height / 2)));
			points[2] = new PointF((float)((int)(x + width / 2f + Math.Cos(AngleHelper.agru((segment + 1) * 30)) * width / 2)), (float)((int)(y + height / 2f + -Math.Sin(AngleHelper.agru((segment + 1) * 30)) * height / 2)));
			points[1] = new PointF((float)((int)(x + width / 2f + Math.Cos(AngleHelper.agru(15 + segment * 30)) * innerWidth / 2)), (float)((int)(y + height / 2f + -Math.Sin(AngleHelper.agru(15 + segment * 30)) * innerHeight / 2)));
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
		}
		return graphicsPath;
	}

	internal override void DrawInsetGraphic()
	{
		float offset = 0f;
		RectangleF leftSource = ShapeModel.armz();
		RectangleF widthSource = ShapeModel.armz();
		// The inset box sits 26% across and 27% down the model's box and takes 48% of its width
		// and height.
		RectangleF area = new RectangleF(leftSource.X + widthSource.Width * 0.26f, ShapeModel.armz().Y + ShapeModel.armz().Height * 0.27f, ShapeModel.armz().Width * 0.48f, ShapeModel.armz().Height * 0.48f);
		if (!ShapeModel.armd().akwo())
		{
			area.Inflate(-(ShapeModel.armd().akwu() / 2f), -(ShapeModel.armd().akwu() / 2f));
		}
		offset = DrawingHelper2.otf(ShapeModel.arme());
		if (ShapeModel.armg() == ShapeKind2.akxj || ShapeModel.armg() == ShapeKind2.akxl)
		{
			area.X += offset;
		}
		else if (ShapeModel.armg() == default(ShapeKind2) || ShapeModel.armg() == ShapeKind2.akxk)
		{
			area.Width -= offset;
		}
		area.X += (float)ShapeModel.arlo().aefe();
		area.Y += (float)ShapeModel.arlo().aefg();
		DrawingHelper2.otf(Canvas, ShapeModel, area, ShapeModel.armq(), ShapeModel.armk(), ShapeModel.arme(), ShapeModel.armf(), ShapeModel.armg(), ShapeModel.armi());
	}
}
