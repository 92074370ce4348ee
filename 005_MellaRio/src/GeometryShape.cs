/*
 * Draws a shape from fixed geometry tables, then lays out its text. The drawing method reads
 * integer bounds from ShapeHost, turns on anti-aliasing, takes the first shape parameter (or
 * 0x708) as the single adjust value, and hands it to a ShapeRenderer6 together with the static
 * tables. It then calls LayoutText, which reads the same parameter again to shrink the text
 * rectangle. The tables are built once in the static constructor and shared by every instance;
 * adjustValues is the only per-instance state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


#pragma warning disable
internal class GeometryShape : ShapeBase {
	#region tre

		internal GeometryShape(RenderContext context, float offsetX, float offsetY, ShapeStyle style) : base(context, offsetX, offsetY, style) {
		}

	#endregion

	/// <summary>
	/// Replaced on every draw, so this initial value only matters if the array is read before the
	/// first draw.
	/// </summary>
	private int[] adjustValues = new int[] { 0x708 };

	/// <summary>
	/// Passed as two of the ShapeGeometry arguments when the renderer is built.
	/// </summary>
	internal const int UnsetCoordinate = int.MinValue;

	private static readonly System.Drawing.Point[] vertices;
	private static readonly UInt16[] segmentInfo;
	private static readonly System.Drawing.Point[] connectionSites;
	private static readonly PathCommand2[] commands;
	private static readonly PointPair[] textBoxes;

	internal override void __n5feceb66ffc86f38d952786c()
	{
		int left;
		int top;
		int width;
		int height;
		RectangleF bounds;
		int adjustValue;
		ShapeRenderer6 renderer;

		// The bounds are converted to int, so any fractional part is rounded away before the
		// renderer and the RectangleF see them.
		left = Convert.ToInt32(ShapeHost.ausp());
		top = Convert.ToInt32(ShapeHost.ausr());
		width = Convert.ToInt32(ShapeHost.ausm());
		height = Convert.ToInt32(ShapeHost.auso());

		bounds = new RectangleF(left, top, width, height);

		Canvas.__n8527a891e224136950ff32ca();
		// Anti-aliasing is set before the renderer draws, so the shape's edges are smoothed.
		Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);

		// Only the first parameter is read and any others are ignored. The array is reassigned on
		// both branches, so a value from an earlier draw never carries over.
		if (ShapeHost.ausc.agss.Count > 0) {
			adjustValue = Convert.ToInt32( ((ShapeParameter)ShapeHost.ausc.agss[0]).xze());
			adjustValues = new int[] { adjustValue };
		} else {
			adjustValues = new int[] { 0x708 };
		}

		if (ShapeHost.ausw().xzb()) {
			ShapeHost.ausw().xyz(Color.White);
		}

		// 0x5460 is 21600, the same divisor LayoutText applies to the adjust value.
		renderer = new ShapeRenderer6(ShapeKind3.BracePair, left, top, width, height, ShapeHost.ausx().ayei(), ShapeHost.ausx().ayem(), ShapeHost.ausw().xza(), new ShapeGeometry(vertices, segmentInfo, commands, adjustValues, textBoxes, 0x5460, 0x5460, UnsetCoordinate, UnsetCoordinate, connectionSites));
		renderer.amyq((float)ShapeHost.aust());
		renderer.amyq(Canvas, ShapeHost, bounds);
		// Runs after the shape is rendered and reads the parameter on its own, with a different
		// default of 1736.
		LayoutText();
	}

	/// <summary>
	/// Example: for bounds 200x100 and adjust 1736, shortSide is 100 and inset is about 8.04. If
	/// ayem() returns 1, Inflate shrinks each side by (8.04+16)/2 ≈ 12.02 horizontally and by 8
	/// vertically.
	/// </summary>
	internal override void LayoutText()
	{
		RectangleF textBounds;
		float adjustValue;
		float boundsWidth;
		float boundsHeight;
		float shortSide;
		float inset;
		float lineOffset;

		Canvas.__n4e07408562bedb8b60ce05c1();
		textBounds = ShapeHost.ausv();
		adjustValue = 0f;
		boundsWidth = ShapeHost.ausv().Width;
		boundsHeight = ShapeHost.ausv().Height;

		if (ShapeHost.ausc.agss.Count > 0) {
			adjustValue = Convert.ToSingle( ((ShapeParameter)ShapeHost.ausc.agss[0]).xze());
		} else {
			adjustValue = 1736f;
		}

		// The shorter side is used so that the inset scales with the smaller dimension. On a tie,
		// width is taken, which is the same value.
		shortSide = boundsWidth > boundsHeight ? boundsHeight : boundsWidth;
		inset = adjustValue * shortSide / 21600f;

		// When ayef() is true, the rectangle keeps its full size.
		if (!ShapeHost.ausx().ayef()) {
			textBounds.Inflate( -((inset + ShapeHost.ausx().ayem() * 16f) / 2f), -(ShapeHost.ausx().ayem() * 16f / 2f));
		}

		lineOffset = BrushFactory.hfk(ShapeHost.ausy());
		// LineShare and LineShareEnd move the rectangle right without changing its width. LineOn
		// and LineMiddle narrow it instead. Any other value leaves it as is.
		if (ShapeHost.auta() == ShapeKind2.LineShare || ShapeHost.auta() == ShapeKind2.LineShareEnd) {
			textBounds.X += lineOffset;
		} else if (ShapeHost.auta() == ShapeKind2.LineOn || ShapeHost.auta() == ShapeKind2.LineMiddle) {
			textBounds.Width -= lineOffset;
		}

		BrushFactory.hfk( Canvas,  ShapeHost,  textBounds,  ShapeHost.ausn(),  ShapeHost.autd(),  ShapeHost.ausy(),  ShapeHost.ausz(),  ShapeHost.auta(),  ShapeHost.autb());
	}

	#region StaticConstructor
	/// <summary>
	/// Runs once, before the type is first used. Every instance passes the same arrays to
	/// ShapeGeometry. The four connection sites are the edge midpoints of a 0..21600 square.
	/// </summary>
	static GeometryShape()
	{
		vertices = new System.Drawing.Point[] {
		new System.Drawing.Point(-2147483644, 0),
		new System.Drawing.Point(-2147483648, -2147483647),
		new System.Drawing.Point(-2147483648, -2147483642),
		new System.Drawing.Point(0, 10800),
		new System.Drawing.Point(-2147483648, -2147483641),
		new System.Drawing.Point(-2147483648, -2147483646),
		new System.Drawing.Point(-2147483644, 21600),
		new System.Drawing.Point(-2147483640, 21600),
		new System.Drawing.Point(-2147483645, -2147483646),
		new System.Drawing.Point(-2147483645, -2147483641),
		new System.Drawing.Point(21600, 10800),
		new System.Drawing.Point(-2147483645, -2147483642),
		new System.Drawing.Point(-2147483645, -2147483647),
		new System.Drawing.Point(-2147483640, 0),
		new System.Drawing.Point(-2147483644, 0),
		new System.Drawing.Point(-2147483644, 0),
		new System.Drawing.Point(-2147483648, -2147483647),
		new System.Drawing.Point(-2147483648, -2147483642),
		new System.Drawing.Point(0, 10800),
		new System.Drawing.Point(-2147483648, -2147483641),
		new System.Drawing.Point(-2147483648, -2147483646),
		new System.Drawing.Point(-2147483644, 21600),
		new System.Drawing.Point(-2147483640, 21600),
		new System.Drawing.Point(-2147483645, -2147483646),
		new System.Drawing.Point(-2147483645, -2147483641),
		new System.Drawing.Point(21600, 10800),
		new System.Drawing.Point(-2147483645, -2147483642),
		new System.Drawing.Point(-2147483645, -2147483647),
		new System.Drawing.Point(-2147483640, 0)
}
;
		segmentInfo = new ushort[] { 0xa701, 0x1, 0xa801, 0xa701, 0x1, 0xa801, 0x1, 0xa701, 0x1, 0xa801, 0xa701, 0x1, 0xa801, 0x1, 0x6000, 0x8010, 0xa701, 0x1, 0xa801, 0xa701, 0x1, 0xa801, 0x8000, 0xa701, 0x1, 0xa801, 0xa701, 0x1, 0xa801, 0x8000 };
		connectionSites = new System.Drawing.Point[] {
			new System.Drawing.Point(10800, 0),
			new System.Drawing.Point(0, 10800),
			new System.Drawing.Point(10800, 21600),
			new System.Drawing.Point(21600, 10800)
	}
;
		commands = new PathCommand2[] {
		new PathCommand2(24576, 320, 327, 0),
		new PathCommand2(24576, 321, 327, 0),
		new PathCommand2(40960, 323, 0, 327),
		new PathCommand2(40960, 322, 0, 327),
		new PathCommand2(8193, 1024, 2, 1),
		new PathCommand2(8193, 327, 2, 1),
		new PathCommand2(32768, 10800, 0, 327),
		new PathCommand2(32768, 21600, 0, 1030),
		new PathCommand2(40960, 322, 0, 1029),
		new PathCommand2(8193, 327, 1, 3),
		new PathCommand2(24576, 1033, 327, 0),
		new PathCommand2(24576, 320, 1034, 0),
		new PathCommand2(24576, 321, 1033, 0),
		new PathCommand2(40960, 322, 0, 1034),
		new PathCommand2(40960, 323, 0, 1033)
}
;
		textBoxes = new PointPair[] { new PointPair(new System.Drawing.Point(-2147483637, -2147483636), new System.Drawing.Point(-2147483635, -2147483634)) };
	}
	#endregion
}
