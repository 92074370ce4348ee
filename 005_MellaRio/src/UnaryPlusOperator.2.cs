/// <summary>
/// An identity unary operator whose numeric evaluation returns the operand unchanged, while its
/// context overload evaluates GetDefaultValue's element against the context, falling back to
/// ErrorValues.ssm when that element is null.
/// </summary>
internal class UnaryPlusOperator : UnaryOperatorBase
{
      [System.Runtime.CompilerServices.SpecialName]
      public override byte GetTokenId()
      {
            return 18;
      }

      public override void __n5feceb66ffc86f38d952786c(System.Text.StringBuilder builder, ParseContext context)
      {
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㰖", 12));
      }

      [System.Runtime.CompilerServices.SpecialName]
      public override int __n5feceb66ffc86f38d952786c()
      {
            return 2;
      }

      protected override ArrayElement __n5feceb66ffc86f38d952786c(ParseContext context)
      {
            var element = GetDefaultValue();
            // Casting to object makes this a reference null check that skips any overloaded == on
            // ArrayElement.
            if ((object)element != null)
            {
                  return element.__n4e07408562bedb8b60ce05c1(context);
            }
            return ErrorValues.ssm;
      }

      public override double __n5feceb66ffc86f38d952786c(double value)
      {
            return value;
      }
}
