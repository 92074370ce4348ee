/*
 * Draws a variant of the adjustable shape: the same 21600-unit square geometry and tables, but
 * with a different default first adjust value and TokenKind2.Value116 passed to the renderer. Draw
 * takes the element's bounds and enables anti-aliasing. It then overlays adjustment parameters
 * with ids 327 to 330 onto the instance's four adjust values. It builds a CustomGeometry from
 * those values and the static tables, and renders it with the element's colors and rotation before
 * the base class draws the text.
 */
using System;

///<summary>
///<para>Adjustment values:</para>
///<para> 0 : -8280, 1 : 24300, 2 : -1800, 3 : 4050.</para>
///</summary>
internal	class AlternateShapeRenderer : ShapeBase2
{	
	/// <summary>
	/// The first five vertices trace the square's corners back to the origin; the last two take
	/// coordinates one apart, counting up from Undefined.
	/// </summary>
	private static readonly System.Drawing.Point[] vertices = new System.Drawing.Point[7]
	{
		// 0
		new System.Drawing.Point( 0 , 0  ),
		// 1
		new System.Drawing.Point( 21600 , 0  ),
		// 2
		new System.Drawing.Point( 21600 , 21600  ),
		// 3
		new System.Drawing.Point( 0 , 21600  ),
		// 4
		new System.Drawing.Point( 0 , 0  ),
		// 5
		new System.Drawing.Point( AlternateShapeRenderer.Undefined , AlternateShapeRenderer.Undefined + 1 ),
		// 6
		new System.Drawing.Point( AlternateShapeRenderer.Undefined + 2 , AlternateShapeRenderer.Undefined + 3 )
	};

	private static readonly ushort[] segments = new ushort[ 6 ]
	{
		4 , 24576 , 32784 , 1 , 43520 , 32768 
	};

	/// <summary>
	/// The first four points are the edge midpoints (10800 = 21600 / 2) in top, left, bottom, right
	/// order; the fifth matches vertex 5.
	/// </summary>
	private static readonly System.Drawing.Point[] connectionPoints = new System.Drawing.Point[5]
	{
		// 0
		new System.Drawing.Point(10800,0),
			// 1
			new System.Drawing.Point(0,10800),
			// 2
			new System.Drawing.Point(10800,21600),
			// 3
			new System.Drawing.Point(21600,10800),
			// 4
			new System.Drawing.Point(AlternateShapeRenderer.Undefined,AlternateShapeRenderer.Undefined + 1)
	};

	/// <summary>
	/// Command ids run 327 to 334; Draw fills only 327 to 330 from the element.
	/// </summary>
	private static readonly PathCommand2[] commands = new PathCommand2[]{
		new PathCommand2(8192,	327,	0,							0),
		new PathCommand2(8192,	328,	0,							0),
		new PathCommand2(8192,	329,	0,							0),
		new PathCommand2(8192,	330,	0,							0),
		new PathCommand2(8192,  331,	0,							0),
		new PathCommand2(8192,  332,	0,							0),
		new PathCommand2(8192,  333,	0,							0),
		new PathCommand2(8192,  334,	0,							0),
    };

	private static readonly PathGuide[] guides = new PathGuide[]{
		new PathGuide(0,0,21600,21600)
	};

	///<summary>
	///-2147483648
	///</summary> 
	internal const int Undefined = -2147483648;
	
	
	/// <summary>
	/// The field is per instance: values written by one Draw persist into later calls whose
	/// adjustment list is empty.
	/// </summary>
	private int[] adjustValues = new int[]{-8280,24300,-1800,4050	};

	internal AlternateShapeRenderer(IGraphicsCanvas graphics, float offsetX, float offsetY, DiagramElement shape) : base (graphics, offsetX, offsetY, shape) 
	{ 
	}
	internal override void Draw()
	{
		
		// Casting truncates toward zero, so a width of 99.9 becomes 99 for both the geometry and
		// rect.
		int x = (int)this.element.X();
		int y = (int)this.element.Y();
		int nWidth = (int)this.element.Width();
		int nHeight = (int)this.element.Height();
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(x,y ,nWidth,nHeight);
		this.canvas.GetSmoothingMode();
		this.canvas.SetSmoothingMode( System.Drawing.Drawing2D.SmoothingMode.AntiAlias );
		

		//调整值

		System.Collections.ArrayList arrayList = this.element.Controller.Adjustments;
		int int_v0 = -8280;
		int int_v1 = 24300;
		int int_v2 = -1800;
		int int_v3 = 4050;
		
		// If the list is non-empty but contains none of ids 327 to 330, this still resets the
		// array to the local defaults.
		if(this.element.Controller.Adjustments.Count > 0)
		{
			// The foreach casts every entry to ShapeParameter and throws InvalidCastException on
			// any other type; for a duplicated id the later entry's value is kept.
			foreach(ShapeParameter temp in arrayList)
			{
				if( temp.GetId() == 327 )
				{
					// Fractional values are rounded to even, so 3.5 becomes 4 and 2.5 becomes 2;
					// unconvertible or out-of-range values throw.
					int_v0 = System.Convert.ToInt32( temp.GetValue() );
				}
				if( temp.GetId() == 328 )
				{
					int_v1 = System.Convert.ToInt32( temp.GetValue() );
				}
				if( temp.GetId() == 329 )
				{
					int_v2 = System.Convert.ToInt32( temp.GetValue() );
				}
				if( temp.GetId() == 330 )
				{
					int_v3 = System.Convert.ToInt32( temp.GetValue() );
				}
			}

			this.adjustValues = new int[]{int_v0,int_v1,  int_v2 ,int_v3} ;
		}



		CustomGeometry geometry = new CustomGeometry( vertices , segments , commands , this.adjustValues , guides , 21600 , 21600 , AlternateShapeRenderer.Undefined , AlternateShapeRenderer.Undefined ,connectionPoints );//路径
		// The color must be set first because the ShapeRenderer2 constructor below takes
		// Sizer().GetColor() as an argument.
		if (this.element.Sizer().IsEmpty())
		{
			this.element.Sizer().SetColor(System.Drawing.Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value116, x  ,y ,nWidth,nHeight  ,element.Spacer().GetColor() ,element.Spacer().GetWidth() ,element.Sizer().GetColor() ,geometry);
		// Rotation is set on the renderer before Draw, which then receives the unrotated rect.
		renderer.SetRotation(element.Rotation());
		renderer.Draw( this.canvas , this.element , rect );

		// Text is drawn last, after the shape is on the canvas.
		base.DrawText();
	}
}
