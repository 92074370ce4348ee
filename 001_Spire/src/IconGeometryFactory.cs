/*
 * Defines one preset shape: Kind reports the PresetShapeType member ឨ, CreateGeometry builds a new
 * PathBuilder2 on each call, and ApplyState ignores what it is given. CreateGeometry computes its
 * coordinates from ᜅ().ᜂ().ᜀ() and ᜅ().ᜂ().ᜃ() through GeometryMath2 helpers. It then emits four
 * groups of closed figures, each opened by a five-argument dt.ᜀ call that passes a sprẊ member and
 * two flags.
 */
using System;
using System.Linq;

internal class IconGeometryFactory : ShapeBase3
{
    /// <summary>
    /// Declares no fields of its own; the constructor only forwards its sprᵪ argument to
    /// ShapeBase3.
    /// </summary>
    public IconGeometryFactory(sprᵪ A_0)
        : base(A_0)
    {
    }

    public override PresetShapeType Kind()
    {
        return PresetShapeType.ឨ;
    }

    public override PathBuilder2 CreateGeometry()
    {
        // num and num6 are both built from the smaller of the two values, so inputs of 100 and 60
        // feed 60 into ᜆ in both places.
        double num = GeometryMath2.ᜆ(Math.Min(this.ᜅ().ᜂ().ᜀ(), this.ᜅ().ᜂ().ᜃ()), 3.0, 8.0);
        // num2 through num5 each start from half of one value, so a value of 100 passes 50 to ᜅ.
        double num2 = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜀ() / 2.0, 0.0, num);
        double num3 = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜀ() / 2.0, num, 0.0);
        double num4 = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜃ() / 2.0, 0.0, num);
        double num5 = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜃ() / 2.0, num, 0.0);
        double num6 = GeometryMath2.ᜆ(Math.Min(this.ᜅ().ᜂ().ᜀ(), this.ᜅ().ᜂ().ᜃ()), 3.0, 4.0);
        double num7 = GeometryMath2.ᜆ(num6, 7.0, 8.0);
        double num8 = GeometryMath2.ᜆ(num6, 3.0, 4.0);
        double num9 = GeometryMath2.ᜆ(num6, 5.0, 8.0);
        double num10 = GeometryMath2.ᜆ(num6, 3.0, 8.0);
        double num11 = GeometryMath2.ᜆ(num6, 1.0, 4.0);
        // c through c3 build on num2 and c4 through c8 build on num4, each with one of the sizes
        // taken from num6.
        double c = GeometryMath2.ᜅ(num2, num8, 0.0);
        double c2 = GeometryMath2.ᜅ(num2, num9, 0.0);
        double c3 = GeometryMath2.ᜅ(num2, num11, 0.0);
        double c4 = GeometryMath2.ᜅ(num4, num7, 0.0);
        double c5 = GeometryMath2.ᜅ(num4, num8, 0.0);
        double c6 = GeometryMath2.ᜅ(num4, num9, 0.0);
        double c7 = GeometryMath2.ᜅ(num4, num10, 0.0);
        double c8 = GeometryMath2.ᜅ(num4, num11, 0.0);
        double num12 = GeometryMath2.ᜆ(num6, 1.0, 8.0);
        PathBuilder2 dt = new PathBuilder2(this.ᜅ());
        // The first group holds the rectangle through (0,0), (ᜃ,0), (ᜃ,ᜀ) and (0,ᜀ), closed by ᜄ,
        // and then the outline figure.
        dt.ᜀ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, false);
        dt.ᜀ(0.0, 0.0);
        dt.ᜁ(this.ᜅ().ᜂ().ᜃ(), 0.0);
        dt.ᜁ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ());
        dt.ᜁ(0.0, this.ᜅ().ᜂ().ᜀ());
        dt.ᜄ();
        dt.ᜀ(num5, c3);
        dt.ᜁ(c5, num2);
        dt.ᜁ(this.ᜅ().ᜂ().ᜃ() / 2.0, c3);
        dt.ᜁ(c6, c3);
        dt.ᜁ(c6, c2);
        dt.ᜀ(num12, num12, 0.0, 5400000.0);
        dt.ᜁ(c7, c);
        dt.ᜀ(num12, num12, 5400000.0, 5400000.0);
        dt.ᜁ(c8, c3);
        dt.ᜁ(num4, c3);
        dt.ᜁ(num4, c2);
        dt.ᜀ(num10, num10, 10800000.0, -5400000.0);
        dt.ᜁ(this.ᜅ().ᜂ().ᜃ() / 2.0, num3);
        dt.ᜀ(num10, num10, 5400000.0, -5400000.0);
        dt.ᜁ(c4, c3);
        dt.ᜄ();
        // Repeats the previous outline point for point; only the sprẊ member passed when the group
        // opens is different.
        dt.ᜀ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ(), sprẊ.ᜁ, false, false);
        dt.ᜀ(num5, c3);
        dt.ᜁ(c5, num2);
        dt.ᜁ(this.ᜅ().ᜂ().ᜃ() / 2.0, c3);
        dt.ᜁ(c6, c3);
        dt.ᜁ(c6, c2);
        dt.ᜀ(num12, num12, 0.0, 5400000.0);
        dt.ᜁ(c7, c);
        dt.ᜀ(num12, num12, 5400000.0, 5400000.0);
        dt.ᜁ(c8, c3);
        dt.ᜁ(num4, c3);
        dt.ᜁ(num4, c2);
        dt.ᜀ(num10, num10, 10800000.0, -5400000.0);
        dt.ᜁ(this.ᜅ().ᜂ().ᜃ() / 2.0, num3);
        dt.ᜀ(num10, num10, 5400000.0, -5400000.0);
        dt.ᜁ(c4, c3);
        dt.ᜄ();
        // Starts at (num5,c3) like the others but goes through c4 and the num10-sized arcs before
        // the num12-sized ones, then ends at (c5,num2).
        dt.ᜀ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ(), sprẊ.ᜅ, false, true);
        dt.ᜀ(num5, c3);
        dt.ᜁ(c4, c3);
        dt.ᜁ(c4, c2);
        dt.ᜀ(num10, num10, 0.0, 5400000.0);
        dt.ᜁ(c7, num3);
        dt.ᜀ(num10, num10, 5400000.0, 5400000.0);
        dt.ᜁ(num4, c3);
        dt.ᜁ(c8, c3);
        dt.ᜁ(c8, c2);
        dt.ᜀ(num12, num12, 10800000.0, -5400000.0);
        dt.ᜁ(this.ᜅ().ᜂ().ᜃ() / 2.0, c);
        dt.ᜀ(num12, num12, 5400000.0, -5400000.0);
        dt.ᜁ(c6, c3);
        dt.ᜁ(this.ᜅ().ᜂ().ᜃ() / 2.0, c3);
        dt.ᜁ(c5, num2);
        dt.ᜄ();
        // Repeats the outer rectangle, opened with the same sprẊ member and flags as the group
        // before it.
        dt.ᜀ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ(), sprẊ.ᜅ, false, true);
        dt.ᜀ(0.0, 0.0);
        dt.ᜁ(this.ᜅ().ᜂ().ᜃ(), 0.0);
        dt.ᜁ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ());
        dt.ᜁ(0.0, this.ᜅ().ᜂ().ᜀ());
        dt.ᜄ();
        // The GuideSet is built from 0, 0 and the same two values used for the rectangle corners.
        dt.ᜀ(new GuideSet(0.0, 0.0, this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ()));
        return dt;
    }

    /// <summary>
    /// Empty override, so the guides argument has no effect on this shape.
    /// </summary>
    protected override void ApplyState(GeometryMath2.GuideCollection guides)
    {
    }
}
