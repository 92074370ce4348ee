/*
 * Computes padded bounding rectangles for a shape described by a ShapeStyle5, so that markers
 * selected by ProtectionFlag values read from arno() fit inside. ComputeItemBounds chooses one
 * marker kind and adds fixed multiples of the akyf value to one or both dimensions.
 * ComputeGroupBounds instead takes marker sizes from ComputeMarkerSizes and an offset from the
 * first armr.mmn entry. Both keep the origin from arni() and arnj() and only grow the width and
 * height of arnm().
 */
using System;
using System.Drawing;

internal partial struct LabelLayout3
{
    internal static RectangleF ComputeItemBounds(ShapeStyle5 A_0)
    {
        RectangleF result = default(RectangleF);
        bool flag = false;
        bool flag2 = false;
        ProtectionFlag protectionFlag = ProtectionFlag.None;
        // When both akyg and akyi are set, the akyi value read next overwrites this one, so the
        // second marker kind decides the switch below.
        if (A_0.arno().akyg() != ProtectionFlag.None)
        {
            protectionFlag = A_0.arno().akyg();
            flag = true;
        }
        if (A_0.arno().akyi() != ProtectionFlag.None)
        {
            protectionFlag = A_0.arno().akyi();
            flag2 = true;
        }

        float num = A_0.arno().akyf();
        // Any value above 1, or NaN (the comparison is false), returns the default empty rectangle
        // at 0,0 instead of a padded one.
        if (!(num <= 1f))
        {
            return result;
        }

        // Padding is doubled when both markers are present, e.g. num 0.5 gives 4*0.5*2 = 4 instead
        // of 2.
        float factor = (flag && flag2) ? 2f : 1f;
        float x = A_0.arni();
        float y = A_0.arnj();
        RectangleF size = A_0.arnm();

        switch (protectionFlag)
        {
            case ProtectionFlag.Triangle:
                // A height at or below num counts as flat: e.g. num 1 gives width + 1.5 and a
                // fixed height of 9.
                if (size.Height <= num)
                {
                    result = new RectangleF(x, y, size.Width + num / 2f + 1f, 9f * num);
                }
                else if (size.Width <= num)
                {
                    result = new RectangleF(x, y, 9f * num, size.Height);
                }
                else if (A_0.arnf() > A_0.arng())
                {
                    result = new RectangleF(x, y, size.Width, size.Height + 4f * num * factor);
                }
                else if (A_0.arnf() < A_0.arng())
                {
                    result = new RectangleF(x, y, size.Width + 4f * num * factor, size.Height);
                }
                else
                {
                    result = new RectangleF(x, y, size.Width, size.Height);
                }
                break;

            case ProtectionFlag.Stealth:
                if (size.Height <= num)
                {
                    result = new RectangleF(x, y, size.Width + num / 2f + 1f, 9f * num);
                }
                else if (size.Width <= num)
                {
                    result = new RectangleF(x, y, 9f * num, size.Height);
                }
                else if (A_0.arnf() > A_0.arng())
                {
                    // Unlike Triangle, this case always adds 8*num and ignores factor.
                    result = new RectangleF(x, y, size.Width, size.Height + 2f * (4f * num));
                }
                else if (A_0.arnf() < A_0.arng())
                {
                    result = new RectangleF(x, y, size.Width + 2f * (4f * num), size.Height);
                }
                else
                {
                    result = new RectangleF(x, y, size.Width, size.Height);
                }
                break;

            case ProtectionFlag.Diamond:
                if (size.Height <= num)
                {
                    result = new RectangleF(x, y, size.Width + 5f * num * factor, 12f * num);
                }
                else if (size.Width <= num)
                {
                    result = new RectangleF(x, y, 12f * num, size.Height + 5f * num * factor);
                }
                else
                {
                    // Non-degenerate Diamond shapes are padded on both axes by 8*num; Oval below
                    // uses 10*num.
                    result = new RectangleF(x, y, size.Width + 2f * (4f * num), size.Height + 2f * (4f * num));
                }
                break;

            case ProtectionFlag.Oval:
                if (size.Height <= num)
                {
                    result = new RectangleF(x, y, size.Width + 5f * num * factor, 12f * num);
                }
                else if (size.Width <= num)
                {
                    result = new RectangleF(x, y, 12f * num, size.Height + 5f * num * factor);
                }
                else
                {
                    result = new RectangleF(x, y, size.Width + 2f * (5f * num), size.Height + 2f * (5f * num));
                }
                break;

            case ProtectionFlag.Arrow:
                if (size.Height <= num)
                {
                    result = new RectangleF(x, y, size.Width + num / 2f + 1f, 12f * num);
                }
                else if (size.Width <= num)
                {
                    result = new RectangleF(x, y, 12f * num, size.Height + num / 2f + 1f);
                }
                else if (A_0.arnf() > A_0.arng())
                {
                    // Arrow adds a constant 10 to the width and 2 + 8*num to the height,
                    // independent of factor.
                    result = new RectangleF(x, y, size.Width + 10f, size.Height + 2f + 2f * (4f * num));
                }
                else if (A_0.arnf() < A_0.arng())
                {
                    result = new RectangleF(x, y, size.Width + 2f * (4f * num), size.Height);
                }
                else
                {
                    result = new RectangleF(x, y, size.Width, size.Height);
                }
                break;

            default:
                if (size.Height <= num)
                {
                    // Without a recognised marker, a flat shape gets a height of only 2*num.
                    result = new RectangleF(x, y, size.Width + num / 2f + 1f, 2f * num);
                }
                else if (size.Width <= num)
                {
                    result = new RectangleF(x, y, 2f * num, size.Height);
                }
                else if (A_0.arnf() > A_0.arng())
                {
                    result = new RectangleF(x, y, size.Width, size.Height + 4f * num * factor);
                }
                else if (A_0.arnf() < A_0.arng())
                {
                    result = new RectangleF(x, y, size.Width + 4f * num * factor, size.Height);
                }
                else
                {
                    result = new RectangleF(x, y, size.Width, size.Height);
                }
                break;
        }
        return result;
    }

