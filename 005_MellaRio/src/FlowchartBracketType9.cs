/*
 * Builds and paints a curled outline from five GraphicsPath pieces that share one box. ᜀ reads the
 * position and size through fgm and asks CreatePath for parts 0 to 4. It pairs each part with a
 * brush from du.ᜀ and hands the pairs to fgi.ᜀ unless fgm.ᜧ().ᜁ() is true. It then hands the pen
 * with each path to fgi.ᜀ unless fgm.ᜇ().ᜊ() is true, and finishes with base.ᜁ(). CreatePath
 * derives a curl size r from the first entry of fgm.ᜮ.ᜀ or from a default, then picks the corner
 * layout from fgm.uwa.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// All shape data is read through fgm on each call rather than stored in fields here, so changes
/// made there show up on the next call to ᜀ.
/// </summary>
internal class sprᷫ : sprⰑ
{
    /// <summary>
    /// Passes every argument straight to sprⰑ and sets up no extra state of its own.
    /// </summary>
    internal sprᷫ(hh owner, float left, float top, bos options)
        : base(owner, left, top, options)
    {

    }

    internal override void ᜀ()
    {
        // aw, ho, w and h are passed to CreatePath as left, top, width and height, so all five
        // pieces are laid out in the same box.
        float aw = fgm.ᜆ();
        float ho = fgm.ᜦ();
        float w = fgm.ᜏ();
        float h = fgm.uwj();
        Pen fgiPen = du.ᜀ(fgm.ᜇ());
        // Each path is built before its brush because du.ᜀ takes the path as an argument. Parts 2
        // and 4 also pass 0.8f and 0f, so those two brushes are made with extra arguments that the
        // other three do not get.
        GraphicsPath capPath = CreatePath(aw, ho, w, h, 0);
        Brush capBrush = du.ᜀ(fgm.ᜧ(), capPath);
        GraphicsPath fillPath = CreatePath(aw, ho, w, h, 1);
        Brush fillBrush = du.ᜀ(fgm.ᜧ(), fillPath);
        GraphicsPath darkPath = CreatePath(aw, ho, w, h, 2);
        Brush darkPenBrush = du.ᜀ(fgm.ᜧ(), darkPath, 0.8f, 0f);
        GraphicsPath lightPath = CreatePath(aw, ho, w, h, 3);
        Brush lightPenBrush = du.ᜀ(fgm.ᜧ(), lightPath);
        GraphicsPath brightePath = CreatePath(aw, ho, w, h, 4);
        Brush brightPenBrush = du.ᜀ(fgm.ᜧ(), brightePath, 0.8f, 0f);
        // When fgm.ᜧ().ᜁ() is false, the five brush and path pairs go to fgi.ᜀ in the order cap,
        // fill, light, dark, bright. This differs from the build order, so the light piece is
        // passed before the dark one.
        if (!fgm.ᜧ().ᜁ())
        {
            fgi.ᜀ(capBrush, capPath);
            fgi.ᜀ(fillBrush, fillPath);
            fgi.ᜀ(lightPenBrush, lightPath);
            fgi.ᜀ(darkPenBrush, darkPath);
            fgi.ᜀ(brightPenBrush, brightePath);
        }
        // When fgm.ᜇ().ᜊ() is false, the same pen goes with every path in build order, and these
        // calls always come after any brush calls.
        if (!fgm.ᜇ().ᜊ())
        {
            fgi.ᜀ(fgiPen, capPath);
            fgi.ᜀ(fgiPen, fillPath);
            fgi.ᜀ(fgiPen, darkPath);
            fgi.ᜀ(fgiPen, lightPath);
            fgi.ᜀ(fgiPen, brightePath);
        }
        // Reached whichever flags are set, after both passes.
        base.ᜁ();
    }

    /// <summary>
    /// Returns the piece chosen by part: 0 is the main outline, and 1, 2 and 3 are smaller pieces.
    /// Any other part value, including negatives, takes the last branch. The corner layout comes
    /// from fgm.uwa, and a uwa outside 1 to 4 returns an empty path.
    /// </summary>
    private GraphicsPath CreatePath(float left, float top, float width, float height, int part)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float why;
        // r is the first entry of fgm.ᜮ.ᜀ, or 2761 when that list is empty, times the shorter of
        // fgm.ᜏ() and fgm.uwj(), divided by 21600. For a 432 by 216 box with an empty list, r =
        // 2761 * 216 / 21600 = 27.61. The size comes from fgm, not from the width and height
        // parameters, which match it only because ᜀ passes the same values.
        if (fgm.ᜮ.ᜀ.Count > 0)
        {
            // The entry is cast to agv before ᜁ() is called and its result converted with
            // Convert.ToSingle. An entry of another type makes the cast throw.
            why = System.Convert.ToSingle(((agv)fgm.ᜮ.ᜀ[0]).ᜁ()) * (fgm.ᜏ() > fgm.uwj() ? fgm.uwj() : fgm.ᜏ()) / 21600f;
        }
        else
        {
            why = 2761f * (fgm.ᜏ() > fgm.uwj() ? fgm.uwj() : fgm.ᜏ()) / 21600f;
        }
        float r = why;
        int value = fgm.uwa;
        // Each AddArc rectangle is r by r or r/2 by r/2, so arcs have radius r/2 or r/4. In GDI+,
        // angle 0 points right, positive sweeps turn clockwise on screen and negative ones
        // counter-clockwise, so (0, -180) traces the upper half of a circle.
        switch (value)
        {
            // Case 1 runs the band along the top edge with the curls near the left side, at left +
            // r and left.
            case 1:
                if (part == 0)
                {
                    graphicsPath.AddArc(left + r, top, r, r, 0f, -180f);
                    graphicsPath.AddLine(left + r, top + r / 2f, left + r, top + height - r / 2f);
                    graphicsPath.AddArc(left, top + height - r, r, r, 0f, 90f);
                    // StartFigure begins a new subpath, so the following segments form a separate
                    // figure instead of continuing the previous one.
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(left + r / 2f, top + height, left + width - 1.5f * r, top + height);
                    graphicsPath.AddArc(left + width - 2f * r, top + height - r, r, r, 90f, -90f);
                    graphicsPath.AddLine(left + width - r, top + height - r / 2f, left + width - r, top + r);
                    graphicsPath.AddArc(left + 1.25f * r, top + r / 2f, r / 2f, r / 2f, 90f, 180f);
                    graphicsPath.AddLine(left + 1.5f * r, top + r / 2f, left + 2f * r, top + r / 2f);
                }
                else if (part == 1)
                {
                    graphicsPath.AddArc(left + r, top, r, r, -90f, 180f);
                    graphicsPath.StartFigure();
                    // With r = 27.61 and a 432-wide box at left 0, this band runs from x = 41.4 to
                    // 418.2 between top and top + r. It is rounded at its right end by the arc
                    // that follows.
                    graphicsPath.AddLine(left + 1.5f * r, top + r, left + width - r / 2f, top + r);
                    graphicsPath.AddArc(left + width - r, top, r, r, 90f, -180f);
                    graphicsPath.AddLine(left + width - r / 2f, top, left + 1.5f * r, top);
                }
                else if (part == 2)
                {
                    graphicsPath.AddArc(left + r, top, r, r, 0f, 90f);
                    graphicsPath.AddArc(left + 1.25f * r, top + r / 2f, r / 2f, r / 2f, 90f, 180f);
                    // CloseFigure joins the end of the small arc back to the start of the first
                    // arc. This piece is therefore a closed region bounded by a quarter of the r
                    // circle and half of the r/2 circle.
                    graphicsPath.CloseFigure();
                }
                else if (part == 3)
                {
                    // Parts 3 and 4 sit in the r by r square at the bottom-left corner. Both use
                    // the r/2 circle at left + 0.25r, and part 4 adds a three-quarter turn of the
                    // r circle as its own figure.
                    graphicsPath.AddArc(left + 0.25f * r, top + height - r, r / 2f, r / 2f, -90f, 180f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(left + r / 2f, top + height - r / 2f, left + r, top + height - r / 2f);
                    graphicsPath.AddLine(left + r, top + height - r / 2f, left + r, top + height - r);
                    graphicsPath.AddLine(left + r, top + height - r, left + r / 2f, top + height - r);
                }
                else
                {
                    graphicsPath.AddArc(left + 0.25f * r, top + height - r, r / 2f, r / 2f, 90f, -180f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddArc(left, top + height - r, r, r, -90f, -270f);
                    graphicsPath.AddLine(left + r, top + height - r / 2f, left + r / 2f, top + height - r / 2f);
                }
                break;
            // Case 2 keeps the left-side curls but moves the band to between top + height - r and
            // top + height. Part 0 starts with the lower half-circle, sweep (0, 180).
            case 2:
                if (part == 0)
                {
                    graphicsPath.AddArc(left + r, top + height - r, r, r, 0f, 180f);
                    graphicsPath.AddLine(left + r, top + height - r / 2f, left + r, top + r / 2f);
                    graphicsPath.AddArc(left, top, r, r, 0f, -90f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(left + r / 2f, top, left + width - 1.5f * r, top);
                    graphicsPath.AddArc(left + width - 2f * r, top, r, r, 270f, 90f);
                    graphicsPath.AddLine(left + width - r, top + r / 2f, left + width - r, top + height - r);
                    graphicsPath.AddArc(left + 1.25f * r, top + height - r, r / 2f, r / 2f, 270f, -180f);
                    graphicsPath.AddLine(left + 1.5f * r, top + height - r / 2f, left + 2f * r, top + height - r / 2f);
                }
                else if (part == 1)
                {
                    graphicsPath.AddArc(left + r, top + height - r, r, r, 270f, 180f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(left + 1.5f * r, top + height, left + width - r / 2f, top + height);
                    graphicsPath.AddArc(left + width - r, top + height - r, r, r, 90f, -180f);
                    graphicsPath.AddLine(left + width - r / 2f, top + height - r, left + 1.5f * r, top + height - r);
                }
                else if (part == 2)
                {
                    graphicsPath.AddArc(left + r, top + height - r, r, r, 0f, -90f);
                    graphicsPath.AddArc(left + 1.25f * r, top + height - r, r / 2f, r / 2f, 270f, -180f);
                    graphicsPath.CloseFigure();
                }
                else if (part == 3)
                {
                    graphicsPath.AddArc(left + 0.25f * r, top + r / 2f, r / 2f, r / 2f, 270f, 180f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(left + r / 2f, top + r, left + r, top + r);
                    graphicsPath.AddLine(left + r, top + r, left + r, top + r / 2f);
                    graphicsPath.AddLine(left + r, top + r / 2f, left + r / 2f, top + r / 2f);
                }
                else
                {
                    graphicsPath.AddArc(left + 0.25f * r, top + r / 2f, r / 2f, r / 2f, 270f, 180f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddArc(left, top, r, r, 90f, 270f);
                    graphicsPath.AddLine(left + r, top + r / 2f, left + r / 2f, top + r / 2f);
                }
                break;
            // Case 4 moves the curls to the right side, at left + width - 2r and left + width - r,
            // with the small arcs at left + width - 1.75r and left + width - 0.75r.
            case 4:
                if (part == 0)
                {
                    graphicsPath.AddArc(left + width - 2f * r, top, r, r, 180f, 180f);
                    graphicsPath.AddLine(left + width - r, top + r / 2f, left + width - r, top + height - r / 2f);
                    graphicsPath.AddArc(left + width - r, top + height - r, r, r, 180f, -90f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(left + width - r / 2f, top + height, left + 1.5f * r, top + height);
                    graphicsPath.AddArc(left + r, top + height - r, r, r, 90f, 90f);
                    graphicsPath.AddLine(left + r, top + height - r / 2f, left + r, top + r);
                    graphicsPath.AddArc(left + width - 1.75f * r, top + r / 2f, r / 2f, r / 2f, 90f, -180f);
                    graphicsPath.AddLine(left + width - 1.5f * r, top + r / 2f, left + width - 2f * r, top + r / 2f);
                }
                else if (part == 1)
                {
                    // Here the band is one figure made of a line, the left-end arc and a return
                    // line. The half-circle at left + width - 2r is added afterwards as a figure
                    // of its own.
                    graphicsPath.AddLine(left + width - 1.5f * r, top, left + r / 2f, top);
                    graphicsPath.AddArc(left, top, r, r, 270f, -180f);
                    graphicsPath.AddLine(left + r / 2f, top + r, left + width - 1.5f * r, top + r);
                    graphicsPath.StartFigure();
                    graphicsPath.AddArc(left + width - 2f * r, top, r, r, 90f, 180f);
                }
                else if (part == 2)
                {
                    graphicsPath.AddArc(left + width - 2f * r, top, r, r, 180f, -90f);
                    graphicsPath.AddArc(left + width - 1.75f * r, top + r / 2f, r / 2f, r / 2f, 90f, -180f);
                    graphicsPath.CloseFigure();
                }
                else if (part == 3)
                {
                    graphicsPath.AddArc(left + width - 0.75f * r, top + height - r, r / 2f, r / 2f, 90f, 180f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(left + width - r / 2f, top + height - r, left + width - r, top + height - r);
                    graphicsPath.AddLine(left + width - r, top + height - r / 2f, left + width - r / 2f, top + height - r / 2f);
                }
                else
                {
                    graphicsPath.AddArc(left + width - 0.75f * r, top + height - r, r / 2f, r / 2f, 90f, 180f);
                    // Unlike cases 1 and 2, the three-quarter arc comes before StartFigure, so it
                    // continues the small arc's figure and only the final line stands apart.
                    graphicsPath.AddArc(left + width - r, top + height - r, r, r, 270f, 270f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(left + width - r, top + height - r / 2f, left + width - r / 2f, top + height - r / 2f);
                }
                break;
            // Case 3 combines the right-side curls of case 4 with the bottom band of case 2. Its
            // part 0 also adds a straight run along top + height - r before the small arc.
            case 3:
                if (part == 0)
                {
                    graphicsPath.AddArc(left + width - 2f * r, top + height - r, r, r, 180f, -180f);
                    graphicsPath.AddLine(left + width - r, top + height - r / 2f, left + width - r, top + r / 2f);
                    graphicsPath.AddArc(left + width - r, top, r, r, 180f, 90f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(left + width - r / 2f, top, left + 1.5f * r, top);
                    graphicsPath.AddArc(left + r, top, r, r, 270f, -90f);
                    graphicsPath.AddLine(left + r, top + r / 2f, left + r, top + height - r);
                    graphicsPath.AddLine(left + r, top + height - r, left + width - 1.5f * r, top + height - r);
                    graphicsPath.AddArc(left + width - 1.75f * r, top + height - r, r / 2f, r / 2f, 270f, 180f);
                    graphicsPath.AddLine(left + width - 1.5f * r, top + height - r / 2f, left + width - 2f * r, top + height - r / 2f);

                }
                else if (part == 1)
                {
                    graphicsPath.AddLine(left + width - 1.5f * r, top + height - r, left + r / 2f, top + height - r);
                    graphicsPath.AddArc(left, top + height - r, r, r, 270f, -180f);
                    graphicsPath.AddLine(left + r / 2f, top + height, left + width - 1.5f * r, top + height);
                    graphicsPath.StartFigure();
                    graphicsPath.AddArc(left + width - 2f * r, top + height - r, r, r, 90f, 180f);
                }
                else if (part == 2)
                {
                    graphicsPath.AddArc(left + width - 2f * r, top + height - r, r, r, 270f, -90f);
                    graphicsPath.AddArc(left + width - 1.75f * r, top + height - r, r / 2f, r / 2f, 90f, -180f);
                    graphicsPath.CloseFigure();
                }
                else if (part == 3)
                {
                    graphicsPath.AddArc(left + width - 0.75f * r, top + r / 2f, r / 2f, r / 2f, 270f, -180f);
                    graphicsPath.StartFigure();
                    graphicsPath.AddLine(left + width - r / 2f, top + r, left + width - r, top + r);
                    graphicsPath.AddLine(left + width - r, top + r, left + width - r, top + r / 2f);
                    graphicsPath.AddLine(left + width - r, top + r / 2f, left + width - r / 2f, top + r / 2f);
                }
                else
                {
                    graphicsPath.AddArc(left + width - 0.75f * r, top + r / 2f, r / 2f, r / 2f, 270f, -180f);
                    graphicsPath.AddArc(left + width - r, top, r, r, 90f, -270f);
                    graphicsPath.AddLine(left + width - r, top + r / 2f, left + width - r / 2f, top + r / 2f);
                    graphicsPath.StartFigure();
                }
                break;
        }
        // A new path is built on every call. ᜀ keeps each one and passes it to both du.ᜀ and
        // fgi.ᜀ.
        return graphicsPath;
    }
}
