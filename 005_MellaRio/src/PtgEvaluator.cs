/*
 * Turns a formula made of exactly one constant token (boolean, integer, number or string) into its
 * value; the worksheet argument is passed along but never read.
 */
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;

internal class PtgEvaluator
{
    public object EvaluateTokens(Ptg[] A_0, IWorksheet A_1)
    {
        if (A_0 != null && A_0.Length == 1)
        {
            return EvaluateToken(A_0[0], A_1);
        }
        
        // Null, empty and multi-token arrays are not evaluated and give null.
        return null;
    }
    private object EvaluateToken(Ptg A_0, IWorksheet A_1)
    {
        object retValue = null;

        FormulaToken opCode = A_0.TokenCode;
        // Token codes without a case leave retValue null.
        switch (opCode)
        {
            case FormulaToken.tBoolean:
                retValue = ((BoolPtg)A_0).ᜀ();
                break;
            case FormulaToken.tInteger:
                // The integer is cast to double before boxing, so callers get a double.
                retValue = (double)((IntegerPtg)A_0).ᜀ();
                break;
            case FormulaToken.tNumber:
                retValue = ((NumberPtg)A_0).ᜀ();
                break;
            case FormulaToken.tStringConstant:
                retValue = ((StringPtg)A_0).ᜀ();
                break;
        }
        

        return retValue;
    }
}
