/*
 * Draws a preset shape of kind ShapeKind3.BracePair, then its text. Each draw reads the shape's
 * bounds and its first adjustment, builds a ShapeGeometry3 from the static tables on a 21600 by
 * 21600 grid, and passes it to a PresetShape5 that is rotated and drawn. RenderContent then
 * shrinks the shape's rect by a brace width and a margin of sixteen times autt().ayfh(), shifts it
 * by font spacing according to alignment, and draws the text there. The adjustValues field is
 * shared state and is replaced on every draw before the geometry is built.
 */
using System;

internal class PresetShape7 : ShapeRenderer3
{
    internal const int FormulaReference = int.MinValue;

    /// <summary>
    /// The last fourteen points repeat the first fourteen, and the fifteenth point equals the
    /// first.
    /// </summary>
    private static readonly System.Drawing.Point[] Vertices = new System.Drawing.Point[]
	{
		new System.Drawing.Point(-2147483644, 0),
		new System.Drawing.Point(int.MinValue, -2147483647),
		new System.Drawing.Point(int.MinValue, -2147483642),
		new System.Drawing.Point(0, 10800),
		new System.Drawing.Point(int.MinValue, -2147483641),
		new System.Drawing.Point(int.MinValue, -2147483646),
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
		new System.Drawing.Point(int.MinValue, -2147483647),
		new System.Drawing.Point(int.MinValue, -2147483642),
		new System.Drawing.Point(0, 10800),
		new System.Drawing.Point(int.MinValue, -2147483641),
		new System.Drawing.Point(int.MinValue, -2147483646),
		new System.Drawing.Point(-2147483644, 21600),
		new System.Drawing.Point(-2147483640, 21600),
		new System.Drawing.Point(-2147483645, -2147483646),
		new System.Drawing.Point(-2147483645, -2147483641),
		new System.Drawing.Point(21600, 10800),
		new System.Drawing.Point(-2147483645, -2147483642),
		new System.Drawing.Point(-2147483645, -2147483647),
		new System.Drawing.Point(-2147483640, 0)
	};

    private static readonly ushort[] Segments = new ushort[]
	{
		42753,
		1,
		43009,
		42753,
		1,
		43009,
		1,
		42753,
		1,
		43009,
		42753,
		1,
		43009,
		1,
		24576,
		32784,
		42753,
		1,
		43009,
		42753,
		1,
		43009,
		32768,
		42753,
		1,
		43009,
		42753,
		1,
		43009,
		32768
	};

    /// <summary>
    /// Midpoints of the top, left, bottom and right sides of the 21600 grid.
    /// </summary>
    private static readonly System.Drawing.Point[] ConnectionPoints = new System.Drawing.Point[]
	{
		new System.Drawing.Point(10800, 0),
		new System.Drawing.Point(0, 10800),
		new System.Drawing.Point(10800, 21600),
		new System.Drawing.Point(21600, 10800)
	};

    private static readonly ShapeGuide[] Guides = new ShapeGuide[]
	{
		new ShapeGuide(24576, 320, 327, 0),
		new ShapeGuide(24576, 321, 327, 0),
		new ShapeGuide(40960, 323, 0, 327),
		new ShapeGuide(40960, 322, 0, 327),
		new ShapeGuide(8193, 1024, 2, 1),
		new ShapeGuide(8193, 327, 2, 1),
		new ShapeGuide(32768, 10800, 0, 327),
		new ShapeGuide(32768, 21600, 0, 1030),
		new ShapeGuide(40960, 322, 0, 1029),
		new ShapeGuide(8193, 327, 1, 3),
		new ShapeGuide(24576, 1033, 327, 0),
		new ShapeGuide(24576, 320, 1034, 0),
		new ShapeGuide(24576, 321, 1033, 0),
		new ShapeGuide(40960, 322, 0, 1034),
		new ShapeGuide(40960, 323, 0, 1033)
	};

    private static readonly TextRect[] TextRects = new TextRect[]
	{
		new TextRect(new System.Drawing.Point(-2147483637, -2147483636), new System.Drawing.Point(-2147483635, -2147483634))
	};

    /// <summary>
    /// Starts at 1800 and is overwritten on every draw, either from the shape's first adjustment or
    /// with 1800 again.
    /// </summary>
    private int[] adjustValues = new int[]
	{
		1800
	};

