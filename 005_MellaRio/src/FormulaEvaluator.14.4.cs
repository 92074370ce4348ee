/*
 * Evaluates two formula operations on FormulaNode operands within an EvaluationContext.
 * EvaluateFormula takes a reference result, a row shift, a column shift and an optional height and
 * width. It moves and resizes the reference's CellRange and checks it against limits of 16384
 * columns and 1048576 rows. It then either returns the LayoutEntry as a reference or reads the
 * cell or range through Engine. ContainsTrueValue evaluates one to 255 operands and reports
 * whether any of them holds a true boolean or a nonzero number. Both methods evaluate each operand
 * with EvaluateOperand2 and return error values as results; they throw only when the operand count
 * is out of range.
 */
using System;

internal partial class FormulaEvaluator {
    /// <summary>
    /// Supplies the setting passed to date and value conversion and the lookup used for cell reads,
    /// so it must be set before date operands, size operands or cell reads are evaluated.
    /// </summary>
    internal Workbook2 Engine;

    private object EvaluateFormula(FormulaNode node, EvaluationContext source)
    {
        // Three operands are required and at most five are accepted. Any other count, or no list
        // at all, throws a FormulaException instead of returning an error value.
        if (node.ᜃ() == null || node.ᜃ().Count < 3 || node.ᜃ().Count > 5)
        {
            throw new FormulaException(ErrorCode2.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + source.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + source.ᝀ());
        }

        FormulaNode referenceNode = (FormulaNode)node.ᜃ()[0];
        object referenceValue = EvaluateOperand2(referenceNode, source);
        // An error in the reference is returned before the row and column operands are evaluated.
        if (referenceValue != null && referenceValue is ErrorValue)
        {
            return referenceValue;
        }

        node.ᜁ("");
        FormulaNode rowsNode = (FormulaNode)node.ᜃ()[1];
        object rowsValue = EvaluateOperand2(rowsNode, source);
        FormulaNode colsNode = (FormulaNode)node.ᜃ()[2];
        object colsValue = EvaluateOperand2(colsNode, source);
        // Both the row and column operands have already run by this point, so a reference that is
        // not a LayoutEntry yields null only after both have been evaluated.
        if (!(referenceValue is LayoutEntry))
        {
            node.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
            return null;
        }

        LayoutEntry entry = (LayoutEntry)referenceValue;
        CellRange range = entry.ᜃ;

        // A null row operand leaves the shift at zero. Each numeric form is truncated toward zero
        // by the int cast, so 2.9 becomes 2 and -2.9 becomes -2.
        int rowOffset = 0;
        if (rowsValue != null)
        {
            if (rowsValue is ErrorValue)
            {
                node.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
                return rowsValue;
            }
            switch (Type.GetTypeCode(rowsValue.GetType()))
            {
                case TypeCode.Double:
                    rowOffset = (int)NumberConverter2.ᜃ(rowsValue);
                    break;
                case TypeCode.DateTime:
                    rowOffset = (int)DateConverter.ᜀ((DateTime)rowsValue, Engine.ᜧ().mdd());
                    break;
                // Text must pass NameValidator.ᜈ and then parse as a double, and failing either
                // step gives ErrorValue.ᜈ. The column branch below checks with NameValidator.ᜇ
                // instead.
                case TypeCode.String:
                    string rowsText = (string)rowsValue;
                    if (!NameValidator.ᜈ(rowsText))
                    {
                        node.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
                        return ErrorValue.ᜈ;
                    }
                    try
                    {
                        rowOffset = (int)double.Parse(rowsText);
                    }
                    catch
                    {
                        node.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
                        return ErrorValue.ᜈ;
                    }
                    break;
                // Booleans and every other type not listed above are rejected.
                default:
                    node.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
                    return ErrorValue.ᜈ;
            }
        }

        int colOffset = 0;
        if (colsValue != null)
        {
            if (colsValue is ErrorValue)
            {
                node.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
                return colsValue;
            }
            switch (Type.GetTypeCode(colsValue.GetType()))
            {
                case TypeCode.Double:
                    colOffset = (int)NumberConverter2.ᜃ(colsValue);
                    break;
                case TypeCode.DateTime:
                    colOffset = (int)DateConverter.ᜀ((DateTime)colsValue, Engine.ᜧ().mdd());
                    break;
                case TypeCode.String:
                    string colsText = (string)colsValue;
                    if (!NameValidator.ᜇ(colsText))
                    {
                        node.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
                        return ErrorValue.ᜈ;
                    }
                    try
                    {
                        colOffset = (int)double.Parse(colsText);
                    }
                    catch
                    {
                        node.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
                        return ErrorValue.ᜈ;
                    }
                    break;
                default:
                    node.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
                    return ErrorValue.ᜈ;
            }
        }

