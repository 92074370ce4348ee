/*
 * Builds the closed outline of a single-headed vertical arrow from the bounds and up to two
 * adjustment values scaled by 1/21600: one sets the shaft inset on each side, the other the shaft
 * length. ShapeHost.aurq picks the direction: types 1 and 4 point down, 2 and 3 point up, and any
 * other value leaves all seven points at the origin. Points are placed relative to bounds.X and
 * bounds.Y. When the shaft width comes out zero or negative, the method may return a few open
 * lines or a triangle instead of the seven-point outline.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;



internal class TabShape2 : ShapeBase
{
	/// <summary>
	///   Creates an instance of AutoShape type.
	/// </summary>
	internal TabShape2( RenderContext context, float offsetX, float offsetY, ShapeStyle style )
		: base( context, offsetX, offsetY, style )
	{
	}

	/// <summary>
	///   Returns the graphics path to represent the Autoshape object.
	/// </summary>
	/// <returns>Returns the graphicsPath.</returns>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c( RectangleF bounds )
	{
		// heightD is the shaft length along the vertical and widthD is the shaft width; the head
		// takes the remaining bounds.Height - heightD.
		float heightD = 1f;
		float widthD = 1f;
		PointF[] points = new PointF[ 7 ];
		GraphicsPath graphicsPath = new GraphicsPath();
		int adjCount = ShapeHost.ausc.agss.Count;
		if ( adjCount == 1 )
		{
			// A single value that does not report 327 sets the shaft width and keeps the default
			// length; one that reports 327 sets the length and keeps the default width.
			if ( ( ( ShapeParameter )ShapeHost.ausc.agss[ 0 ] ).xzf() != 327 )
			{
				widthD = bounds.Width - ( 2 * ( Convert.ToSingle( ( ( ShapeParameter )ShapeHost.ausc.agss[ 0 ] ).xze() ) / 21600f ) * bounds.Width );
				heightD = bounds.Height * 0.74819446f;
			}
			else
			{
				heightD = ( Convert.ToSingle( ( ( ShapeParameter )ShapeHost.ausc.agss[ 0 ] ).xze() ) / 21600f ) * bounds.Height;
				widthD = bounds.Width - ( 2 * ( bounds.Width * 0.24842593f ) );
			}
		}
		else if ( adjCount == 2 )
		{
			// With two adjustments, index 1 sets the width and index 0 sets the length.
			widthD = bounds.Width - ( 2 * ( Convert.ToSingle( ( ( ShapeParameter )ShapeHost.ausc.agss[ 1 ] ).xze() ) / 21600f ) * bounds.Width );
			heightD = Convert.ToSingle( ( ( ShapeParameter )ShapeHost.ausc.agss[ 0 ] ).xze() ) / 21600f * bounds.Height;
		}
		else
		{
			// Example with no adjustments on bounds 0, 0, 100, 200: heightD = 149.64 and widthD =
			// 100 - 49.69 = 50.31, so the shaft spans x 24.84 to 75.16.
			heightD = bounds.Height * 0.74819446f;
			widthD = bounds.Width - ( 2 * ( bounds.Width * 0.24842593f ) );
		}

		if ( widthD <= 0 )
		{
			// A shaft at full height with no width gives a top edge plus a line from its middle to
			// the bottom centre, left open without CloseFigure.
			if ( heightD == bounds.Height )
			{
				points[ 0 ] = new PointF( bounds.X, bounds.Y );
				points[ 1 ] = new PointF( bounds.X + bounds.Width / 2, bounds.Y );
				points[ 2 ] = new PointF( bounds.Width + bounds.X, bounds.Y );
				points[ 3 ] = new PointF( bounds.Width / 2 + bounds.X, bounds.Height + bounds.Y );
				graphicsPath.AddLine( points[ 0 ], points[ 1 ] );
				graphicsPath.AddLine( points[ 1 ], points[ 2 ] );
				graphicsPath.AddLine( points[ 1 ], points[ 3 ] );
				return graphicsPath;
			}
			// With no shaft at all, the result is a triangle from the top centre to the bottom
			// corners, whatever the type.
			if ( heightD <= 0 )
			{
				points[ 0 ] = new PointF( bounds.Width / 2 + bounds.X, bounds.Y );
				points[ 1 ] = new PointF( bounds.Width + bounds.X, bounds.Height + bounds.Y );
				points[ 2 ] = new PointF( bounds.X, bounds.Height + bounds.Y );
				graphicsPath.AddLine( points[ 0 ], points[ 1 ] );
				graphicsPath.AddLine( points[ 1 ], points[ 2 ] );
				graphicsPath.AddLine( points[ 2 ], points[ 0 ] );
				return graphicsPath;
			}
		}

		int type = ShapeHost.aurq;
		switch ( type )
		{
			case 1:
			case 4:
				// Pointing down, the shaft runs from the top edge to heightD, then the head widens
				// to the full width and narrows to the bottom centre; in the example above the
				// head base sits at y 149.64 and the apex at (50, 200).
				points[ 0 ] = new PointF( ( bounds.Width - widthD ) / 2 + bounds.X, bounds.Y );
				points[ 1 ] = new PointF( ( bounds.Width - widthD ) / 2 + widthD + bounds.X, bounds.Y );
				points[ 2 ] = new PointF( ( bounds.Width - widthD ) / 2 + widthD + bounds.X, heightD + bounds.Y );
				points[ 3 ] = new PointF( bounds.Width + bounds.X, heightD + bounds.Y );
				points[ 4 ] = new PointF( bounds.Width / 2 + bounds.X, bounds.Height + bounds.Y );
				points[ 5 ] = new PointF( bounds.X, heightD + bounds.Y );
				points[ 6 ] = new PointF( ( bounds.Width - widthD ) / 2 + bounds.X, heightD + bounds.Y );
				break;
			case 2:
			case 3:
				// Pointing up, the apex sits at the top centre, the head base at bounds.Height -
				// heightD, and the shaft runs down to the bottom edge.
				points[ 0 ] = new PointF( bounds.X, bounds.Height - heightD + bounds.Y );
				points[ 1 ] = new PointF( bounds.Width / 2 + bounds.X, bounds.Y );
				points[ 2 ] = new PointF( bounds.Width + bounds.X, bounds.Height - heightD + bounds.Y );
				points[ 3 ] = new PointF( ( bounds.Width - widthD ) / 2 + widthD + bounds.X, bounds.Height - heightD + bounds.Y );
				points[ 4 ] = new PointF( ( bounds.Width - widthD ) / 2 + widthD + bounds.X, bounds.Height + bounds.Y );
				points[ 5 ] = new PointF( ( bounds.Width - widthD ) / 2 + bounds.X, bounds.Height + bounds.Y );
				points[ 6 ] = new PointF( ( bounds.Width - widthD ) / 2 + bounds.X, bounds.Height - heightD + bounds.Y );
				break;
		}

		// The seven lines join the points in order and are closed back to the first point so the
		// outline can be filled.
		graphicsPath.AddLine( points[ 0 ], points[ 1 ] );
		graphicsPath.AddLine( points[ 1 ], points[ 2 ] );
		graphicsPath.AddLine( points[ 2 ], points[ 3 ] );
		graphicsPath.AddLine( points[ 3 ], points[ 4 ] );
		graphicsPath.AddLine( points[ 4 ], points[ 5 ] );
		graphicsPath.AddLine( points[ 5 ], points[ 6 ] );
		graphicsPath.AddLine( points[ 6 ], points[ 0 ] );
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

}
