/*
 * Builds the UpDownArrowCallout outline from four adjust values, each limited by a bound computed
 * from the shape's size or from an earlier value. The clamped values set the head and shaft
 * half-widths, the head height and the central box height. Those then give the x and y coordinates
 * of a single closed outline that is symmetric about the vertical center line.
 */
using System;

internal class FourAdjustShape : ShapeBase3
{
    private const string Adjust1Name = "adj1";
    private const string Adjust2Name = "adj2";
    private const string Adjust3Name = "adj3";
    private const string Adjust4Name = "adj4";

    public FourAdjustShape(ShapeContext context) : base(context)
    {
    }

    public override PresetShapeType ShapeType()
    { return PresetShapeType.UpDownArrowCallout;
    }

    public override PathBuilder2 CreateGeometry()
    {
        double width = ᜅ().ᜂ().ᜃ();
        double height = ᜅ().ᜂ().ᜀ();
        // Both the adjust bounds and the head and shaft sizes are scaled by the shorter side, so
        // the arrows keep their proportions on long, narrow shapes.
        double shortSide = Math.Min(height, width);

        double maxAdjust2 = GeometryMath2.ᜆ(50000d, width, shortSide);
        double adjust2 = GeometryMath2.ᜇ(0d, this.ᜆ().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0)), maxAdjust2);
        // The limits must be computed in this order: adjust1's bound comes from the clamped
        // adjust2, and adjust4's bound comes from headShare, which depends on the clamped adjust3.
        double maxAdjust1 = GeometryMath2.ᜆ(adjust2, 2d, 1d);
        double adjust1 = GeometryMath2.ᜇ(0d, this.ᜆ().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0)), maxAdjust1);
        double maxAdjust3 = GeometryMath2.ᜆ(50000d, height, shortSide);
        double adjust3 = GeometryMath2.ᜇ(0d, this.ᜆ().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0)), maxAdjust3);
        double headShare = GeometryMath2.ᜆ(adjust3, shortSide, height / 2d);
        double maxAdjust4 = GeometryMath2.ᜅ(100000d, 0d, headShare);
        double adjust4 = GeometryMath2.ᜇ(0d, this.ᜆ().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0)), maxAdjust4);

        double headHalfWidth = GeometryMath2.ᜆ(shortSide, adjust2, 100000d);
        double shaftHalfWidth = GeometryMath2.ᜆ(shortSide, adjust1, 200000d);
        double headLeft = GeometryMath2.ᜅ(width / 2d, 0d, headHalfWidth);
        double shaftLeft = GeometryMath2.ᜅ(width / 2d, 0d, shaftHalfWidth);
        double shaftRight = GeometryMath2.ᜅ(width / 2d, shaftHalfWidth, 0d);
        double headRight = GeometryMath2.ᜅ(width / 2d, headHalfWidth, 0d);
        double headTop = GeometryMath2.ᜆ(shortSide, adjust3, 100000d);
        double headBottom = GeometryMath2.ᜅ(height, 0d, headTop);
        double boxHalfHeight = GeometryMath2.ᜆ(height, adjust4, 200000d);
        double boxTop = GeometryMath2.ᜅ(height / 2d, 0d, boxHalfHeight);
        double boxBottom = GeometryMath2.ᜅ(height / 2d, boxHalfHeight, 0d);

        PathBuilder2 path = new PathBuilder2(ᜅ());
        path.ᜀ(width, height, PathFill.Normal, false, true);
        // The outline starts on the left edge at boxTop and runs in through the shaft to the top
        // apex at half width. It goes back out to the right edge, down to boxBottom, through the
        // bottom apex at half width and height, and returns to the left edge.
        path.ᜀ(0d, boxTop);
        path.ᜁ(shaftLeft, boxTop);
        path.ᜁ(shaftLeft, headTop);
        path.ᜁ(headLeft, headTop);
        path.ᜁ(width / 2d, 0d);
        path.ᜁ(headRight, headTop);
        path.ᜁ(shaftRight, headTop);
        path.ᜁ(shaftRight, boxTop);
        path.ᜁ(width, boxTop);
        path.ᜁ(width, boxBottom);
        path.ᜁ(shaftRight, boxBottom);
        path.ᜁ(shaftRight, headBottom);
        path.ᜁ(headRight, headBottom);
        path.ᜁ(width / 2d, height);
        path.ᜁ(headLeft, headBottom);
        path.ᜁ(shaftLeft, headBottom);
        path.ᜁ(shaftLeft, boxBottom);
        path.ᜁ(0d, boxBottom);
        path.ᜄ();
        // The text rectangle spans the full width but only the central box between boxTop and
        // boxBottom.
        path.ᜀ(new GuideSet(0d, boxTop, width, boxBottom));
        return path;
    }

    protected override void SetDefaultAdjustments(GuideCollection adjustValues)
    {
        // Registers the four default adjust values in order: three of 25000 and a last one of
        // 48123.
        adjustValues.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 25000d);
        adjustValues.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 25000d);
        adjustValues.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 25000d);
        adjustValues.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 48123d);
    }
}
