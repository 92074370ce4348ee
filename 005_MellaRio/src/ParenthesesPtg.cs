/*
 * A formula token for a parenthesized group that adds nothing itself and forwards evaluation,
 * error lookup and conversion to its element token. It reports precedence 21 and an operand length
 * of 0. When the element is null, Evaluate gives ArgumentIndex.Default, GetErrorToken gives null
 * and ConvertToOperation gives an ErrorResult with no expression.
 */
using System.Text;

    internal class ParenthesesPtg : FormulaTokenBase2 {
        public override byte GetPrecedence {
            get {
                return 21;
            }
        }

        public bool IsParenthesized() {
            return true;
        }

        /// <summary>
        /// Appends an empty string, so this path contributes no text.
        /// </summary>
        public override void ConvertToString(StringBuilder strBuilder, EvalContext context) {
            string text = "";
            strBuilder.Append(text);
        }

        public override int OpLength {
            get {
                return 0;
            }
        }

        public override ArgumentIndex Evaluate(EvalContext context) {
            FormulaExpression token = GetElementToken();
            if (token == null) {
                return ArgumentIndex.Default;
            }
            return token.Evaluate(context);
        }

        protected override FormulaExpression GetErrorToken(EvalContext context) {
            FormulaExpression token = GetElementToken();
            if (token == null) {
                return null;
            }
            return token.GetErrorToken(context);
        }

        public override Binding ConvertToOperation(EvalContext context, ArgumentIndex index) {
            FormulaExpression token = GetElementToken();
            if (token == null) {
                return new ErrorResult((FormulaExpression) null);
            }
            return token.ConvertToOperation(context, index);
        }

        /// <summary>
        /// Wraps the leading token and the element token, each only if present, in one pair of
        /// parentheses; with no leading token and an element that writes A1+B1, the output is
        /// (A1+B1).
        /// </summary>
        public override void WriteTo(StringBuilder strBuilder, EvalContext context) {
            strBuilder.Append('(');
            FormulaExpression token = GetLeadingToken();
            if (token != null) {
                token.AppendTo(strBuilder, context);
            }
            token = GetElementToken();
            if (token != null) {
                token.AppendTo(strBuilder, context);
            }
            strBuilder.Append(')');
        }

        public ParenthesesPtg() {
        }
    }
