internal partial class UnaryMinusOperator : UnaryOperatorBase
{
      [System.Runtime.CompilerServices.SpecialName]
      public override byte GetTokenId()
      {
            return 19;
      }

      public override void __n5feceb66ffc86f38d952786c(System.Text.StringBuilder builder, ParseContext context)
      {
            // Appends whatever RecordTableEnumerator.b returns for these fixed arguments; the
            // builder is only appended to, never cleared.
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ℋ", 1));
      }

      [System.Runtime.CompilerServices.SpecialName]
      public override int __n5feceb66ffc86f38d952786c()
      {
            return 2;
      }

      public override double __n5feceb66ffc86f38d952786c(double value)
      {
            // Negation flips the sign, so 3 gives -3 and -3 gives 3; negating 0 yields negative
            // zero under IEEE doubles.
            return -value;
      }
}
