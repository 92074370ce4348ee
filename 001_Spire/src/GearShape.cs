/*
 * Builds a rolled-sheet outline inside the bounds and reports its kind as HorizontalScroll. One
 * adjustment sets a roll size, which depends on the shorter side, and all corner and curl
 * positions are offsets of that size. Three subpaths are added in order: the filled body, the
 * darker curl faces, and an unfilled outline that also draws open strokes. Arcs take two radii, a
 * start angle and a signed sweep, and 5400000 is a quarter turn.
 */
using System;
internal class GearShape : PresetGeometry
{
    public override PathBuilder2 BuildPath()
    {
        double adjust, rollSize, rollHalf, rollQuarter, rollOneHalf, rollDouble, bottomRoll, bottomHalf, bottomInner, rightRoll, rightHalf;
        PathBuilder2 path;
        // The adjustment is pinned to 0..25000, so the roll is never more than a quarter of the
        // shorter side.
        adjust = GeometryFormulas.Pin(0d, this.Adjustments().Value(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 16)), 25000d);
        // For bounds of 400 × 200 and the default 12500: rollSize = 25, rollHalf = 12.5,
        // rollQuarter = 6.25, rollOneHalf = 37.5 and rollDouble = 50.
        rollSize = GeometryFormulas.MulDiv(System.Math.Min(Context().Bounds().Height(), Context().Bounds().Width()), adjust, 100000d);
        rollHalf = GeometryFormulas.MulDiv(rollSize, 1d, 2d);
        rollQuarter = GeometryFormulas.MulDiv(rollSize, 1d, 4d);
        rollOneHalf = GeometryFormulas.AddSub(rollSize, rollHalf, 0d);
        rollDouble = GeometryFormulas.AddSub(rollSize, rollSize, 0d);
        // For those bounds, bottomRoll = 175, bottomHalf = 187.5, bottomInner = 162.5, rightRoll =
        // 375 and rightHalf = 387.5.
        bottomRoll = GeometryFormulas.AddSub(Context().Bounds().Height(), 0d, rollSize);
        bottomHalf = GeometryFormulas.AddSub(Context().Bounds().Height(), 0d, rollHalf);
        bottomInner = GeometryFormulas.AddSub(bottomRoll, 0d, rollHalf);
        rightRoll = GeometryFormulas.AddSub(Context().Bounds().Width(), 0d, rollSize);
        rightHalf = GeometryFormulas.AddSub(Context().Bounds().Width(), 0d, rollHalf);
        path = new PathBuilder2(Context());
        // The body subpath uses normal fill. Its flags are (false, false), while the outline
        // subpath later uses (false, true).
        path.Add(Context().Bounds().Width(), Context().Bounds().Height(), PathFillMode.Normal, false, false);
        // The body starts at the right edge, rollHalf down. Negative sweeps, such as −5400000,
        // turn the arc the opposite way from positive ones.
        path.MoveTo(Context().Bounds().Width(), rollHalf);
        path.Add(rollHalf, rollHalf, 0d, 5400000d);
        path.Add(rightHalf, rollHalf);
        path.Add(rollQuarter, rollQuarter, 0d, 10800000d);
        path.Add(rightRoll, rollSize);
        path.Add(rollHalf, rollSize);
        path.Add(rollHalf, rollHalf, 16200000d, -5400000d);
        path.Add(0d, bottomHalf);
        path.Add(rollHalf, rollHalf, 10800000d, -10800000d);
        path.Add(rollSize, bottomRoll);
        path.Add(rightHalf, bottomRoll);
        path.Add(rollHalf, rollHalf, 5400000d, -5400000d);
        path.Close();
        // A small closed curl at the top-left is added to the body, made of a quarter arc followed
        // by a half turn at the smaller radius.
        path.MoveTo(rollHalf, rollDouble);
        path.Add(rollHalf, rollHalf, 5400000d, -5400000d);
        path.Add(rollQuarter, rollQuarter, 0d, -10800000d);
        path.Close();
        // The DarkenLess subpath repeats the top-left curl and adds a right-hand curl, so those
        // faces are shaded differently from the body.
        path.Add(Context().Bounds().Width(), Context().Bounds().Height(), PathFillMode.DarkenLess, false, false);
        path.MoveTo(rollHalf, rollDouble);
        path.Add(rollHalf, rollHalf, 5400000d, -5400000d);
        path.Add(rollQuarter, rollQuarter, 0d, -10800000d);
        path.Close();
        path.MoveTo(rightHalf, rollSize);
        path.Add(rollHalf, rollHalf, 5400000d, -16200000d);
        path.Add(rollQuarter, rollQuarter, 10800000d, -10800000d);
        path.Close();
        // The final subpath has no fill and traces the visible edges. Its closed outline comes
        // first, then MoveTo strokes that are left open on purpose to draw the fold lines.
        path.Add(Context().Bounds().Width(), Context().Bounds().Height(), PathFillMode.None, false, true);
        path.MoveTo(0d, rollOneHalf);
        path.Add(rollHalf, rollHalf, 10800000d, 5400000d);
        path.Add(rightRoll, rollSize);
        path.Add(rightRoll, rollHalf);
        path.Add(rollHalf, rollHalf, 10800000d, 10800000d);
        path.Add(Context().Bounds().Width(), bottomInner);
        path.Add(rollHalf, rollHalf, 0d, 5400000d);
        path.Add(rollSize, bottomRoll);
        path.Add(rollSize, bottomHalf);
        path.Add(rollHalf, rollHalf, 0d, 10800000d);
        path.Close();
        // From here on, each MoveTo starts a separate open stroke with no Close. Rolled edges and
        // the inner left line are drawn but not filled.
        path.MoveTo(rightRoll, rollSize);
        path.Add(rightHalf, rollSize);
        path.Add(rollHalf, rollHalf, 5400000d, -5400000d);
        path.MoveTo(rightHalf, rollSize);
        path.Add(rightHalf, rollHalf);
        path.Add(rollQuarter, rollQuarter, 0d, 10800000d);
        path.MoveTo(rollHalf, rollDouble);
        path.Add(rollHalf, rollOneHalf);
        path.Add(rollQuarter, rollQuarter, 10800000d, 10800000d);
        path.Add(rollHalf, rollHalf, 0d, 10800000d);
        path.MoveTo(rollSize, rollOneHalf);
        path.Add(rollSize, bottomRoll);
        // The ArcSegment3 spans (rollSize, rollSize) to (rightHalf, bottomRoll), the body area
        // inside the rolls.
        path.Add(new ArcSegment3(rollSize, rollSize, rightHalf, bottomRoll));
        return path;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override PresetShapeType Kind()
    {
        return PresetShapeType.HorizontalScroll;
    }

    protected override void InitAdjustments(GeometryFormulas.GuideBuilder guides)
    {
        // The single adjustment defaults to 12500.
        guides.Add(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 14), 12500d);
    }

    public GearShape(ShapeContext context) : base(context)
    {
    }
}
