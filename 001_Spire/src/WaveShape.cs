/*
 * Builds a six-sided outline with points at the left and right edges at mid-height, and reports
 * its kind as Hexagon.
 */
using System;
/// <summary>
/// One adjustment sets how far in the upper and lower corners sit. Another value scales their
/// vertical reach through a 3600000 angle. A piecewise formula picks the ArcSegment3 margins.
/// </summary>
internal class WaveShape : PresetGeometry
{
    public override PathBuilder2 BuildPath()
    {
        double maxAdjust, adjust, scaledHalfHeight, inset, rightInset, rise, top, bottom, halfMax, offset, factorA, factorB, shift, ratio, scaled, textFactor, textLeft, textTop, textRight, textBottom;
        PathBuilder2 path;
        // The maximum adjustment grows with the aspect ratio: for 300 × 100 bounds, maxAdjust =
        // 50000 × 300 / 100 = 150000, so the inset can reach half the width.
        maxAdjust = GeometryFormulas.MulDiv(50000d, Context().Bounds().Width(), System.Math.Min(Context().Bounds().Height(), Context().Bounds().Width()));
        adjust = GeometryFormulas.Pin(0d, this.Adjustments().Value(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 6)), maxAdjust);
        // This value is read directly without pinning. At 115470, a height of 100 gives
        // scaledHalfHeight ≈ 57.74, and the sine at 3600000 (60° in these units) gives rise ≈ 50,
        // so top = 0 and bottom = 100.
        scaledHalfHeight = GeometryFormulas.MulDiv(Context().Bounds().Height() / 2d, this.Adjustments().Value(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 6)), 100000d);
        // With the default 25000 and the shorter side 100, inset = 25 and rightInset = 275.
        inset = GeometryFormulas.MulDiv(System.Math.Min(Context().Bounds().Height(), Context().Bounds().Width()), adjust, 100000d);
        rightInset = GeometryFormulas.AddSub(Context().Bounds().Width(), 0d, inset);
        rise = GeometryFormulas.Sin(scaledHalfHeight, 3600000d);
        top = GeometryFormulas.AddSub(Context().Bounds().Height() / 2d, 0d, rise);
        bottom = GeometryFormulas.AddSub(Context().Bounds().Height() / 2d, rise, 0d);
        // halfMax is −maxAdjust / 2, here −75000. offset is positive only when the adjustment is
        // past that midpoint, which switches the factors from 2 and 2 to 4 and 3 and shifts the
        // ratio by −75000.
        halfMax = GeometryFormulas.MulDiv(maxAdjust, -1d, 2d);
        offset = GeometryFormulas.AddSub(adjust, halfMax, 0d);
        factorA = GeometryFormulas.IfElse(offset, 4d, 2d);
        factorB = GeometryFormulas.IfElse(offset, 3d, 2d);
        shift = GeometryFormulas.IfElse(offset, halfMax, 0d);
        // For 25000: ratio = (25000 + 0) / −75000 ≈ −0.333, scaled ≈ 0.667, and textFactor ≈
        // 2.667.
        ratio = GeometryFormulas.AddDiv(adjust, shift, halfMax);
        scaled = GeometryFormulas.MulDiv(ratio, factorB, -1d);
        textFactor = GeometryFormulas.AddSub(factorA, scaled, 0d);
        // The margins are textFactor / 24 of each side: ≈ 33.3 horizontally and ≈ 11.1 vertically
        // for 300 × 100.
        textLeft = GeometryFormulas.MulDiv(Context().Bounds().Width(), textFactor, 24d);
        textTop = GeometryFormulas.MulDiv(Context().Bounds().Height(), textFactor, 24d);
        textRight = GeometryFormulas.AddSub(Context().Bounds().Width(), 0d, textLeft);
        textBottom = GeometryFormulas.AddSub(Context().Bounds().Height(), 0d, textTop);
        path = new PathBuilder2(Context());
        path.Add(Context().Bounds().Width(), Context().Bounds().Height(), PathFillMode.Normal, false, true);
        // The six vertices run clockwise from the left point through the top corners, the right
        // point and the bottom corners.
        path.MoveTo(0d, Context().Bounds().Height() / 2d);
        path.Add(inset, top);
        path.Add(rightInset, top);
        path.Add(Context().Bounds().Width(), Context().Bounds().Height() / 2d);
        path.Add(rightInset, bottom);
        path.Add(inset, bottom);
        path.Close();
        path.Add(new ArcSegment3(textLeft, textTop, textRight, textBottom));
        return path;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override PresetShapeType Kind()
    {
        return PresetShapeType.Hexagon;
    }

    protected override void InitAdjustments(GeometryFormulas.GuideBuilder guides)
    {
        // Two adjustment entries are added with defaults 25000 and 115470.
        guides.Add(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 6), 25000d);
        guides.Add(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 6), 115470d);
    }

    public WaveShape(ShapeContext context) : base(context)
    {
    }
}
