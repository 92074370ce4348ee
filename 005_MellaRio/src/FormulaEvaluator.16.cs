/*
 * Turns a parsed formula that is a lone constant token into its plain value. EvaluateTokens checks
 * the array's shape and hands the single token to EvaluateToken, which picks the value by token
 * code; longer formulas and unlisted codes yield null.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser;
using MellaRio.Core;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Evaluates a token array that consists of a single constant token
    /// </summary>
    /// <param name="tokens"></param>
    /// <param name="sheet"></param>
    /// <returns>The constant's value, or null when there is not exactly one token</returns>
    public object EvaluateTokens(Ptg[] tokens, IWorksheet sheet)
    {
        if ((tokens != null))
        {
            // An array with zero tokens, or with several (such as an operator with its operands),
            // is not evaluated and falls through to null.
            if ((tokens.Length == 1))
            {
                Ptg token = tokens[0];
                return EvaluateToken(token, sheet);
            }
        }
        return null;
    }

    private object EvaluateToken(Ptg token, IWorksheet sheet)
    {
        // Stays null for any token code the switch does not list, and the caller returns that null
        // unchanged.
        System.Object result = null;
        FormulaToken tokenCode;
        tokenCode = token.TokenCode;
        switch (tokenCode)
        {
            case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tBoolean:
                result = (token as BoolPtg).svk();
                break;
            case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tInteger:
                // The integer is widened to double, so a formula of 5 comes back as the boxed
                // double 5.0.
                result = (double)(token as IntegerPtg).astj();
                break;
            case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tNumber:
                result = (token as NumberPtg).zlj();
                break;
            case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tStringConstant:
                result = (token as StringPtg).altf();
                break;

        }
        return result;
    }
}
