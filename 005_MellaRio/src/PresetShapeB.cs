/*
 * Draws a preset outline tagged ShapeKind3.Brace and then draws the shape's content. Apart from
 * that tag, it matches PresetShapeA except for the first default adjust value and one path
 * command. The draw override takes position, size and rotation from the shape and sets canvas
 * antialiasing. It merges adjustments 327 to 330 over defaults, builds the geometry from the
 * static tables and draws through PresetShape5. A non-empty adjustment list replaces the instance
 * field adjustValues, and later draws with an empty list reuse it.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;

internal class PresetShapeB : ShapeRenderer3
{
    internal const int Unbounded = -2147483648;

    /// <summary>
    /// The first five points close a square spanning 0 to 21600 on both axes.
    /// </summary>
    private static readonly Point[] vertices = new Point[]
    {
        new Point(0, 0),
        new Point(21600, 0),
        new Point(21600, 21600),
        new Point(0, 21600),
        new Point(0, 0),
        new Point(-2147483648, -2147483647),
        new Point(-2147483646, -2147483645)
    };

    /// <summary>
    /// Only the third command differs from PresetShapeA's table.
    /// </summary>
    private static readonly ushort[] segments = new ushort[]
    {
        4,
        24576,
        32784,
        1,
        43520,
        32768
    };

    /// <summary>
    /// One connection point per side of the square, each at 10800 along it.
    /// </summary>
    private static readonly Point[] connectionPoints = new Point[]
    {
        new Point(10800, 0),
        new Point(0, 10800),
        new Point(10800, 21600),
        new Point(21600, 10800),
        new Point(-2147483648, -2147483647)
    };

    /// <summary>
    /// Ids 327 through 334 in order; adjustments can replace the values for the first four.
    /// </summary>
    private static readonly ShapeGuide[] guides = new ShapeGuide[]
    {
        new ShapeGuide(0x2000, 327, 0, 0),
        new ShapeGuide(0x2000, 328, 0, 0),
        new ShapeGuide(0x2000, 329, 0, 0),
        new ShapeGuide(0x2000, 330, 0, 0),
        new ShapeGuide(0x2000, 331, 0, 0),
        new ShapeGuide(0x2000, 332, 0, 0),
        new ShapeGuide(0x2000, 333, 0, 0),
        new ShapeGuide(0x2000, 334, 0, 0)
    };

    private static readonly TextRect[] textRects = new TextRect[]
    {
        new TextRect(0, 0, 21600, 21600)
    };

    /// <summary>
    /// Differs from PresetShapeA only in its first default, -1800.
    /// </summary>
    private int[] adjustValues = new int[]
    {
        -1800,
        24300,
        -1800,
        4050
    };

    internal PresetShapeB(RenderContext2 A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        // Whole-unit coordinates: any fractional part is truncated by the casts.
        int num6 = (int)this.Shape.autk();
        int num7 = (int)this.Shape.autm();
        int num8 = (int)this.Shape.auth();
        int num9 = (int)this.Shape.autj();
        RectangleF bounds = new RectangleF((float)num6, (float)num7, (float)num8, (float)num9);
        this.Canvas.__n8527a891e224136950ff32ca();
        this.Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        // Fallbacks for ids 327 to 330 used whenever a non-empty list lacks that id.
        int num2 = -1800;
        int num3 = 24300;
        int num4 = -1800;
        int num5 = 4050;
        // An empty list leaves the previous adjustValues in place.
        if (this.Shape.ausx.agtn.Count > 0)
        {
            IEnumerator enumerator = this.Shape.ausx.agtn.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ShapeAdjustment adjustment = (ShapeAdjustment)enumerator.Current;
                    // Separate checks let a duplicate id overwrite its earlier value; unmatched
                    // ids change nothing.
                    if (adjustment.yaa() == 327)
                    {
                        num2 = Convert.ToInt32(adjustment.xzz());
                    }
                    if (adjustment.yaa() == 328)
                    {
                        num3 = Convert.ToInt32(adjustment.xzz());
                    }
                    if (adjustment.yaa() == 329)
                    {
                        num4 = Convert.ToInt32(adjustment.xzz());
                    }
                    if (adjustment.yaa() == 330)
                    {
                        num5 = Convert.ToInt32(adjustment.xzz());
                    }
                }
            }
            finally
            {
                // The cast test keeps Dispose to enumerators that support it.
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            this.adjustValues = new int[]
            {
                num2,
                num3,
                num4,
                num5
            };
        }
        ShapeGeometry3 geometry = new ShapeGeometry3(vertices, segments, guides, this.adjustValues, textRects, 21600, 21600, int.MinValue, int.MinValue, connectionPoints);
        if (this.Shape.auts().HasStyle)
        {
            // A shape with a Style object always gets a white fill, and the change is kept on the
            // shape's object.
            this.Shape.auts().FillColor = Color.White;
        }
        PresetShape5 preset = new PresetShape5(ShapeKind3.Brace, num6, num7, num8, num9, this.Shape.autt().ayfd(), this.Shape.autt().ayfh(), this.Shape.auts().FillColor, geometry);
        preset.Rotation = (float)this.Shape.autp();
        preset.Draw(this.Canvas, this.Shape, bounds);
        // Content drawing comes last so it sits on top of the outline.
        base.RenderContent();
    }
}