    internal PresetShape7(RenderContext2 context, float offsetX, float offsetY, ShapeStyle style) : base(context, offsetX, offsetY, style)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        // Bounds are cast to int, and the same values feed both the result rect and PresetShape5,
        // so outline and target area stay aligned.
        int left = (int)this.Shape.autk();
        int top = (int)this.Shape.autm();
        int width = (int)this.Shape.auth();
        int height = (int)this.Shape.autj();
        System.Drawing.RectangleF result = new System.Drawing.RectangleF((float)left, (float)top, (float)width, (float)height);
        this.Canvas.__n8527a891e224136950ff32ca();
        this.Canvas.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        int adjustValue;
        // Only the first adjustment entry is read; any further entries are ignored.
        if (this.Shape.ausx.agtn.Count > 0)
        {
            adjustValue = System.Convert.ToInt32(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz());
            this.adjustValues = new int[]
			{
				adjustValue
			};
        }
        else
        {
            this.adjustValues = new int[]
			{
				1800
			};
        }
        // When auts().xzw() is true, the colour is set to white before auts().xzv() is read for
        // the shape.
        if (this.Shape.auts().xzw())
        {
            this.Shape.auts().xzu(System.Drawing.Color.White);
        }
        // The 21600 width and height set the grid that the vertex and connection coordinates are
        // scaled from.
        ShapeGeometry3 geometry = new ShapeGeometry3(PresetShape7.Vertices, PresetShape7.Segments, PresetShape7.Guides, this.adjustValues, PresetShape7.TextRects, 21600, 21600, -2147483648, -2147483648, PresetShape7.ConnectionPoints);
        PresetShape5 shape = new PresetShape5(ShapeKind3.BracePair, left, top, width, height, this.Shape.autt().ayfd(), this.Shape.autt().ayfh(), this.Shape.auts().xzv(), geometry);
        // Rotation is set before Draw so that the drawing uses it.
        shape.Rotation((float)this.Shape.autp());
        shape.Draw(this.Canvas, this.Shape, result);
        // Text is drawn after the outline, so it lands on top of it.
        this.RenderContent();
    }

    internal override void RenderContent()
    {
        this.Canvas.__n4e07408562bedb8b60ce05c1();
        System.Drawing.RectangleF result = this.Shape.autr();
        float adjustValue = 0f;
        float braceWidth;
        if (this.Shape.ausx.agtn.Count > 0)
        {
            adjustValue = System.Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz());
            // The adjustment is scaled by the shorter side over 21600. For example, an adjustment
            // of 1736 on a 200 by 100 rect gives 1736 * 100 / 21600 ≈ 8.04.
            braceWidth = adjustValue * ((float)((this.Shape.autr().Width > this.Shape.autr().Height) ? (this.Shape.autr().Height) : (this.Shape.autr().Width)) / 21600f);
        }
        else
        {
            // With no adjustment the text uses 1736, while the drawing uses 1800.
            adjustValue = 1736f;
            braceWidth = adjustValue * ((float)((this.Shape.autr().Width > this.Shape.autr().Height) ? (this.Shape.autr().Height) : (this.Shape.autr().Width)) / 21600f);
        }
        // Inflate with negative amounts shrinks each side. With braceWidth 8.04 and ayfh() 1, the
        // left and right sides each move in by (8.04 + 16) / 2 ≈ 12.02, and the top and bottom
        // each move in by 8.
        if (!this.Shape.autt().ayfa())
        {
            result.Inflate(-(braceWidth + this.Shape.autt().ayfh() * 16f) / 2f, -(this.Shape.autt().ayfh() * 16f) / 2f);
        }
        float spacing = (float)DrawingStyles.GetFontSpacing(this.Shape.autu());
        // Left and Justify move X without changing the width, so the right edge shifts too.
        // Alignment 0 and Distributed instead pull in only the right edge. Other alignments are
        // left unchanged.
        if (this.Shape.autw() == ShapeKind2.Left || this.Shape.autw() == ShapeKind2.Justify)
        {
            result.X += spacing;
        }
        else if (this.Shape.autw() == 0 || this.Shape.autw() == ShapeKind2.Distributed)
        {
            result.Width -= spacing;
        }
        DrawingStyles.DrawTextInRect(this.Canvas, this.Shape, result, this.Shape.auti(), this.Shape.autz(), this.Shape.autu(), this.Shape.autv(), this.Shape.autw(), this.Shape.autx());
    }
}
