/*
 * Produces the PathBuilder2 geometry for the AccentCallout3 preset and registers its eight default
 * adjust values. CreateGeometry computes eight coordinates by passing GeometryMath2.ᜆ one of the
 * two values from ᜅ().ᜂ(), a value fetched through ᜆ().ᜀ, and the constant 100000.0. It then feeds
 * the builder three groups of points, each opened by a call that carries both dimensions. The
 * groups are the four corners formed by zero and those dimensions, two points sharing first
 * coordinate b, and four points starting at (b, a).
 */
using Spire.Presentation.Collections;

internal class AccentCallout3Shape : ShapeBase3
{
    private const string Adjust1 = "adj1";

    private const string Adjust2 = "adj2";

    private const string Adjust3 = "adj3";

    private const string Adjust4 = "adj4";

    private const string Adjust5 = "adj5";

    private const string Adjust6 = "adj6";

    private const string Adjust7 = "adj7";

    private const string Adjust8 = "adj8";

    public AccentCallout3Shape(sprᵪ A_0) : base(A_0)
    {
    }

    public override PresetShapeType Kind()
    {
            return PresetShapeType.AccentCallout3;
    }

    public override PathBuilder2 CreateGeometry()
    {
        int index = 0;
        // Values built from ᜃ() (b, num, y, y2) always fill the first coordinate slot and those
        // built from ᜀ() (a, c, x, x2) fill the second, as in the corner group below, so the names
        // x and y do not tell which slot a value goes in.
        double a = GeometryMath2.ᜆ(this.ᜅ().ᜂ().ᜀ(), this.ᜆ().ᜀ(TextLineFormatCollection.b("", index)), 100000.0);
        double b = GeometryMath2.ᜆ(this.ᜅ().ᜂ().ᜃ(), this.ᜆ().ᜀ(TextLineFormatCollection.b("", index)), 100000.0);
        double c = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜀ(), this.ᜆ().ᜀ(TextLineFormatCollection.b("", index)), 100000.0);
        double num = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜃ(), this.ᜆ().ᜀ(TextLineFormatCollection.b("", index)), 100000.0);
        double x = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜀ(), this.ᜆ().ᜀ(TextLineFormatCollection.b("", index)), 100000.0);
        double y = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜃ(), this.ᜆ().ᜀ(TextLineFormatCollection.b("", index)), 100000.0);
        double x2 = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜀ(), this.ᜆ().ᜀ(TextLineFormatCollection.b("", index)), 100000.0);
        double y2 = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜃ(), this.ᜆ().ᜀ(TextLineFormatCollection.b("", index)), 100000.0);
        PathBuilder2 path = new PathBuilder2(this.ᜅ());
        // Only this first group is opened with sprẊ.ᜀ and followed by path.ᜄ(); the two later
        // groups use sprẊ.ᜅ and have no such call.
        path.ᜀ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, true);
        path.ᜀ(0.0, 0.0);
        path.ᜁ(this.ᜅ().ᜂ().ᜃ(), 0.0);
        path.ᜁ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ());
        path.ᜁ(0.0, this.ᜅ().ᜂ().ᜀ());
        path.ᜄ();
        path.ᜀ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ(), sprẊ.ᜅ, false, true);
        path.ᜀ(b, 0.0);
        path.ᜁ(b, this.ᜅ().ᜂ().ᜀ());
        path.ᜀ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ(), sprẊ.ᜅ, false, true);
        // The four points run from (b, a) through (num, c) and (y, x) to (y2, x2), so the first of
        // them shares coordinate b with the two points just above.
        path.ᜀ(b, a);
        path.ᜁ(num, c);
        path.ᜁ(y, x);
        path.ᜁ(y2, x2);
        path.ᜀ(new GuideSet(0.0, 0.0, this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ()));
        return path;
    }

    protected override void ApplyDefaultAdjustments(GeometryMath2.GuideCollection guides)
    {
        // The eight defaults are added in a fixed order; several are negative and 112963 exceeds
        // 100000, and nothing here clamps them.
        int index = 19;
        guides.ᜀ(TextLineFormatCollection.b("]a6^", index), 18750.0);
        guides.ᜀ(TextLineFormatCollection.b("]a6^", index), -8333.0);
        guides.ᜀ(TextLineFormatCollection.b("]a6^", index), 18750.0);
        guides.ᜀ(TextLineFormatCollection.b("]a6^", index), -16667.0);
        guides.ᜀ(TextLineFormatCollection.b("]a6^", index), 100000.0);
        guides.ᜀ(TextLineFormatCollection.b("]a6^", index), -16667.0);
        guides.ᜀ(TextLineFormatCollection.b("]a6^", index), 112963.0);
        guides.ᜀ(TextLineFormatCollection.b("]a6^", index), -8333.0);
    }
}
