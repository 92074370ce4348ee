/*
 * Builds a three-path preset shape, whose GeometryType reports CurvedRightArrow, from adjustments
 * and the shape's size. CreatePath reads adj1 and adj2 through Adjustments() and derives guides g1
 * to g37 in dependency order. It then emits a Normal-filled region, a DarkenLess-filled region and
 * a None-filled path retracing both. The text rectangle spans the whole shape.
 */
using System;

internal class PieGeometry : ShapeBase3
{
    private const string adj1 = "adj1";
    private const string adj2 = "adj2";
    private const string adj3 = "adj3";

    public PieGeometry(GeomBuilder builder)
        : base(builder)
    {

    }

    public override PresetShapeType GeometryType
    {
        get
        {
            return
                PresetShapeType.CurvedRightArrow;
        }
    }

    public override PathBuilder2 CreatePath()
    {
        //Geom Guids
        var g1   = GeometryMath2.MultiplyDivide(50000, Builder.Geom.Height, System.Math.Min(Builder.Geom.Height, Builder.Geom.Width));
        // adj2 goes to Pin with bound g1, then adj1 with bound g2, so adj1's range depends on
        // adj2; adj1 is read again in g15 with bound g14.
        var g2   = GeometryMath2.Pin(0, Adjustments().GetValue(adj2), g1);
        var g3   = GeometryMath2.Pin(0, Adjustments().GetValue(adj1), g2);
        var g4   = GeometryMath2.MultiplyDivide(System.Math.Min(Builder.Geom.Height, Builder.Geom.Width), g3, 100000);
        var g5   = GeometryMath2.MultiplyDivide(System.Math.Min(Builder.Geom.Height, Builder.Geom.Width), g2, 100000);
        var g6   = GeometryMath2.AddDivide(g4, g5, 4);
        var g7   = GeometryMath2.PlusMinus(Builder.Geom.Height / 2, 0, g6);
        var g8   = GeometryMath2.MultiplyDivide(g7, 2, 1);
        var g9   = GeometryMath2.MultiplyDivide(g8, g8, 1);
        var g10  = GeometryMath2.MultiplyDivide(g4, g4, 1);
        var g11  = GeometryMath2.PlusMinus(g9, 0, g10);
        // System.Math.Sqrt returns NaN when g11 is negative, and the NaN flows into g13, g14 and
        // every guide built from them, including arc arguments.
        var g12  = System.Math.Sqrt(g11);
        var g13  = GeometryMath2.MultiplyDivide(g12, Builder.Geom.Width, g8);
        var g14  = GeometryMath2.MultiplyDivide(100000, g13, System.Math.Min(Builder.Geom.Height, Builder.Geom.Width));
        var g15  = GeometryMath2.Pin(0, Adjustments().GetValue(adj1), g14);
        var g16  = GeometryMath2.MultiplyDivide(System.Math.Min(Builder.Geom.Height, Builder.Geom.Width), g15, 100000);
        var g17  = GeometryMath2.PlusMinus(g7, g4, 0);
        var g18  = GeometryMath2.MultiplyDivide(Builder.Geom.Width, Builder.Geom.Width, 1);
        var g19  = GeometryMath2.MultiplyDivide(g16, g16, 1);
        var g20  = GeometryMath2.PlusMinus(g18, 0, g19);
        // Same square-root step: a negative g20 gives NaN in g21, g22 and the guides after them.
        var g21  = System.Math.Sqrt(g20);
        var g22  = GeometryMath2.MultiplyDivide(g21, g7, Builder.Geom.Width);
        var g23  = GeometryMath2.PlusMinus(g7, g22, 0);
        var g24  = GeometryMath2.PlusMinus(g17, g22, 0);
        var g25  = GeometryMath2.PlusMinus(g5, 0, g4);
        var g26  = GeometryMath2.MultiplyDivide(g25, 1, 2);
        var g27  = GeometryMath2.PlusMinus(g23, 0, g26);
        var g28  = GeometryMath2.PlusMinus(g24, g26, 0);
        var g29  = GeometryMath2.MultiplyDivide(g5, 1, 2);
        var g30  = GeometryMath2.PlusMinus(Builder.Geom.Height, 0, g29);
        var g31  = GeometryMath2.PlusMinus(0, g16, 0);
        // The ArcTan results g32 and g34 reach ArcTo's third and fourth arguments, directly or
        // through g35, g36 and g37.
        var g32  = GeometryMath2.ArcTan(g16, g22);
        var g33  = GeometryMath2.MultiplyDivide(g4, 1, 2);
        var g34  = GeometryMath2.ArcTan(g13, g33);
        var g35  = GeometryMath2.PlusMinus(g34, 0, g32);
        var g36  = GeometryMath2.PlusMinus(g32, g34, 0);
        var g37  = GeometryMath2.PlusMinus(0, 0, g34);

        var path = new PathBuilder2(Builder);
        path.BeginPath(Builder.Geom.Width, Builder.Geom.Height, PathFillMode.Normal, false, false);
        // g31 derives only from g16; the first path leaves the left edge at g30 and runs through
        // points at x = g31 and two arcs.
        path.MoveTo(0, g30);
        path.LineTo(g31, g27);
        path.LineTo(g31, g23);
        path.ArcTo(g7, Builder.Geom.Width, g32, g35);
        path.ArcTo(g7, Builder.Geom.Width, g37, g36);
        path.LineTo(g31, g28);
        path.Close();

        path.BeginPath(Builder.Geom.Width, Builder.Geom.Height, PathFillMode.DarkenLess, false, false);
        // The second path starts at the right edge at height g17 and shares the first two ArcTo
        // arguments, g7 and Width.
        path.MoveTo(Builder.Geom.Width, g17);
        path.ArcTo(g7, Builder.Geom.Width, 0, -5.4e6);
        path.LineTo(0, 0);
        path.ArcTo(g7, Builder.Geom.Width, 1.62e7, 5.4e6);
        path.Close();

        path.BeginPath(Builder.Geom.Width, Builder.Geom.Height, PathFillMode.None, false, true);
        // This path retraces the second path, adds an arc using g32, then retraces the first
        // path's outline, so edits to either filled path must be copied here.
        path.MoveTo(Builder.Geom.Width, g17);
        path.ArcTo(g7, Builder.Geom.Width, 0, -5.4e6);
        path.LineTo(0, 0);
        path.ArcTo(g7, Builder.Geom.Width, 1.62e7, 5.4e6);
        path.LineTo(Builder.Geom.Width, g17);
        path.ArcTo(g7, Builder.Geom.Width, 0, g32);
        path.LineTo(g31, g28);
        path.LineTo(0, g30);
        path.LineTo(g31, g27);
        path.LineTo(g31, g23);
        path.ArcTo(g7, Builder.Geom.Width, g32, g35);

        path.SetTextRect(new GuideSet(0, 0, Builder.Geom.Width, Builder.Geom.Height));
        return path;
    }
    protected override void ApplyAdjustments(GeometryMath2.GuideCollection col)
    {
        col.Add(adj1, 25000);
        col.Add(adj2, 50000);
        col.Add(adj3, 25000);
    }
}
