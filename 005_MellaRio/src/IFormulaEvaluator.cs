/*
 * Evaluates a formula string with untyped ArrayList arguments and results, returning an object.
 */
using System.Collections;

internal interface IFormulaEvaluator
{
    // Methods
    object Evaluate(string formula, ArrayList arguments, ArrayList results);
}
