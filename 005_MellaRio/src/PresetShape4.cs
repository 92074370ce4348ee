/*
 * Draws a preset circular-arrow shape by handing fixed geometry tables and up to three adjustment
 * values to PresetShape5. The static constructor fills the tables once for the whole type. Render
 * reads the shape's position and size and resolves the adjustment values by name id into the field
 * adjustment. It then builds a ShapeGeometry3 from the tables and those values, and draws it with
 * the shape's flips, rotation and fill. After that the base class renders the content.
 * GetAdjustment and GetAdjustmentValue read entries from the shape's adjustment list.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal class PresetShape4 : ShapeRenderer3
{
    /// <summary>
    /// Base value for the table entries below, which are written as MinCoordinate plus a small
    /// offset.
    /// </summary>
    internal const int MinCoordinate = int.MinValue;

    /// <summary>
    /// First table argument to ShapeGeometry3, shared by every instance and filled in the static
    /// constructor.
    /// </summary>
    private static readonly Point[] inscribe_moves;

    /// <summary>
    /// Segment info Block
    /// </summary>
    private static readonly ushort[] block_info;

    /// <summary>
    /// Last table argument to ShapeGeometry3; all six of its entries are MinCoordinate-offset
    /// pairs.
    /// </summary>
    private static readonly Point[] f_values;

    /// <summary>
    /// Guide formulas
    /// </summary>
    private static readonly ShapeGuide[] adj_values;

    /// <summary>
    /// Text Rectangle Adjust Values
    /// </summary>
    private static readonly TextRect[] text_areas;
    /// <summary>
    /// Three adjustment values, taken from name ids 327, 328 and 329 in that order. These defaults
    /// stay in use while the shape has no adjustments; otherwise Render replaces the whole array.
    /// </summary>
    private int[] adjustment = new int[] { 0x00B40000, 0, 5500 };
    internal PresetShape4(RenderContext2 graphics, float left, float top, ShapeStyle shapeGeom) : base(graphics, left, top, shapeGeom)
    {
    }

    /// <summary>
    /// Casts the entry at the given position in the shape's adjustment list; Render only passes
    /// indexes below Adjustments.Count.
    /// </summary>
    private ShapeAdjustment GetAdjustment(int index)
    {
        return (ShapeAdjustment)Shape.Geometry.Adjustments[index];
    }

    /// <summary>
    /// Uses Convert.ToInt32, so the formula must convert to a whole number within int range.
    /// </summary>
    private int GetAdjustmentValue(int index)
    {
        return System.Convert.ToInt32(GetAdjustment(index).GetFormula());
    }

    internal override void Render()
    {
        //坐标结构
        int left = (int)Shape.GetLeft();
        // The int casts truncate position and size, e.g. a width of 100.9 becomes 100.
        int top = (int)Shape.GetTop();
        int width = (int)Shape.GetWidth();
        int height = (int)Shape.GetHeight();
        RectangleF rect = new RectangleF(left, top, width, height);

        Canvas.BeginDraw();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

        // r, g and b hold adjustment values, not colour channels: r comes from id 327, g from 328
        // and b from 329, with 0x00B40000, 0 and 5500 as the defaults.
        int r = 0, g = 0, b = 0;

        int adjLstCount = Shape.Geometry.Adjustments.Count;

        if (adjLstCount > 0)
        {
            // With one entry, id 327 sets r and 328 sets g; any other id is taken as b.
            if (adjLstCount == 1)
            {
                int id0 = GetAdjustment(0).GetNameId();
                if (id0 == 327)
                {
                    r = GetAdjustmentValue(0);
                    g = 0;
                    b = 5500;
                }
                else if (id0 == 328)
                {
                    r = 0x00B40000;
                    g = GetAdjustmentValue(0);
                    b = 5500;
                }
                else
                {
                    r = 0x00B40000;
                    g = 0;
                    b = GetAdjustmentValue(0);
                }
            }
            else if (adjLstCount == 2)
            {
                int id0 = GetAdjustment(0).GetNameId();
                int id1 = GetAdjustment(1).GetNameId();
                // Pairs are matched only in ascending id order.
                if (id0 == 327 && id1 == 328)
                {
                    r = GetAdjustmentValue(0);
                    g = GetAdjustmentValue(1);
                    b = 5500;
                }
                else if (id0 == 327 && id1 == 329)
                {
                    r = GetAdjustmentValue(0);
                    g = 0;
                    b = GetAdjustmentValue(1);
                }
                else if (id0 == 328 && id1 == 329)
                {
                    r = 0x00B40000;
                    g = GetAdjustmentValue(0);
                    b = GetAdjustmentValue(1);
                }
            }
            else if (adjLstCount == 3)
            {
                // Three entries are read by position, without checking their ids.
                r = GetAdjustmentValue(0);
                g = GetAdjustmentValue(1);
                b = GetAdjustmentValue(2);
            }
            else
            {

                // More than three entries fall back to all three defaults.
                r = 0x00B40000;
                g = 0;
                b = 5500;

            }

            // The field is replaced only when the list is non-empty, so an empty list keeps the
            // values the field already holds.
            adjustment = new int[] { r, g, b };
        }

        RectangleF shapeRectangle = rect;

        // Combines the shared static tables with this instance's adjustment array; the other
        // numeric arguments are fixed.
        ShapeGeometry3 geometry = new ShapeGeometry3(inscribe_moves, block_info, adj_values, adjustment, text_areas, 21600, 21600, int.MinValue, int.MinValue, f_values);
        // A fill that still needs a default colour is set to white before its colour is read for
        // PresetShape5.
        if (Shape.GetFill().NeedsDefaultColor())
        {
            Shape.GetFill().SetColor(Color.White);
        }
        // Flip flags come from the shape's transform; the rotation is applied after construction
        // and before Draw.
        PresetShape5 presetShape = new PresetShape5(ShapeKind3.CircularArrow, left, top, width, height, Shape.GetTransform().GetFlipH(), Shape.GetTransform().GetFlipV(), Shape.GetFill().GetColor(), geometry);
        presetShape.Rotation((float)Shape.GetRotation());
        presetShape.Draw(Canvas, Shape, shapeRectangle);

        // The base class renders the shape's content after the outline and fill are drawn.
        base.RenderContent();
    }
    /// <summary>
    /// Runs once before the type is first used, so every instance shares the same tables.
    /// </summary>
    static PresetShape4()
    {
        inscribe_moves = new[] { new Point(MinCoordinate + 3, MinCoordinate + 3), new Point(MinCoordinate + 20, MinCoordinate + 20), new Point(MinCoordinate + 19, MinCoordinate + 18), new Point(MinCoordinate + 17, MinCoordinate + 16), new Point(0, 0), new Point(21600, 21600), new Point(MinCoordinate + 9, MinCoordinate + 8), new Point(MinCoordinate + 11, MinCoordinate + 10), new Point(MinCoordinate + 24, MinCoordinate + 23), new Point(MinCoordinate + 31, MinCoordinate + 30), new Point(MinCoordinate + 29, MinCoordinate + 28) };
        block_info = new ushort[] { 0xA404, 0xA504, 0x0003, 0x6000, 0x8000 };
        f_values = new[] { new Point(MinCoordinate + 50, MinCoordinate + 49), new Point(MinCoordinate + 42, MinCoordinate + 43), new Point(MinCoordinate + 52, MinCoordinate + 51), new Point(MinCoordinate + 24, MinCoordinate + 23), new Point(MinCoordinate + 31, MinCoordinate + 30), new Point(MinCoordinate + 29, MinCoordinate + 28) };
        // Passed to ShapeGeometry3 as they are; several entries use 327, 328 and 329, the same
        // numbers Render matches as adjustment name ids.
        adj_values = new[]{
            new ShapeGuide(8192, 327, 0, 0),
            new ShapeGuide(8192, 328, 0, 0),
            new ShapeGuide(8192, 329, 0, 0),
            new ShapeGuide(32768, 10800, 0, 329),
            new ShapeGuide(16393, 10800, 327, 0),
            new ShapeGuide(16394, 10800, 327, 0),
            new ShapeGuide(16393, 10800, 328, 0),
            new ShapeGuide(16394, 10800, 328, 0),
            new ShapeGuide(8192, 1028, 10800, 0),
            new ShapeGuide(8192, 1029, 10800, 0),
            new ShapeGuide(8192, 1030, 10800, 0),
            new ShapeGuide(8192, 1031, 10800, 0),
            new ShapeGuide(24585, 1026, 327, 0),
            new ShapeGuide(24586, 1026, 327, 0),
            new ShapeGuide(24585, 1026, 328, 0),
            new ShapeGuide(24586, 1026, 328, 0),
            new ShapeGuide(8192, 1036, 10800, 0),
            new ShapeGuide(8192, 1037, 10800, 0),
            new ShapeGuide(8192, 1038, 10800, 0),
            new ShapeGuide(8192, 1039, 10800, 0),
            new ShapeGuide(32768, 21600, 0, 1027),
            new ShapeGuide(16393, 13500, 328, 0),
            new ShapeGuide(16394, 13500, 328, 0),
            new ShapeGuide(8192, 1045, 10800, 0),
            new ShapeGuide(8192, 1046, 10800, 0),
            new ShapeGuide(8192, 329, 0, 2700),
            new ShapeGuide(24585, 1049, 328, 0),
            new ShapeGuide(24586, 1049, 328, 0),
            new ShapeGuide(8192, 1050, 10800, 0),
            new ShapeGuide(8192, 1051, 10800, 0),
            new ShapeGuide(24576, 1058, 1060, 0),
            new ShapeGuide(24576, 1059, 1061, 0),
            new ShapeGuide(24585, 1063, 328, 0),
            new ShapeGuide(24586, 1063, 328, 0),
            new ShapeGuide(8192, 1056, 10800, 0),
            new ShapeGuide(8192, 1057, 10800, 0),
            new ShapeGuide(24585, 1065, 1062, 0),
            new ShapeGuide(24586, 1065, 1062, 0),
            new ShapeGuide(8206, 328, 90, 0),
            new ShapeGuide(32768, 10800, 0, 1064),
            new ShapeGuide(8193, 1027, 1, 2),
            new ShapeGuide(8192, 1064, 2700, 0),
            new ShapeGuide(24578, 1041, 1033, 0),
            new ShapeGuide(24578, 1040, 1032, 0),
            new ShapeGuide(24578, 1024, 1080, 0),
            new ShapeGuide(16393, 10800, 1068, 0),
            new ShapeGuide(16394, 10800, 1068, 0),
            new ShapeGuide(24585, 1026, 1068, 0),
            new ShapeGuide(24586, 1026, 1068, 0),
            new ShapeGuide(8192, 1069, 10800, 0),
            new ShapeGuide(8192, 1070, 10800, 0),
            new ShapeGuide(8192, 1071, 10800, 0),
            new ShapeGuide(8192, 1072, 10800, 0),
            new ShapeGuide(40960, 1025, 0, 1024),
            new ShapeGuide(8206, 0, 360, 0),
            new ShapeGuide(40966, 1077, 0, 1078),
            new ShapeGuide(24576, 1025, 1079, 0)
                     };
        // A single text rectangle for the shape.
        text_areas = new[] { new TextRect(3200, 3200, 18400, 18400) };

    }
}
