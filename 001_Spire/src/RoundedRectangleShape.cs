/*
 * Builds a vertical-scroll outline as three path layers from one adjustment scaled against the
 * shorter frame side. The first is a filled body with the curled top and bottom rolls. The second
 * is a DarkenLess layer for the inner roll faces. The third is an unfilled stroke layer that
 * retraces the edges and adds the roll detail lines. Every coordinate comes from rollSize and its
 * half and quarter, so the rolls keep their proportions as the frame changes. ApplyLineWidth
 * stores 12500 under a guide key.
 */
using System;

using literal = Spire.Presentation.Collections.TextLineFormatCollection;

class RoundedRectangleShape : ShapeBase3
{
    const string AdjustName = "adj";

    public RoundedRectangleShape(ShapeContext owner) : base(owner)
    {
    }

    public override PresetShapeType Kind()
    {
        return PresetShapeType.VerticalScroll;
    }

    public override PathBuilder2 BuildGeometry()
    {
        double adjust;
        double rollSize;
        double halfRoll;
        double quarterRoll;
        double rollOffset;
        double doubleRoll;
        double rightEdge;
        double rightHalf;
        double bottomEdge;
        double bottomHalf;
        double width;
        PathBuilder2 builder;
        // The adjustment is pinned to 0..25000. For example, a 200x400 frame at 12500 gives
        // rollSize 25, halfRoll 12.5 and quarterRoll 6.25. It also gives rollOffset 37.5,
        // doubleRoll 50, rightEdge 175 and bottomEdge 375.
        adjust = GeometryMath2.Pin(0, this.Adjustments().GetValue(literal.GetString("", 0xb)), 25000);
        rollSize = GeometryMath2.MulDiv(Math.Min(Host().Frame().Height(), Host().Frame().Width()), adjust, 100000);
        halfRoll = GeometryMath2.MulDiv(rollSize, 1, 2);
        quarterRoll = GeometryMath2.MulDiv(rollSize, 1, 4);
        rollOffset = GeometryMath2.AddSub(rollSize, halfRoll, 0);
        doubleRoll = GeometryMath2.AddSub(rollSize, rollSize, 0);
        rightEdge = GeometryMath2.AddSub(Host().Frame().Width(), 0, rollSize);
        rightHalf = GeometryMath2.AddSub(Host().Frame().Width(), 0, halfRoll);
        bottomEdge = GeometryMath2.AddSub(Host().Frame().Height(), 0, rollSize);
        bottomHalf = GeometryMath2.AddSub(Host().Frame().Height(), 0, halfRoll);
        width = Host().Frame().Width();
        builder = new PathBuilder2(Host());
        // ArcTo takes two radii, a start angle and a sweep in 60000ths of a degree. So 5400000 is
        // a quarter turn, 10800000 a half turn, and a negative sweep turns the other way.
        builder.BeginPath(Host().Frame().Width(), Host().Frame().Height(), PathFillMode.Normal, false, false);
        builder.MoveTo(halfRoll, Host().Frame().Height());
        builder.ArcTo(halfRoll, halfRoll, 5400000, -5400000);
        builder.LineTo(halfRoll, bottomHalf);
        builder.ArcTo(quarterRoll, quarterRoll, 5400000, -10800000);
        builder.LineTo(rollSize, bottomEdge);
        builder.LineTo(rollSize, halfRoll);
        builder.ArcTo(halfRoll, halfRoll, 10800000, 5400000);
        builder.LineTo(rightHalf, 0);
        builder.ArcTo(halfRoll, halfRoll, 16200000, 10800000);
        builder.LineTo(rightEdge, rollSize);
        builder.LineTo(rightEdge, bottomHalf);
        builder.ArcTo(halfRoll, halfRoll, 0, 5400000);
        builder.Close();
        // A second closed figure in the same filled layer draws the small curl at the top, so that
        // curl is filled along with the body.
        builder.MoveTo(doubleRoll, halfRoll);
        builder.ArcTo(halfRoll, halfRoll, 0, 5400000);
        builder.ArcTo(quarterRoll, quarterRoll, 5400000, 10800000);
        builder.Close();
        // This layer repeats the top curl and adds the bottom curl with a DarkenLess fill, so
        // those faces are filled slightly darker than the body.
        builder.BeginPath(width, Host().Frame().Height(), PathFillMode.DarkenLess, false, false);
        builder.MoveTo(doubleRoll, halfRoll);
        builder.ArcTo(halfRoll, halfRoll, 0, 5400000);
        builder.ArcTo(quarterRoll, quarterRoll, 5400000, 10800000);
        builder.Close();
        builder.MoveTo(rollSize, bottomHalf);
        builder.ArcTo(halfRoll, halfRoll, 0, 16200000);
        builder.ArcTo(quarterRoll, quarterRoll, 16200000, 10800000);
        builder.Close();
        // This layer uses PathFillMode.None, so it only strokes. The MoveTo calls after Close
        // begin open segments that draw the inner roll edges and the line under the top roll
        // without enclosing any area.
        builder.BeginPath(width, Host().Frame().Height(), PathFillMode.None, false, true);
        builder.MoveTo(rollSize, bottomEdge);
        builder.LineTo(rollSize, halfRoll);
        builder.ArcTo(halfRoll, halfRoll, 10800000, 5400000);
        builder.LineTo(rightHalf, 0);
        builder.ArcTo(halfRoll, halfRoll, 16200000, 10800000);
        builder.LineTo(rightEdge, rollSize);
        builder.LineTo(rightEdge, bottomHalf);
        builder.ArcTo(halfRoll, halfRoll, 0, 5400000);
        builder.LineTo(halfRoll, Host().Frame().Height());
        builder.ArcTo(halfRoll, halfRoll, 5400000, 10800000);
        builder.Close();
        builder.MoveTo(rollOffset, 0);
        builder.ArcTo(halfRoll, halfRoll, 16200000, 10800000);
        builder.ArcTo(quarterRoll, quarterRoll, 5400000, 10800000);
        builder.LineTo(doubleRoll, halfRoll);
        builder.MoveTo(rightEdge, rollSize);
        builder.LineTo(rollOffset, rollSize);
        builder.MoveTo(halfRoll, bottomEdge);
        builder.ArcTo(quarterRoll, quarterRoll, 16200000, 10800000);
        builder.LineTo(rollSize, bottomHalf);
        builder.MoveTo(halfRoll, Host().Frame().Height());
        builder.ArcTo(halfRoll, halfRoll, 5400000, -5400000);
        builder.LineTo(rollSize, bottomEdge);
        // Text runs from rollSize in on the left and top to rightEdge and bottomHalf, which keeps
        // it clear of both rolls.
        builder.SetTextBounds(new GuideSet(rollSize, rollSize, rightEdge, bottomHalf));
        return builder;
    }

    protected override void ApplyLineWidth(GeometryMath2.GuideCollection guides)
    {
        guides.SetValue(literal.GetString("", 0x10), 12500);
    }
}
