/*
 * Turns a two-colour fill over a rectangle into a list of shapes, each paired with a spr䐼 built
 * from two points and two colours, or with a plain spr䎰 colour. The style picks the geometry:
 * vertical, horizontal, two diagonal families, or four triangles meeting at the centre. The
 * variant picks the direction, the reverse direction, or a split into mirrored pieces whose colour
 * meets at a shared midline or diagonal. Callers get the shapes in drawing order, and any style or
 * variant without a matching case yields an empty list.
 */
using System;
using System.Collections;
using System.Drawing;

class GradientShapeBuilder
{
    /// <summary>
    /// GradientStyle2.const_3 has no case, so it returns an empty list, as does any variant other
    /// than 1, 2 or 3 in the styles that check it.
    /// </summary>
    internal static ArrayList BuildShapes(Color startColor, Color endColor, RectangleF bounds, GradientStyle2 style, int variant)
    {
        ArrayList arrayList = new ArrayList();
        spr䐼 gradientBrush = null;
        spr䟞 shape = null;
        switch (style)
        {
            case GradientStyle2.const_0:
                switch (variant)
                {
                    case 1:
                        // Runs straight down the right edge, top to bottom, over the whole
                        // rectangle.
                        gradientBrush = new spr䐼(new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right, bounds.Bottom), startColor, endColor, 1f);
                        shape = spr䟞.ᜀ(bounds, true);
                        shape.ᜀ(gradientBrush);
                        arrayList.Add(shape);
                        break;
                    case 2:
                        // This variant runs diagonally from the bottom-left corner to the
                        // top-right corner, unlike variant 1.
                        gradientBrush = new spr䐼(new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Top), startColor, endColor, 1f);
                        shape = spr䟞.ᜀ(bounds, true);
                        shape.ᜀ(gradientBrush);
                        arrayList.Add(shape);
                        break;
                    case 3:
                        {
                            // offsetX = W·H²/(W²+H²) and offsetY = offsetX·H/W. For W=4, H=3 that
                            // gives 1.44 and 1.08, so Right-offsetX, Bottom-offsetY is the foot of
                            // the perpendicular from the top-right corner onto the diagonal
                            // joining bottom-right to top-left.
                            double angle = Math.Atan2(bounds.Height, bounds.Width);
                            float offsetX = (float)((double)bounds.Width * Math.Sin(angle) * Math.Sin(angle));
                            float offsetY = (float)((double)offsetX * Math.Tan(angle));
                            // The top-right triangle gets startColor at its corner and endColor at
                            // the diagonal.
                            gradientBrush = new spr䐼(new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right - offsetX, bounds.Bottom - offsetY), startColor, endColor, 1f);
                            shape = spr䟞.ᜀ(bounds.Location, new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right, bounds.Bottom));
                            shape.ᜀ(gradientBrush);
                            arrayList.Add(shape);
                            // A two-point shape along the shared diagonal is filled with endColor,
                            // the colour both triangles reach there.
                            shape = spr䟞.ᜁ(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Left, bounds.Top));
                            shape.ᜀ(new spr䎰(endColor));
                            arrayList.Add(shape);
                            // Mirror of the first triangle. For W=4, H=3 the end point is
                            // Left+1.44, Top+1.08, the perpendicular foot from the bottom-left
                            // corner.
                            gradientBrush = new spr䐼(new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Left + offsetX, bounds.Top + offsetY), startColor, endColor, 1f);
                            shape = spr䟞.ᜀ(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Left, bounds.Bottom), bounds.Location);
                            shape.ᜀ(gradientBrush);
                            arrayList.Add(shape);
                            break;
                        }
                }

                break;
            case GradientStyle2.const_1:
                switch (variant)
                {
                    case 1:
                        // Variant 1 runs from top-left to bottom-right; variant 2 swaps the two
                        // points.
                        gradientBrush = new spr䐼(bounds.Location, new PointF(bounds.Right, bounds.Bottom), startColor, endColor, 1f);
                        shape = spr䟞.ᜀ(bounds, true);
                        shape.ᜀ(gradientBrush);
                        arrayList.Add(shape);
                        break;
                    case 2:
                        gradientBrush = new spr䐼(new PointF(bounds.Right, bounds.Bottom), bounds.Location, startColor, endColor, 1f);
                        shape = spr䟞.ᜀ(bounds, true);
                        shape.ᜀ(gradientBrush);
                        arrayList.Add(shape);
                        break;
                    case 3:
                        {
                            // Same offsets as above, but the diagonal now joins bottom-left to
                            // top-right. For W=4, H=3 the end point is Left+1.44, Bottom-1.08, the
                            // perpendicular foot from the top-left corner.
                            double angle = Math.Atan2(bounds.Height, bounds.Width);
                            float offsetX = (float)((double)bounds.Width * Math.Sin(angle) * Math.Sin(angle));
                            float offsetY = (float)((double)offsetX * Math.Tan(angle));
                            gradientBrush = new spr䐼(bounds.Location, new PointF(bounds.Left + offsetX, bounds.Bottom - offsetY), startColor, endColor, 1f);
                            shape = spr䟞.ᜀ(bounds.Location, new PointF(bounds.Right, bounds.Top), new PointF(bounds.Left, bounds.Bottom));
                            shape.ᜀ(gradientBrush);
                            arrayList.Add(shape);
                            shape = spr䟞.ᜁ(new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Top));
                            shape.ᜀ(new spr䎰(endColor));
                            arrayList.Add(shape);
                            // The bottom-right triangle mirrors the first, ending at Right-1.44,
                            // Top+1.08 in the same example.
                            gradientBrush = new spr䐼(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Right - offsetX, bounds.Top + offsetY), startColor, endColor, 1f);
                            shape = spr䟞.ᜀ(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Right, bounds.Top), new PointF(bounds.Left, bounds.Bottom));
                            shape.ᜀ(gradientBrush);
                            arrayList.Add(shape);
                            break;
                        }
                }

                break;
            case GradientStyle2.const_2:
                {
                    // This style ignores variant. It builds four triangles from each edge to the
                    // centre, with the colours swapped: endColor at the edges and startColor where
                    // the triangles meet.
                    PointF center = new PointF((bounds.Left + bounds.Right) / 2f, (bounds.Top + bounds.Bottom) / 2f);
                    PointF topLeft = new PointF(bounds.Left, bounds.Top);
                    PointF topRight = new PointF(bounds.Right, bounds.Top);
                    PointF bottomRight = new PointF(bounds.Right, bounds.Bottom);
                    PointF bottomLeft = new PointF(bounds.Left, bounds.Bottom);
                    // The left triangle varies horizontally from the left edge to the centre's x.
                    gradientBrush = new spr䐼(new PointF(bounds.Left, bounds.Top), new PointF(center.X, bounds.Top), endColor, startColor, 1f);
                    shape = spr䟞.ᜀ(topLeft, center, bottomLeft);
                    shape.ᜀ(gradientBrush);
                    arrayList.Add(shape);
                    // The top triangle varies vertically from the top edge to the centre's y.
                    gradientBrush = new spr䐼(new PointF(bounds.Left, bounds.Top), new PointF(bounds.Left, center.Y), endColor, startColor, 1f);
                    shape = spr䟞.ᜀ(topLeft, center, topRight);
                    shape.ᜀ(gradientBrush);
                    arrayList.Add(shape);
                    // The right triangle varies from the right edge back to the centre's x.
                    gradientBrush = new spr䐼(new PointF(bounds.Right, bounds.Top), new PointF(center.X, bounds.Top), endColor, startColor, 1f);
                    shape = spr䟞.ᜀ(topRight, center, bottomRight);
                    shape.ᜀ(gradientBrush);
                    arrayList.Add(shape);
                    // The bottom triangle varies from the bottom edge up to the centre's y.
                    gradientBrush = new spr䐼(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Right, center.Y), endColor, startColor, 1f);
                    shape = spr䟞.ᜀ(bottomRight, center, bottomLeft);
                    shape.ᜀ(gradientBrush);
                    arrayList.Add(shape);
                    break;
                }
            case GradientStyle2.const_4:
                switch (variant)
                {
                    case 1:
                        // Variant 1 runs top to bottom down the left edge; variant 2 runs bottom
                        // to top.
                        gradientBrush = new spr䐼(bounds.Location, new PointF(bounds.Left, bounds.Bottom), startColor, endColor, 1f);
                        shape = spr䟞.ᜀ(bounds, true);
                        shape.ᜀ(gradientBrush);
                        arrayList.Add(shape);
                        break;
                    case 2:
                        gradientBrush = new spr䐼(new PointF(bounds.Left, bounds.Bottom), bounds.Location, startColor, endColor, 1f);
                        shape = spr䟞.ᜀ(bounds, true);
                        shape.ᜀ(gradientBrush);
                        arrayList.Add(shape);
                        break;
                    case 3:
                        // The rectangle is split into two halves at half height, both with
                        // startColor at the outer edge and endColor at the midline. For Top=0,
                        // Height=10 the halves are 0–5 and 5–10, meeting at y=5.
                        gradientBrush = new spr䐼(bounds.Location, new PointF(bounds.Left, bounds.Top + bounds.Height / 2f), startColor, endColor, 1f);
                        shape = spr䟞.ᜀ(new RectangleF(bounds.Location, new SizeF(bounds.Width, bounds.Height / 2f)), true);
                        shape.ᜀ(gradientBrush);
                        arrayList.Add(shape);
                        gradientBrush = new spr䐼(new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Left, bounds.Top + bounds.Height / 2f), startColor, endColor, 1f);
                        shape = spr䟞.ᜀ(new RectangleF(bounds.Left, bounds.Top + bounds.Height / 2f, bounds.Width, bounds.Height / 2f), true);
                        shape.ᜀ(gradientBrush);
                        arrayList.Add(shape);
                        break;
                }

                break;
            case GradientStyle2.const_5:
                switch (variant)
                {
                    case 1:
                        // Variant 1 runs left to right along the top edge; variant 2 runs right to
                        // left.
                        gradientBrush = new spr䐼(bounds.Location, new PointF(bounds.Right, bounds.Top), startColor, endColor, 1f);
                        shape = spr䟞.ᜀ(bounds, true);
                        shape.ᜀ(gradientBrush);
                        arrayList.Add(shape);
                        break;
                    case 2:
                        gradientBrush = new spr䐼(new PointF(bounds.Right, bounds.Top), bounds.Location, startColor, endColor, 1f);
                        shape = spr䟞.ᜀ(bounds, true);
                        shape.ᜀ(gradientBrush);
                        arrayList.Add(shape);
                        break;
                    case 3:
                        // Right - Width/2 is the vertical midline. Both halves have startColor at
                        // their outer edge and endColor there. For Left=0, Width=8 they meet at
                        // x=4.
                        gradientBrush = new spr䐼(bounds.Location, new PointF(bounds.Right - bounds.Width / 2f, bounds.Top), startColor, endColor, 1f);
                        shape = spr䟞.ᜀ(new RectangleF(bounds.Left, bounds.Top, bounds.Width / 2f, bounds.Height), true);
                        shape.ᜀ(gradientBrush);
                        arrayList.Add(shape);
                        gradientBrush = new spr䐼(new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right - bounds.Width / 2f, bounds.Top), startColor, endColor, 1f);
                        shape = spr䟞.ᜀ(new RectangleF(bounds.Left + bounds.Width / 2f, bounds.Top, bounds.Width / 2f, bounds.Height), true);
                        shape.ᜀ(gradientBrush);
                        arrayList.Add(shape);
                        break;
                }

                break;
        }

        return arrayList;
    }
}
