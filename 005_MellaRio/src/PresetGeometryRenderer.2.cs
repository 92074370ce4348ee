/*
 * Draws an outline whose geometry comes entirely from static tables built once in the static
 * constructor, laid out in a 21600 by 21600 coordinate space. Draw picks two adjust values from
 * the path commands in fib.ᜮ.ᜀ and stores them in adjustValues. It passes them with the tables to
 * a new ShapeGeometry, and a ShapeRenderer then receives that geometry, the pixel bounds and the
 * pen and fill settings, and paints into fhx. The adjust values persist between calls, so a call
 * without commands reuses the last stored pair.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetGeometryRenderer : ShapeBase2
{
	/// <summary>
	/// Has the same value that Draw passes twice to ShapeGeometry after the 21600 extents.
	/// </summary>
	internal const int UnlimitedValue = int.MinValue;

	private static readonly Point[] vertices;

	private static readonly ushort[] segmentInfo;

	private static readonly Point[] connectionPoints;

	private static readonly GeometryGuide[] guides;

	private static readonly PointPair[] textRectangles;

	/// <summary>
	/// Replaced only when Draw finds path commands. Otherwise it keeps 1350 and 25920, or a
	/// previous call's result.
	/// </summary>
	private int[] adjustValues = new int[2] { 1350, 25920 };

	internal PresetGeometryRenderer(RenderContext context, float x, float y, ShapeProperties properties)
		: base(context, x, y, properties)
	{
	}

	internal override void Draw()
	{
		// Bounds are truncated toward zero, so 10.7 becomes 10 and a width of 99.9 becomes 99;
		// rect is built from these truncated values.
		int x = (int)fib.ᜆ();
		int y = (int)fib.ᜦ();
		int width = (int)fib.ᜏ();
		int height = (int)fib.uya();
		RectangleF rect = new RectangleF(x, y, width, height);
		fhx.__n01485efd6a05ab365aec7ee8();
		fhx.ᜀ(SmoothingMode.AntiAlias);
		int firstAdjust = 0;
		int secondAdjust = 0;
		if (fib.ᜮ.ᜀ.Count > 0)
		{
			int count = fib.ᜮ.ᜀ.Count;
			switch (count)
			{
			// With one command, code 327 sets the first value and 328 the second, and the other
			// value keeps its default. Any other code leaves both at 0, so {0, 0} is stored.
			case 1:
				if (((PathCommand)fib.ᜮ.ᜀ[0]).ᜀ() == 327)
				{
					firstAdjust = Convert.ToInt32(((PathCommand)fib.ᜮ.ᜀ[0]).ᜁ());
					secondAdjust = 25920;
				}
				else if (((PathCommand)fib.ᜮ.ᜀ[0]).ᜀ() == 328)
				{
					firstAdjust = 1350;
					secondAdjust = Convert.ToInt32(((PathCommand)fib.ᜮ.ᜀ[0]).ᜁ());
				}
				break;
			case 2:
				// Only these ordered code pairs are read. 327 followed by 329 keeps the second
				// default, and 328 followed by 329 takes the second value from the first command.
				// Any other pair leaves both values at 0.
				if (((PathCommand)fib.ᜮ.ᜀ[0]).ᜀ() == 327 && ((PathCommand)fib.ᜮ.ᜀ[1]).ᜀ() == 328)
				{
					firstAdjust = Convert.ToInt32(((PathCommand)fib.ᜮ.ᜀ[0]).ᜁ());
					secondAdjust = Convert.ToInt32(((PathCommand)fib.ᜮ.ᜀ[1]).ᜁ());
				}
				else if (((PathCommand)fib.ᜮ.ᜀ[0]).ᜀ() == 327 && ((PathCommand)fib.ᜮ.ᜀ[1]).ᜀ() == 329)
				{
					firstAdjust = Convert.ToInt32(((PathCommand)fib.ᜮ.ᜀ[0]).ᜁ());
					secondAdjust = 25920;
				}
				else if (((PathCommand)fib.ᜮ.ᜀ[0]).ᜀ() == 328 && ((PathCommand)fib.ᜮ.ᜀ[1]).ᜀ() == 329)
				{
					firstAdjust = 1350;
					secondAdjust = Convert.ToInt32(((PathCommand)fib.ᜮ.ᜀ[0]).ᜁ());
				}
				break;
			// Three or more commands fall back to both defaults.
			default:
				firstAdjust = 1350;
				secondAdjust = 25920;
				break;
			}
			// A new array is stored, so this call's pair also serves later calls that have no
			// commands.
			adjustValues = new int[2] { firstAdjust, secondAdjust };
		}
		// Every instance shares the same tables; only adjustValues differs between draws.
		ShapeGeometry geometry = new ShapeGeometry(vertices, segmentInfo, guides, adjustValues, textRectangles, 21600, 21600, int.MinValue, int.MinValue, connectionPoints);
		// When this check on the fill settings is true, the fill colour is set to White before the
		// renderer reads it through fib.ᜧ().ᜀ().
		if (fib.ᜧ().ᜂ())
		{
			fib.ᜧ().ᜀ(Color.White);
		}
		ShapeRenderer renderer = new ShapeRenderer(ShapeType.ᝪ, x, y, width, height, fib.ᜇ().ᜅ(), fib.ᜇ().ᜃ(), fib.ᜧ().ᜀ(), geometry);
		renderer.ᜀ((float)fib.ᜠ());
		renderer.ᜀ(fhx, fib, rect);
		base.ᜁ();
	}

	/// <summary>
	/// Runs once, before the type is first used. Every table is filled here and never reassigned
	/// afterwards.
	/// </summary>
	static PresetGeometryRenderer()
	{
		// Of the 117 points, all but the last six have coordinates between 0 and 21600. The last
		// six are built from values at and just above int.MinValue.
		vertices = new Point[117]
		{
			new Point(1930, 7160),
			new Point(1530, 4490),
			new Point(3400, 1970),
			new Point(5270, 1970),
			new Point(5860, 1950),
			new Point(6470, 2210),
			new Point(6970, 2600),
			new Point(7450, 1390),
			new Point(8340, 650),
			new Point(9340, 650),
			new Point(10004, 690),
			new Point(10710, 1050),
			new Point(11210, 1700),
			new Point(11570, 630),
			new Point(12330, 0),
			new Point(13150, 0),
			new Point(13840, 0),
			new Point(14470, 460),
			new Point(14870, 1160),
			new Point(15330, 440),
			new Point(16020, 0),
			new Point(16740, 0),
			new Point(17910, 0),
			new Point(18900, 1130),
			new Point(19110, 2710),
			new Point(20240, 3150),
			new Point(21060, 4580),
			new Point(21060, 6220),
			new Point(21060, 6720),
			new Point(21000, 7200),
			new Point(20830, 7660),
			new Point(21310, 8460),
			new Point(21600, 9450),
			new Point(21600, 10460),
			new Point(21600, 12750),
			new Point(20310, 14680),
			new Point(18650, 15010),
			new Point(18650, 17200),
			new Point(17370, 18920),
			new Point(15770, 18920),
			new Point(15220, 18920),
			new Point(14700, 18710),
			new Point(14240, 18310),
			new Point(13820, 20240),
			new Point(12490, 21600),
			new Point(11000, 21600),
			new Point(9890, 21600),
			new Point(8840, 20790),
			new Point(8210, 19510),
			new Point(7620, 20000),
			new Point(7930, 20290),
			new Point(6240, 20290),
			new Point(4850, 20290),
			new Point(3570, 19280),
			new Point(2900, 17640),
			new Point(1300, 17600),
			new Point(480, 16300),
			new Point(480, 14660),
			new Point(480, 13900),
			new Point(690, 13210),
			new Point(1070, 12640),
			new Point(380, 12160),
			new Point(0, 11210),
			new Point(0, 10120),
			new Point(0, 8590),
			new Point(840, 7330),
			new Point(1930, 7160),
			new Point(1930, 7160),
			new Point(1950, 7410),
			new Point(2040, 7690),
			new Point(2090, 7920),
			new Point(6970, 2600),
			new Point(7200, 2790),
			new Point(7480, 3050),
			new Point(7670, 3310),
			new Point(11210, 1700),
			new Point(11130, 1910),
			new Point(11080, 2160),
			new Point(11030, 2400),
			new Point(14870, 1160),
			new Point(14720, 1400),
			new Point(14640, 1720),
			new Point(14540, 2010),
			new Point(19110, 2710),
			new Point(19130, 2890),
			new Point(19230, 3290),
			new Point(19190, 3380),
			new Point(20830, 7660),
			new Point(20660, 8170),
			new Point(20430, 8620),
			new Point(20110, 8990),
			new Point(18660, 15010),
			new Point(18740, 14200),
			new Point(18280, 12200),
			new Point(17000, 11450),
			new Point(14240, 18310),
			new Point(14320, 17980),
			new Point(14350, 17680),
			new Point(14370, 17360),
			new Point(8220, 19510),
			new Point(8060, 19250),
			new Point(7960, 18950),
			new Point(7860, 18640),
			new Point(2900, 17640),
			new Point(3090, 17600),
			new Point(3280, 17540),
			new Point(3460, 17450),
			new Point(1070, 12640),
			new Point(1400, 12900),
			new Point(1780, 13130),
			new Point(2330, 13040),
			new Point(int.MinValue, -2147483647),
			new Point(-2147483646, -2147483645),
			new Point(-2147483644, -2147483643),
			new Point(-2147483642, -2147483641),
			new Point(-2147483640, -2147483639),
			new Point(-2147483638, -2147483637)
		};
		segmentInfo = new ushort[34]
		{
			8214, 24576, 32768, 8193, 32768, 8193, 32768, 8193, 32768, 8193,
			32768, 8193, 32768, 8193, 32768, 8193, 32768, 8193, 32768, 8193,
			32768, 8193, 32768, 8193, 32768, 46338, 24576, 32768, 46338, 24576,
			32768, 46338, 24576, 32768
		};
		// The four ordinary points sit near the top, left, bottom and right middles of the 21600
		// space. The fifth point is built from values near int.MinValue.
		connectionPoints = new Point[5]
		{
			new Point(10800, 1220),
			new Point(50, 10800),
			new Point(10800, 21600),
			new Point(21600, 10800),
			new Point(-2147483624, -2147483623)
		};
		// Several of the 26 guides use 327 or 328 as operands, the same codes Draw matches when
		// choosing adjust values.
		guides = new GeometryGuide[26]
		{
			new GeometryGuide(16384, 9000, 1036, 0),
			new GeometryGuide(16384, 9000, 1037, 0),
			new GeometryGuide(16384, 12600, 1036, 0),
			new GeometryGuide(16384, 12600, 1037, 0),
			new GeometryGuide(16384, 9600, 1038, 0),
			new GeometryGuide(16384, 9600, 1039, 0),
			new GeometryGuide(16384, 12000, 1038, 0),
			new GeometryGuide(16384, 12000, 1039, 0),
			new GeometryGuide(8192, 327, 0, 600),
			new GeometryGuide(8192, 328, 0, 600),
			new GeometryGuide(8192, 327, 600, 0),
			new GeometryGuide(8192, 328, 600, 0),
			new GeometryGuide(57355, 1040, 1046, 1047),
			new GeometryGuide(57356, 1040, 1046, 1047),
			new GeometryGuide(57355, 1041, 1046, 1047),
			new GeometryGuide(57356, 1041, 1046, 1047),
			new GeometryGuide(8192, 1043, 12600, 0),
			new GeometryGuide(8192, 1042, 15600, 0),
			new GeometryGuide(8193, 1043, 2, 0),
			new GeometryGuide(8193, 1044, 1, 3),
			new GeometryGuide(8192, 1045, 0, 17400),
			new GeometryGuide(24704, 1046, 1047, 0),
			new GeometryGuide(8192, 327, 0, 10800),
			new GeometryGuide(8192, 328, 0, 10800),
			new GeometryGuide(8192, 327, 0, 0),
			new GeometryGuide(8192, 328, 0, 0)
		};
		// A single rectangle from (3000, 3320) to (17110, 17330), inset from every edge of the
		// 21600 space.
		textRectangles = new PointPair[1]
		{
			new PointPair(new Point(3000, 3320), new Point(17110, 17330))
		};
	}
}
