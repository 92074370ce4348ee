/*
 * Wraps a double as a numeric constant expression that evaluates to itself and converts to text or
 * to a boolean on demand; a shared zero instance is built once by the static constructor.
 */
using System;
using System.Text;

internal class ConstantExpression : ExpressionNode
{
  private double value;
  private static ConstantExpression zero;

  public ConstantExpression(double value)
  {
    this.value = value;
  }

  public double Value()
  {
    return this.value;
  }

  public override ValueKind __n5feceb66ffc86f38d952786c()
  {
    return ValueKind.Number;
  }

  public override object Scope()
  {
    return this.value;
  }

  public override byte __n4e07408562bedb8b60ce05c1()
  {
    // Yields 30 for a whole number from 0 to 65535 and 31 otherwise: 5.0 gives 30, while 2.5, -1
    // and 70000 give 31.
    int num = (int) this.value;
    if (this.value == num && num >= 0 && num <= ushort.MaxValue)
      return 30;
    return 31;
  }

  public override bool __n5feceb66ffc86f38d952786c(CellValue8 cellValue)
  {
    return false;
  }

  public override bool CreateState()
  {
    return true;
  }

  public override ConstantExpression __n5feceb66ffc86f38d952786c(CellContext2 context, EvaluationOptions options)
  {
    return this;
  }

  public override TextMatchValue __n4e07408562bedb8b60ce05c1(CellContext2 context)
  {
    return new TextMatchValue(this.value.ToString());
  }

  public override BoolValue Find(CellContext2 context)
  {
    // Any value other than 0.0 is true, including NaN, since NaN != 0.0 holds.
    return new BoolValue(this.value != 0.0);
  }

  public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, CellContext2 context)
  {
    // Values of at least 1E+21 and values whose magnitude is at most 1E-21, zero included, fall
    // back to ToString; all others go through NumberFormatter2.
    if (!(this.value >= 1E+21) && !(Math.Abs(this.value) <= 1E-21))
      builder.Append(NumberFormatter2.aube(this.value));
    else
      builder.Append(this.value.ToString());
  }

  public override bool __n5feceb66ffc86f38d952786c(Expression other)
  {
    return other.Descriptor() == ValueKind.Number && ((ConstantExpression) other).value == this.value;
  }

  static ConstantExpression()
  {
    ConstantExpression.zero = new ConstantExpression(0.0);
  }
}
