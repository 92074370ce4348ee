/*
 * Fills the shape's box, then hands the pen the box and two midpoint pairs, all under
 * anti-aliasing that is undone after Draw runs.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DiamondShape : ShapeBase
{
	internal DiamondShape(RenderContext context, float width, float height, spr៍ shape) : base(context, width, height, shape)
	{
	}

	internal override void Render()
	{
		SmoothingMode smoothingMode = base.fho.__n01485efd6a05ab365aec7ee8();
		base.fho.ᜀ(SmoothingMode.AntiAlias);
		Pen pen = BrushFactory2.ᜀ( base.ᜅ.ᜊ() );
		RectangleF bounds = new RectangleF(base.fhq, base.ᜄ, base.ᜅ.tpa(), base.ᜅ.ᜡ());
		// Fill and outline are gated by separate checks, so either can be left out without the
		// other.
		if(!base.ᜅ.ᜮ().ᜂ())
		{
			GraphicsPath fillPath = new GraphicsPath();
			fillPath.AddRectangle(bounds);
			Brush brush = BrushFactory2.ᜀ( base.ᜅ.ᜮ(), fillPath );
			base.fho.ᜀ( brush, bounds );
		}
		if(!base.ᜅ.ᜊ().ᜊ())
		{
			// The midpoints add half the size to the origin, so they land mid-edge wherever the box
			// starts.
			PointF[] points = new PointF[]{ new PointF( bounds.X, bounds.Y + bounds.Height / 2 ), new PointF( bounds.X + bounds.Width / 2, bounds.Y ), new PointF( bounds.Right, bounds.Y + bounds.Height / 2 ), new PointF( bounds.X + bounds.Width / 2, bounds.Bottom ) };
			base.fho.ᜀ( pen, bounds );
			// Indices 0 and 2 are the left and right midpoints, and 1 and 3 are the top and bottom
			// ones, so the two pairs cross at the box centre.
			base.fho.ᜀ( pen, points[0], points[2] );
			base.fho.ᜀ( pen, points[1], points[3] );
		}
		Draw();
		base.fho.ᜀ(smoothingMode);
	}
}
