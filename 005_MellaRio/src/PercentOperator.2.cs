/// <summary>
/// A unary operator whose numeric evaluation divides its operand by 100, so 50 becomes 0.5; it also
/// reports a fixed token id and appends a fixed string to a builder.
/// </summary>
internal class PercentOperator : UnaryOperatorBase
{
      [System.Runtime.CompilerServices.SpecialName]
      public override byte GetTokenId()
      {
            return 20;
      }

      public override void __n5feceb66ffc86f38d952786c(System.Text.StringBuilder builder, ParseContext context)
      {
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⬍", 3));
      }

      [System.Runtime.CompilerServices.SpecialName]
      public override int __n5feceb66ffc86f38d952786c()
      {
            return 1;
      }

      public override ArrayElement GetDefaultValue()
      {
            return ssc();
      }

      public override double __n5feceb66ffc86f38d952786c(double value)
      {
            // This is plain double division, so 7.5 gives 0.075, and NaN or infinity passes
            // through unchanged.
            return value / 100d;
      }
}
