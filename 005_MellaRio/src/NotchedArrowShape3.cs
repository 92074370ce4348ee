/*
 * Builds an eleven-point arrow outline made of a full-height tail block, a narrower stem and a
 * triangular head that ends in a tip at mid-height. GetOutlinePath asks ReadAdjusts for four
 * distances, derives the stem and head insets from them, and lays out the points facing right or,
 * mirrored, facing left according to element.zoom. ReadAdjusts maps controller parameters onto
 * four slots and fills any gaps with defaults. ScaleAdjust turns each raw value into a distance
 * along the width or the height.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class NotchedArrowShape3 : ShapeBase2
{
    private const int FirstAdjustId = 327;
    /// <summary>
    /// Raw defaults for the four slots, in order: tail width, head inset, head start and stem
    /// inset. Each is multiplied by the width or height and divided by adjustScale.
    /// </summary>
    private static readonly float[] DefaultAdjusts = { 14294f, 5233f, 18106f, 7905f };

    internal NotchedArrowShape3(IGraphicsCanvas canvas, float x, float y, DiagramElement owner)
        : base(canvas, x, y, owner)
    {
    }

    internal override GraphicsPath GetOutlinePath(RectangleF rect)
    {
        // The outline is placed from left, top and element.Bounds(), not from the rect argument.
        float x = left;
        float y = top;
        float width = element.Bounds().Width;
        float height = element.Bounds().Height;
        float[] adjusts = ReadAdjusts(width, height);

        // These lines reduce to headInset = adjusts[1], headStart = adjusts[2] and stemInset =
        // adjusts[3]. For example, take 200 x 100 bounds with adjusts 20, 10, 150 and 30. The tail
        // block runs from 0 to 20 at full height, and the stem runs from 20 to 150 between y 30
        // and 70. The head base sits at 150 from y 10 to 90, and the tip is at (200, 50).
        float stemHeight = height - 2f * adjusts[3];
        float headHalf = height / 2f - adjusts[1];
        float headLength = width - adjusts[2];
        float tailWidth = adjusts[0];
        float headStart = width - headLength;
        float headInset = height / 2f - headHalf;
        float stemInset = height / 2f - stemHeight / 2f;

        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[11];
        int direction = element.zoom;
        // Values 1 or 2 of element.zoom put the tail on the left, and the points walk from the
        // top-left corner along the top edge.
        if (direction == 1 || direction == 2)
        {
            points[0] = new PointF(x, y);
            points[1] = new PointF(x + tailWidth, y);
            points[2] = new PointF(x + tailWidth, y + stemInset);
            points[3] = new PointF(x + headStart, y + stemInset);
            points[4] = new PointF(x + headStart, y + headInset);
            points[5] = new PointF(x + width, y + height / 2f);
            points[6] = new PointF(x + headStart, y + height - headInset);
            points[7] = new PointF(x + headStart, y + height - stemInset);
            points[8] = new PointF(x + tailWidth, y + height - stemInset);
            points[9] = new PointF(x + tailWidth, y + height);
            points[10] = new PointF(x, y + height);
            path.AddPolygon(points);
        }
        else if (direction == 3 || direction == 4)
        {
            // Values 3 or 4 mirror the figure horizontally. The tail block sits at the right edge,
            // and the head base sits at headLength, which equals width minus headStart.
            points[0] = new PointF(x + width - tailWidth, y);
            points[1] = new PointF(x + width, y);
            points[2] = new PointF(x + width, y + height);
            points[3] = new PointF(x + width - tailWidth, y + height);
            points[4] = new PointF(x + width - tailWidth, y + height - stemInset);
            points[5] = new PointF(x + headLength, y + height - stemInset);
            points[6] = new PointF(x + headLength, y + height - headInset);
            points[7] = new PointF(x, y + height / 2f);
            points[8] = new PointF(x + headLength, y + headInset);
            points[9] = new PointF(x + headLength, y + stemInset);
            points[10] = new PointF(x + width - tailWidth, y + stemInset);
            path.AddPolygon(points);
        }
        return path;
    }

    private float[] ReadAdjusts(float width, float height)
    {
        ArrayList parameters = element.Controller.Parameters;
        // Pairs each slot with the dimension it scales: slots 0 and 2 use the width, slots 1 and 3
        // use the height.
        float[] sizes = { width, height, width, height };
        float[] adjusts = new float[4];
        int count = parameters.Count;

        // Exactly four parameters are taken by position, and their ids are ignored.
        if (count == 4)
        {
            for (int slot = 0; slot < 4; slot++)
            {
                adjusts[slot] = ScaleAdjust(sizes[slot], slot, Convert.ToSingle(((ShapeParameter)parameters[slot]).Value()));
            }
            return adjusts;
        }

        // No parameters, or more than four, gives all defaults.
        if (count < 1 || count > 4)
        {
            for (int slot = 0; slot < 4; slot++)
            {
                adjusts[slot] = sizes[slot] * DefaultAdjusts[slot] / adjustScale;
            }
            return adjusts;
        }

        // For one to three parameters, each id minus 327 names a slot; for example, ids 327 and
        // 330 fill slots 0 and 3. The ids must strictly increase and land in 0..3. A repeated,
        // descending or out-of-range id returns at once, before the defaults below are written.
        int[] slots = new int[count];
        int previous = -1;
        for (int index = 0; index < count; index++)
        {
            int slot = ((ShapeParameter)parameters[index]).Id() - FirstAdjustId;
            if (slot <= previous || slot > 3)
            {
                return adjusts;
            }
            slots[index] = slot;
            previous = slot;
        }

        // Defaults are written first so that the listed slots then overwrite only their own
        // entries.
        for (int slot = 0; slot < 4; slot++)
        {
            adjusts[slot] = sizes[slot] * DefaultAdjusts[slot] / adjustScale;
        }
        for (int index = 0; index < count; index++)
        {
            int slot = slots[index];
            adjusts[slot] = ScaleAdjust(sizes[slot], slot, Convert.ToSingle(((ShapeParameter)parameters[index]).Value()));
        }
        return adjusts;
    }

    /// <summary>
    /// Both branches compute size times value over adjustScale. They differ only in the order of
    /// the float operations, which can change the last bits of rounding.
    /// </summary>
    private float ScaleAdjust(float size, int slot, float value)
    {
        if (slot == 0)
        {
            return size * (value / adjustScale);
        }
        return size * value / adjustScale;
    }
}
