/*
 * Draws a preset shape of kind BlockArc. Its geometry comes from static tables of vertices,
 * segment codes, handles and guide formulas, plus two adjust values. Each draw reads the shape's
 * bounds and prepares the canvas with anti-aliasing. It then maps adjustment entries with ids 327
 * and 328 onto the two adjust values and builds a ShapeGeometry3. That geometry is wrapped in a
 * PresetShape5, which is rotated by the shape's rotation and drawn.
 */
using System;
using System.Linq;

using System.Drawing.Drawing2D;
using System.Drawing;

internal partial class ShapeRenderer6 : ShapeRenderer3 {
	/// <summary>
	/// Holds the same value as int.MinValue, which is passed directly to ShapeGeometry3 below.
	/// </summary>
	internal const int UnsetValue = -2147483648;
	/// <summary>
	/// The static constructor fills these tables once, and every instance shares them.
	/// </summary>
	private static readonly Point[] vertices;
	private static readonly ushort[] segments;
	private static readonly Point[] handles;
	private static readonly ShapeGuide[] formulas;
	/// <summary>
	/// These defaults are used when the shape has no adjustments. Otherwise the draw call
	/// overwrites them, and the new pair stays on this instance for later calls.
	/// </summary>
	private int[] adjustValues = new int[] { 0x00B40000, 0x1518 };

	internal ShapeRenderer6(RenderContext2 canvas, float originLeft, float originTop, ShapeStyle shape)
		: base(canvas, originLeft, originTop, shape) {
	}

	internal override void __n5feceb66ffc86f38d952786c() {
		int left = (int)this.Shape.autk(),
			top = (int)this.Shape.autm(),
			width = (int)this.Shape.auth(),
			height = (int)this.Shape.autj();
		RectangleF bounds = new RectangleF(left, top, width, height);
		this.Canvas.__n8527a891e224136950ff32ca();
		this.Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		int startAngle = 0, thickness = 0;
		// With an empty list the current adjustValues are kept unchanged.
		if (this.Shape.ausx.agtn.Count > 0) {
			switch (this.Shape.ausx.agtn.Count) {
				case 1:
					if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 327) {
						startAngle = Convert.ToInt32(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz());
						thickness = 5400;
					} else if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 328) {
						startAngle = 0x00B40000;
						thickness = Convert.ToInt32(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz());
					}
					break;
				case 2:
					if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 327 &&
						((ShapeAdjustment)this.Shape.ausx.agtn[1]).yaa() == 328) {
						startAngle = Convert.ToInt32(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz());
						thickness = Convert.ToInt32(((ShapeAdjustment)this.Shape.ausx.agtn[1]).xzz());
					} else if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 327 &&
						((ShapeAdjustment)this.Shape.ausx.agtn[1]).yaa() == 329) {
						startAngle = Convert.ToInt32(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz());
						thickness = 5400;
					} else if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 328 &&
						((ShapeAdjustment)this.Shape.ausx.agtn[1]).yaa() == 329) {
						startAngle = 0x00B40000;
						thickness = Convert.ToInt32(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz());
					}
					break;
				// Three or more entries use the same pair as the field's initial values, without
				// reading any entry.
				default:
					startAngle = 0x00B40000;
					thickness = 5400;
					break;
			}
			// A count of 1 or 2 with an unmatched id combination leaves both locals at zero, so
			// the pair becomes {0, 0}.
			this.adjustValues = new int[] { startAngle, thickness };
		}
		ShapeGeometry3 geometry = null;
		geometry = new ShapeGeometry3(vertices, segments, formulas, this.adjustValues, null, 21600, 21600, int.MinValue, int.MinValue, handles);
		// This has to run before the PresetShape5 constructor reads auts().xzv(), so that value
		// reflects the Color.White set here.
		if (this.Shape.auts().xzw())
			this.Shape.auts().xzu(Color.White);
		PresetShape5 preset = new PresetShape5(ShapeKind3.BlockArc, left, top, width, height,
			this.Shape.autt().ayfd(), this.Shape.autt().ayfh(), this.Shape.auts().xzv(), geometry);
		// Rotation is applied before Draw so that the drawn output uses it.
		preset.Rotation((float)this.Shape.autp());
		preset.Draw(this.Canvas, this.Shape, bounds);
	}

	static ShapeRenderer6() {
		vertices = new Point[]{
			new Point(0, 0),
			new Point(21600, 21600),
			new Point(-2147483644, -2147483645),
			new Point(-2147483646, -2147483645),
			new Point(-2147483643, -2147483643),
			new Point(-2147483642, -2147483642),
			new Point(-2147483646, -2147483645),
			new Point(-2147483644, -2147483645),
			new Point(0, 0),
			new Point(21600, 21600)
		};
		segments = new ushort[]{
			(ushort)0xA404, 
			(ushort)0xA504, 
			(ushort)0x6000, 
			(ushort)0x8000
		};
		handles = new Point[] {
			new Point(10800, -2147483633),
			new Point(-2147483636, -2147483635),
			new Point(10800, -2147483632),
			new Point(-2147483634, -2147483635)
		};
		formulas = new ShapeGuide[]{
			new ShapeGuide(0x400A, 0x0000 + 0x2A30, 0x0000 + 0x0147, 0x0000 + 0x0000),
			new ShapeGuide(0x4009, 0x0000 + 0x2A30, 0x0000 + 0x0147, 0x0000 + 0x0000),
			new ShapeGuide(0x2000, 0x0400 + 0x0000, 0x0000 + 0x2A30, 0x0000 + 0x0000),
			new ShapeGuide(0x2000, 0x0400 + 0x0001, 0x0000 + 0x2A30, 0x0000 + 0x0000),
			new ShapeGuide(0x8000, 0x0000 + 0x5460, 0x0000 + 0x0000, 0x0400 + 0x0002),
			new ShapeGuide(0x8000, 0x0000 + 0x2A30, 0x0000 + 0x0000, 0x0000 + 0x0148),
			new ShapeGuide(0x4000, 0x0000 + 0x2A30, 0x0000 + 0x0148, 0x0000 + 0x0000),
			new ShapeGuide(0x600A, 0x0400 + 0x0005, 0x0000 + 0x0147, 0x0000 + 0x0000),
			new ShapeGuide(0x6009, 0x0400 + 0x0005, 0x0000 + 0x0147, 0x0000 + 0x0000),
			new ShapeGuide(0x600A, 0x0400 + 0x000B, 0x0000 + 0x0147, 0x0000 + 0x0000),
			new ShapeGuide(0x6009, 0x0400 + 0x000B, 0x0000 + 0x0147, 0x0000 + 0x0000),
			new ShapeGuide(0x4002, 0x0000 + 0x2A30, 0x0000 + 0x0148, 0x0000 + 0x0000),
			new ShapeGuide(0x2000, 0x0400 + 0x0009, 0x0000 + 0x2A30, 0x0000 + 0x0000),
			new ShapeGuide(0x2000, 0x0400 + 0x000A, 0x0000 + 0x2A30, 0x0000 + 0x0000),
			new ShapeGuide(0x8000, 0x0000 + 0x5460, 0x0000 + 0x0000, 0x0400 + 0x000C),
			new ShapeGuide(0x2006, 0x0400 + 0x0000, 0x0000 + 0x5460, 0x0000 + 0x0000),
			new ShapeGuide(0xE006, 0x0400 + 0x0000, 0x0400 + 0x0006, 0x0400 + 0x0005)
		};
	}
}
