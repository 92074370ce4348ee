/*
 * Percent formula token with id 20 and priority 1: Compute divides by 100, so 50 becomes 0.5, and
 * CreateOperand returns uud().
 */
using System.Text;
internal class PercentOperator : FormulaToken2 {
public override byte TokenId {
get {
return 20;
}
}
public override void AppendText(StringBuilder builder, FormulaContext context) {
builder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("⬍", 19));
}
public override int Priority {
get {
return 1;
}
}
public override ArrayElement CreateOperand() {
return uud();
}
public override double Compute(double value) {
return value / 100.0;
}
}
