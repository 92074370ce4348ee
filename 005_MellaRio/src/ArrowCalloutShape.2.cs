/*
 * Builds the closed outline of a shape with a pointed head at the top and at the bottom, joined by
 * a narrower vertical shaft. It works from the bounds passed in and from up to two adjustment
 * values read from ShapeHost.ausc.agss. The adjustments are scaled by 1/21600 and set the shaft
 * width and the head depth; any size without an adjustment falls back to a fixed fraction of the
 * bounds. When the shaft width comes out zero or negative, the method may return a few open lines
 * or a triangle instead of the ten-point outline.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;




internal class ArrowCalloutShape : ShapeBase
{
	/// <summary>
	///   Creates an instance of AutoShape type.
	/// </summary>
	internal ArrowCalloutShape( RenderContext context, float offsetX, float offsetY, ShapeStyle style )
		: base( context, offsetX, offsetY, style )
	{
	}

	/// <summary>
	///   Returns the graphics path to represent the Autoshape object.
	/// </summary>
	/// <returns>Returns the graphicsPath.</returns>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c( RectangleF bounds )
	{
		// widthD is the shaft width, and heightD is the distance from the top edge to the base of
		// the lower head, so each head is bounds.Height - heightD deep.
		float heightD = 1f;
		float widthD = 1f;
		PointF[] points = new PointF[ 10 ];
		GraphicsPath graphicsPath = new GraphicsPath();
		int adjCount = ShapeHost.ausc.agss.Count;
		if ( adjCount == 1 )
		{
			// With one adjustment, a parameter that does not report 327 keeps the default arm
			// width and reads the head depth from that single adjustment at index 0.
			if ( ( ( ShapeParameter )ShapeHost.ausc.agss[ 0 ] ).xzf() != 327 )
			{
				// Example: bounds of 100 by 200 with a value of 5400 give widthD = 100 - 2 *
				// 23.685 = 52.63 and heightD = 200 - 0.25 * 200 = 150, so the head bases sit at y
				// 50 and y 150 before the hfb offset.
				widthD = bounds.Width - ( 2 * ( bounds.Width * 0.23685186f ) );
				heightD = bounds.Height - ( ( Convert.ToSingle( ( ( ShapeParameter )ShapeHost.ausc.agss[ 0 ] ).xze() ) / 21600f ) * bounds.Height );
			}
			else
			{
				// Here the single value sets the shaft inset on each side instead: 5400 on a width
				// of 100 takes 25 from each side and leaves widthD = 50.
				widthD = bounds.Width - ( 2 * ( Convert.ToSingle( ( ( ShapeParameter )ShapeHost.ausc.agss[ 0 ] ).xze() ) / 21600f ) * bounds.Width );
				heightD = bounds.Height - ( bounds.Height * 0.20101851f );
			}
		}
		else if ( adjCount == 2 )
		{
			// With two adjustments, index 0 sets the shaft width and index 1 sets the head depth.
			widthD = bounds.Width - ( 2 * ( Convert.ToSingle( ( ( ShapeParameter )ShapeHost.ausc.agss[ 0 ] ).xze() ) / 21600f ) * bounds.Width );
			heightD = bounds.Height - ( ( Convert.ToSingle( ( ( ShapeParameter )ShapeHost.ausc.agss[ 1 ] ).xze() ) / 21600f ) * bounds.Height );
		}
		else
		{
			// With no adjustments, or with three or more, both sizes come from the fixed
			// fractions.
			heightD = bounds.Height - ( bounds.Height * 0.20101851f );
			widthD = bounds.Width - ( 2 * ( bounds.Width * 0.23685186f ) );
		}

		// A shaft of zero or negative width returns early only when one of the two inner tests
		// matches; otherwise the code falls through to the ten-point outline with the left and
		// right shaft edges swapped.
		if ( widthD <= 0 )
		{
			// The segments are added without CloseFigure, so the figure stays open.
			if ( heightD == bounds.Width )
			{
				points[ 0 ] = new PointF( hfa, bounds.Height / 2 + hfb );
				points[ 1 ] = new PointF( bounds.Width + hfa, 0 + hfb );
				points[ 2 ] = new PointF( bounds.Width + hfa, bounds.Height / 2 + hfb );
				points[ 3 ] = new PointF( bounds.Width + hfa, bounds.Height + hfb );
				graphicsPath.AddLine( points[ 0 ], points[ 2 ] );
				graphicsPath.AddLine( points[ 1 ], points[ 2 ] );
				graphicsPath.AddLine( points[ 2 ], points[ 3 ] );
				return graphicsPath;
			}
			// When both sizes collapse, the result is a triangle from the left corners to the
			// middle of the right edge.
			if ( heightD <= 0 )
			{
				points[ 0 ] = new PointF( hfa, hfb );
				points[ 1 ] = new PointF( bounds.Width + hfa, bounds.Height / 2 + hfb );
				points[ 2 ] = new PointF( hfa, bounds.Height + hfb );
				graphicsPath.AddLine( points[ 0 ], points[ 1 ] );
				graphicsPath.AddLine( points[ 1 ], points[ 2 ] );
				graphicsPath.AddLine( points[ 2 ], points[ 0 ] );
				return graphicsPath;
			}
		}

		// Cases 1, 2, 3 and 4 add the hfa/hfb offset to every point. Any other type leaves every
		// point at the origin.
		int type = ShapeHost.aurq;
		switch ( type )
		{
			case 1:
			case 2:
			case 4:
				// The points run clockwise from the left corner of the upper head: the top apex,
				// the right head corner, down the right side of the shaft, around the lower head
				// to the bottom apex, and back up the left side.
				points[ 0 ] = new PointF( hfa, bounds.Height - heightD + hfb );
				points[ 1 ] = new PointF( bounds.Width / 2 + hfa, 0 + hfb );
				points[ 2 ] = new PointF( bounds.Width + hfa, bounds.Height - heightD + hfb );
				points[ 3 ] = new PointF( ( bounds.Width - widthD ) / 2 + widthD + hfa, bounds.Height - heightD + hfb );
				points[ 4 ] = new PointF( ( bounds.Width - widthD ) / 2 + widthD + hfa, heightD + hfb );
				points[ 5 ] = new PointF( bounds.Width + hfa, heightD + hfb );
				points[ 6 ] = new PointF( bounds.Width / 2 + hfa, bounds.Height + hfb );
				points[ 7 ] = new PointF( hfa, heightD + hfb );
				points[ 8 ] = new PointF( ( bounds.Width - widthD ) / 2 + hfa, heightD + hfb );
				points[ 9 ] = new PointF( ( bounds.Width - widthD ) / 2 + hfa, bounds.Height - heightD + hfb );
				break;

			// Case 3 builds exactly the same ten points as cases 1, 2 and 4.
			case 3:
				points[ 0 ] = new PointF( hfa, bounds.Height - heightD + hfb );
				points[ 1 ] = new PointF( bounds.Width / 2 + hfa, 0 + hfb );
				points[ 2 ] = new PointF( bounds.Width + hfa, bounds.Height - heightD + hfb );
				points[ 3 ] = new PointF( ( bounds.Width - widthD ) / 2 + widthD + hfa, bounds.Height - heightD + hfb );
				points[ 4 ] = new PointF( ( bounds.Width - widthD ) / 2 + widthD + hfa, heightD + hfb );
				points[ 5 ] = new PointF( bounds.Width + hfa, heightD + hfb );
				points[ 6 ] = new PointF( bounds.Width / 2 + hfa, bounds.Height + hfb );
				points[ 7 ] = new PointF( hfa, heightD + hfb );
				points[ 8 ] = new PointF( ( bounds.Width - widthD ) / 2 + hfa, heightD + hfb );
				points[ 9 ] = new PointF( ( bounds.Width - widthD ) / 2 + hfa, bounds.Height - heightD + hfb );
				break;
		}

		// The ten lines join the points in order, and CloseFigure seals the last point back to the
		// first so the outline can be filled.
		graphicsPath.AddLine( points[ 0 ], points[ 1 ] );
		graphicsPath.AddLine( points[ 1 ], points[ 2 ] );
		graphicsPath.AddLine( points[ 2 ], points[ 3 ] );
		graphicsPath.AddLine( points[ 3 ], points[ 4 ] );
		graphicsPath.AddLine( points[ 4 ], points[ 5 ] );
		graphicsPath.AddLine( points[ 5 ], points[ 6 ] );
		graphicsPath.AddLine( points[ 6 ], points[ 7 ] );
		graphicsPath.AddLine( points[ 7 ], points[ 8 ] );
		graphicsPath.AddLine( points[ 8 ], points[ 9 ] );
		graphicsPath.AddLine( points[ 9 ], points[ 0 ] );
		graphicsPath.CloseFigure();

		return graphicsPath;
	}
}
