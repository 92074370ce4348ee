/*
 * Three of the four methods read values from the entries of node.ᜃ() through ឫ, check their
 * runtime types and array shapes, and either pass a bfh value back or hand the checked values to a
 * helper for the result. CollectArguments instead fills three caller-supplied lists in step, one
 * entry per entry of node.ᜃ(), so index i in each list belongs to the same argument. FormatAsText
 * turns its first value into a double or a DateTime and then takes a numeric or date path chosen
 * by the second value and a pattern match. CalculateArrayPair flattens two jagged arrays of equal
 * shape into row-major double arrays. CalculateWeightedFunction builds parallel ArrayLists of
 * values and weights. The methods share no state beyond what mpu and the context supply.
 */
using System;

using System.Collections;

using System.Text;

using System.Text.RegularExpressions;

internal partial class sprᮧ
{
    /// <summary>
    /// Collects the value, the formula text and the referenced range of every argument of a function node.
    /// </summary>
    private void CollectArguments(wn node, abl context, ArrayList argumentValues, ArrayList argumentTexts, aak argumentReferences)

    {

        int i;

        wn child_ast;

        object invocation_param;

        System.Text.StringBuilder invocation_strb;

        // When node.ᜃ() is null nothing is added, so the caller's lists keep whatever they already
        // held.
        if (node.ᜃ() != null)

        {

            for (i = 0; i < node.ᜃ().Count; i++)

            {

                child_ast = (wn)node.ᜃ()[i];

                invocation_param = ឫ(child_ast, context);

                // A bfh value at the top level is replaced by what ahd.ᜀ returns. Arrays are
                // walked at most two levels deep, so a bfh nested deeper is left unchanged.
                if (invocation_param is bfh)

                {

                    invocation_param = ahd.ᜀ((bfh)invocation_param);

                }

                else if (invocation_param is Array)

                {

                    Array invocation_param_arr = (Array)invocation_param;

                    for (int j = 0; j < invocation_param_arr.Length; j++)

                    {

                        object item = invocation_param_arr.GetValue(j);

                        if (item is bfh)

                        {

                            // SetValue writes into the array object that invocation_param refers
                            // to, so the entry added to argumentValues below holds the converted
                            // items.
                            invocation_param_arr.SetValue(ahd.ᜀ((bfh)item), j);

                        }

                        else if (item is Array)

                        {

                            Array innerArr = (Array)item;

                            for (int k = 0; k < innerArr.Length; k++)

                            {

                                object innerItem = innerArr.GetValue(k);

                                if (innerItem is bfh)

                                {

                                    innerArr.SetValue(ahd.ᜀ((bfh)innerItem), k);

                                }

                            }

                        }

                    }

                }

                // The value is added before the text and the reference, which keeps the three
                // lists at the same count after each pass of the loop.
                argumentValues.Add(invocation_param);

                invocation_strb = new StringBuilder();

                mpu.ola().ᜫ().ᜀ(invocation_strb, child_ast, context.kcp(), context.ᜧ(), false);

                argumentTexts.Add(invocation_strb.ToString());

                // A null placeholder is added here rather than skipping the entry, so
                // argumentReferences stays aligned by index with argumentValues and argumentTexts.
                if (child_ast.ᜁ() == null)

                {

                    argumentReferences.ᜀ((sprᦣ)null);

                }

                else

                {

                    aak references = new aak();

                    // The call spans the whole index range of child_ast.ᜁ(), from 0 to Length - 1,
                    // and collects whatever it finds into the fresh references list.
                    sprↅ.ᜀ(child_ast.ᜁ(), 0, child_ast.ᜁ().Length - 1, context.kcp(), context.ᜧ(), mpu.ola(), context.kco(), references, false, (string)null, context.kco().ouz().ᜮ());

                    // Only exactly one reference is kept. Finding zero or two references both give
                    // a null entry.
                    if (references.Count != 1)

                    {

                        argumentReferences.ᜀ((sprᦣ)null);

                    }

                    else

                    {

                        argumentReferences.ᜀ(references.ᜀ(0));

                    }

                }

            }

        }

    }

    /// <summary>
    /// Formats the first argument with the format code given as the second argument.
    /// </summary>
    private object FormatAsText(wn node, abl context)

    {

        object operand1;

        object operand2;

        string strOperand1;

        string format;

        bool isNumber;

        TypeCode operand1Type;

        TypeCode operand2Type;

