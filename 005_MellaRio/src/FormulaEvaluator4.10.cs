internal partial class FormulaEvaluator4
{
    /// <summary>
    /// Evaluates the first child and passes the result to ValueCoercer.Coerce without any null or
    /// error check of its own.
    /// </summary>
    private object EvaluateCoerced(RecordNode node, Cell4 cell)
    {
        object value = Evaluate((RecordNode)node.Children[0], cell);
        return ValueCoercer.Coerce(value);
    }

    /// <summary>
    /// Yields the first character's code of the child's string form as a double. A null value or
    /// empty text gives ErrorValue.Value, and an existing error passes through unchanged.
    /// </summary>
    private object EvaluateNumber(RecordNode node, Cell4 cell)
    {
        object value = Evaluate((RecordNode)node.Children[0], cell);
        if (value == null)
        {
            return ErrorValue.Value;
        }
        if (value is ErrorValue)
        {
            return value;
        }
        string text = value.ToString();
        if (text.Length == 0)
        {
            return ErrorValue.Value;
        }
        // A char converts to its UTF-16 code, so text "Abc" gives 65.0.
        return (double)text[0];
    }

    private object EvaluateAsBoolean(RecordNode node, Cell4 cell)
    {
        object value = Evaluate((RecordNode)node.Children[0], cell);
        return TypeConverter.ToBoolean(value);
    }

    /// <summary>
    /// Child 0 is the function name and child 1 must be a RangeReference. The remaining children
    /// are arguments, evaluated in order until the first null or error, which ends the call.
    /// </summary>
    private object EvaluateFunctionCall(RecordNode node, Cell4 cell)
    {
        object name = Evaluate((RecordNode)node.Children[0], cell);
        if (name == null)
        {
            return ErrorValue.Value;
        }
        object target = Evaluate((RecordNode)node.Children[1], cell);
        if (!(target is RangeReference))
        {
            return ErrorValue.Value;
        }
        // Child i is stored at index i - 2, so five children give three arguments.
        object[] arguments = new object[node.Children.Count - 2];
        for (int i = 2; i < node.Children.Count; i++)
        {
            object value = Evaluate((RecordNode)node.Children[i], cell);
            if (value == null)
            {
                return ErrorValue.Value;
            }
            if (value is ErrorValue)
            {
                return value;
            }
            arguments[i - 2] = value;
        }
        RangeReference reference = (RangeReference)target;
        // The referenced sheet's handler receives the referenced cell's row and column, the name
        // as text and the arguments.
        return reference.Sheet.GetFunctionHandler().Invoke(reference.Cell.Row, reference.Cell.Column, name.ToString(), arguments);
    }
}
