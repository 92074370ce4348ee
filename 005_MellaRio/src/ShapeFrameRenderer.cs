/*
 * Draws a shape through a general-purpose geometry renderer. Static vertex, segment and formula
 * tables describe the shape in a 21600 by 21600 space, and one adjustment value is taken from the
 * host's parameters. The renderer is given the host's line and fill settings before it draws into
 * the host's bounds.
 */
using System;
using System.Collections;
using System.Drawing;

class ShapeFrameRenderer : ShapeBase
{

	internal ShapeFrameRenderer(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
	{
	}

	internal const int UnsetValue = -2147483648;

	private static readonly System.Drawing.Point[] Vertices = new System.Drawing.Point[]{
		new System.Drawing.Point(0, 0), 
		new System.Drawing.Point(int.MinValue, 0),
		new System.Drawing.Point(-2147483647, 5400), 
		new System.Drawing.Point(-2147483647, 10800),
		new System.Drawing.Point(-2147483647, 16200), 
		new System.Drawing.Point(-2147483646, 21600), 
		new System.Drawing.Point(21600, 21600)};

	private static readonly ushort[] SegmentInfo = { 8194, 32768 };
    
	private static readonly PathCommand2[] Formulas = { 
		new PathCommand2(8193, 327, 1, 2),
		new PathCommand2(8192, 327, 0, 0), 
		new PathCommand2(8193, 1027, 1, 2), 
		new PathCommand2(8192, 327, 21600, 0)};

	/// <summary>
	/// Holds one adjustment value and is replaced on every draw.
	/// </summary>
	private int[] adjustValues = new int[1];

	private static readonly System.Drawing.Point[] Handles = new System.Drawing.Point[0];

	internal override void __n5feceb66ffc86f38d952786c()
	{
		// The bounds are truncated to integers before the rectangle and the renderer are built.
		int num = (int)ShapeHost.ausp();
		int num2 = (int)ShapeHost.ausr();
		int num3 = (int)ShapeHost.ausm();
		int num4 = (int)ShapeHost.auso();
		RectangleF rect = new RectangleF((float)num, (float)num2, (float)num3, (float)num4);

		int x = 0;
		ArrayList agss = ShapeHost.ausc.agss;
		// Only the first parameter is checked. When it is missing or its xzf() is not 327, the
		// same id used in Formulas, the adjustment stays 0.
		if (agss.Count>0 && ((ShapeParameter)agss[0]).xzf()== 327)
			x = Convert.ToInt32(((ShapeParameter)agss[0]).xze());

		this.adjustValues = new int[]
		{
			x
		};

		// The 21600 by 21600 arguments give the coordinate space of the Vertices table. No
		// connection points are passed, and Handles is empty.
		ShapeGeometry shapeGeometry = new ShapeGeometry(Vertices, SegmentInfo, Formulas, this.adjustValues, (PointPair[])null, 21600, 21600, -2147483648, -2147483648, Handles);
		ShapeRenderer6 shapeRenderer = new ShapeRenderer6(ShapeKind3.Triangle, num, num2, num3, num4, ShapeHost.ausx().ayei(), ShapeHost.ausx().ayem(), ShapeHost.ausw().xza(), shapeGeometry);


        // These three settings are applied before the final call, which is given the canvas, host
        // and rectangle.
        shapeRenderer.amyq((float)ShapeHost.aust());
        shapeRenderer.amyq(ShapeHost.autp());
        shapeRenderer.amyt(ShapeHost.autn());

		shapeRenderer.amyq(Canvas, ShapeHost, rect);
	}
}
