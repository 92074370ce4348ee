/*
 * Draws a shape from fixed path tables plus up to two adjust values. The draw method reads
 * position and size from ShapeContext and gathers the adjust values from the context's list. It
 * then builds a PathGeometry from the static vertex, segment, formula and text tables, which the
 * static constructor fills once. The geometry goes to a ShapeRenderer2 tagged BentConnector4,
 * which takes rotation and both flip flags from the context and draws onto Canvas2 within the
 * bounds rectangle.
 */
using System;
using System.Drawing;

internal class GeometryPainter : ShapeBase2
{
	internal const int AdjustFlag = -2147483648;

	private static readonly System.Drawing.Point[] Vertices;

	private static readonly ushort[] Segments;

	private static readonly System.Drawing.Point[] TextRectangles;

	private static readonly FormulaEntry[] Formulas;

	/// <summary>
	/// Starts at 10800 each and is replaced only when the context's list is non-empty, so an empty
	/// list reuses whatever an earlier draw left on this instance.
	/// </summary>
	private int[] adjustValues = new int[]
	{
		10800,
		10800
	};

	internal GeometryPainter(RenderContext context, float width, float height, ShapeStyle2 style) : base(context, width, height, style)
	{
	}
        internal override void __n5feceb66ffc86f38d952786c()
        {
            int left = (int)ShapeContext.aury();
            int top = (int)ShapeContext.ausa();
            int width = (int)ShapeContext.aurv();
            int height = (int)ShapeContext.aurx();
            RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
            System.Collections.ArrayList adjustList = ShapeContext.aurl.agsc;
            int adjust1 = 10800;
            int adjust2 = 10800;
          
            if (adjustList.Count > 0)
            {
                // An entry whose xyq() is 327 sets the first value and 328 sets the second. Other
                // entries are ignored, and a later duplicate overwrites an earlier one. A
                // non-empty list with neither id stores 10800 for both.
                foreach (AdjustValue adjustValue in adjustList)
                {
                    if (adjustValue.xyq() == 327)
                    {
                        adjust1 = Convert.ToInt32(adjustValue.xyp());
                    }
                    else if (adjustValue.xyq() == 328)
                    {
                        adjust2 = Convert.ToInt32(adjustValue.xyp());
                    }
                }
                this.adjustValues = new int[]
                {
                    adjust1,
                    adjust2
                };
            }
            PathGeometry geometry = new PathGeometry(GeometryPainter.Vertices, GeometryPainter.Segments, GeometryPainter.Formulas, this.adjustValues, null, 21600, 21600, -2147483648, -2147483648, GeometryPainter.TextRectangles);
            ShapeRenderer2 renderer = new ShapeRenderer2(ShapeType3.BentConnector4, left, top, width, height, ShapeContext.ausg().aydq(), ShapeContext.ausg().aydu(), ShapeContext.ausf().xyl(), geometry);
            renderer.Rotation = (float)ShapeContext.ausc();
            renderer.FlipHorizontal = ShapeContext.ausx();
            renderer.FlipVertical = ShapeContext.ausw();
            renderer.Draw(this.Canvas2, this.ShapeContext, bounds);
        }

	/// <summary>
	/// Runs once per type. The two formula entries carry the same 327 and 328 numbers that the
	/// adjust loop matches.
	/// </summary>
	static GeometryPainter()
	{
              GeometryPainter.Vertices = new System.Drawing.Point[]
		{
			new System.Drawing.Point(0, 0),
			new System.Drawing.Point(-2147483648, 0),
			new System.Drawing.Point(-2147483648, -2147483647),
			new System.Drawing.Point(21600, -2147483647),
			new System.Drawing.Point(21600, 21600)
		};
		GeometryPainter.Segments = new ushort[]
		{
			4,
			32768
		};
		GeometryPainter.TextRectangles = new System.Drawing.Point[0];
		GeometryPainter.Formulas = new FormulaEntry[]
		{
			new FormulaEntry(8192, 327, 0, 0),
			new FormulaEntry(8192, 328, 0, 0)
		};
	}
}
