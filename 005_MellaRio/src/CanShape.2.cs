/*
 * Draws a cylinder in the shape's box. A cap ellipse fills the top third, and the body is bounded
 * by the lower halves of the top and bottom cap ellipses, joined by the two side edges.
 * Anti-aliasing stays on throughout, and the earlier smoothing mode is restored after the closing
 * base call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CanShape : sprⰑ
{
	internal CanShape(RenderContext context, float width, float height, spr᭙ shape) : base(context, width, height, shape)
	{
	}

	internal override void ᜀ()
	{
		float left = base.fid;
		float top = base.ᜈ;
		float width = base.fib.ᜊ().Width;
		float height = base.fib.ᜊ().Height;
		RectangleF bounds = new RectangleF(left, top, width, height);
		// Held so the caller's smoothing mode can be put back at the end.
		SmoothingMode smoothingMode = base.fhx.__n01485efd6a05ab365aec7ee8();
		base.fhx.ᜀ(SmoothingMode.AntiAlias);
		GraphicsPath boundsPath = new GraphicsPath();
		boundsPath.AddRectangle(bounds);
		Brush brush = ea.ᜀ( base.fib.ᜧ(), boundsPath );
		Pen pen = ea.ᜀ( base.fib.ᜇ() );
		if( !base.fib.ᜧ().ᜁ() )
		{
			base.fhx.ᜀ( brush, left, top, width, height / 3f );
			GraphicsPath bodyPath = new GraphicsPath();
			bodyPath.AddArc( left, top, width, height / 3f, 0f, 180f );
			// With a height of 90 the cap band is 30 tall, the side edges run from 15 to 75 (the
			// caps' mid-lines), and the bottom cap's box starts at 60.
			bodyPath.AddLine( left, top + height / 6f, left, top + 5f * height / 6f );
			bodyPath.AddArc( left, top + 2f * height / 3f, width, height / 3f, 180f, -180f );
			bodyPath.AddLine( left + width, top + 5f * height / 6f, left + width, top + height / 6f );
			bodyPath.CloseFigure();
			base.fhx.ᜀ( brush, bodyPath );
		}
		if( !base.fib.ᜇ().ᜊ() )
		{
			base.fhx.ᜀ( pen, left, top, width, height / 3f );
			base.fhx.ᜀ( pen, left, top, width, height / 3f, 0f, 180f );
			base.fhx.ᜁ( pen, left, top + height / 6f, left, top + 5f * height / 6f );
			base.fhx.ᜀ( pen, left, top + 2f * height / 3f, width, height / 3f, 180f, -180f );
			base.fhx.ᜁ( pen, left + width, top + 5f * height / 6f, left + width, top + height / 6f );
		}
		base.ᜁ();
		base.fhx.ᜀ(smoothingMode);
	}
}
