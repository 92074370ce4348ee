/*
 * Draws a callout preset. It reads four host values as left, top, width and height, sets up
 * Canvas2 with antialiasing, and lays any host adjustment values over the defaults. It then builds
 * a PathDefinition from the shared static tables on a 21600 by 21600 grid. Finally it wraps that
 * in a PresetShape, which is rotated and drawn into the bounds before the base helper runs.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial class Callout1Shape : ShapeBase2
{
	internal const int IntMinimum = -2147483648;

	/// <summary>
	/// Static tables are filled once in the static constructor and shared by every instance. Only
	/// adjustValues changes per instance.
	/// </summary>
	private static readonly Point[] PathVertices;

	private static readonly ushort[] PathSegments;

	private static readonly Point[] ConnectionPoints;

	private static readonly GuideDefinition[] Guides;

	private static readonly ConnectionSite[] TextRectangles;

	/// <summary>
	/// Starts as the same defaults the draw method uses. It is replaced only when the host supplies
	/// at least one adjustment.
	/// </summary>
	private int[] adjustValues = new int[4]
	{
		-8280,
		24300,
		-1800,
		4050
	};

	internal Callout1Shape(RenderContext A_0, float A_1, float A_2, ShapeStyle2 A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		int left = (int)ShapeHost.atks();
		int top = (int)ShapeHost.atku();
		int width = (int)ShapeHost.atkp();
		int height = (int)ShapeHost.atkr();
		RectangleF optRect = new RectangleF(left, top, width, height);
		Canvas2.__n4ec9599fc203d176a301536c();
		Canvas2.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		// Each entry's xdo() key picks a slot: 327 to first, 328 to second, 329 to third, 330 to
		// fourth. Other keys are ignored, a repeated key keeps its last value, and Convert.ToInt32
		// throws on values it cannot convert.
		ArrayList adjustments = ShapeHost.atkf.afrr;
		int adjust1 = -8280;
		int adjust2 = 24300;
		int adjust3 = -1800;
		int adjust4 = 4050;
		if (adjustments.Count > 0)
		{
			foreach (AdjustValue2 item in adjustments)
			{
				switch (item.xdo())
				{
				case 327:
					adjust1 = Convert.ToInt32(item.xdn());
					break;
				case 328:
					adjust2 = Convert.ToInt32(item.xdn());
					break;
				case 330:
					adjust4 = Convert.ToInt32(item.xdn());
					break;
				case 329:
					adjust3 = Convert.ToInt32(item.xdn());
					break;
				}
			}
			// Slots without a matching key keep their defaults. For example, only key 328 = 20000
			// gives { -8280, 20000, -1800, 4050 }.
			adjustValues = new int[4] { adjust1, adjust2, adjust3, adjust4 };
		}
		PathDefinition geometry = new PathDefinition(PathVertices, PathSegments, Guides, adjustValues, TextRectangles, 21600L, 21600L, int.MinValue, int.MinValue, ConnectionPoints);
		if (ShapeHost.atkx().xdk())
		{
			// This runs before xdi() is read for the PresetShape below, so the order matters.
			ShapeHost.atkx().xdi(Color.White);
		}
		PresetShape obj = new PresetShape(ShapeKind4.Callout1, left, top, width, height, ShapeHost.atkq().awvi(), ShapeHost.atkq().awvm(), ShapeHost.atkx().xdi(), geometry);
		obj.Rotation((float)ShapeHost.atkv());
		obj.Draw(Canvas2, ShapeHost, optRect);
		__n6b86b273ff34fce19d6b804e();
	}

	static Callout1Shape()
	{
		PathVertices = new Point[7]
		{
			new Point(0, 0),
			new Point(21600, 0),
			new Point(21600, 21600),
			new Point(0, 21600),
			new Point(0, 0),
			new Point(int.MinValue, -2147483647),
			new Point(-2147483646, -2147483645)
		};
		PathSegments = new ushort[6] { 4, 24576, 32784, 1, 43520, 32768 };
		ConnectionPoints = new Point[5]
		{
			new Point(10800, 0),
			new Point(0, 10800),
			new Point(10800, 21600),
			new Point(21600, 10800),
			new Point(int.MinValue, -2147483647)
		};
		// Keys 327 to 330 here match the adjustment keys read in the draw method.
		Guides = new GuideDefinition[8]
		{
			new GuideDefinition(8192, 327, 0, 0),
			new GuideDefinition(8192, 328, 0, 0),
			new GuideDefinition(8192, 329, 0, 0),
			new GuideDefinition(8192, 330, 0, 0),
			new GuideDefinition(8192, 331, 0, 0),
			new GuideDefinition(8192, 332, 0, 0),
			new GuideDefinition(8192, 333, 0, 0),
			new GuideDefinition(8192, 334, 0, 0)
		};
		TextRectangles = new ConnectionSite[1]
		{
			new ConnectionSite(0, 0, 21600, 21600)
		};
	}
}
