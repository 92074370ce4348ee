/*
 * Three actions with implicit values 0, 1 and 2, taken from declaration order.
 */
namespace MellaRio.Calculation
{
    internal enum FormulaInfoSetAction
    {
        FormulaSet,
        NonFormulaSet,
        CalculatedValueSet,
    }
}
