/*
 * Paints a shape from a fixed outline defined on a 21600-unit square. The outline is built into a
 * CustomGeometry with four adjust values, and a ShapeDrawer draws it on the Canvas within the
 * current bounds. Default adjust values live in a field and are swapped for any entries keyed 327
 * to 330 in the format's adjust list. The inherited __n6b86b273ff34fce19d6b804e step follows the
 * drawing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ScrollShape : ShapeBase
{
    internal const int NoValue = -2147483648;

    private static readonly Point[] Vertices = new[]
    {
        new Point(0, 0), new Point(21600, 0), new Point(21600, 21600), new Point(0, 21600),
        new Point(0, 0), new Point(-2147483648, -2147483647), new Point(-2147483646, -2147483645)
    };

    private static readonly ushort[] Segments = new ushort[] {4, 24576, 32768, 1, 43520, 32768};

    private static readonly Point[] ConnectionPoints = new[] {new Point(10800, 0), new Point(0, 10800), new Point(10800, 21600), new Point(21600, 10800), new Point(-2147483648, -2147483647)};

    /// <summary>
    /// Eight guides carry keys 327 through 334. Only 327 to 330 are read back from the adjust list
    /// below.
    /// </summary>
    private static readonly GuideDefinition[] Guides = new[]
    {
        new GuideDefinition(8192, 327, 0, 0), new GuideDefinition(8192, 328, 0, 0), new GuideDefinition(8192, 329, 0, 0),
        new GuideDefinition(8192, 330, 0, 0), new GuideDefinition(8192, 331, 0, 0), new GuideDefinition(8192, 332, 0, 0),
        new GuideDefinition(8192, 333, 0, 0), new GuideDefinition(8192, 334, 0, 0)
    };

    private static readonly PathRange[] TextRanges = new[] {new PathRange(0, 0, 21600, 21600)};

    /// <summary>
    /// The first default here is -8280. Later draws of the same object keep any array built from a
    /// non-empty adjust list.
    /// </summary>
    private int[] adjustValues = new int[] {-8280, 24300, -1800, 4050};

    internal ScrollShape(RenderContext context, float width, float height, ShapeFormat format) : base(context, width, height, format)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        // Casting to int drops fractions, so a width of 99.7 draws as 99.
        int left = (int) ArcConstants.avre();
        int top = (int) ArcConstants.avrg();
        int width = (int) ArcConstants.avrb();
        int height = (int) ArcConstants.avrd();
        RectangleF bounds = new RectangleF(left, top, width, height);
        Canvas.__n4ec9599fc203d176a301536c();
        Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        System.Collections.ArrayList values = ArcConstants.avqr.asyt;
        // Defaults cover keys that are missing from the list. When a key repeats, its last value
        // wins, and keys other than 327 to 330 have no effect.
        int first = -8280;
        int second = 24300;
        int third = -1800;
        int fourth = 4050;
        if (ArcConstants.avqr.asyt.Count > 0)
        {
            foreach (AdjustValue value in values)
            {
                switch (value.jus())
                {
                    case 327:
                    {
                        // Convert.ToInt32 rounds fractions to the nearest integer, with ties going
                        // to even, and throws for values it cannot convert.
                        first = System.Convert.ToInt32(value.jur());
                        break;
                    }

                    case 328:
                    {
                        second = System.Convert.ToInt32(value.jur());
                        break;
                    }

                    case 329:
                    {
                        third = System.Convert.ToInt32(value.jur());
                        break;
                    }

                    case 330:
                    {
                        fourth = System.Convert.ToInt32(value.jur());
                        break;
                    }
                }
            }

            // When the list is empty, the field is left as it was, either the defaults or an array
            // from an earlier draw.
            adjustValues = new[] {first, second, third, fourth};
        }

        CustomGeometry geometry = new CustomGeometry(Vertices, Segments, Guides, adjustValues, TextRanges, 21600, 21600, -2147483648, -2147483648, ConnectionPoints);
        // This runs ahead of the akso() read on the drawer line, so aksn's effect is already
        // applied when that value is taken.
        if (ArcConstants.avrl().aksp())
        {
            ArcConstants.avrl().aksn(Color.White);
        }

        // This drawer is created with BorderCallout1 as its kind.
        ShapeDrawer fillShape = new ShapeDrawer(ShapeKind2.BorderCallout1, left, top, width, height, ArcConstants.avrm().asyj(), ArcConstants.avrm().asyn(), ArcConstants.avrl().akso(), geometry);
        fillShape.ayzl((float) ArcConstants.avri());
        fillShape.ayzl(Canvas, ArcConstants, bounds);
        __n6b86b273ff34fce19d6b804e();
    }
}
