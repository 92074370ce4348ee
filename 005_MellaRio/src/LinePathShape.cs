/*
 * Builds and draws a three-segment line path attached to a box, with segment ends taken from eight
 * adjust values scaled to the shape's size. The constructor applies a flip matrix for the
 * orientation. BuildPath and Draw each recompute the same points, shift everything so points left
 * of or above the box fit, and mirror the points when tpj() holds or the flip is vertical.
 * BuildPath returns the box plus the segments, while Draw passes on a text box narrowed for
 * arrows.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class LinePathShape : ShapeBase
{
	internal LinePathShape( RenderContext context, float width, float height, spr៍ shape ) : base( context, width, height, shape )
	{
		switch( base.ᜅ.tok )
		{
			case FlipOrientation.Horizontal:
				// Maps x to W - x, so with a width of 120 the point 0 lands at 120 and 120 lands
				// at 0; the vertical and both-way flips do the same for y.
				Matrix horizontalFlip = new Matrix( -1, 0, 0, 1, base.ᜅ.ᜣ().Width, 0 );
				base.fho.ᜁ( horizontalFlip );
				break;
			case FlipOrientation.Vertical:
				Matrix verticalFlip = new Matrix( 1, 0, 0, -1, 0, base.ᜅ.ᜣ().Height );
				base.fho.ᜁ( verticalFlip );
				break;
			case FlipOrientation.Both:
				Matrix bothFlip = new Matrix( -1, 0, 0, -1, base.ᜅ.ᜣ().Width, base.ᜅ.ᜣ().Height );
				base.fho.ᜁ( bothFlip );
				break;
			default:
				break;
		}
	}

	internal override GraphicsPath BuildPath( RectangleF bounds )
	{
		GraphicsPath path = new GraphicsPath();
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		#region custom geometry
		float l1x = 0;
		float l1y = 0;
		float l2x = 0;
		float l2y = 0;
		float l3x = 0;
		float l3y = 0;
		float p3x = 0;
		float p3y = 0;
		// Eight adjust values are read; a shorter list takes the defaults.
		if( base.ᜅ.tox != null && base.ᜅ.tox.ᜀ.Count > 7 )
		{
			l1x = Convert.ToSingle( base.ᜅ.tox.ᜀ[1] ) / 100000 * base.ᜅ.tpa();
			l1y = Convert.ToSingle( base.ᜅ.tox.ᜀ[0] ) / 100000 * base.ᜅ.ᜡ();
			l2x = Convert.ToSingle( base.ᜅ.tox.ᜀ[3] ) / 100000 * base.ᜅ.tpa();
			l2y = Convert.ToSingle( base.ᜅ.tox.ᜀ[2] ) / 100000 * base.ᜅ.ᜡ();
			l3x = Convert.ToSingle( base.ᜅ.tox.ᜀ[5] ) / 100000 * base.ᜅ.tpa();
			l3y = Convert.ToSingle( base.ᜅ.tox.ᜀ[4] ) / 100000 * base.ᜅ.ᜡ();
			p3x = Convert.ToSingle( base.ᜅ.tox.ᜀ[7] ) / 100000 * base.ᜅ.tpa();
			p3y = Convert.ToSingle( base.ᜅ.tox.ᜀ[6] ) / 100000 * base.ᜅ.ᜡ();
		}
		else
		{
			// The defaults place the points left of the box; for 120 by 80 they are l1 (-10, 15),
			// l2 (-20, 15), l3 (-20, 80) and p3 (-10, about 90.4).
			l1x = -0.08333f * base.ᜅ.tpa();
			l1y = 0.1875f * base.ᜅ.ᜡ();
			l2x = -0.16667f * base.ᜅ.tpa();
			l2y = 0.1875f * base.ᜅ.ᜡ();
			l3x = -0.16667f * base.ᜅ.tpa();
			l3y = 1f * base.ᜅ.ᜡ();
			p3x = -0.08333f * base.ᜅ.tpa();
			p3y = 1.12963f * base.ᜅ.ᜡ();
		}
		#endregion
		float minX = Math.Min(l1x, Math.Min(l2x, Math.Min(l3x, p3x)));
		float maxX = Math.Max(l1x, Math.Max(l2x, Math.Max(l3x, p3x)));
		float minY = Math.Min(l1y, Math.Min(l2y, Math.Min(l3y, p3y)));
		float maxY = Math.Max(l1y, Math.Max(l2y, Math.Max(l3y, p3y)));

		float dx = 0; float dy = 0;
		float overflowX = 0; float overflowY = 0;
		// A negative minimum becomes a shift right or down. With the defaults dx is 20, while the
		// 10.4 by which p3y passes 80 is only stored in overflowY, not applied.
		if (minX < 0)
		{ dx = -minX; }
		if (maxX > width)
		{ overflowX = maxX - width; }
		if (maxY > height)
		{ overflowY = maxY - height; }
		if (minY < 0)
		{ dy = -minY; }

		if( base.ᜅ.tpj() )
		{
			l1x = width - l1x;
			l2x = width - l2x;
			l3x = width - l3x;
			p3x = width - p3x;
			// After mirroring, points that were past the right edge sit left of zero by overflowX,
			// so that becomes the shift and the old left-side shift is dropped.
			dx = overflowX;
		}
		// This block tests the vertical orientation, so y is mirrored only for vertical or both
		// flips.
		if( base.ᜅ.tok == FlipOrientation.Vertical || base.ᜅ.tok == FlipOrientation.Both )
		{
			l1y = height - l1y;
			l2y = height - l2y;
			l3y = height - l3y;
			p3y = height - p3y;
			dy = overflowY;
		}
		RectangleF layoutRect = new RectangleF(x + dx, y + dy, width, height);
		path.AddRectangle(layoutRect);
		path.AddLine(x + l1x + dx, y + l1y + dy, x + l2x + dx, y + l2y + dy);
		// StartFigure between the lines keeps each segment a separate open figure instead of one
		// joined polyline.
		path.StartFigure();
		path.AddLine(x + l2x + dx, y + l2y + dy, x + l3x + dx, y + l3y + dy);
		path.StartFigure();
		path.AddLine(x + l3x + dx, y + l3y + dy, x + p3x + dx, y + p3y + dy);
		return path;
	}

	internal override void Draw()
	{
		float left = base.ᜅ.ᜈ();
		float top = base.ᜅ.ᜭ();
		float width = base.ᜅ.tpa();
		float height = base.ᜅ.ᜡ();
		#region custom geometry
		float l1x = 0;
		float l1y = 0;
		float l2x = 0;
		float l2y = 0;
		float l3x = 0;
		float l3y = 0;
		float p3x = 0;
		float p3y = 0;
		// Repeats BuildPath's point and offset calculation, so a change to one needs the same
		// change here for dx and dy to match.
		if( base.ᜅ.tox != null && base.ᜅ.tox.ᜀ.Count > 7 )
		{
			l1x = Convert.ToSingle( base.ᜅ.tox.ᜀ[1] ) / 100000 * base.ᜅ.tpa();
			l1y = Convert.ToSingle( base.ᜅ.tox.ᜀ[0] ) / 100000 * base.ᜅ.ᜡ();
			l2x = Convert.ToSingle( base.ᜅ.tox.ᜀ[3] ) / 100000 * base.ᜅ.tpa();
			l2y = Convert.ToSingle( base.ᜅ.tox.ᜀ[2] ) / 100000 * base.ᜅ.ᜡ();
			l3x = Convert.ToSingle( base.ᜅ.tox.ᜀ[5] ) / 100000 * base.ᜅ.tpa();
			l3y = Convert.ToSingle( base.ᜅ.tox.ᜀ[4] ) / 100000 * base.ᜅ.ᜡ();
			p3x = Convert.ToSingle( base.ᜅ.tox.ᜀ[7] ) / 100000 * base.ᜅ.tpa();
			p3y = Convert.ToSingle( base.ᜅ.tox.ᜀ[6] ) / 100000 * base.ᜅ.ᜡ();
		}
		else
		{
			l1x = -0.08333f * base.ᜅ.tpa();
			l1y = 0.1875f * base.ᜅ.ᜡ();
			l2x = -0.16667f * base.ᜅ.tpa();
			l2y = 0.1875f * base.ᜅ.ᜡ();
			l3x = -0.16667f * base.ᜅ.tpa();
			l3y = 1f * base.ᜅ.ᜡ();
			p3x = -0.08333f * base.ᜅ.tpa();
			p3y = 1.12963f * base.ᜅ.ᜡ();
		}
		#endregion
		float minX = Math.Min(l1x, Math.Min(l2x, Math.Min(l3x, p3x)));
		float maxX = Math.Max(l1x, Math.Max(l2x, Math.Max(l3x, p3x)));
		float minY = Math.Min(l1y, Math.Min(l2y, Math.Min(l3y, p3y)));
		float maxY = Math.Max(l1y, Math.Max(l2y, Math.Max(l3y, p3y)));

		float dx = 0; float dy = 0;
		float overflowX = 0; float overflowY = 0;
		if (minX < 0)
		{ dx = -minX; }
		if (maxX > width)
		{ overflowX = maxX - width; }
		if (maxY > height)
		{ overflowY = maxY - height; }
		if (minY < 0)
		{ dy = -minY; }

		if( base.ᜅ.tpj() )
		{
			l1x = width - l1x;
			l2x = width - l2x;
			l3x = width - l3x;
			p3x = width - p3x;
			dx = overflowX;
		}
		if( base.ᜅ.tok == FlipOrientation.Vertical || base.ᜅ.tok == FlipOrientation.Both )
		{
			l1y = height - l1y;
			l2y = height - l2y;
			l3y = height - l3y;
			p3y = height - p3y;
			dy = overflowY;
		}
		RectangleF textRect = new RectangleF(left + dx, top + dy, width, height);
		if( !base.ᜅ.ᜊ().ᜊ() )
		{
			// Insets every side by half of ᜊ().ᜃ(); a value of 4 shrinks a box 120 wide to 116.
			textRect.Inflate( -(base.ᜅ.ᜊ().ᜃ() / 2f), -(base.ᜅ.ᜊ().ᜃ() / 2f) );
		}
		float arrowSize = BrushFactory2.ᜀ( base.ᜅ.ᜨ() );
		// ArrowKind ᜇ or ᜉ moves the box right by arrowSize and keeps its width. The default kind
		// or ᜈ trims that much off the width. Other kinds leave the box alone.
		if( base.ᜅ.tpb() == ArrowKind.ᜇ || base.ᜅ.tpb() == ArrowKind.ᜉ )
		{
			textRect.X += arrowSize;
		}
		else if( base.ᜅ.tpb() == default(ArrowKind) || base.ᜅ.tpb() == ArrowKind.ᜈ )
		{
			textRect.Width -= arrowSize;
		}
		BrushFactory2.ᜀ( base.fho, base.ᜅ, textRect, base.ᜅ.tpf(), base.ᜅ.tpd(), base.ᜅ.ᜨ(), base.ᜅ.ᜐ(), base.ᜅ.tpb(), base.ᜅ.ᜢ() );
	}
}
