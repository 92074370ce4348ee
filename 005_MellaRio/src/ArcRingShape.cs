/*
 * Builds the outline of an eight-pointed star inside a bounding rectangle and lays out its text in
 * a smaller box. The path method sets innerRadius from the shape's first adjustment, and
 * RenderContent later reads that field to shrink and shift the text rectangle. The path therefore
 * has to be built before the content is rendered, or innerRadius is still 0 and the text box is
 * not shrunk.
 */
using Spire.License;
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class ArcRingShape : ShapeRenderer3
{
	/// <summary>
	/// Half the height of the inner ellipse that holds the star's notches; written by the path
	/// method and read by RenderContent.
	/// </summary>
	private float innerRadius;

	internal ArcRingShape(RenderContext2 context, float offsetX, float offsetY, ShapeStyle style) : base(context, offsetX, offsetY, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		if (Shape.ausx.agtn.Count > 0)
		{
			// The first adjustment value over 10800 is the share of the half-height cut away: 0
			// keeps innerRadius at height / 2, and 10800 makes it 0.
			innerRadius = height / 2f * (1f - System.Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 10800f);
		}
		else
		{
			innerRadius = height / 2f * 0.7364815f;
		}
		// With height 100, width 200 and no adjustment, innerRadius is 36.82, ringGap 13.18,
		// innerHeight 73.64 and innerWidth 147.3, so the inner ellipse keeps the outer aspect
		// ratio.
		float ringGap = bounds.Height / 2f - innerRadius;
		float innerHeight = height - 2f * ringGap;
		float innerWidth = innerHeight * width / height;
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[3];
		// Each of the eight passes adds two lines: from the outer ellipse at i * 45 degrees in to
		// the inner ellipse at the half-way angle, then back out at (i + 1) * 45. The sine is
		// subtracted because screen y grows downward, and the int casts truncate every point to
		// whole units.
		for (int i = 0; i < 8; i++)
		{
			array[0] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter.ToRadians(i * 45)) * (double)width / 2.0), (float)(int)(y + height / 2f - Math.Sin(AngleConverter.ToRadians(i * 45)) * (double)height / 2.0));
			array[2] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter.ToRadians((i + 1) * 45)) * (double)width / 2.0), (float)(int)(y + height / 2f - Math.Sin(AngleConverter.ToRadians((i + 1) * 45)) * (double)height / 2.0));
			array[1] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter.ToRadians(22.5 + (double)((float)i * 45f))) * (double)innerWidth / 2.0), (float)(int)(y + height / 2f - Math.Sin(AngleConverter.ToRadians(22.5 + (double)((float)i * 45f))) * (double)innerHeight / 2.0));
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
		}
		return graphicsPath;
	}

	internal override void RenderContent()
	{
		Canvas.__n4e07408562bedb8b60ce05c1();
		RectangleF textBounds = Shape.autr();
		// Uses innerRadius from the last path build; with the half-radius shift below, this
		// centres a box that is innerRadius smaller in each dimension.
		textBounds.Width -= innerRadius;
		textBounds.Height -= innerRadius;
		if (!Shape.autt().ayfa())
		{
			// When an outline is drawn, every edge is pulled in by half the line width.
			textBounds.Inflate((0f - Shape.autt().ayfh()) / 2f, (0f - Shape.autt().ayfh()) / 2f);
		}
		float spacing = DrawingStyles.GetFontSpacing(Shape.autu());
		if (Shape.autw() == ShapeKind2.Right || Shape.autw() == ShapeKind2.Distributed)
		{
			textBounds.X += spacing;
		}
		else if (Shape.autw() == ShapeKind2.Left || Shape.autw() == ShapeKind2.Justify)
		{
			textBounds.Width -= spacing;
		}
		textBounds.X += (float)Shape.aute().aenp() + innerRadius / 2f;
		textBounds.Y += (float)Shape.aute().aenr() + innerRadius / 2f;
		// A box shorter than the font grows to the font height around the same centre: a height of
		// 10 with a 16-unit font moves Y up by 3 and sets the height to 16.
		if (textBounds.Height < Shape.autu().Height)
		{
			float shift = (Shape.autu().Height - textBounds.Height) / 2f;
			textBounds = new RectangleF(textBounds.X, textBounds.Y - shift, textBounds.Width, Shape.autu().Height);
		}
		DrawingStyles.DrawTextInRect(Canvas, Shape, textBounds, Shape.auti(), Shape.autz(), Shape.autu(), Shape.autv(), Shape.autw(), Shape.autx());
	}
}
