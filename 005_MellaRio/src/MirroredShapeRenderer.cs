/*
 * Draws a rectangle with a three-segment line whose points may lie outside it, then passes the
 * rectangle's inner area to DrawingHelper. The constructor installs a flip transform on gea chosen
 * by gee.asva. The drawing method turns six adjust values into three points and shifts everything
 * so nothing lies left of or above the aswe/aswf origin. It mirrors when asxf()/asxe() are set,
 * fills and strokes, then calls QuariRialine, which repeats the same point and shift arithmetic to
 * place its rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MirroredShapeRenderer : ShapeBase2 {
    internal MirroredShapeRenderer(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style) {
        // Case 3 flips both axes, case 2 flips vertically and case 4 flips horizontally. The
        // translation by asxg()'s width or height maps the flipped area back onto itself. Other
        // values install no transform.
        switch (gee.asva) {
            case 3: {
                gea.__n6b86b273ff34fce19d6b804e(new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, gee.asxg().Width, gee.asxg().Height));
                return;
            }
            case 2: {
                gea.__n6b86b273ff34fce19d6b804e(new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, gee.asxg().Height));
                return;
            }
            case 4: {
                gea.__n6b86b273ff34fce19d6b804e(new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, gee.asxg().Width, 0f));
                return;
            }
            default: {
                return;
            }
        }
    }


    internal override void __n5feceb66ffc86f38d952786c() {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        // width and height hold aswe()/aswf() and serve as the origin; num and num2 hold
        // aswb()/aswc(), the rectangle's size.
        float width = gee.aswe();
        float height = gee.aswf();
        float num = gee.aswb();
        float num2 = gee.aswc();
        float num4 = 0f;
        float num5 = 0f;
        float num6 = 0f;
        float num7 = 0f;
        float num8 = 0f;
        float num9 = 0f;
        
        // These defaults apply when fewer than six adjust values exist. With aswb()=200, the x
        // values are about -93.33, -16.67 and -33.33.
        if ((gee.asvn == null) || (gee.asvn.aksh.Count <= 5)) {
            num4 = -0.46667f * gee.aswb();
            num5 = 1.125f * gee.aswc();
            num6 = -0.08333f * gee.aswb();
            num7 = 0.1875f * gee.aswc();
            num8 = -0.16667f * gee.aswb();
            num9 = 0.1875f * gee.aswc();
        }
        
        // Entries are in 1/100000 of the size. The x values come from indices 5, 1 and 3, and the
        // y values from indices 4, 0 and 2.
        if ((gee.asvn != null) && (gee.asvn.aksh.Count > 5)) {
            num4 = Convert.ToSingle(gee.asvn.aksh[5]) / 100000f * gee.aswb();
            num5 = Convert.ToSingle(gee.asvn.aksh[4]) / 100000f * gee.aswc();
            num6 = Convert.ToSingle(gee.asvn.aksh[1]) / 100000f * gee.aswb();
            num7 = Convert.ToSingle(gee.asvn.aksh[0]) / 100000f * gee.aswc();
            num8 = Convert.ToSingle(gee.asvn.aksh[3]) / 100000f * gee.aswb();
            num9 = Convert.ToSingle(gee.asvn.aksh[2]) / 100000f * gee.aswc();
        }

        float x;
        // x and y become the smallest coordinates among the three points, and num13 and num18 the
        // largest.
        if (num8 > (((num4 > num6) ? num6 : num4))) {
            x = (num4 > num6) ? num6 : num4;
        }
        else {
            x = num8;
        }

        float num13;
        if (num8 < (((num4 < num6) ? num6 : num4))) {
            num13 = (num4 < num6) ? num6 : num4;
        }
        else {
            num13 = num8;
        }

        float y;
        if (num9 > (((num5 > num7) ? num7 : num5))) {
            y = (num5 > num7) ? num7 : num5;
        }
        else {
            y = num9;
        }

        float num18;
        if (num9 < (((num5 < num7) ? num7 : num5))) {
            num18 = (num5 < num7) ? num7 : num5;
        }
        else {
            num18 = num9;
        }

        float dx = 0f;
        float dy = 0f;
        float num19 = 0f;
        float num20 = 0f;

        // A negative minimum shifts everything back inside. With the defaults above, x=-93.33, so
        // dx=93.33; the first point lands on the origin and the rectangle starts 93.33 to its
        // right.
        if (x < 0f) {
            dx = -x;
        }
        if (y < 0f) {
            dy = -y;
        }
        // num19 and num20 measure how far the points reach past the right and bottom edges; a max
        // x of 250 on a 200-wide box gives 50.
        if (num13 > num) {
            num19 = num13 - num;
        }
        if (num18 > num2) {
            num20 = num18 - num2;
        }
        
        // Mirroring reflects each x as num-x, so the old right overflow becomes the new left
        // overhang and num19 replaces dx. A max x of 250 on width 200 becomes -50 and is shifted
        // back by 50.
        if (gee.asxf()) {
            num4 = -num4 + num;
            num6 = -num6 + num;
            num8 = -num8 + num;
            dx = num19;
        }
        if (gee.asxe()) {
            num5 = -num5 + num2;
            num7 = -num7 + num2;
            num9 = -num9 + num2;
            dy = num20;
        }
        RectangleF rectanglef = new RectangleF(width + dx, height + dy, num, num2);
        GraphicsPath path2 = new GraphicsPath();
        path2.AddRectangle(rectanglef);
        Brush brush = DrawingHelper.ayvy(gee.aswj(), path2);
        Pen pen = DrawingHelper.ayvy(gee.aswk());
        // The fill is skipped when rwy() is true; the three line segments are drawn either way.
        if (!gee.aswj().rwy()) {
            path.AddRectangle(rectanglef);
            gea.__n5feceb66ffc86f38d952786c(brush, path);
        }
        gea.__n6b86b273ff34fce19d6b804e(pen, width + num4 + dx, height + num5 + dy, width + num8 + dx, height + num9 + dy);
        gea.__n6b86b273ff34fce19d6b804e(pen, width + num8 + dx, height + num9 + dy, width + num6 + dx, height + num7 + dy);
        // The third segment is vertical at num6 and spans the rectangle's full height rather than
        // ending at num7.
        gea.__n6b86b273ff34fce19d6b804e(pen, width + num6 + dx, height + dy, width + num6 + dx, height + num2 + dy);
        QuariRialine();
    }

    /// <summary>
    /// Recomputes the same points, extremes and shifts as the drawing method, without drawing. The
    /// two must change together, or this rectangle drifts from the drawn one. Only the shifts are
    /// needed here, not the mirrored coordinates.
    /// </summary>
    internal override void QuariRialine() {
        float num = gee.aswe();
        float num2 = gee.aswf();
        float width = gee.aswb();
        float aswc = gee.aswc();
        float val = 0f;
        float val2 = 0f;
        float val3 = 0f;
        float val4 = 0f;
        float val5 = 0f;
        float val6 = 0f;
        if ((gee.asvn == null) || (gee.asvn.aksh.Count <= 5)) {
            val = -0.46667f * gee.aswb();
            val2 = 1.125f * gee.aswc();
            val3 = -0.08333f * gee.aswb();
            val4 = 0.1875f * gee.aswc();
            val5 = -0.16667f * gee.aswb();
            val6 = 0.1875f * gee.aswc();
        }
        if ((gee.asvn != null) && (gee.asvn.aksh.Count > 5)) {
            val = Convert.ToSingle(gee.asvn.aksh[5]) / 100000f * gee.aswb();
            val2 = Convert.ToSingle(gee.asvn.aksh[4]) / 100000f * gee.aswc();
            val3 = Convert.ToSingle(gee.asvn.aksh[1]) / 100000f * gee.aswb();
            val4 = Convert.ToSingle(gee.asvn.aksh[0]) / 100000f * gee.aswc();
            val5 = Convert.ToSingle(gee.asvn.aksh[3]) / 100000f * gee.aswb();
            val6 = Convert.ToSingle(gee.asvn.aksh[2]) / 100000f * gee.aswc();
        }
        float num7;
        if (val5 > (((val > val3) ? val3 : val))) {
            num7 = (val > val3) ? val3 : val;
        }
        else {
            num7 = val5;
        }

        float num9;
        if (val5 < (((val < val3) ? val3 : val))) {
            num9 = (val < val3) ? val3 : val;
        }
        else {
            num9 = val5;
        }
        float num10;
        if (val6 > (((val2 > val4) ? val4 : val2))) {
            num10 = (val2 > val4) ? val4 : val2;
        }
        else {
            num10 = val6;
        }

        float num12;
        if (val6 < (((val2 < val4) ? val4 : val2))) {
            num12 = (val2 < val4) ? val4 : val2;
        }
        else {
            num12 = val6;
        }

        float r = 0f;
        float s = 0f;
        float num16 = 0f;
        float num17 = 0f;
        if (num7 < 0f) {
            r = -num7;
        }
        if (num10 < 0f) {
            s = -num10;
        }
        if (num9 > width) {
            num16 = num9 - width;
        }
        if (num12 > aswc) {
            num17 = num12 - aswc;
        }
        if (gee.asxf()) {
            r = num16;
        }
        if (gee.asxe()) {
            s = num17;
        }
        RectangleF rect = new RectangleF(num + r, num2 + s, width, aswc);
        // Unless vgn() is true, the rectangle shrinks by half of vgu() on each side; a vgu() of 4
        // removes 2 per side.
        if (!gee.aswk().vgn()) {
            rect.Inflate(-(gee.aswk().vgu() / 2f), -(gee.aswk().vgu() / 2f));
        }
        float num18 = DrawingHelper.ayvy(gee.aswl());
        // Left and Justify move the left edge right by the amount derived from aswl(). Default and
        // Right narrow the width instead, and other kinds leave the rectangle unchanged.
        if (gee.aswn() == ShapeKind.Left) {
            rect.X += num18;
        }
        else {
            switch (gee.aswn()) {
                case ShapeKind.Justify: {
                    rect.X += num18;
                    break;
                }
                case ShapeKind.Default:
                case ShapeKind.Right: {
                    rect.Width -= num18;
                    break;
                }
            }
        }
        DrawingHelper.ayvy(this.gea, this.gee, rect, this.gee.aswx(), this.gee.aswr(), this.gee.aswl(), this.gee.aswm(), this.gee.aswn(), this.gee.aswp());
    }
}
