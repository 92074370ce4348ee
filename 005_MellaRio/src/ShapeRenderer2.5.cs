/*
 * Draws a callout shape by pairing fixed geometry tables with four adjustment values from the
 * shape's Shape.ᜮ.ᜀ list. The static constructor builds the tables once for all instances. Render
 * prepares the canvas with antialiasing and resolves the adjustments. It then wraps them with the
 * tables into an sprᰤ over a 21600 x 21600 space and hands that to a ShapeRenderer. Finally it
 * draws the shape's content through the base class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;


internal class ShapeRenderer2 : ShapeRenderer6
{
	internal const Int32 NegativeLimit = (Int32)(-(1L + Int32.MaxValue));
	private static readonly Point[] vertices;
	private static readonly UInt16[] segmentInfo;
	private static readonly Point[] connectionSites;
	private static readonly ShapeGuide2[] formulas;
	private static readonly ShapeGuide[] textBoxRects;
	/// <summary>
	/// Kept between calls. Render replaces it only when the list has entries, so an empty list
	/// reuses the values from the last call that had some.
	/// </summary>
	private int[] adjustValues = new int[] { -8280, 24300, -1800, 4050 };
	
	
	internal ShapeRenderer2(RenderContext2 context, Single x, Single y, ShapeStyle style) : base(context, x, y, style)
	{
	}

	internal override void Render()
	{
		int left = (int)Shape.ᜆ();
		int top = (int)Shape.ᜦ();
		int width = (int)Shape.ᜏ();
		int height = (int)Shape.uwo();
		RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
		Canvas.__n01485efd6a05ab365aec7ee8();
		Canvas.ᜀ(SmoothingMode.AntiAlias);
		ArrayList adjustments = Shape.ᜮ.ᜀ;
		Int32 i = -8280;
		Int32 l = 24300;
		Int32 n = -1800;
		Int32 o = 4050;

		// Every entry is cast to PathCommand2, and a later entry with a repeated id overwrites the
		// earlier one. Ids outside 327 to 330 are ignored, and any id that is absent keeps the
		// default above.
		if (Shape.ᜮ.ᜀ.Count > 0)
		{
			IEnumerator enumerator = adjustments.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					PathCommand2 command = (PathCommand2)enumerator.Current;
					if (command.ᜀ() == 327)
					{
						i = Convert.ToInt32(command.ᜁ());
					}
					if (command.ᜀ() == 328)
					{
						l = Convert.ToInt32(command.ᜁ());
					}
					if (command.ᜀ() == 329)
					{
						n = Convert.ToInt32(command.ᜁ());
					}
					if (command.ᜀ() == 330)
					{
						o = Convert.ToInt32(command.ᜁ());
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
			adjustValues = new int[] { i, l, n, o };
		}

		sprᰤ geometry = new sprᰤ(vertices, segmentInfo, formulas, adjustValues, textBoxRects, 21600, 21600, int.MinValue, int.MinValue, connectionSites);
		// When Shape.ᜧ().ᜂ() is true, Color.White is passed to Shape.ᜧ().ᜀ before the
		// Shape.ᜧ().ᜀ() call that feeds the renderer.
		if (Shape.ᜧ().ᜂ())
		{
			Shape.ᜧ().ᜀ(Color.White);
		}
		ShapeRenderer renderer = new ShapeRenderer(ShapeKind.Callout1, left, top, width, height, Shape.ᜇ().ᜅ(), Shape.ᜇ().ᜃ(), Shape.ᜧ().ᜀ(), geometry);
		renderer.ᜀ((float)Shape.ᜠ());
		renderer.ᜀ(Canvas, Shape, bounds);
		base.RenderContent();
	}

	static ShapeRenderer2()
	{
		vertices = new Point[]
		{
			new Point(0, 0),
			new Point(21600, 0),
			new Point(21600, 21600),
			new Point(0, 21600),
			new Point(0, 0),
			new Point(int.MinValue, -2147483647),
			new Point(-2147483646, -2147483645)
		};
		segmentInfo = new UInt16[] { 4, 24576, 32784, 1, 43520, 32768 };
		// Four connection sites sit at the midpoints of the top, left, bottom and right edges of
		// the 21600 square.
		connectionSites = new Point[]
		{
			new Point(10800, 0),
			new Point(0, 10800),
			new Point(10800, 21600),
			new Point(21600, 10800),
			new Point(int.MinValue, -2147483647)
		};
		formulas = new ShapeGuide2[]
		{
			new ShapeGuide2(8192, 327, 0, 0),
			new ShapeGuide2(8192, 328, 0, 0),
			new ShapeGuide2(8192, 329, 0, 0),
			new ShapeGuide2(8192, 330, 0, 0),
			new ShapeGuide2(8192, 331, 0, 0),
			new ShapeGuide2(8192, 332, 0, 0),
			new ShapeGuide2(8192, 333, 0, 0),
			new ShapeGuide2(8192, 334, 0, 0)
		};
		textBoxRects = new ShapeGuide[] { new ShapeGuide(0, 0, 21600, 21600) };
	}
}
