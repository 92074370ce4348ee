/*
 * Joins the text of a left and a right operand into a single string token, the way an
 * ampersand-style operator does. Only the evaluation path computes anything; the formula prefix is
 * written as a fixed placeholder.
 */
using System;
using System.Text;

    internal class TextOperandToken : ExpressionSource
    {
        #region TextOperandToken Members

        /// <summary>
        /// Gets the byte indentifier for this structure. For internal use only
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public override byte DataSize()
        {
            return 0x8;
        }

        public override void AppendPrefix(StringBuilder formula, ParseContext context)
        {
            formula.Append("{UnsupportedUDF}");
        }

        /// <summary>
        /// Byte length of this structure.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public override int Size()
        {
            return 5;
        }

        /// <summary>
        /// For internal use only
        /// </summary>
        protected override Token EvaluateToken(ParseContext context)
        {
            // The left operand is handled completely first, so an error on the left is returned
            // before the right operand is touched. Any error result is passed on unchanged, and an
            // operand that does not resolve to text makes the whole result EmptyValue.Instance.
            string leftText = null;
            Token operand = GetLeft();
            if (operand != null)
            {
                operand = operand.Simplify(context);
                if (operand != null)
                {
                    if (operand.GetResultType() == TokenResultType.Error)
                    {
                        return operand;
                    }

                    StringToken leftVal = operand.Resolve(context);
                    if (leftVal == null)
                    {
                        return EmptyValue.Instance;
                    }
                    leftText = leftVal.Text;
                }
            }

            string rightText = null;
            operand = GetRight();
            if (operand != null)
            {
                operand = operand.Simplify(context);
                if (operand != null)
                {
                    if (operand.GetResultType() == TokenResultType.Error)
                    {
                        return operand;
                    }

                    StringToken rightVal = operand.Resolve(context);
                    if (rightVal == null)
                    {
                        return EmptyValue.Instance;
                    }
                    rightText = rightVal.Text;
                }
            }

            // A missing operand is left out of the result. Example: "ab" and "cd" give "abcd", and
            // no left with right "x" gives "x".
            if (leftText != null)
            {
                if (rightText != null)
                {
                    return new StringToken(string.Concat(leftText, rightText));
                }
                return new StringToken(leftText);
            }

            if (rightText != null)
            {
                return new StringToken(rightText);
            }

            // This is reached only when neither operand supplied text.
            return StringToken.Empty2;
        }

        #endregion
    }
