/*
 * Draws one arc shape. The draw override reads the host's bounds, prepares the canvas, merges any
 * host parameters numbered 327 to 334 into eight adjust values, and wraps them with the static
 * tables in a ShapeGeometry that a ShapeRenderer6 of kind Arc draws. The vertex, segment, formula,
 * text-rectangle and connection tables are built once in the static constructor and shared by
 * every instance. adjustValues belongs to each instance and is replaced on any draw that finds
 * parameters.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcShape : ShapeBase
{
	/// <summary>
	/// Equals int.MinValue, the same literal passed twice to ShapeGeometry in the draw method.
	/// </summary>
	internal const int Unset = -2147483648;

	private static readonly Point[] vertices;

	private static readonly ushort[] segments;

	private static readonly Point[] connectionPoints;

	private static readonly PathCommand2[] formulas;

	private static readonly PointPair[] textRectangles;

	/// <summary>
	/// These match the local defaults in the draw method. A draw with no parameters, or with
	/// parameters that set none of 327 to 334, therefore gives the same geometry.
	/// </summary>
	private int[] adjustValues = new int[]
	{
		23400,
		24400,
		25200,
		21600,
		25200,
		4050,
		23400,
		4050
	};

	internal ArcShape(RenderContext context, float width, float height, ShapeStyle style)
		: base(context, width, height, style)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		// The int cast truncates each bound, so a position of 12.9 becomes 12 and rect holds only
		// whole values.
		int left = (int)this.ShapeHost.ausp();
		int top = (int)this.ShapeHost.ausr();
		int width = (int)this.ShapeHost.ausm();
		int height = (int)this.ShapeHost.auso();
		RectangleF rect = new RectangleF((float)left, (float)top, (float)width, (float)height);
		this.Canvas.__n8527a891e224136950ff32ca();
		this.Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		ArrayList parameters = this.ShapeHost.ausc.agss;
		int adjust1 = 23400;
		int adjust2 = 24400;
		int adjust3 = 25200;
		int adjust4 = 21600;
		int adjust5 = 25200;
		int adjust6 = 4050;
		int adjust7 = 23400;
		int adjust8 = 4050;
		// With no parameters the field keeps whatever an earlier draw stored. With any parameters
		// it is rebuilt from the defaults above, so overrides from a previous draw do not carry
		// over.
		if (this.ShapeHost.ausc.agss.Count > 0)
		{
			IEnumerator enumerator = parameters.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					ShapeParameter parameter = (ShapeParameter)enumerator.Current;
					// The checks are not exclusive and the loop runs to the end, so if one number
					// appears twice the last value wins.
					if (parameter.xzf() == 327)
					{
						adjust1 = Convert.ToInt32(parameter.xze());
					}
					if (parameter.xzf() == 328)
					{
						adjust2 = Convert.ToInt32(parameter.xze());
					}
					if (parameter.xzf() == 329)
					{
						adjust3 = Convert.ToInt32(parameter.xze());
					}
					if (parameter.xzf() == 330)
					{
						adjust4 = Convert.ToInt32(parameter.xze());
					}
					if (parameter.xzf() == 331)
					{
						adjust5 = Convert.ToInt32(parameter.xze());
					}
					if (parameter.xzf() == 332)
					{
						adjust6 = Convert.ToInt32(parameter.xze());
					}
					if (parameter.xzf() == 333)
					{
						adjust7 = Convert.ToInt32(parameter.xze());
					}
					if (parameter.xzf() == 334)
					{
						adjust8 = Convert.ToInt32(parameter.xze());
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			int[] array = new int[8];
			array[0] = adjust1;
			array[1] = adjust2;
			array[2] = adjust3;
			array[3] = adjust4;
			array[4] = adjust5;
			array[5] = adjust6;
			array[6] = adjust7;
			array[7] = adjust8;
			this.adjustValues = array;
		}
		// The 21600 by 21600 grid matches the vertex and connection-point tables, whose edges lie
		// at 0 and 21600 and whose midpoints lie at 10800.
		ShapeGeometry geometry = new ShapeGeometry(ArcShape.vertices, ArcShape.segments, ArcShape.formulas, this.adjustValues, ArcShape.textRectangles, 21600, 21600, -2147483648, -2147483648, ArcShape.connectionPoints);
		if (this.ShapeHost.ausw().xzb())
		{
			this.ShapeHost.ausw().xyz(Color.White);
		}
		ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind3.Arc, left, top, width, height, this.ShapeHost.ausx().ayei(), this.ShapeHost.ausx().ayem(), this.ShapeHost.ausw().xza(), geometry);
		renderer.amyq((float)this.ShapeHost.aust());
		renderer.amyq(this.Canvas, this.ShapeHost, rect);
		base.__n6b86b273ff34fce19d6b804e();
	}

	static ArcShape()
	{
		ArcShape.vertices = new Point[]
		{
			new Point(0, 0),
			new Point(21600, 0),
			new Point(21600, 21600),
			new Point(0, 21600),
			new Point(0, 0),
			new Point(-2147483648, -2147483647),
			new Point(-2147483646, -2147483645),
			new Point(-2147483644, -2147483643),
			new Point(-2147483642, -2147483641),
			new Point(-2147483642, 0),
			new Point(-2147483642, 21600)
		};
		ArcShape.segments = new ushort[]
		{
			4,
			24576,
			32784,
			3,
			43520,
			32768,
			1,
			43520,
			32803
		};
		ArcShape.connectionPoints = new Point[]
		{
			new Point(10800, 0),
			new Point(0, 10800),
			new Point(10800, 21600),
			new Point(21600, 10800),
			new Point(-2147483648, -2147483647)
		};
		ArcShape.formulas = new PathCommand2[]
		{
			new PathCommand2(8192, 327, 0, 0),
			new PathCommand2(8192, 328, 0, 0),
			new PathCommand2(8192, 329, 0, 0),
			new PathCommand2(8192, 330, 0, 0),
			new PathCommand2(8192, 331, 0, 0),
			new PathCommand2(8192, 332, 0, 0),
			new PathCommand2(8192, 333, 0, 0),
			new PathCommand2(8192, 334, 0, 0)
		};
		ArcShape.textRectangles = new PointPair[]
		{
			new PointPair(0, 0, 21600, 21600)
		};
	}
}
