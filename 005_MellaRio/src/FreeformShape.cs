/*
 * Draws a freeform outline by handing fixed vertex, segment, formula and text-frame tables to
 * CustomGeometry and ShapeRenderer2, then draws the element's text on top. The tables are static
 * and shared by every instance. The only per-instance input is adjustValues. DrawShape rebuilds it
 * from the controller's ShapeParameter list, picking values by the ids 327 and 328 and falling
 * back to 1350 and 25920.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FreeformShape : ShapeBase2 {
	/// <summary>
	/// Equal to int.MinValue; it is passed twice to CustomGeometry.
	/// </summary>
	internal const int UnsetValue = -2147483648;

	/// <summary>
	/// Holds the two adjust values passed to CustomGeometry. They start at the same 1350 and 25920
	/// that DrawShape uses as fallbacks. Because this is an instance field, a later call with an
	/// empty parameter list keeps whatever the previous call stored.
	/// </summary>
	private int[] adjustValues = new int[] {
		1350,
		25920
	};

	private static readonly Point[] vertices = new Point[] {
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
		new Point(-2147483648, -2147483647),
		new Point(-2147483646, -2147483645),
		new Point(-2147483644, -2147483643),
		new Point(-2147483642, -2147483641),
		new Point(-2147483640, -2147483639),
		new Point(-2147483638, -2147483637)
	};

	private static readonly ushort[] segmentInfo = new ushort[] {
		8214,
		24576,
		32768,
		8193,
		32768,
		8193,
		32768,
		8193,
		32768,
		8193,
		32768,
		8193,
		32768,
		8193,
		32768,
		8193,
		32768,
		8193,
		32768,
		8193,
		32768,
		8193,
		32768,
		8193,
		32768,
		46338,
		24576,
		32768,
		46338,
		24576,
		32768,
		46338,
		24576,
		32768
	};

	private static readonly Point[] connectionPoints = new Point[] {
		new Point(10800, 1220),
		new Point(50, 10800),
		new Point(10800, 21600),
		new Point(21600, 10800),
		new Point(-2147483624, -2147483623)
	};

	/// <summary>
	/// Several entries reference 327 and 328, the same ids DrawShape matches against
	/// ShapeParameter.method_2 when it fills adjustValues.
	/// </summary>
	private static readonly PathCommand2[] formulas = new PathCommand2[] {
		new PathCommand2(16384, 9000, 1036, 0),
		new PathCommand2(16384, 9000, 1037, 0),
		new PathCommand2(16384, 12600, 1036, 0),
		new PathCommand2(16384, 12600, 1037, 0),
		new PathCommand2(16384, 9600, 1038, 0),
		new PathCommand2(16384, 9600, 1039, 0),
		new PathCommand2(16384, 12000, 1038, 0),
		new PathCommand2(16384, 12000, 1039, 0),
		new PathCommand2(8192, 327, 0, 600),
		new PathCommand2(8192, 328, 0, 600),
		new PathCommand2(8192, 327, 600, 0),
		new PathCommand2(8192, 328, 600, 0),
		new PathCommand2(57355, 1040, 1046, 1047),
		new PathCommand2(57356, 1040, 1046, 1047),
		new PathCommand2(57355, 1041, 1046, 1047),
		new PathCommand2(57356, 1041, 1046, 1047),
		new PathCommand2(8192, 1043, 12600, 0),
		new PathCommand2(8192, 1042, 15600, 0),
		new PathCommand2(8193, 1043, 2, 0),
		new PathCommand2(8193, 1044, 1, 3),
		new PathCommand2(8192, 1045, 0, 17400),
		new PathCommand2(24704, 1046, 1047, 0),
		new PathCommand2(8192, 327, 0, 10800),
		new PathCommand2(8192, 328, 0, 10800),
		new PathCommand2(8192, 327, 0, 0),
		new PathCommand2(8192, 328, 0, 0)
	};

	private static readonly PathGuide[] textFrames = new PathGuide[] {
		new PathGuide(new Point(3000, 3320), new Point(17110, 17330))
	};

	internal FreeformShape(IGraphicsCanvas canvas, float x, float y, DiagramElement element) : base(canvas, x, y, element) {
	}

	internal override void DrawShape() {
		// Parent's position and size are cast to int, which truncates toward zero, so 10.7 becomes
		// 10. The float bounds rebuilt from them are used only in the renderer's method_10 call.
		int left = (int)Parent.X();
		int top = (int)Parent.Y();
		int width = (int)Parent.Width();
		int height = (int)Parent.Height();
		RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
		interface83_0.GetSmoothingMode();
		interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
		int firstAdjust = 0;
		int secondAdjust = 0;
		// With no parameters, adjustValues is left as it was. Otherwise both values are recomputed
		// and stored below.
		if (Parent.Controller.arrayList_0.Count > 0) {
			int count = Parent.Controller.arrayList_0.Count;
			if (count != 1) {
				if (count == 2) {
					// Two parameters are matched in list order. The pair (327, 328) takes both
					// values. When 329 is second, its value is not read, and the default 25920 or
					// 1350 fills its slot; in the (328, 329) case the 328 value is taken from
					// index 0.
					if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327 && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 328) {
						// Convert.ToInt32 throws on a value it can't convert, which ends the draw
						// before anything is rendered.
						firstAdjust = System.Convert.ToInt32(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0());
						secondAdjust = System.Convert.ToInt32(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0());
					} else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327 && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 329) {
						firstAdjust = System.Convert.ToInt32(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0());
						secondAdjust = 25920;
					} else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 328 && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 329) {
						firstAdjust = 1350;
						secondAdjust = System.Convert.ToInt32(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0());
					}
				} else {
					// With more than two parameters, both defaults are used whatever the ids are.
					firstAdjust = 1350;
					secondAdjust = 25920;
				}
			} else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327) {
				firstAdjust = System.Convert.ToInt32(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0());
				secondAdjust = 25920;
			} else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 328) {
				firstAdjust = 1350;
				secondAdjust = System.Convert.ToInt32(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0());
			}
			adjustValues = new int[] {
				firstAdjust,
				secondAdjust
			};
		}
		// A fresh geometry is built on every draw from the shared tables and the current
		// adjustValues. The value 21600 is passed twice, matching the largest coordinate in the
		// vertex and connection-point tables.
		CustomGeometry geometry = new CustomGeometry(vertices, segmentInfo, formulas, adjustValues, textFrames, 21600, 21600, UnsetValue, UnsetValue, connectionPoints);
		// When Sizer().method_6() is true, method_3(Color.White) is called before method_2 is read
		// for the renderer below, so the renderer receives the value as it stands after that call.
		if (Parent.Sizer().method_6()) {
			Parent.Sizer().method_3(Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value106, left, top, width, height, Parent.Spacer().method_4(), Parent.Spacer().method_12(), Parent.Sizer().method_2(), geometry);
		// Rotation is set before method_10 draws onto the canvas. base.DrawText runs afterwards,
		// so the text lands over the shape.
		renderer.method_23(Parent.Rotation());
		renderer.method_10(interface83_0, Parent, bounds);
		base.DrawText();
	}
}
