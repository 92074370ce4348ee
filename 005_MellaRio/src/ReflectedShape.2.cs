/*
 * Builds and paints a rectangle with attached line segments whose end points come from six
 * adjustment values, with optional mirroring. The constructor picks a mirror matrix from ᜅ.tmt and
 * passes it to ffz.ᜁ. BuildPath and Paint repeat the same point arithmetic: scale the adjustments,
 * find the extents of the points, shift the frame so points left of or above it land at zero, and
 * mirror the points when ᜅ.ᜩ() or ᜅ.tnr() is true. BuildPath returns the frame plus three
 * segments, while Paint adjusts only the frame and hands it to ShapeRenderer.ᜀ, so a change to the
 * math must be made in both.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ReflectedShape : ShapeBase
{
    internal ReflectedShape(ShapeContext context, float left, float top,
        spr៌ source) : base(context, left, top, source)
    {
        // Each matrix maps a coordinate c to size - c. For example, with width 200, case 4 sends x
        // = 50 to 150. Values of tmt other than 4, 2 and 3 apply no matrix.
        switch (ᜅ.tmt)
        {
            case 4:
                Matrix mirrorX = new Matrix(-1, 0, 0, 1,
                    ᜅ.ᜣ().Width, 0);
                ffz.ᜁ(mirrorX);

                break;
            case 2:
                float m11 = 1, m12 = 0, m21 = 0, m22 = -1, dx = 0,
                    dy = ᜅ.ᜣ().Height;
                Matrix mirrorY = new Matrix(m11, m12, m21, m22, dx, dy);
                ffz.ᜁ(mirrorY);

                break;
            case 3:
                Matrix mirrorBoth = new Matrix(-1, 0, 0, -1, ᜅ.ᜣ().Width, ᜅ.ᜣ().Height);
                ffz.ᜁ(mirrorBoth);
                break;
        }
    }

    internal override GraphicsPath BuildPath(RectangleF bounds)
    {
        float minX = 0, maxX = 0, minY = 0, offsetX = 0, maxY = 0, offsetY = 0,
            overflowX = 0, overflowY = 0;
        GraphicsPath path = new GraphicsPath();
        float left = bounds.X, top = bounds.Y, width = bounds.Width, height = bounds.Height,
            x3 = 0, y3 = 0, x1 = 0, y1 = 0, x2 = 0, y2 = 0;
        // Stored values are read only when there are at least six. Each is divided by 100000 and
        // scaled by ᜅ.tni() for x or ᜅ.ᜡ() for y, so 50000 becomes half of that size. Index pairs
        // are (1,0) for point 1, (3,2) for point 2 and (5,4) for point 3.
        if (ᜅ.tnf != null && ᜅ.tnf.ᜀ.Count > 5)
        {
            x3 = Convert.ToSingle(ᜅ.tnf.ᜀ[5]) / 100000 * ᜅ.tni();
            y3 = Convert.ToSingle(ᜅ.tnf.ᜀ[4]) / 100000 * ᜅ.ᜡ();
            x1 = Convert.ToSingle(ᜅ.tnf.ᜀ[1]) / 100000 * ᜅ.tni();
            y1 = Convert.ToSingle(ᜅ.tnf.ᜀ[0]) / 100000 * ᜅ.ᜡ();
            x2 = Convert.ToSingle(ᜅ.tnf.ᜀ[3]) / 100000 * ᜅ.tni();
            y2 = Convert.ToSingle(ᜅ.tnf.ᜀ[2]) / 100000 * ᜅ.ᜡ();
        }
        else
        {
            // Default points lie mostly left of the frame. For example, with ᜅ.tni() = 300, x3 =
            // -140.
            x3 = -0.46667f * ᜅ.tni();
            y3 = 1.125f * ᜅ.ᜡ();
            x1 = -0.08333f * ᜅ.tni();
            y1 = 0.1875f * ᜅ.ᜡ();
            x2 = -0.16667f * ᜅ.tni();
            y2 = 0.1875f * ᜅ.ᜡ();
        }
        // These four blocks compute minX, maxX, minY and maxY as the min and max of the three
        // points on each axis.
        if (x2 <= (x3 > x1 ? x1 : x3))
        {
            minX = x2;
        }
        else
        {
            if (x3 > x1)
            {
                minX = x1;
            }
            else
            {
                minX = x3;
            }
        }
        if (x2 >= (x3 < x1 ? x1 : x3))
        {
            maxX = x2;
        }
        else
        {
            if (x3 < x1)
            {
                maxX = x1;
            }
            else
            {
                maxX = x3;
            }
        }
        if (y2 <= (y3 > y1 ? y1 : y3))
        {
            minY = y2;
        }
        else
        {
            if (y3 > y1)
            {
                minY = y1;
            }
            else
            {
                minY = y3;
            }
        }
        if (y2 >= (y3 < y1 ? y1 : y3))
        {
            maxY = y2;
        }
        else
        {
            if (y3 < y1)
            {
                maxY = y1;
            }
            else
            {
                maxY = y3;
            }
        }
        // A negative minimum becomes a positive offset that moves the whole drawing so the
        // leftmost or topmost point sits at bounds.X or bounds.Y.
        if (minX < 0)
        {
            offsetX = -minX;
        }
        else
        {
            offsetX = 0;
        }
        if (minY < 0)
        {
            offsetY = -minY;
        }
        else
        {
            offsetY = 0;
        }
        // Overflow is how far the points reach past the right or bottom edge. The extents are
        // measured against bounds, while the points are scaled by ᜅ.tni() and ᜅ.ᜡ().
        if (maxX > width)
        {
            overflowX = maxX - width;
        }
        else
        {
            overflowX = 0;
        }
        if (maxY > height)
        {
            overflowY = maxY - height;
        }
        else
        {
            overflowY = 0;
        }
        // Mirroring maps x to width - x, so a point overflowX past the right edge becomes
        // -overflowX. The offset then switches to overflowX. Example: width 100 and x values -47,
        // -8, -17 give offsetX 47 unflipped; flipped they become 147, 108, 117 with offsetX 0.
        if (ᜅ.ᜩ())
        {
            x3 = -x3 + width;
            x1 = -x1 + width;
            x2 = -x2 + width;
            offsetX = overflowX;
        }
        if (ᜅ.tnr())
        {
            y3 = -y3 + height;
            y1 = -y1 + height;
            y2 = -y2 + height;
            offsetY = overflowY;
        }
        RectangleF frame = new RectangleF(left + offsetX, top + offsetY, width,
            height);
        path.AddRectangle(frame);
        // Point 3 connects to point 2, and point 2 connects to point 1. StartFigure makes each
        // later segment its own open figure instead of continuing the previous one.
        path.AddLine(left + x3 + offsetX, top + y3 + offsetY,
            left + x2 + offsetX, top + y2 + offsetY);
        path.StartFigure();
        path.AddLine(left + x2 + offsetX, top + y2 + offsetY,
            left + x1 + offsetX, top + y1 + offsetY);
        path.StartFigure();
        // The last segment is vertical at x1 and spans the full frame height; it ignores y1.
        path.AddLine(left + x1 + offsetX, top + offsetY,
            left + x1 + offsetX, top + height + offsetY);

        return path;
    }

    internal override void Paint()
    {
        // Unlike BuildPath, the origin here comes from ᜅ.ᜈ() and ᜅ.ᜭ(), and width and height from
        // ᜅ.tni() and ᜅ.ᜡ(), so the overflow tests compare against the same sizes that scale the
        // points.
        float left = ᜅ.ᜈ(), top = ᜅ.ᜭ(), width = ᜅ.tni(),
            height = ᜅ.ᜡ(), x3 = 0, y3 = 0, x1 = 0, y1 = 0, x2 = 0,
            y2 = 0, maxY = 0;
        float minX = 0, maxX = 0, minY = 0, offsetX = 0;
        float offsetY = 0, overflowX = 0, overflowY = 0;
        if (ᜅ.tnf != null && ᜅ.tnf.ᜀ.Count > 5)
        {
            x3 = Convert.ToSingle(ᜅ.tnf.ᜀ[5]) / 100000 * ᜅ.tni();
            y3 = Convert.ToSingle(ᜅ.tnf.ᜀ[4]) / 100000 * ᜅ.ᜡ();
            x1 = Convert.ToSingle(ᜅ.tnf.ᜀ[1]) / 100000 * ᜅ.tni();
            y1 = Convert.ToSingle(ᜅ.tnf.ᜀ[0]) / 100000 * ᜅ.ᜡ();
            x2 = Convert.ToSingle(ᜅ.tnf.ᜀ[3]) / 100000 * ᜅ.tni();
            y2 = Convert.ToSingle(ᜅ.tnf.ᜀ[2]) / 100000 * ᜅ.ᜡ();
        }
        else
        {
            x3 = -0.46667f * ᜅ.tni();
            y3 = 1.125f * ᜅ.ᜡ();
            x1 = -0.08333f * ᜅ.tni();
            y1 = 0.1875f * ᜅ.ᜡ();
            x2 = -0.16667f * ᜅ.tni();
            y2 = 0.1875f * ᜅ.ᜡ();
        }
        if (x2 <= (x3 > x1 ? x1 : x3))
        {
            minX = x2;
        }
        else
        {
            if (x3 > x1)
            {
                minX = x1;
            }
            else
            {
                minX = x3;
            }
        }
        if (x2 >= (x3 < x1 ? x1 : x3))
        {
            maxX = x2;
        }
        else
        {
            if (x3 < x1)
            {
                maxX = x1;
            }
            else
            {
                maxX = x3;
            }
        }
        if (y2 <= (y3 > y1 ? y1 : y3))
        {
            minY = y2;
        }
        else
        {
            if (y3 > y1)
            {
                minY = y1;
            }
            else
            {
                minY = y3;
            }
        }
        if (y2 >= (y3 < y1 ? y1 : y3))
        {
            maxY = y2;
        }
        else
        {
            if (y3 < y1)
            {
                maxY = y1;
            }
            else
            {
                maxY = y3;
            }
        }
        if (minX < 0)
        {
            offsetX = -minX;
        }
        else
        {
            offsetX = 0;
        }
        if (minY < 0)
        {
            offsetY = -minY;
        }
        else
        {
            offsetY = 0;
        }
        if (maxX > width)
        {
            overflowX = maxX - width;
        }
        else
        {
            overflowX = 0;
        }
        if (maxY > height)
        {
            overflowY = maxY - height;
        }
        else
        {
            overflowY = 0;
        }
        if (ᜅ.ᜩ())
        {
            x3 = -x3 + width;
            x1 = -x1 + width;
            x2 = -x2 + width;
            offsetX = overflowX;
        }
        if (ᜅ.tnr())
        {
            y3 = -y3 + height;
            y1 = -y1 + height;
            y2 = -y2 + height;
            offsetY = overflowY;
        }
        RectangleF frame;
        frame = new RectangleF(left + offsetX, top + offsetY, width, height);
        // A negative inflate shrinks the frame by half of ᜅ.ᜊ().ᜃ() on each side. For example, 4
        // removes 2 from each edge and 4 from the width and height.
        if (!ᜅ.ᜊ().ᜊ())
        {
            frame.Inflate(-(ᜅ.ᜊ().ᜃ() / 2f), -(ᜅ.ᜊ().ᜃ() / 2f));
        }
        float shadowSize = ShapeRenderer.ᜀ(ᜅ.ᜨ());
        // Kinds ᜇ and ᜉ move the frame right by shadowSize and keep its width. The default kind
        // and ᜈ keep X and cut the width by shadowSize. Any other kind leaves the frame as it is.
        if (ᜅ.tnj() == ShapeKind.ᜇ || ᜅ.tnj() == ShapeKind.ᜉ)
        {
            frame.X += shadowSize;
        }
        else if (ᜅ.tnj() == default(ShapeKind) || ᜅ.tnj() == ShapeKind.ᜈ)
        {
            frame.Width -= shadowSize;
        }
        // Only the adjusted frame and values from ᜅ are passed on; the three segments built in
        // BuildPath are not produced here.
        ShapeRenderer.ᜀ(ffz, ᜅ, frame, ᜅ.tnn(), ᜅ.tnl(), ᜅ.ᜨ(), ᜅ.ᜐ(), ᜅ.tnj(), ᜅ.ᜢ());
    }
}
