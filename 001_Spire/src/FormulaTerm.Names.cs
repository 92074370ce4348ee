// FormulaTerm stands in the code under other names too (ShapeGuide, GuideFormula, sprៃ), whose callers read its
// parts under these names; they join FormulaTerm here.
internal sealed partial class FormulaTerm
{
    internal string ᜀ() { return Name; }
    internal string GetName() { return Name; }
    internal string GetFormula(FormulaTerm[] terms, Spire.Presentation.ShapeAdjust[] adjusts) { return Format(terms, adjusts); }
    internal EffectKind ᜂ { get { return Kind; } set { Kind = value; } }
    internal EffectKind Operation { get { return Kind; } set { Kind = value; } }
    internal long ᜃ { get { return Origin; } set { Origin = value; } }
    internal long ᜄ { get { return Extent; } set { Extent = value; } }
    internal long ᜅ { get { return Stride; } set { Stride = value; } }
    internal long Arg1 { get { return Origin; } set { Origin = value; } }
    internal long Arg2 { get { return Extent; } set { Extent = value; } }
    internal long Arg3 { get { return Stride; } set { Stride = value; } }
    internal long Argument1 { get { return Origin; } set { Origin = value; } }
    internal long Argument2 { get { return Extent; } set { Extent = value; } }
    internal long Argument3 { get { return Stride; } set { Stride = value; } }
    internal long ArgumentX { get { return Origin; } set { Origin = value; } }
    internal long ArgumentY { get { return Extent; } set { Extent = value; } }
    internal long ArgumentZ { get { return Stride; } set { Stride = value; } }
    internal bool ᜇ { get { return IsOptional; } set { IsOptional = value; } }
    internal bool IsGenerated { get { return IsOptional; } set { IsOptional = value; } }
}
