/*
 * Draws one preset shape outline from fixed geometry tables and then draws the shape's content
 * over it. The draw override reads the shape's position, size and rotation and turns on
 * antialiasing on the canvas. It takes the values for adjustment ids 327 to 330 from the shape's
 * list, builds a ShapeGeometry3 from the static tables plus those values, and gives it to a
 * PresetShape5 tagged ShapeKind3.DoubleBrace. The adjustValues field carries state between draws
 * because it is replaced only when that list is non-empty.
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

internal class PresetShapeA : ShapeRenderer3
{
    internal const int Unbounded = -2147483648;

    /// <summary>
    /// Points lie in a 21600-by-21600 space, the extent later given to ShapeGeometry3; the first
    /// five trace a closed square over it.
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
    /// ShapeGeometry3 reads these path commands together with vertices; PresetShapeB's table
    /// differs only in the third entry.
    /// </summary>
    private static readonly ushort[] segments = new ushort[]
    {
        4,
        24576,
        32768,
        1,
        43520,
        32768
    };

    /// <summary>
    /// Midpoints of the square's top, left, bottom and right sides.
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
    /// One guide per id from 327 to 334, all sharing 0x2000; the draw method matches only ids 327
    /// to 330 against adjustments.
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
    /// Starts with the same four defaults as the locals in the draw method.
    /// </summary>
    private int[] adjustValues = new int[]
    {
        -8280,
        24300,
        -1800,
        4050
    };

    internal PresetShapeA(RenderContext2 A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        // The int casts drop any fraction, so a left of 12.8 becomes 12 in bounds too.
        int left = (int)this.Shape.autk();
        int top = (int)this.Shape.autm();
        int width = (int)this.Shape.auth();
        int height = (int)this.Shape.autj();
        RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
        this.Canvas.__n8527a891e224136950ff32ca();
        this.Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        // An id missing from a non-empty list gets this default, not the value from an earlier
        // draw.
        int num = -8280;
        int num2 = 24300;
        int num3 = -1800;
        int num4 = 4050;
        // With an empty list adjustValues is left as it is, keeping the initial defaults or the
        // last stored set.
        if (this.Shape.ausx.agtn.Count > 0)
        {
            IEnumerator enumerator = this.Shape.ausx.agtn.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ShapeAdjustment adjustment = (ShapeAdjustment)enumerator.Current;
                    // Each id is tested separately, so a repeated id keeps its last value, and
                    // other ids are ignored.
                    if (adjustment.yaa() == 327)
                    {
                        num = Convert.ToInt32(adjustment.xzz());
                    }
                    if (adjustment.yaa() == 328)
                    {
                        num2 = Convert.ToInt32(adjustment.xzz());
                    }
                    if (adjustment.yaa() == 329)
                    {
                        num3 = Convert.ToInt32(adjustment.xzz());
                    }
                    if (adjustment.yaa() == 330)
                    {
                        num4 = Convert.ToInt32(adjustment.xzz());
                    }
                }
            }
            finally
            {
                // Disposes the enumerator only when it implements IDisposable, matching what
                // foreach does.
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            this.adjustValues = new int[]
            {
                num,
                num2,
                num3,
                num4
            };
        }
        ShapeGeometry3 geometry = new ShapeGeometry3(vertices, segments, guides, this.adjustValues, textRects, 21600, 21600, int.MinValue, int.MinValue, connectionPoints);
        if (this.Shape.auts().HasStyle)
        {
            // Assigning through auts() compiles only for a reference type, so the white fill stays
            // on the shape after this draw.
            this.Shape.auts().FillColor = Color.White;
        }
        PresetShape5 preset = new PresetShape5(ShapeKind3.DoubleBrace, left, top, width, height, this.Shape.autt().ayfd(), this.Shape.autt().ayfh(), this.Shape.auts().FillColor, geometry);
        preset.Rotation = (float)this.Shape.autp();
        preset.Draw(this.Canvas, this.Shape, bounds);
        // Runs after Draw, so content is painted over the outline.
        base.RenderContent();
    }
}
