/*
 * Wraps a single double as a numeric scalar token that reports the Number kind and yields itself
 * when asked for a number. It converts to text with the default ToString and to a logical value
 * that is true for any nonzero number. It counts as equal to another node only when that node is
 * also a Number holding the same value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

internal class ConstantExpression : ElementSettings
{
  private static readonly ConstantExpression zero;
  internal double number;

  [SpecialName]
  public double Value() => this.number;

  [SpecialName]
  public override object BoxedValue() => this.number;

  [SpecialName]
  public override bool IsScalar() => true;

  public override bool __n5feceb66ffc86f38d952786c(Cell4 cell) => false;

  [SpecialName]
  public override TokenKind3 __n5feceb66ffc86f38d952786c() => TokenKind3.Number;

  [SpecialName]
  public override byte __n4e07408562bedb8b60ce05c1()
  {
    // Returns 30 only for whole numbers from 0 through 65535. For example, 3.0 gives 30, while
    // 3.5, -1.0 and 70000.0 all give 31.
    if (this.number != (double) (int) this.number || this.number > (double) ushort.MaxValue || this.number < 0.0)
      return 31;
    return 30;
  }

  public override StringOperand __n4e07408562bedb8b60ce05c1(
    ParseContext2 context)
  {
    return new StringOperand(this.number.ToString());
  }

  public override BoolToken ToLogical(
    ParseContext2 context)
  {
    return new BoolToken(this.number != 0.0);
  }

  public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, ParseContext2 context)
  {
    // Zero, tiny magnitudes such as 1E-25 and positive values of at least 1E+21 use the default
    // ToString. Values such as 2.5 or -1E+22 go through NumberFormatter2.aubz.
    if (this.number >= 1E+21 || Math.Abs(this.number) <= 1E-21)
      builder.Append(this.number.ToString());
    else
      builder.Append(NumberFormatter2.aubz(this.number));
  }

  public override bool __n5feceb66ffc86f38d952786c(
    IWorkbookNode other)
  {
    // The kind is checked first so that the cast to ConstantExpression is reached only for Number
    // tokens.
    return other.__n98010bd9270f9b100b6214a2() == TokenKind3.Number && ((ConstantExpression) other).number == this.number;
  }

  public override ConstantExpression __n5feceb66ffc86f38d952786c(
    ParseContext2 context,
    DataLabelPosition position)
  {
    return this;
  }

  public ConstantExpression(double value) => this.number = value;

  static ConstantExpression() => ConstantExpression.zero = new ConstantExpression(0.0);
}
