/*
 * Draws a shape defined by fixed vertex, segment and guide tables in a 21600 by 21600 coordinate
 * space, driven by two adjustment values. Render reads the host's bounds, rotation, flips, line
 * and fill, and picks values for ids 327 and 328 from the host's adjustment list. It then hands
 * everything to a PresetShape, which draws onto Canvas2.
 */
#region Using

using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Collections;

#endregion

internal class PresetAdjustableShape : ShapeBase2
{
    /// <summary>
    /// Equals int.MinValue, the same value that appears in the vertex table and in the
    /// PathDefinition arguments.
    /// </summary>
    internal const int UnsetValue = -2147483648;
    private static readonly Point[] Vertices;
    private static readonly ushort[] Segments;
    private static readonly Point[] TextRectangles;
    private static readonly GuideDefinition[] Guides;
    /// <summary>
    /// Holds the last values passed to the path. It is kept between Render calls and replaced only
    /// when the host supplies adjustments.
    /// </summary>
    private int[] adjustValues = new int[]
    {
        10800,
        10800
    };

    internal PresetAdjustableShape(RenderContext context, float x, float y, ShapeStyle2 style) : base(context, x, y, style)
    {
    }

    static PresetAdjustableShape()
    {
        Vertices = new Point[]
        {
            new Point(0, 0),
            new Point(-2147483648, 0),
            new Point(-2147483648, -2147483647),
            new Point(21600, -2147483647),
            new Point(21600, 21600)
        };
        Segments = new ushort[]
        {
            4,
            32768
        };
        TextRectangles = new Point[0];
        Guides = new GuideDefinition[]
        {
            new GuideDefinition(8192, 327, 0, 0),
            new GuideDefinition(8192, 328, 0, 0)
        };
    }

    internal override void Render()
    {
        // Bounds are truncated to whole units before they are used for both the rectangle and the
        // PresetShape.
        int left = (int)ShapeHost.GetLeft();
        int top = (int)ShapeHost.GetTop();
        int width = (int)ShapeHost.GetWidth();
        int height = (int)ShapeHost.GetHeight();
        RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
        ArrayList adjustments = ShapeHost.ShapeData.Adjustments;
        int firstAdjust = 10800;
        int secondAdjust = 10800;
        // A later entry with the same id overwrites an earlier one, and other ids are ignored. An
        // id that is absent from a non-empty list resets to 10800. An empty list leaves
        // adjustValues as it was.
        if (adjustments.Count > 0)
        {
            foreach (AdjustValue2 current in adjustments)
            {
                if (current.GetId() == 327)
                {
                    firstAdjust = Convert.ToInt32(current.GetValue());
                }
                else
                {
                    if (current.GetId() == 328)
                    {
                        secondAdjust = Convert.ToInt32(current.GetValue());
                    }
                }
            }
            this.adjustValues = new int[]
            {
                firstAdjust,
                secondAdjust
            };
        }
        // The guide table carries the same ids, 327 and 328, that Render reads from the adjustment
        // list, and the path space is 21600 by 21600.
        PathDefinition pathDefinition = new PathDefinition(PresetAdjustableShape.Vertices, PresetAdjustableShape.Segments, PresetAdjustableShape.Guides, this.adjustValues, null, 21600, 21600, -2147483648, -2147483648, PresetAdjustableShape.TextRectangles);
        PresetShape presetShape = new PresetShape(ShapeKind4.BentConnector4, left, top, width, height, ShapeHost.GetLine().GetColor(), ShapeHost.GetLine().GetWeight(), ShapeHost.GetFill().GetColor(), pathDefinition);
        presetShape.Rotation((float)ShapeHost.GetRotation());
        presetShape.FlipVertical(ShapeHost.IsFlippedVertically());
        presetShape.FlipHorizontal(ShapeHost.IsFlippedHorizontally());
        presetShape.Draw(Canvas2, ShapeHost, bounds);
    }
}
