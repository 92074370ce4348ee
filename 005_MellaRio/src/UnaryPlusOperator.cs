/*
 * Unary plus formula token with id 18 and priority 2, whose Compute returns its input unchanged.
 */
using System.Text;
internal class UnaryPlusOperator : FormulaToken2 {
public override byte TokenId {
get {
return 18;
}
}
public override void AppendText(StringBuilder builder, FormulaContext context) {
builder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("⼃", 9));
}
public override int Priority {
get {
return 2;
}
}
/// <summary>
/// Gets the operand from CreateOperand and evaluates it with the context; with no operand the
/// result is ErrorConstants.xcn.
/// </summary>
protected override ArrayElement Evaluate(FormulaContext context) {
ArrayElement operand = CreateOperand();
if (operand != null) {
return operand.__n4e07408562bedb8b60ce05c1(context);
}
return ErrorConstants.xcn;
}
public override double Compute(double value) {
return value;
}
}
