/*
 * Describes a shape drawn as two arcs, an outer one and an inner one. Its geometry comes from
 * stored adjustment values. ApplyGuides writes default values into a guide collection. BuildPath
 * reads values back through ᜆ() and combines them with the shape size from ᜅ().ᜂ() to build a
 * two-figure GeometryPath. CreateCopy carries stored values over to a new instance.
 */
using Spire.Presentation.Drawing;
using Spire.Presentation.Drawing.Transition;
using Spire.Presentation.Collections;

internal class DoubleArcShape: ShapeBase
{
    private const string Adjust1Name = "adj1";
    private const string Adjust2Name = "adj2";

    public override sprេ Geometry()
    {
        return sprេ.ᜏ;
    }


    /// <summary>
    /// Each copy line reads a value from this shape's store and writes it into the copy's store
    /// under the same looked-up key; nothing else is transferred here.
    /// </summary>
    public override ShapeNode3 CreateCopy()
    {
        int keyIndex = 6;
        DoubleArcShape copy;
        copy = new DoubleArcShape();
        copy.ᜆ().ᜀ(TextLineFormatCollection.b("", keyIndex), ᜆ().ᜀ(TextLineFormatCollection.b("", keyIndex)));
        copy.ᜆ().ᜀ(TextLineFormatCollection.b("", keyIndex), ᜆ().ᜀ(TextLineFormatCollection.b("", keyIndex)));
        return copy;
    }

    public DoubleArcShape() { }
    internal override GeometryPath BuildPath()
    {
        int guideIndex = 0;
        double angle, g1, g2, g3, g4, g5, swing, g6, g7, g8, g9, outerX, outerY, thickness, scale, innerWidthRadius, innerHeightRadius, g10, g11, g12, g13, innerX, innerY;
        GeometryPath path;

        // The start angle and the swing derived from it through g1 to g5 feed both arcs, so the
        // two figures share one angular range.
        angle = GeometryMath2.ᜇ(0, ᜆ().ᜀ(TextLineFormatCollection.b("", guideIndex)), 21599999.0);
        g1 = GeometryMath2.ᜅ(angle, 0, 10800000.0);
        g2 = GeometryMath2.ᜅ(10800000.0, 0, angle);
        g3 = GeometryMath2.ᜅ(21600000.0, 0, angle);
        g4 = GeometryMath2.ᜃ(g2, g2, 10799999.0);
        g5 = GeometryMath2.ᜃ(g1, g3, g4);
        swing = GeometryMath2.ᜆ(g5, 2, 1);
        // The outer radii are half of the shape's two extents; g6 to g9 derive a point from them
        // and the angle, which becomes the outer figure's starting point.
        g6 = GeometryMath2.ᜁ(ᜅ().ᜂ().ᜃ() / 2, angle);
        g7 = GeometryMath2.ᜂ(ᜅ().ᜂ().ᜀ() / 2, angle);
        g8 = GeometryMath2.ᜂ(ᜅ().ᜂ().ᜃ() / 2, g7, g6);
        g9 = GeometryMath2.ᜀ(ᜅ().ᜂ().ᜀ() / 2, g7, g6);
        outerX = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2, g8, 0);
        outerY = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 2, g9, 0);
        thickness = GeometryMath2.ᜇ(0, ᜆ().ᜀ(TextLineFormatCollection.b("", guideIndex)), 99000.0);
        scale = GeometryMath2.ᜆ(thickness, 1, 100000.0);
        // The inner radii come from the same half extents combined with scale, so the inner
        // figure's size relative to the outer one is set by thickness.
        innerWidthRadius = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜃ() / 2, scale, 1);
        innerHeightRadius = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜀ() / 2, scale, 1);
        g10 = GeometryMath2.ᜁ(innerWidthRadius, angle);
        g11 = GeometryMath2.ᜂ(innerHeightRadius, angle);
        g12 = GeometryMath2.ᜂ(innerWidthRadius, g11, g10);
        g13 = GeometryMath2.ᜀ(innerHeightRadius, g11, g10);
        innerX = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2, g12, 0);
        innerY = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 2, g13, 0);
        // The path spans the shape's full size; the second figure repeats the first figure's steps
        // with the inner point and radii.
        path = new GeometryPath(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, true);
        path.ᜌ();
        path.ᜀ(outerX, outerY);
        path.ᜀ(ᜅ().ᜂ().ᜀ() / 2, ᜅ().ᜂ().ᜃ() / 2, angle, swing);
        path.ᜌ();
        path.ᜀ(innerX, innerY);
        path.ᜀ(innerHeightRadius, innerWidthRadius, angle, swing);
        return path;
    }

    protected override void ApplyGuides(GeometryMath2.GuideCollection guides)
    {
        int keyIndex = 2;
        // Both defaults, 10800000 and 50000, are written under the key looked up with index 2.
        guides.ᜀ(TextLineFormatCollection.b("", keyIndex), 10800000);
        guides.ᜀ(TextLineFormatCollection.b("", keyIndex), 50000);
    }
}
