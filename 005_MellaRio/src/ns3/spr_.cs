/*
 * Draws a string inside a rectangle with the given font, color and alignment, turned by an angle
 * when that is non-zero, and under one condition switches the text rendering hint to
 * anti-aliasing, restoring the earlier hint afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace ns3{
internal partial struct spr᪴
{
    static spr᪴()
    {
        whv = 0.05f;
        whw = 0.6f;
    }

    public static void ᜀ(hk A_0, bph A_1, Rectangle A_2, string A_3, int A_4, Font A_5, Color A_6, sprἂ A_7, sprἂ A_8)
    {
        StringFormat stringFormat;
        Brush brush;
        int absAngle;
        bool flag = false;
        // Saved first so it can be restored at the end if the next branch changes it.
        TextRenderingHint hint = A_0.__ndaa8f60f065c43639695d66b();
        if (A_1.vbo().ᜇ().ᜰ().fjy().ᜃ() && A_1.vbo().fjy().ᜃ() && A_1.__n01485efd6a05ab365aec7ee8() == sprᵮ.ᜄ)
        {
            flag = true;
            A_0.ᜀ(TextRenderingHint.AntiAlias);
        }
        stringFormat = new StringFormat();
        stringFormat.Alignment = aui.ᜀ(A_7);
        stringFormat.LineAlignment = aui.ᜀ(A_8);
        brush = new SolidBrush(A_6);
        // The sign is ignored for branch choice, so -90 also takes the quarter-turn path.
        absAngle = Math.Abs(A_4);
        if (absAngle == 0)
        {
            A_0.ᜀ(A_3, A_5, brush, A_2, stringFormat);
        }
        else if (absAngle == 90)
        {
            A_0.ᜃ(A_2.Left + (A_2.Width / 2), A_2.Top + (A_2.Height / 2));
            A_0.ᜀ((float) -A_4);
            // Width and height swap and the box is centered on the origin; a 100x40 box becomes
            // (-20,-50,40,100).
            A_2 = new Rectangle((-A_2.Height / 2), (-A_2.Width / 2), A_2.Height, A_2.Width);
            A_0.ᜀ(A_3, A_5, brush, A_2, stringFormat);
            A_0.ᜃ();
        }
        else
        {
            // The diagonal, e.g. 50 for a 30x40 box, bounds a rotated single line, and NoWrap
            // keeps the text on one line.
            double num2 = Math.Sqrt(Math.Pow(A_2.Width, 2.0) + Math.Pow(A_2.Height, 2.0));
            stringFormat.FormatFlags = StringFormatFlags.NoWrap;
            SizeF ef = A_0.ᜀ(A_3, A_5, (int) num2, stringFormat);
            A_0.ᜃ(A_2.Left + (A_2.Width / 2), A_2.Top + (A_2.Height / 2));
            A_0.ᜀ((float) -A_4);
            RectangleF layoutRectangle = new RectangleF((-ef.Width / 2f), (-ef.Height / 2f), ef.Width, ef.Height);
            A_0.ᜀ(A_3, A_5, brush, layoutRectangle, stringFormat);
            A_0.ᜃ();
        }
        brush.Dispose();
        if (flag)
        {
            A_0.ᜀ(hint);
        }
    }
}
}
