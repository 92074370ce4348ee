/*
 * Draws a callout shape from static tables of vertices, segment codes, formulas, one handle and
 * connection sites laid out on a 0x5460 (21600) square grid. The draw method reads position and
 * size from hey, prepares the heu graphics object with anti-aliasing, chooses one adjustment
 * value, and wraps the tables in a ShapeGeometry. A ShapeRenderer6 then draws that geometry into
 * the destination rectangle, and the base drawing step runs last.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

internal class ArrowCallout : ShapeBase {
	// Fields
	private int[] adjustValues = new int[] { 0x708 };
	/// <summary>
	/// Equals int.MinValue, the same value passed twice to ShapeGeometry below.
	/// </summary>
	internal const int MinimumValue = -2147483648;
	private static readonly Point[] vertices;
	private static readonly ushort[] segmentInfo;
	private static readonly Point[] connectionSites;
	private static readonly PathCommand2[] formulas;
	private static readonly PointPair[] handles;

	// Methods
	internal ArrowCallout(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style) {
	}

	internal override void __n5feceb66ffc86f38d952786c() {
		ShapeGeometry pathBuilder;
		ShapeRenderer6 renderer;
		int x;
		int y;
		int width;
		int height;
		RectangleF destRect;
		int adjustValue;
		x = (int) hey.ausp();
		y = (int) hey.ausr();
		width = (int) hey.ausm();
		height = (int) hey.auso();
		destRect = new RectangleF((float) x, (float) y, (float) width, (float) height);
		this.heu.__n8527a891e224136950ff32ca();
		this.heu.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		// Only the first shape parameter is read, and a fresh array replaces adjustValues on every
		// draw; with no parameters the default 0x708 is restored.
		if (hey.ausc.agss.Count > 0) {
			adjustValue = Convert.ToInt32(((ShapeParameter) hey.ausc.agss[0]).xze());
			this.adjustValues = new int[] { adjustValue };
		} else {
			this.adjustValues = new int[] { 0x708 };
		}
		// The two 0x5460 arguments match the largest coordinate used in the vertex table.
		pathBuilder = new ShapeGeometry(vertices, segmentInfo, formulas, this.adjustValues, handles, 0x5460, 0x5460, -2147483648, -2147483648, connectionSites);
		// When xzb on ausw returns false, White is set on it before the renderer reads xza from
		// the same object.
		if (!hey.ausw().xzb()) {
			hey.ausw().xyz(Color.White);
		}
		renderer = new ShapeRenderer6(ShapeKind3.ArrowCallout, x, y, width, height, hey.ausx().ayei(), hey.ausx().ayem(), hey.ausw().xza(), pathBuilder);
		renderer.amyq((float) hey.aust());
		renderer.amyq(this.heu, this.hey, destRect);
		// The base step runs only after the shape has been rendered.
		base.__n6b86b273ff34fce19d6b804e();
	}

	static ArrowCallout() {
		vertices = new Point[] { new Point(0, 0), new Point(0x2a30, 0), new Point(0x5460, -2147483645), new Point(0x5460, -2147483647), new Point(0x5460, -2147483646), new Point(0x5460, -2147483644), new Point(0x2a30, 0x5460), new Point(0, 0x5460), new Point(0, 0), new Point(0, 0), new Point(0x2a30, 0), new Point(0x5460, -2147483645), new Point(0x5460, -2147483647), new Point(0x5460, -2147483646), new Point(0x5460, -2147483644), new Point(0x2a30, 0x5460), new Point(0, 0x5460) };
		segmentInfo = new ushort[] { 0x2001, 1, 0x2001, 1, 0x6000, 0x8014, 0x2001, 1, 0x2001, 0x8000 };
		connectionSites = new Point[] { new Point(0, 0), new Point(0, 0x5460), new Point(0x5460, 0x2a30) };
		formulas = new PathCommand2[] { new PathCommand2(0x2001, 0x147, 1, 2), new PathCommand2(0x2000, 0x147, 0, 0), new PathCommand2(0x8000, 0x5460, 0, 0x147), new PathCommand2(0x2000, 0x400, 0, 0), new PathCommand2(0x8000, 0x5460, 0, 0x400) };
		handles = new PointPair[] { new PointPair(new Point(0, -2147483645), new Point(0x3b2e, -2147483644)) };
	}
}
