using System.Collections;

interface IFunctionEvaluator
{
    object Evaluate(string functionName, ArrayList arguments, bool isArray, object context);
}
