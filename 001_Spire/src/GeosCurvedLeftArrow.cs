/*
 * Builds the path for a shape reporting CurvedLeftArrow from three adjustments and the shape's
 * width and height. ApplyAdjustments supplies defaults, and CreatePath reads them through
 * Adjustments() and derives guides g1 to g23 in order. It then emits a Normal-filled outline, a
 * DarkenLess-filled inner region and a None-filled copy of the outline with extra open segments.
 */
using System;

internal class GeosCurvedLeftArrow : ShapeBase3
{
    private const string adj1 = "adj1";
    private const string adj2 = "adj2";
    private const string adj3 = "adj3";

    public GeosCurvedLeftArrow(GeomBuilder builder)
        : base(builder)
    {

    }

    public override PresetShapeType GeometryType
    {
        get
        {
            return
                PresetShapeType.CurvedLeftArrow;
        }
    }

    public override PathBuilder2 CreatePath()
    {
        //Geom Guides
        var g1 = GeometryMath2.Pin(0, Adjustments().GetValue(adj1), 33333);
        var g2 = GeometryMath2.PlusMinus(100000, 0, g1);
        var g3 = GeometryMath2.Pin(0, Adjustments().GetValue(adj2), g2);
        var g4 = GeometryMath2.PlusMinus(Builder.Geom.Width / 2, 0, Builder.Geom.Width / 32);
        // Min(Height, Width) is the shorter side, e.g. 100 for a 320×100 shape. Here it is the
        // divisor, so a zero-sized side hands MultiplyDivide a zero divisor; g7 and g19 use it
        // again.
        var g5 = GeometryMath2.MultiplyDivide(100000, g4, System.Math.Min(Builder.Geom.Height, Builder.Geom.Width));
        var g6 = GeometryMath2.Pin(0, Adjustments().GetValue(adj3), g5);
        var g7 = GeometryMath2.MultiplyDivide(System.Math.Min(Builder.Geom.Height, Builder.Geom.Width), g6, 100000);
        var g8 = GeometryMath2.PlusMinus(Builder.Geom.Width, 0, g7);
        var g9 = GeometryMath2.MultiplyDivide(Builder.Geom.Height, g3, 200000);
        var g10 = GeometryMath2.MultiplyDivide(Builder.Geom.Height, g1, -200000);
        var g11 = GeometryMath2.PlusMinus(Builder.Geom.Height / 2, g10, g9);
        var g12 = GeometryMath2.PlusMinus(Builder.Geom.Height / 2, g9, g10);
        var g13 = GeometryMath2.PlusMinus(g11, g9, 0);
        var g14 = GeometryMath2.PlusMinus(Builder.Geom.Height, 0, g13);
        var g15 = GeometryMath2.MultiplyDivide(g13, 2, 1);
        var g16 = GeometryMath2.PlusMinus(Builder.Geom.Height, 0, g15);
        var g17 = GeometryMath2.PlusMinus(g15, 0, g11);
        var g18 = GeometryMath2.PlusMinus(Builder.Geom.Height, 0, g17);
        var g19 = GeometryMath2.MultiplyDivide(g1, System.Math.Min(Builder.Geom.Height, Builder.Geom.Width), 400000);
        // g20 repeats g4's expression, and g21 moves Width/32 into the second argument; for width
        // 320, Width/2 is 160 and Width/32 is 10.
        var g20 = GeometryMath2.PlusMinus(Builder.Geom.Width / 2, 0, Builder.Geom.Width / 32);
        var g21 = GeometryMath2.PlusMinus(Builder.Geom.Width / 2, Builder.Geom.Width / 32, 0);
        var g22 = GeometryMath2.PlusMinus(g11, g19, 0);
        var g23 = GeometryMath2.PlusMinus(g18, 0, g19);

        var path = new PathBuilder2(Builder);
        // The third path repeats this outline command for command, so an edit here must be
        // mirrored there.
        path.BeginPath(Builder.Geom.Width, Builder.Geom.Height, PathFillMode.Normal, false, false);
        path.MoveTo(0, g13);
        path.LineTo(g7, 0);
        path.LineTo(g7, g11);
        path.LineTo(Builder.Geom.Width / 2, g11);
        path.ArcTo(g19, Builder.Geom.Width / 32, 1.62e7, 1.08e7);
        path.ArcTo(g19, Builder.Geom.Width / 32, 1.62e7, -1.08e7);
        path.LineTo(g8, g18);
        path.LineTo(g8, g16);
        path.LineTo(Builder.Geom.Width, g14);
        path.LineTo(g8, Builder.Geom.Height);
        path.LineTo(g8, g12);
        path.LineTo(Builder.Geom.Width / 2, g12);
        path.ArcTo(g19, Builder.Geom.Width / 32, 5.4e6, 5.4e6);
        path.LineTo(g20, g17);
        path.LineTo(g7, g17);
        path.LineTo(g7, g15);
        path.Close();

        // The inner region reuses g19 and Width/32 as its first two ArcTo arguments, matching the
        // outline's arcs.
        path.BeginPath(Builder.Geom.Width, Builder.Geom.Height, PathFillMode.DarkenLess, false, false);
        path.MoveTo(g21, g22);
        path.ArcTo(g19, Builder.Geom.Width / 32, 0, 5.4e6);
        path.ArcTo(g19, Builder.Geom.Width / 32, 1.62e7, -1.08e7);
        path.LineTo(g21, g18);
        path.Close();

        path.BeginPath(Builder.Geom.Width, Builder.Geom.Height, PathFillMode.None, false, true);
        path.MoveTo(0, g13);
        path.LineTo(g7, 0);
        path.LineTo(g7, g11);
        path.LineTo(Builder.Geom.Width / 2, g11);
        path.ArcTo(g19, Builder.Geom.Width / 32, 1.62e7, 1.08e7);
        path.ArcTo(g19, Builder.Geom.Width / 32, 1.62e7, -1.08e7);
        path.LineTo(g8, g18);
        path.LineTo(g8, g16);
        path.LineTo(Builder.Geom.Width, g14);
        path.LineTo(g8, Builder.Geom.Height);
        path.LineTo(g8, g12);
        path.LineTo(Builder.Geom.Width / 2, g12);
        path.ArcTo(g19, Builder.Geom.Width / 32, 5.4e6, 5.4e6);
        path.LineTo(g20, g17);
        path.LineTo(g7, g17);
        path.LineTo(g7, g15);
        path.Close();
        // These open segments after Close appear only in the None-filled path.
        path.MoveTo(g21, g22);
        path.LineTo(g21, g18);
        path.MoveTo(g20, g23);
        path.LineTo(g20, g17);

        // The text rectangle is built from g7, g11, g8 and g12, so it moves with the adjustments.
        path.SetTextRect(new GuideSet(g7, g11, g8, g12));
        return path;
    }
    protected override void ApplyAdjustments(GeometryMath2.GuideCollection col)
    {
        col.Add(adj1, 50000);
        col.Add(adj2, 50000);
        col.Add(adj3, 16667);
    }
}