        // Both row bounds move by the row shift and both column bounds by the column shift. For
        // example, a block on rows 5 to 6 shifted by 3 covers rows 8 to 9 at its original size.
        range.nwh += rowOffset;
        range.ᜁ += rowOffset;
        range.ᜃ += colOffset;
        range.ᜂ += colOffset;

        // Height applies only when a fourth operand exists and ᜂ() is false for it, and a
        // non-double result from ValueConverter.ᜁ is returned as is. A positive height sets the
        // last row from the first: first row 10 with height 3 gives rows 10 to 12. A negative
        // height moves only the first row up: a single row 10 with height -3 gives rows 8 to 10. A
        // height of zero gives ErrorValue.ᜆ.
        if (node.ᜃ().Count > 3)
        {
            FormulaNode heightNode = (FormulaNode)node.ᜃ()[3];
            if (!heightNode.ᜂ())
            {
                object heightValue = ValueConverter.ᜁ(EvaluateOperand2(heightNode, source), Engine.ᜧ().mdd());
                if (!(heightValue is double))
                {
                    node.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
                    return heightValue;
                }
                int height = (int)NumberConverter2.ᜃ(heightValue);
                if (height == 0)
                {
                    node.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
                    return ErrorValue.ᜆ;
                }
                if (height > 0)
                {
                    range.ᜁ = range.nwh + height - 1;
                }
                else
                {
                    range.nwh = range.nwh + (height + 1);
                }
            }
        }

        // Width treats the column bounds the same way, counting from the first column ᜂ. First
        // column 4 with width 2 gives columns 4 to 5, and a single column 4 with width -2 gives
        // columns 3 to 4.
        if (node.ᜃ().Count > 4)
        {
            FormulaNode widthNode = (FormulaNode)node.ᜃ()[4];
            if (!widthNode.ᜂ())
            {
                object widthValue = ValueConverter.ᜁ(EvaluateOperand2(widthNode, source), Engine.ᜧ().mdd());
                if (!(widthValue is double))
                {
                    node.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
                    return widthValue;
                }
                int width = (int)NumberConverter2.ᜃ(widthValue);
                if (width == 0)
                {
                    node.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
                    return ErrorValue.ᜆ;
                }
                if (width > 0)
                {
                    range.ᜃ = range.ᜂ + width - 1;
                }
                else
                {
                    range.ᜂ = range.ᜂ + (width + 1);
                }
            }
        }

        // This check runs before the swap below. Any bound that a shift or a negative size pushes
        // below zero, or past column 16383 or row 1048575, gives ErrorValue.ᜆ; for example,
        // shifting row 0 by -1.
        if (range.ᜂ < 0 || range.ᜂ > 16383 || range.ᜃ < 0 || range.ᜃ > 16383
            || range.nwh < 0 || range.nwh > 1048575 || range.ᜁ < 0 || range.ᜁ > 1048575)
        {
            node.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
            return ErrorValue.ᜆ;
        }

        // The bounds are swapped where needed, so from here on the first row and first column
        // never exceed the last.
        if (range.nwh > range.ᜁ)
        {
            int firstRow = range.nwh;
            range.nwh = range.ᜁ;
            range.ᜁ = firstRow;
        }
        if (range.ᜂ > range.ᜃ)
        {
            int firstColumn = range.ᜂ;
            range.ᜂ = range.ᜃ;
            range.ᜃ = firstColumn;
        }

