/*
 * Evaluates a node with two operands, taken from rmb() and rmd(), into a single text value. Each
 * operand that is present is evaluated. If its result's __n4523540f1504cd17100c4835() is 0, that
 * result is returned at once. Otherwise the result is converted to text, and a failed conversion
 * returns ParseError.rml. The resulting texts are then joined, left operand first.
 */
using System.Text;

internal class TextFormatBuilder : NameRef {
     public override byte GetHeaderSize() {
            return 8;
     }
     public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, EvalContext context) {
            builder.Append(" tc=\"stDate\">");
     }
     public override int __n5feceb66ffc86f38d952786c() {
            return 5;
     }
        /// <summary>
        /// An operand that is missing, or whose evaluation returns null, counts as absent rather
        /// than as an error.
        /// </summary>
        protected override FormulaExpression __n5feceb66ffc86f38d952786c(EvalContext context)
        {
            string text = null;
            string text2 = null;
            FormulaExpression expression = rmb();
            if (expression != null)
            {
                expression = expression.__n4e07408562bedb8b60ce05c1(context);
                if (expression != null)
                {
                    if ((int)expression.__n4523540f1504cd17100c4835() == 0)
                    {
                        return expression;
                    }
                    TextValue value = expression.__n4b227777d4dd1fc61c6f884f(context);
                    if (value == null)
                    {
                        return ParseError.rml;
                    }
                    text = value.adeg();
                }
            }
            expression = rmd();
            if (expression != null)
            {
                expression = expression.__n4e07408562bedb8b60ce05c1(context);
                if (expression != null)
                {
                    if ((int)expression.__n4523540f1504cd17100c4835() == 0)
                    {
                        return expression;
                    }
                    TextValue value2 = expression.__n4b227777d4dd1fc61c6f884f(context);
                    if (value2 == null)
                    {
                        return ParseError.rml;
                    }
                    text2 = value2.adeg();
                }
            }
            // Only the texts that are present get joined: both give text followed by text2, one
            // gives that text alone, and none gives TextValue.aded; for example, "ab" and null
            // give "ab".
            if (text != null)
            {
                if (text2 != null)
                {
                    return new TextValue(string.Concat(text, text2));
                }
                return new TextValue(text);
            }
            if (text2 != null)
            {
                return new TextValue(text2);
            }
            return TextValue.aded;
        }
}
