/// <summary>
/// Defines two preset shapes and a small cloneable holder. Each shape reads one adjust value and
/// derives offsets from it and from the dimensions returned by ᜅ().ᜂ(). It then emits point
/// sequences into a new path, while a separate override registers the shape's default adjust value.
/// CloneableOwner exposes an Owner reference and answers ICloneable.Clone through CloneDeep.
/// </summary>
internal class ParallelDiagonalShape : ShapeBase {
    private const string AdjustName = "adj";

    public override sprេ Kind {
        get { return sprេ.ᜦ; }
    }

    public override ShapeCopy Duplicate() {
        ParallelDiagonalShape copy = new ParallelDiagonalShape();
        // Only the one adjust entry under this key is carried over to the new shape.
        copy.ᜆ().ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 8), ᜆ().ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 8)));
        return copy;
    }

    internal override ShapePath BuildPath() {
        double adjust = GeometryMath.ᜇ(28569d, ᜆ().ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 16)), 100000d);
        double offset = GeometryMath.ᜆ(adjust, ᜅ().ᜂ().ᜀ(), 100000d);
        double top = GeometryMath.ᜅ(0d, offset, 0d);
        double bottom = GeometryMath.ᜅ(ᜅ().ᜂ().ᜀ(), 0d, offset);
        ShapePath path = new ShapePath(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẄ.ᜀ, false, true);
        // Two separate point pairs are emitted, each opened by path.ᜌ(): first (0, 0) to (ᜃ(),
        // bottom), then (0, top) to (ᜃ(), ᜀ()).
        path.ᜌ();
        path.ᜀ(0d, 0d);
        path.ᜁ(ᜅ().ᜂ().ᜃ(), bottom);
        path.ᜌ();
        path.ᜀ(0d, top);
        path.ᜁ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ());
        return path;
    }

    protected override void ApplyStyle(GeometryMath.cy adjustments) {
        adjustments.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 19), 44445d);
    }
}
internal class FrameShape : dj {
    private const string Adjust1Name = "adj1";

    public FrameShape(sprᵨ owner) : base(owner) {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override md ᜀ() {
        return md.ᜥ;
    }

    public override avy ᜁ() {
        double adjust = GeometryMath.ᜇ(0d, ᜆ().ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 12)), 50000d);
        // Taking the Min of the two dimensions gives one inset value that is used on both axes, so
        // all four sides of the border are equally thick.
        double inset = GeometryMath.ᜆ(System.Math.Min(ᜅ().ᜂ().ᜀ(), ᜅ().ᜂ().ᜃ()), adjust, 100000d);
        double right = GeometryMath.ᜅ(ᜅ().ᜂ().ᜃ(), 0d, inset);
        double bottom = GeometryMath.ᜅ(ᜅ().ᜂ().ᜀ(), 0d, inset);
        avy path = new avy(ᜅ());
        path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẄ.ᜀ, false, true);
        path.ᜀ(0d, 0d);
        path.ᜁ(ᜅ().ᜂ().ᜃ(), 0d);
        path.ᜁ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ());
        path.ᜁ(0d, ᜅ().ᜂ().ᜀ());
        path.ᜄ();
        // The inner rectangle visits its corners in the reverse order of the outer one, going down
        // the left side first instead of along the top.
        path.ᜀ(inset, inset);
        path.ᜁ(inset, bottom);
        path.ᜁ(right, bottom);
        path.ᜁ(right, inset);
        path.ᜄ();
        path.ᜀ(new aaz(inset, inset, right, bottom));
        return path;
    }

    protected override void ᜀ(GeometryMath.cy adjustments) {
        adjustments.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 3), 12500d);
    }
}
internal sealed partial class CloneableOwner : System.ICloneable {
    private OwnerRef owner;

    public OwnerRef Owner {
        get { return owner; }
        set { owner = value; }
    }

    /// <summary>
    /// Clone returns CloneDeep's result, so any ICloneable caller gets exactly the copy that
    /// CloneDeep makes.
    /// </summary>
    public object Clone() {
        return CloneDeep();
    }
}
