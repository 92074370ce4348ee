/*
 * Builds a closed wavy outline as a GDI+ GraphicsPath. The rectangle overload ignores its
 * argument, reads origin and size from fgm and passes them to the float overload. That overload
 * scales the entries of fgm.ᜮ.ᜀ from a 0–21600 grid into a wave depth hGap and a horizontal shift
 * wGap. It then adds two S-shaped Bezier curves along the top edge and two along the bottom edge.
 * The sign of wGap and the comparison of fgm.ᜢ() with fgm.ᜑ() decide which edge is shifted
 * sideways.
 */
using System;

internal class spr៓ : sprⰑ
{
    internal spr៓(hh shape, float scale, float wxRatio, bos shapecomponents) : base(shape, scale, wxRatio, shapecomponents)
    {
    }

    /// <summary>
    /// A_0 is never read; the bounds come from fgm, so changing the passed rectangle has no effect
    /// on the outline.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath ᜀ(System.Drawing.RectangleF A_0)
    {
        float fXStart = fgm.ᜆ();
        float fYRadius = fgm.ᜦ();
        float fWidth = fgm.ᜏ();
        float fHeight = fgm.uwj();
        return ᜀ(fXStart, fYRadius, fWidth, fHeight);
    }
    public System.Drawing.Drawing2D.GraphicsPath ᜀ(float fXStart, float fYRadius, float fWidth, float fHeight)
    {
        System.Drawing.Drawing2D.GraphicsPath arcPath = new System.Drawing.Drawing2D.GraphicsPath();
        float wGap, hGap;
        // The entry count picks how hGap and wGap are derived; each entry's ᜁ() value lies on a
        // 21600 grid and is scaled to the real size.
        int num_listpoitns = fgm.ᜮ.ᜀ.Count;
        if (num_listpoitns == 1)
        {
            // With one entry, a type code of 327 makes it the depth with no shift; any other code
            // makes it the shift with the default depth.
            if ((((agv)fgm.ᜮ.ᜀ[0]).ᜀ() == 327))
            {
                hGap = Convert.ToSingle(((agv)fgm.ᜮ.ᜀ[0]).ᜁ()) * fHeight / 21600;
                wGap = 0;
            }
            else
            {
                // Default depth is 2880/21600 of the height, e.g. fHeight 216 gives hGap 28.8.
                hGap = (fHeight * 2880) / 21600;
                // 10800 is the grid centre, so values above it give a positive shift and values
                // below it a negative one; e.g. 12000 with fWidth 216 gives wGap 12.
                wGap = (Convert.ToSingle(((agv)fgm.ᜮ.ᜀ[0]).ᜁ()) - 10800) * fWidth / 21600;
            }
        }
        else if (num_listpoitns == 2)
        {
            hGap = Convert.ToSingle(((agv)fgm.ᜮ.ᜀ[0]).ᜁ()) * fHeight / 21600;
            wGap = (Convert.ToSingle(((agv)fgm.ᜮ.ᜀ[1]).ᜁ()) - 10800) * fWidth / 21600;
        }
        else
        {
            // With zero entries or more than two, both the defaults apply: no shift and the
            // 2880/21600 depth.
            wGap = 0;
            hGap = (fHeight * 2880) / 21600;
        }
        // Each edge spans the width minus twice the shift, so with wGap 12 and fWidth 216 each
        // wave is 192 wide and one edge starts 24 in.
        float fWaveWidth = fWidth - 2 * Math.Abs(wGap);
        // This test mirrors the shape horizontally. When it is true and wGap >= 0, the top wave is
        // left-aligned and the bottom wave is right-aligned; the else branch swaps these sides.
        if (fgm.ᜢ() == fgm.ᜑ())
        {

            if (wGap >= 0)
            {
                // On each edge, the control points sit 3*hGap above and below that edge's baseline
                // (fYRadius+hGap at the top), so each curve is an S and two curves make one full
                // wave.
                arcPath.AddBezier(fXStart, fYRadius + hGap, fXStart + fWaveWidth / 4, fYRadius - 2 * hGap, fXStart + (1 * fWaveWidth) / 4, fYRadius + 4 * hGap, fXStart + (fWaveWidth) / 2, fYRadius + hGap);
                arcPath.AddBezier(fXStart + 1 * (fWaveWidth) / 2, fYRadius + hGap, fXStart + 1 * (fWaveWidth) / 2 + (fWaveWidth) / 4, fYRadius - 2 * hGap, fXStart + 1 * fWaveWidth / 2 + 1 * fWaveWidth / 4, fYRadius + 4 * hGap, fXStart + fWaveWidth, fYRadius + hGap);

                // Consecutive AddBezier calls stay in one figure, so GDI+ joins the top wave's end
                // to this start with a straight side.
                arcPath.AddBezier(fXStart + fWidth, fYRadius + fHeight - hGap, fXStart + 2 * Math.Abs(wGap) + 3 * fWaveWidth / 4, fYRadius + fHeight + 2 * hGap, fXStart + 2 * Math.Abs(wGap) + 3 * fWaveWidth / 4, fYRadius + fHeight - 4 * hGap, fXStart + 2 * Math.Abs(wGap) + fWaveWidth / 2, fYRadius + fHeight - hGap);
                arcPath.AddBezier(fXStart + 2 * Math.Abs(wGap) + fWaveWidth / 2, fYRadius + fHeight - hGap, fXStart + 2 * Math.Abs(wGap) + 1 * fWaveWidth / 4, fYRadius + fHeight + 2 * hGap, fXStart + 2 * Math.Abs(wGap) + 1 * fWaveWidth / 4, fYRadius + fHeight - 4 * hGap, fXStart + 2 * Math.Abs(wGap), fYRadius + fHeight - hGap);

                // Closes the opposite side by joining the bottom wave's end back to the top wave's
                // start.
                arcPath.CloseFigure();
            }
            else
            {
                arcPath.AddBezier(fXStart + 2 * Math.Abs(wGap), fYRadius + hGap, fXStart + 2 * Math.Abs(wGap) + fWaveWidth / 4, fYRadius - 2 * hGap, fXStart + 2 * Math.Abs(wGap) + (1 * fWaveWidth) / 4, fYRadius + 4 * hGap, fXStart + 2 * Math.Abs(wGap) + (fWaveWidth) / 2, fYRadius + hGap);
                arcPath.AddBezier(fXStart + 2 * Math.Abs(wGap) + 1 * (fWaveWidth) / 2, fYRadius + hGap, fXStart + 2 * Math.Abs(wGap) + 1 * (fWaveWidth) / 2 + (fWaveWidth) / 4, fYRadius - 2 * hGap, fXStart + 2 * Math.Abs(wGap) + 1 * fWaveWidth / 2 + 1 * fWaveWidth / 4, fYRadius + 4 * hGap, fXStart + fWidth, fYRadius + hGap);

                arcPath.AddBezier(fXStart + fWaveWidth, fYRadius + fHeight - hGap, fXStart + 3 * fWaveWidth / 4, fYRadius + fHeight + 2 * hGap, fXStart + 3 * fWaveWidth / 4, fYRadius + fHeight - 4 * hGap, fXStart + fWaveWidth / 2, fYRadius + fHeight - hGap);
                arcPath.AddBezier(fXStart + fWaveWidth / 2, fYRadius + fHeight - hGap, fXStart + 1 * fWaveWidth / 4, fYRadius + fHeight + 2 * hGap, fXStart + 1 * fWaveWidth / 4, fYRadius + fHeight - 4 * hGap, fXStart, fYRadius + fHeight - hGap);

                arcPath.CloseFigure();
            }
        }
        else
        {
            // Here the top wave is drawn right to left and the bottom wave left to right, so the
            // path still runs around the outline without crossing itself.
            if (wGap >= 0)
            {
                arcPath.AddBezier(fXStart + fWidth, fYRadius + hGap, fXStart + 2 * Math.Abs(wGap) + 3 * fWaveWidth / 4, fYRadius - 2 * hGap, fXStart + 2 * Math.Abs(wGap) + 3 * fWaveWidth / 4, fYRadius + 4 * hGap, fXStart + 2 * Math.Abs(wGap) + (fWaveWidth) / 2, fYRadius + hGap);
                arcPath.AddBezier(fXStart + 2 * Math.Abs(wGap) + 1 * (fWaveWidth) / 2, fYRadius + hGap, fXStart + 2 * Math.Abs(wGap) + fWaveWidth / 4, fYRadius - 2 * hGap, fXStart + 2 * Math.Abs(wGap) + fWaveWidth / 4, fYRadius + 4 * hGap, fXStart + 2 * Math.Abs(wGap), fYRadius + hGap);

                arcPath.AddBezier(fXStart, fYRadius + fHeight - hGap, fXStart + fWaveWidth / 4, fYRadius + fHeight + 2 * hGap, fXStart + fWaveWidth / 4, fYRadius + fHeight - 4 * hGap, fXStart + fWaveWidth / 2, fYRadius + fHeight - hGap);
                arcPath.AddBezier(fXStart + fWaveWidth / 2, fYRadius + fHeight - hGap, fXStart + 3 * fWaveWidth / 4, fYRadius + fHeight + 2 * hGap, fXStart + 3 * fWaveWidth / 4, fYRadius + fHeight - 4 * hGap, fXStart + fWaveWidth, fYRadius + fHeight - hGap);

                arcPath.CloseFigure();
            }
            else
            {
                arcPath.AddBezier(fXStart + fWaveWidth, fYRadius + hGap, fXStart + 3 * fWaveWidth / 4, fYRadius - 2 * hGap, fXStart + 3 * fWaveWidth / 4, fYRadius + 4 * hGap, fXStart + fWaveWidth / 2, fYRadius + hGap);
                arcPath.AddBezier(fXStart + fWaveWidth / 2, fYRadius + hGap, fXStart + fWaveWidth / 4, fYRadius - 2 * hGap, fXStart + fWaveWidth / 4, fYRadius + 4 * hGap, fXStart, fYRadius + hGap);

                arcPath.AddBezier(fXStart + 2 * Math.Abs(wGap), fYRadius + fHeight - hGap, fXStart + 2 * Math.Abs(wGap) + fWaveWidth / 4, fYRadius + fHeight + 2 * hGap, fXStart + 2 * Math.Abs(wGap) + fWaveWidth / 4, fYRadius + fHeight - 4 * hGap, fXStart + 2 * Math.Abs(wGap) + fWaveWidth / 2, fYRadius + fHeight - hGap);
                arcPath.AddBezier(fXStart + 2 * Math.Abs(wGap) + fWaveWidth / 2, fYRadius + fHeight - hGap, fXStart + 2 * Math.Abs(wGap) + 3 * fWaveWidth / 4, fYRadius + fHeight + 2 * hGap, fXStart + 2 * Math.Abs(wGap) + 3 * fWaveWidth / 4, fYRadius + fHeight - 4 * hGap, fXStart + fWidth, fYRadius + fHeight - hGap);

                arcPath.CloseFigure();
            }
        }
        return arcPath;
    }
}