        // Whether the range itself or its contents is returned depends on node.ᜅ(). With no ᜅ()
        // and no context, the adjusted LayoutEntry is returned. With no ᜅ() but a context, control
        // falls through to the reads below.
        if (node.ᜅ() == null)
        {
            if (source == null)
            {
                entry.ᜃ = range;
                return entry;
            }
        }
        else if (node.ᜅ().ᜄ() == spr᫁.ᜃ)
        {
            // The name from ᜀ() is compared with five fixed strings, and a match on any of them
            // returns the reference. A sixth string returns it only when ᜅ() has exactly three
            // children and this node, compared by reference, is the third.
            string functionName = node.ᜅ().ᜀ();
            if (functionName != null)
            {
                if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)
                    || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)
                    || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)
                    || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)
                    || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
                {
                    entry.ᜃ = range;
                    return entry;
                }
                if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)
                    && node.ᜅ().ᜃ().Count == 3
                    && node.ᜅ().ᜃ()[2] == (object)node)
                {
                    entry.ᜃ = range;
                    return entry;
                }
            }
        }
        else if (node.ᜅ().ᜁ() != null && node.ᜅ().ᜁ()[0] == 17)
        {
            entry.ᜃ = range;
            return entry;
        }

        // A single-cell result is read with ReadCellValue; anything larger goes to ReadRangeValue
        // with all four bounds.
        if (range.nwh == range.ᜁ && range.ᜂ == range.ᜃ)
        {
            // This repeats the test for 17 for the case where the spr᫁.ᜃ branch above was taken
            // without returning. Here it also requires node.ᜁ() to be non-empty.
            if (node.ᜅ() != null && node.ᜅ().ᜁ() != null && node.ᜁ().Length > 0 && node.ᜅ().ᜁ()[0] == 17)
            {
                node.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
                entry.ᜃ = range;
                return entry;
            }
            // Engine.ola().ᜊ receives entry.ᜁ, taken from the LayoutEntry rather than from the
            // range, together with the first row and first column.
            object cellValue = ReadCellValue(node, Engine.ola().ᜊ(entry.ᜁ), source, range.nwh, range.ᜂ);
            node.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
            return cellValue;
        }

        object rangeValue = ReadRangeValue(node, Engine.ola().ᜊ(entry.ᜁ), source, range.nwh, range.ᜁ, range.ᜂ, range.ᜃ);
        node.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        return rangeValue;
    }

    /// <summary>
    /// Returns true as soon as a true boolean or a nonzero number is found. Returns false when at
    /// least one boolean or number was seen and none was true, and ErrorValue.ᜈ when no operand
    /// supplied either.
    /// </summary>
    private object ContainsTrueValue(FormulaNode node, EvaluationContext source)
    {
        // One to 255 operands are accepted, and any other count throws.
        if (node.ᜃ() == null || node.ᜃ().Count == 0 || node.ᜃ().Count > 255)
        {
            throw new FormulaException(ErrorCode2.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + source.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + source.ᝀ());
        }

        bool noValue = true;
        for (int index = 0; index < node.ᜃ().Count; index++)
        {
            FormulaNode child = (FormulaNode)node.ᜃ()[index];
            object value = EvaluateOperand2(child, source);
            // Null operands are skipped and do not count as a seen value.
            if (value == null)
            {
                continue;
            }
            if (value is ErrorValue)
            {
                return value;
            }

            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    if ((bool)value)
                    {
                        // A true boolean does not end evaluation at once. The remaining operands
                        // are still evaluated so that an error among them is returned instead of
                        // true, and their other values are ignored.
                        for (int rest = index + 1; rest < node.ᜃ().Count; rest++)
                        {
                            FormulaNode restNode = (FormulaNode)node.ᜃ()[rest];
                            object restValue = EvaluateOperand2(restNode, source);
                            if (restValue != null && restValue is ErrorValue)
                            {
                                return restValue;
                            }
                        }
                        return true;
                    }
                    noValue = false;
                    break;
                case TypeCode.Double:
                    // double.Epsilon is the smallest positive double, so any nonzero number counts
                    // as true. Unlike the boolean case, later operands are not evaluated, and zero
                    // counts as a seen value.
                    if (Math.Abs((double)value) >= double.Epsilon)
                    {
                        return true;
                    }
                    noValue = false;
                    break;
                case TypeCode.String:
                    // A string operand gives ErrorValue.ᜈ at once, even when a later operand would
                    // be true.
                    return ErrorValue.ᜈ;
                default:
                    // Arrays are scanned at most two levels deep, and only the booleans inside
                    // them count. Numbers, strings and error values in arrays are skipped, so an
                    // array holding only 1 leaves noValue true. Other non-array types are ignored.
                    if (value is Array)
                    {
                        Array items = (Array)value;
                        for (int i = 0; i < items.Length; i++)
                        {
                            object item = items.GetValue(i);
                            if (item == null)
                            {
                                continue;
                            }
                            if (item is Array)
                            {
                                Array innerItems = (Array)item;
                                for (int j = 0; j < innerItems.Length; j++)
                                {
                                    object innerItem = innerItems.GetValue(j);
                                    if (innerItem is bool)
                                    {
                                        if ((bool)innerItem)
                                        {
                                            return true;
                                        }
                                        noValue = false;
                                    }
                                }
                            }
                            else if (item is bool)
                            {
                                if ((bool)item)
                                {
                                    return true;
                                }
                                noValue = false;
                            }
                        }
                    }
                    break;
            }
        }

        // For example, operands FALSE and 0 give false, while operands that are all null, or
        // arrays with no booleans, give ErrorValue.ᜈ.
        if (noValue)
        {
            return ErrorValue.ᜈ;
        }
        return false;
    }
}
