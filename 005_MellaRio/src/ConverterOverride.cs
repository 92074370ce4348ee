/// <summary>
/// An operator rewriter taking one operand and dividing it by 100 in Evaluate; its text comes from
/// decoding a stored string, and CreateNode delegates to the inherited BuildNode.
/// </summary>
internal class ConverterOverride : NodeRewriter {
    [System.Runtime.CompilerServices.SpecialName]
    public override byte GetLimit() { return 20; }
    public override void WriteTo(System.Text.StringBuilder builder, ParseContext2 context) { int key = 14; builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ᴷ", key)); }
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetOperandCount() { return 1; }
    public override IWorkbookNode CreateNode() { return BuildNode(); }
    /// <summary>
    /// For example, 250 evaluates to 2.5.
    /// </summary>
    public override double Evaluate(double value) { return value / 100.0; }
    public ConverterOverride() { }
}
