/// <summary>
/// Builds an orthogonal connector path through five points: (0,0), then (x1,0), (x1,y2), across to
/// the full ᜃ() width at y2, and finally the far corner. x1 is derived from the width, the first
/// stored value and 100000, and y2 from the height, the second value and 100000. ApplyDefaults
/// starts both values at 50000.
/// </summary>
internal class BentConnectorGeometry : ShapeBase3 {
    private const string Adjust1Name = "adj1";
    private const string Adjust2Name = "adj2";
    public BentConnectorGeometry(sprᵪ owner) : base(owner) {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override PresetShapeType GeometryKind() {
        return PresetShapeType.ᝢ;
    }
    public override PathBuilder2 CreatePath() {
        double x1, y2;
        PathBuilder2 path;
        x1 = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜃ(), this.ᜆ().ᜀ(""), 100000d);
        GeometryMath2.ᜄ(x1, ᜅ().ᜂ().ᜃ(), 2d);
        y2 = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜀ(), this.ᜆ().ᜀ(""), 100000d);
        GeometryMath2.ᜄ(0d, y2, 2d);
        path = new PathBuilder2(ᜅ());
        path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜅ, false, true);
        path.ᜀ(0d, 0d);
        path.ᜁ(x1, 0d);
        path.ᜁ(x1, y2);
        path.ᜁ(ᜅ().ᜂ().ᜃ(), y2);
        path.ᜁ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ());
        path.ᜀ(new GuideSet(0d, 0d, ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ()));
        return path;
    }
    protected override void ApplyDefaults(GeometryMath2.GuideCollection guides) {
        guides.ᜀ("", 50000d);
        guides.ᜀ("", 50000d);
    }
}
