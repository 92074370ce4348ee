/*
 * Unary minus formula token with id 19 and priority 2: Compute flips the sign and AppendText
 * writes the text returned by FilePassRecord.b.
 */
using System.Text;
internal class NegationOperator : FormulaToken2 {
public override byte TokenId {
get {
return 19;
}
}
public override void AppendText(StringBuilder builder, FormulaContext context) {
builder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("\u200C", 18));
}
public override int Priority {
get {
return 2;
}
}
public override double Compute(double value) {
return -value;
}
}
