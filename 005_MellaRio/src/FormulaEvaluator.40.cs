/*
 * Evaluates a formula made of exactly one constant token, returning its string, boolean or numeric
 * value, and null for anything else.
 */
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;

internal partial class FormulaEvaluator
{
    public object EvaluateTokens(Ptg[] tokens, IWorksheet sheet)
    {
        if (tokens == null)
            return (object)null;
        if (tokens.Length == 0)
            return (object)null;
        // Null, empty and multi-token arrays all return null; only a single token is evaluated.
        if (tokens.Length != 1)
            return (object)null;
        Ptg token = tokens[0];
        return this.EvaluateToken(token, sheet);
    }

    private object EvaluateToken(Ptg token, IWorksheet sheet)
    {
        object obj = (object)null;
        FormulaToken tokenCode = token.TokenCode;
        if (tokenCode == FormulaToken.tStringConstant)
        {
            obj = (token as StringToken).ᜀ();
            return obj;
        }
        switch (tokenCode)
        {
            case FormulaToken.tBoolean:
                obj = (token as BooleanToken).ᜀ();
                break;
            case FormulaToken.tInteger:
                // Integer constants are widened to double, so every numeric result comes back as
                // the same type.
                obj = (double)(token as IntegerToken).ᜀ();
                break;
            case FormulaToken.tNumber:
                obj = (token as FloatToken).ᜀ();
                break;
        }
        // Any token code not matched above leaves obj null.
        return obj;
    }
}
