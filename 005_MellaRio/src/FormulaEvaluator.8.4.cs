using System;

internal partial class FormulaEvaluator {
    /// <summary>
    /// Evaluates the first argument and converts it to a number.
    /// </summary>
    /// <param name="node">The formula node.</param>
    /// <param name="context">The evaluation context.</param>
    /// <returns>The result of the evaluation.</returns>
    private object EvaluateNumber(FormulaNode node, EvaluationContext context)
    {
        return NumberConverter.ᜀ(EvaluateOperand2((FormulaNode)node.ᜃ()[0], context));
    }

    /// <summary>
    /// Returns the character code of the first character of the argument's text.
    /// </summary>
    /// <param name="node">The formula node.</param>
    /// <param name="context">The evaluation context.</param>
    /// <returns>The result of the evaluation.</returns>
    private object EvaluateText(FormulaNode node, EvaluationContext context)
    {
        string str;
        object value = EvaluateOperand2((FormulaNode)node.ᜃ()[0], context);

        if (value == null)
            return ErrorValue.ᜈ;

        // Error values pass through unchanged so the caller sees the original error, not a generic
        // one.
        if (value is ErrorValue)
            return value;

        str = value.ToString();

        if (str.Length == 0)
            return ErrorValue.ᜈ;

        // The result is the UTF-16 code unit as a double; for text "Abc" this gives 65.
        return (double)str[0];
    }

    /// <summary>
    /// Evaluates the first argument and converts it to a boolean.
    /// </summary>
    /// <param name="node">The formula node.</param>
    /// <param name="context">The evaluation context.</param>
    /// <returns>The result of the evaluation.</returns>
    private object EvaluateBoolean(FormulaNode node, EvaluationContext context)
    {
        return BooleanConverter.ᜀ(EvaluateOperand2((FormulaNode)node.ᜃ()[0], context));
    }

    /// <summary>
    /// Invokes a named method on a referenced object with the remaining arguments.
    /// </summary>
    /// <param name="node">The formula node.</param>
    /// <param name="context">The evaluation context.</param>
    /// <returns>The result of the evaluation.</returns>
    private object EvaluateMethodCall(FormulaNode node, EvaluationContext context)
    {
        object name = EvaluateOperand2((FormulaNode)node.ᜃ()[0], context);
        if (name == null)
        {
            return ErrorValue.ᜈ;
        }

        object target = EvaluateOperand2((FormulaNode)node.ᜃ()[1], context);
        // Anything other than a layout entry, including null, gives the error value.
        if (!(target is LayoutEntry))
        {
            return ErrorValue.ᜈ;
        }

        // Two slots are taken by the name and the target, so a call with exactly two arguments
        // yields an empty array; fewer than two fails when the node's list is indexed first.
        object[] parameters = new object[node.ᜃ().Count - 2];

        int x = 2;
        while (x < node.ᜃ().Count)
        {
            // Arguments are evaluated left to right, and the first null or error stops evaluation
            // of the rest.
            object argument = EvaluateOperand2((FormulaNode)node.ᜃ()[x], context);
            if (argument == null)
            {
                return ErrorValue.ᜈ;
            }

            if (argument is ErrorValue)
            {
                return argument;
            }

            parameters[x - 2] = argument;
            x++;
        }

        LayoutEntry expression = (LayoutEntry)target;
        // The name is passed as its string form; any non-null value, including an error value,
        // reaches the call.
        return expression.ᜂ.ᜠ().ᜀ(expression.ᜃ.nwh, expression.ᜃ.ᜂ, name.ToString(), parameters);
    }
}
