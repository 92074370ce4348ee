using System;
using System.Text;

    /// <summary>
    /// Everything enclosed in braces are ptgParen-tokens. This structure has no payload, 
    /// so its only purpose is to change an expression for updating. Ex: 
    /// {=A01_32,(A01_32+A01_50),A01_32} has three tokens; 2 RefPtg and one AddPtg. 
    /// When updating with cell matrix, the expression will be interpretated as 
    /// {=A01_32,A01_32+A01_50,A01_32}...
    /// </summary>
    internal class ParenthesesToken : ExpressionSource
    {
        #region Public interface

        /// <summary>
        /// Gets the byte indentifier for this structure. For internal use only
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public override byte GetTypeCode()
        {
            return 0x15;
        }

        /// <summary>
        /// Always true
        /// </summary>
        public bool IsOperandValid()
        {
            return true;
        }

        public override void AppendPrefix(StringBuilder formula, ParseContext context)
        {
            formula.Append('(');
        }

        /// <summary>
        /// Byte length of this structure.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public override int Size()
        {
            return 0;
        }

        public override EvalFlags Evaluate(ParseContext context)
        {
            Token ptg = GetRight();
            if (ptg == null)
            {
                return EvalFlags.Value;
            }

            return ptg.GetFlags(context);
        }

        /// <summary>
        /// For internal use only
        /// </summary>
        protected override Token EvaluateToken(ParseContext context)
        {
            Token ptg = GetRight();
            if (ptg == null)
            {
                return null;
            }

            return ptg.Calculate(context);
        }

        /// <summary>
        /// For internal use only
        /// </summary>
        public override Expression BuildExpression(ParseContext context, EvalFlags flags)
        {
            Token ptg = GetRight();
            if (ptg == null)
            {
                return new ConstantResult(null);
            }

            return ptg.BuildExpression(context, flags);
        }

        public override void AppendExpression(StringBuilder formula, ParseContext context)
        {
            formula.Append('(');

            if (GetLeft() != null)
            {
                GetLeft().AppendTo(formula, context);
            }

            if (GetRight() != null)
            {
                GetRight().AppendTo(formula, context);
            }

            formula.Append(')');
        }

        #endregion
    }
