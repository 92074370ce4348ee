/*
 * Draws a rectangle with a callout pointer by combining static 21600-unit geometry tables and four
 * adjustment values into a ShapeGeometry3. A PresetShape5 then rotates and draws that geometry on
 * the canvas, after which the base renders the shape's content. The adjustment values are picked
 * from the shape's list by id 327 to 330 and stored in adjustValues, which keeps its defaults when
 * the list is empty.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

/// <summary>
/// Rectangle shape with a pointer placed by adjustment values
/// </summary>
internal class CalloutShape2 : ShapeRenderer3
{
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="context">Render context</param>
	/// <param name="left">Left Edge</param>
	/// <param name="top">Top Edge</param>
	/// <param name="style">Shape style</param>
	internal CalloutShape2(RenderContext2 context, float left, float top, ShapeStyle style)
		: base(context, left, top, style)
	{
	}

	/// <summary>
	/// To draw the shape
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c()
	{
		int adjX1;
		int adjY1;
		int adjX2;
		int adjY2;
		int left = (int)this.Shape.autk();
		int top = (int)this.Shape.autm();
		int width = (int)this.Shape.auth();
		int height = (int)this.Shape.autj();
		RectangleF rect = new RectangleF(left, top, width, height);
		Canvas.__n8527a891e224136950ff32ca();

		// Anti-aliasing is set before any drawing, so the shape's edges are smoothed.
		Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);

		ArrayList ShapeAdjValueList = this.Shape.ausx.agtn;
		adjX1 = -8280;
		adjY1 = 24300;
		adjX2 = -1800;
		adjY2 = 4050;

		// Ids other than 327 to 330 are ignored, and when an id repeats the last entry wins; ids
		// that never appear keep the defaults set above.
		if (ShapeAdjValueList.Count > 0)
		{
			foreach (ShapeAdjustment objAdj in ShapeAdjValueList)
			{
				if (objAdj.yaa() == 327)
				{
					adjX1 = System.Convert.ToInt32(objAdj.xzz());
				}
				else if (objAdj.yaa() == 328)
				{
					adjY1 = System.Convert.ToInt32(objAdj.xzz());
				}
				else if (objAdj.yaa() == 329)
				{
					adjX2 = System.Convert.ToInt32(objAdj.xzz());
				}
				else if (objAdj.yaa() == 330)
				{
					adjY2 = System.Convert.ToInt32(objAdj.xzz());
				}
			}
			// Reached only when the list is non-empty; otherwise the field initializer's identical
			// defaults stay in place.
			this.adjustValues = new int[] { adjX1, adjY1, adjX2, adjY2 };
		}

		ShapeGeometry3 DrawDef = new ShapeGeometry3(vertices, segments, guides, this.adjustValues, textRects, 21600, 21600, int.MinValue, int.MinValue, connectionPoints);

		// Runs before auts().xzv() is read below for PresetShape5, so the White set here is
		// already in place at that point.
		if (this.Shape.auts().xzw())
		{
			this.Shape.auts().xzu(Color.White);

		}
		PresetShape5 birect = new PresetShape5((ShapeKind3)41, left, top, width, height, this.Shape.autt().ayfd(), this.Shape.autt().ayfh(), this.Shape.auts().xzv(), DrawDef);
		// Rotation is given before Draw so that it applies to this drawing.
		birect.Rotation((float)this.Shape.autp());
		birect.Draw(Canvas, this.Shape, rect);
		base.RenderContent();
	}


	#region Geometry
	/// <summary>
	/// Equals int.MinValue.
	/// </summary>
	internal const int UnboundedValue = -int.MaxValue-1;
	private static readonly Point[] vertices;
	private static readonly UInt16[] segments;
	private static readonly Point[] connectionPoints;
	private static readonly ShapeGuide[] guides;
	private static readonly TextRect[] textRects;
	private int[] adjustValues = new int[] { -8280, 24300, -1800, 4050 };

	/// <summary>
	/// Runs once, before the class is first used; the tables it fills are shared by every instance,
	/// while adjustValues belongs to each instance.
	/// </summary>
	static CalloutShape2()
	{
		// The first five points trace the 21600 square from the origin round and back to the
		// origin.
		vertices = new Point[] {
				new Point(0, 0), 
				new Point(21600, 0), 
				new Point(21600, 21600), 
				new Point(0, 21600), 
				new Point(0, 0), 
				new Point(UnboundedValue, -2147483647), 
				new Point(-2147483646, -2147483645)};
		segments = new UInt16[] { 0x0004, 0x6000, 0x8010, 0x0001, 0xaa00, 0x8000 };
		// The first four points are the midpoints of the square's edges.
		connectionPoints = new Point[] {
			new Point(10800,0), 
			new Point(0,10800), 
			new Point(10800,21600), 
			new Point(21600,10800), 
			new Point(UnboundedValue, -2147483647)};
		guides = new ShapeGuide[] { 
			new ShapeGuide(8192, 327, 0, 0), 
			new ShapeGuide(8192, 328, 0, 0), 
			new ShapeGuide(8192, 329, 0, 0), 
			new ShapeGuide(8192, 330, 0, 0), 
			new ShapeGuide(8192, 331, 0, 0), 
			new ShapeGuide(8192, 332, 0, 0), 
			new ShapeGuide(8192, 333, 0, 0), 
			new ShapeGuide(8192, 334, 0, 0)};
		// The text area covers the whole 21600 square.
		textRects = new TextRect[] { new TextRect(0, 0, 21600, 21600) };

	}
	#endregion
}
