/*
 * Draws the shape by passing fixed outline tables and one adjustment value to ShapeRenderer6
 * rather than building a path itself. The static constructor fills the shared tables once, on a
 * 21600 by 21600 grid. Each draw call reads the host's position and size, picks the adjustment,
 * wraps everything in a ShapeGeometry and renders it onto Canvas with antialiasing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;



internal partial class DrawingShape : ShapeBase
{
	internal const int UnsetValue = int.MinValue;

	private static readonly Point[] vertices;

	private static readonly ushort[] segments;

	private static readonly Point[] connectionPoints;

	private static readonly PathCommand2[] formulas;

	private static readonly PointPair[] textRectangles;



	internal DrawingShape( RenderContext context, float offsetX, float offsetY, ShapeStyle style )
		: base( context, offsetX, offsetY, style )
	{
	}

	/// <summary>
	/// This array is replaced on every draw call, so the initial 1800 only matters before the first
	/// call.
	/// </summary>
	private int[] adjustValues = new int[] 
		{
			1800
		};

	internal override void __n5feceb66ffc86f38d952786c()
	{   
		ShapeGeometry bezierArray;
		// The host's position and size are cast to int, so any fraction is dropped before the
		// rectangle is built.
		int ix = ( int )ShapeHost.ausp();
		int iy = ( int )ShapeHost.ausr();
		int iWidth = ( int )ShapeHost.ausm();
		int iHeight = ( int )ShapeHost.auso();
		RectangleF r = new RectangleF( ix, iy, iWidth, iHeight );
		Canvas.__n8527a891e224136950ff32ca();
		Canvas.__n5feceb66ffc86f38d952786c( SmoothingMode.AntiAlias );
		int count = ShapeHost.ausc.agss.Count;
		// The first parameter's value, rounded by Convert.ToInt32, becomes the single adjustment;
		// with no parameters the default of 1800 is used again.
		if ( count > 0 )
		{
			int num = Convert.ToInt32( ( ( ShapeParameter )ShapeHost.ausc.agss[ 0 ] ).xze() );
			this.adjustValues = new int[] 
				{
					num
				};
		}
		else
		{
			this.adjustValues = new int[] 
				{
					1800
				};
		}
		// The 21600 extents match the grid the static tables are written in, and the two
		// int.MinValue arguments equal UnsetValue.
		bezierArray = new ShapeGeometry( vertices, segments, formulas, adjustValues, textRectangles, 21600, 21600, int.MinValue, int.MinValue, connectionPoints );
		if ( ShapeHost.ausw().xzb() )
		{
			ShapeHost.ausw().xyz( Color.White );
		}
		ShapeRenderer6 s = new ShapeRenderer6( ShapeKind3.LeftBracket, ix, iy, iWidth, iHeight, ShapeHost.ausx().ayei(), ShapeHost.ausx().ayem(), ShapeHost.ausw().xza(), bezierArray );
		// The single-argument amyq call, which takes the host's aust() value, comes before the
		// call that draws onto Canvas.
		s.amyq( ( float )ShapeHost.aust() );
		s.amyq( Canvas, ShapeHost, r );
	}
	/// <summary>
	/// This runs once per type, so every instance shares the same five tables.
	/// </summary>
	static DrawingShape()
	{
		// Points 8 to 16 repeat points 0 to 7, preceded by an extra (21600, 0).
		Point[] array = new Point[ 17 ];

		array[ 0 ] = new Point( 21600, 0 );
		array[ 1 ] = new Point( 10800, 0 );
		array[ 2 ] = new Point( 0, -2147483645 );
		array[ 3 ] = new Point( 0, -2147483647 );
		array[ 4 ] = new Point( 0, -2147483646 );
		array[ 5 ] = new Point( 0, -2147483644 );
		array[ 6 ] = new Point( 10800, 21600 );
		array[ 7 ] = new Point( 21600, 21600 );
		array[ 8 ] = new Point( 21600, 0 );
		array[ 9 ] = new Point( 21600, 0 );
		array[ 10 ] = new Point( 10800, 0 );
		array[ 11 ] = new Point( 0, -2147483645 );
		array[ 12 ] = new Point( 0, -2147483647 );
		array[ 13 ] = new Point( 0, -2147483646 );
		array[ 14 ] = new Point( 0, -2147483644 );
		array[ 15 ] = new Point( 10800, 21600 );
		array[ 16 ] = new Point( 21600, 21600 );

		vertices = array;

		segments = new ushort[] 
		{
			8193,
			1,
			8193,
			1,
			24576,
			32788,
			8193,
			1,
			8193,
			32768
		};

		connectionPoints = new Point[] 
		{
			new Point( 21600, 0 ),
			new Point( 0, 10800 ),
			new Point( 21600, 21600 )
		};

		formulas = new PathCommand2[] 
	        {
		        new PathCommand2( 8193, 327, 1, 2 ),
		        new PathCommand2( 8192, 327, 0, 0 ),
		        new PathCommand2( 32768, 21600, 0, 327 ),
		        new PathCommand2( 8192, 1024, 0, 0 ),
		        new PathCommand2( 32768, 21600, 0, 1024 )
	        };

		textRectangles = new PointPair[] 
		{
			new PointPair
			(
				new Point( 6350, -2147483645 ),
				new Point( 21600, -2147483644 )
			)
		};
	}
}
