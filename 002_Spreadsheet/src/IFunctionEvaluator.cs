/*
 * Resolves names to values or 2-D arrays and evaluates functions over argument lists.
 */
using System.Collections;

interface IFunctionEvaluator
{
    object Resolve(string name, object context);

    object[,] ResolveArray(string name, object context);

    object Evaluate(string functionName, ArrayList arguments, bool isArray, object context);
}