        wn child_ast;

        // Exactly two entries are required. Any other count, including a null node.ᜃ(), throws xf
        // with bsc.ᜅ and a message built from the context.
        if (node.ᜃ() == null || node.ᜃ().Count != 2)

        {

            throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + context.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + context.ᝀ());

        }

        child_ast = (wn)node.ᜃ()[0];

        operand1 = ឫ(child_ast, context);

        // A null first value becomes 0d and so takes the numeric path.
        if (operand1 == null)

        {

            operand1 = 0d;

        }

        else if (operand1 is bfh)

        {

            // A bfh first value is returned before the second entry is passed to ឫ.
            return operand1;

        }

        isNumber = true;

        operand1Type = System.Type.GetTypeCode(operand1.GetType());

        // A Boolean is answered with one of two fixed strings, and the format is never read.
        if (operand1Type == TypeCode.Boolean)

        {

            if ((bool)operand1)

            {

                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);

            }

            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);

        }

        // A Double stays numeric and a DateTime switches to the date path. A string is tested with
        // bxf.ᜇ and then bxf.ᜊ, and a string that fails both tests or fails to parse is returned
        // unchanged. Any other type returns its ToString(), so an Int32 of 7 gives "7".
        switch (operand1Type)

        {

            case TypeCode.Double:

            break;

            case TypeCode.DateTime:

            isNumber = false;

            break;

            case TypeCode.String:

            strOperand1 = (string)operand1;

            if (bxf.ᜇ(strOperand1))

            {

                try

                {

                    // double.Parse uses the current culture, and any parse exception returns the
                    // original string.
                    operand1 = double.Parse(strOperand1);

                }

                catch

                {

                    return operand1;

                }

            }

            else if (bxf.ᜊ(strOperand1))

            {

                try

                {

                    operand1 = DateTime.Parse(strOperand1);

                    isNumber = false;

                }

                catch

                {

                    return operand1;

                }

            }

            else

            {

                return operand1;

            }

            break;

            default:

            return operand1.ToString();

        }

        child_ast = (wn)node.ᜃ()[1];

        operand2 = ឫ(child_ast, context);

        // A null format gives an empty string, not a bfh value.
        if (operand2 == null)

        {

            return "";

        }

        if (operand2 is bfh)

        {

            return operand2;

        }

        format = null;

        operand2Type = System.Type.GetTypeCode(operand2.GetType());

        if (operand2Type == TypeCode.Boolean)

        {

            // A Boolean format code gives bfh.ᜈ.
            return bfh.ᜈ;

        }

        if (operand2Type == TypeCode.Double)

        {

            // A numeric format is turned into text, so a value of 0 becomes the format "0".
            format = operand2.ToString();

        }

        else if (operand2Type == TypeCode.String)

        {

            format = (string)operand2;

        }

        else

        {

            return operand2.ToString();

        }

        // A numeric value whose format matches apv.nwd (case-insensitive) is sent to the date
        // path. The two special formats are checked before the sign test, so negative values reach
        // them too.
        if (Regex.IsMatch(format, apv.nwd, RegexOptions.IgnoreCase) && isNumber)

        {

            if (format == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) || format == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))

            {

                // The result is a double, not text. The value is multiplied by 24 and truncated
                // toward zero, so 1.75 gives 42 and 0.99 gives 23.
                return (double)(int)((double)operand1 * 24d);

            }

            if ((double)operand1 < 0d)

            {

                return bfh.ᜈ;

            }

            // bpk.ᜀ turns the non-negative number into a DateTime, and isNumber is cleared so the
            // date formatting below is used.
            operand1 = bpk.ᜀ((double)operand1, mpu.ᜧ().mdd());

            isNumber = false;

        }

        if (isNumber)

        {

            // Plain numbers are formatted with apv.ᜁ, using the mdd() setting from mpu.ᜧ().
            return apv.ᜁ(format, (double)operand1, mpu.ᜧ().mdd(), false);

        }

        DateTime dt = (DateTime)operand1;

        // The format is rewritten first, and only element 0 of the returned array is used as the
        // new format for apv.ᜁ.
        object[] obj = apv.ᜀ(format, mpu.ᜧ().ᜤ(), false);

        format = (string)obj[0];

        return apv.ᜁ(format, dt, mpu.ᜧ().ᜤ(), mpu.ᜧ().mdd());

    }

    /// <summary>
    /// Combines two ranges of the same size, with an optional tolerance as the third argument.
    /// </summary>
    private object CalculateArrayPair(wn node, abl context)

    {

        double num;

        object rightOperand1 = ឫ((wn)node.ᜃ()[0], context);

        object rightOperand2 = ឫ((wn)node.ᜃ()[1], context);

        // The tolerance defaults to 0.1. A third value that is null or not a Double leaves 0.1 in
        // place without any error.
        num = 0.1;

        if (node.ᜃ().Count == 3)

        {

            object rightOperand3 = ឫ((wn)node.ᜃ()[2], context);

            if (rightOperand3 != null && System.Type.GetTypeCode(rightOperand3.GetType()) == TypeCode.Double)

            {

                num = (double)rightOperand3;

            }

        }

        // The null check comes after the optional third entry has already been passed to ឫ.
        if (rightOperand1 == null || rightOperand2 == null)

        {

            return bfh.ᜂ;

        }

        // Outcomes when the values are not both arrays: a bfh first value is returned as is, a
        // scalar with an array gives bfh.ᜅ, and two scalars give bfh.ᜂ.
        if (!(rightOperand1 is Array))

        {

            if (rightOperand1 is bfh)

            {

                return rightOperand1;

            }

            if (rightOperand2 is Array)

            {

                return bfh.ᜅ;

            }

            return bfh.ᜂ;

        }

        if (!(rightOperand2 is Array))

        {

            if (rightOperand2 is bfh)

            {

                return rightOperand2;

            }

            return bfh.ᜅ;

        }

        // get the rightOperand1 values to a double array.

        Array arr = (Array)rightOperand1;

        // The row count comes from the outer length and the column count only from the first row.
        // A later row shorter than the first makes GetValue throw IndexOutOfRangeException.
        int rightOperandArrayRowCount = arr.Length;

        Array innerArr = (Array)arr.GetValue(0);

        int rightOperandArrayColumnCount = innerArr.Length;

        double[] rightOperand1Array = new double[rightOperandArrayRowCount * rightOperandArrayColumnCount];

        for (int i = 0; i < rightOperandArrayRowCount; i++)

        {

            innerArr = (Array)arr.GetValue(i);

            for (int j = 0; j < rightOperandArrayColumnCount; j++)

            {

                object rightOperand1Obj = innerArr.GetValue(j);

                // Null cells are skipped, which leaves 0 at their place in the double array.
                if (rightOperand1Obj == null)

                {

                    continue;

                }

                switch (System.Type.GetTypeCode(rightOperand1Obj.GetType()))

                {

                    case TypeCode.Double:

                    // Cells are stored row-major. With 2 columns, cell (1,0) lands at index 1 * 2
                    // + 0 = 2.
                    rightOperand1Array[i * rightOperandArrayColumnCount + j] = (double)rightOperand1Obj;

                    break;

                    case TypeCode.DateTime:

                    rightOperand1Array[i * rightOperandArrayColumnCount + j] = bpk.ᜀ((DateTime)rightOperand1Obj, mpu.ᜧ().mdd());

                    break;

                    default:

                    // Any cell that is neither a Double nor a DateTime, such as a string, ends the
                    // call with bfh.ᜈ.
                    return bfh.ᜈ;

                }

            }

        }

        // get the rightOperand2 values to a double array of the same size.

        arr = (Array)rightOperand2;

        // The shape of the second array is checked only after the first array is fully converted.
        // A bad cell in the first array therefore gives bfh.ᜈ even when the shapes differ.
        if (arr.Length != rightOperandArrayRowCount)

        {

            return bfh.ᜅ;

        }

        innerArr = (Array)arr.GetValue(0);

        if (innerArr.Length != rightOperandArrayColumnCount)

        {

            return bfh.ᜅ;

        }

        // Sizing from rightOperand1Array guarantees that both arrays handed to bez have the same
        // length.
        double[] rightOperand2Array = new double[rightOperand1Array.Length];

        for (int i = 0; i < rightOperandArrayRowCount; i++)

        {

            innerArr = (Array)arr.GetValue(i);

            for (int j = 0; j < rightOperandArrayColumnCount; j++)

            {

                object rightOperand2Obj = innerArr.GetValue(j);

                if (rightOperand2Obj == null)

                {

                    continue;

                }

                switch (System.Type.GetTypeCode(rightOperand2Obj.GetType()))

                {

                    case TypeCode.Double:

                    rightOperand2Array[i * rightOperandArrayColumnCount + j] = (double)rightOperand2Obj;

                    break;

                    case TypeCode.DateTime:

                    rightOperand2Array[i * rightOperandArrayColumnCount + j] = bpk.ᜀ((DateTime)rightOperand2Obj, mpu.ᜧ().mdd());

                    break;

                    default:

                    return bfh.ᜈ;

                }

            }

        }

        // calculate the double arrays

        bez bci = new bez();

        // Both flat arrays and the tolerance are passed to a new bez instance, and its result is
        // returned unchanged.
        return bci.ᜀ(rightOperand1Array, rightOperand2Array, num);

    }

    /// <summary>
    /// Calculates a value from a number, a data range and a range of weights.
    /// </summary>
    private object CalculateWeightedFunction(wn node, abl context)

    {

        // The first value goes through bbc.ᜁ, and anything that does not come back as a double is
        // returned as the result.
        object rightOperand1 = bbc.ᜁ(ឫ((wn)node.ᜃ()[0], context), mpu.ᜧ().mdd());

        if (!(rightOperand1 is double))

        {

            return rightOperand1;

        }

        double value = (double)rightOperand1;

        object rightOperand2 = ឫ((wn)node.ᜃ()[1], context);

        object rightOperand3 = ឫ((wn)node.ᜃ()[2], context);

        ArrayList rightOperandArray1 = new System.Collections.ArrayList();

        ArrayList rightOperandArray2 = new System.Collections.ArrayList();

        // The data value must be an array, otherwise bfh.ᜅ.
        if (!(rightOperand2 is Array))

        {

            return bfh.ᜅ;

        }

        Array valueRows = (Array)rightOperand2;

        if (rightOperand3 is Array)

        {

            Array weightRows = (Array)rightOperand3;

            // A different row count gives bfh.ᜅ, but a different width of the first row gives
            // bfh.ᜈ.
            if (valueRows.Length != weightRows.Length)

            {

                return bfh.ᜅ;

            }

            Array valueRow = (Array)valueRows.GetValue(0);

            Array weightRow = (Array)weightRows.GetValue(0);

            if (valueRow.Length != weightRow.Length)

            {

                return bfh.ᜈ;

            }

            for (int i = 0; i < valueRows.Length; i++)

            {

                valueRow = (Array)valueRows.GetValue(i);

                weightRow = (Array)weightRows.GetValue(i);

                for (int j = 0; j < valueRow.Length; j++)

                {

                    object item = valueRow.GetValue(j);

                    // A null data or weight cell gives bfh.ᜈ, unlike CalculateArrayPair, which
                    // skips null cells.
                    if (item == null)

                    {

                        return bfh.ᜈ;

                    }

                    item = bbc.ᜁ(item, mpu.ᜧ().mdd());

                    if (!(item is double))

                    {

                        return item;

                    }

                    rightOperandArray1.Add(item);

                    object weight = weightRow.GetValue(j);

                    if (weight == null)

                    {

                        return bfh.ᜈ;

                    }

                    weight = bbc.ᜁ(weight, mpu.ᜧ().mdd());

                    if (!(weight is double))

                    {

                        return weight;

                    }

                    // Weights from an array are floored, so 2.7 becomes 2 and -1.5 becomes -2,
                    // while data values are kept as they are.
                    rightOperandArray2.Add(Math.Floor((double)weight));

                }

            }

        }

        else

        {

            // A scalar weight is added without flooring and before the shape of the data is
            // checked.
            object weight = bbc.ᜁ(rightOperand3, mpu.ᜧ().mdd());

            if (!(weight is double))

            {

                return weight;

            }

            rightOperandArray2.Add(weight);

            if (valueRows.Length != 1)

            {

                return bfh.ᜅ;

            }

            Array valueRow = (Array)valueRows.GetValue(0);

            // Only a single-cell row is added. A one-row range of three cells leaves
            // rightOperandArray1 empty while rightOperandArray2 holds one weight.
            if (valueRow.Length == 1)

            {

                object item = bbc.ᜁ(valueRow.GetValue(0), mpu.ᜧ().mdd());

                if (!(item is double))

                {

                    return item;

                }

                rightOperandArray1.Add(item);

            }

        }

        // In the array path both lists have the same count and the same order, with index i of
        // each taken from the same cell.
        return sprᾆ.ᜀ(value, rightOperandArray1, rightOperandArray2);

    }

}