    internal static RectangleF ComputeGroupBounds(ShapeStyle5 A_0)
    {
        float num = 0f;
        float num2 = 0f;
        float num3 = 0f;
        float num4 = 0f;
        float num5 = 0f;
        float num6 = 0f;

        if (A_0.armr != null && A_0.armr.mmn.Count > 0)
        {
            float num7 = (A_0.arnf() > A_0.arng()) ? A_0.arnf() : A_0.arng();
            // Maps the first adjustment value around a centre of 50000 onto the larger of arnf and
            // arng, e.g. larger 200 and value 75000 give 200*25000/100000 = 50; 50000 gives 0.
            num6 = num7 * (Convert.ToSingle(A_0.armr.mmn[0]) - 50000f) / 100000f;
        }

        if (A_0.arno().akyg() != ProtectionFlag.None)
        {
            // Sizes come back through the ref arguments: num for the first marker, num3 for the
            // second, with num2 passed to both calls.
            ComputeMarkerSizes(A_0.arno().akyg(), A_0.arno().akxy(), A_0.arno().akyh(), A_0.arno(), ref num2, ref num);
        }
        if (A_0.arno().akyi() != ProtectionFlag.None)
        {
            ComputeMarkerSizes(A_0.arno().akyi(), A_0.arno().akyj(), A_0.arno().akyk(), A_0.arno(), ref num2, ref num3);
        }

        if (A_0.arnf() > A_0.arng())
        {
            float num8 = A_0.arno().akyf();
            // If arng is smaller than either marker size, the larger size is counted on both
            // sides, e.g. num 6, num3 4, num8 1 gives 1 + 12 = 13.
            if (A_0.arng() < num || A_0.arng() < num3)
            {
                float num9 = (num > num3) ? num : num3;
                num5 = num5 + (num8 + 2f * num9);
            }
            else
            {
                num5 += num8 + num + num3;
            }
            // An offset reaching past half of arnf extends the width, e.g. arnf 100 and num6 70
            // add 20 + num8/2.
            if (num6 > A_0.arnf() / 2f || num6 < -A_0.arnf() / 2f)
            {
                num4 += Math.Abs(num6) - A_0.arnf() / 2f + num8 / 2f;
            }
        }
        else
        {
            float num10 = A_0.arno().akyf();
            // When arng is at least arnf, the marker sizes go on the width and any offset overflow
            // goes on the height.
            num4 += num10 + num + num3;
            if (num6 > A_0.arng() / 2f || num6 < -A_0.arng() / 2f)
            {
                num5 += Math.Abs(num6) - A_0.arng() / 2f + num10 / 2f;
            }
        }
        // The accumulated extras are added to the arnm() size.
        return new RectangleF(A_0.arni(), A_0.arnj(), A_0.arnm().Width + num4, A_0.arnm().Height + num5);
    }
}
