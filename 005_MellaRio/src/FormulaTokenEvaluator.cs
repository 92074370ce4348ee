/*
 * Turns a formula's token array into a constant value. Only an array with exactly one token is
 * evaluated, and only integer, number, string and boolean tokens produce a value.
 */
using MellaRio.Core;
using MellaRio.Core.Application;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records.Formula;
internal class FormulaTokenEvaluator
{
    public object EvaluateTokens(Ptg[] ptgs, IWorksheet sheet)
    {
        if (ptgs == null)
        {
            return null;
        }
        // Empty arrays and arrays of two or more tokens both fall through to null.
        if (ptgs.Length != 0)
            if (ptgs.Length == 1)
            {
            Ptg currentPtg = ptgs[0];
                return ComputeCore(currentPtg, sheet);
            }
        return null;
    }
private object ComputeCore(Ptg ptg, IWorksheet sheet)
{
    object result = null;
    FormulaToken currentToken = ptg.TokenCode;
        // Any other token code leaves result null, the same as missing input.
        switch (currentToken)
        {
            case FormulaToken.tInteger:
        NumericPtg intPtg = ptg as NumericPtg;
                // Widened to double, so integer and number tokens both come back as double.
                result = (double)intPtg.asue();
                break;
            case FormulaToken.tNumber:
        NumberPtg numberPtg = ptg as NumberPtg;
                result = numberPtg.zme();
                break;
            case FormulaToken.tStringConstant:
        StringPtg stringPtg = ptg as StringPtg;
                result = stringPtg.alua();
                break;
            case FormulaToken.tBoolean:
        BooleanPtg boolPtg = ptg as BooleanPtg;
                result = boolPtg.Value;
                break;
        }
        return result;
    }
}
