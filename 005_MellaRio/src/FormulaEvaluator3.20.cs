internal partial class FormulaEvaluator3 {

    /// <summary>
    /// Returns the one-based position of the first argument's text inside the second argument's
    /// text, or an error value. A missing or empty search text yields 1. With a third argument the
    /// search starts at that offset. With byBytes set, the search is done by TextByteHelper instead
    /// of string.IndexOf.
    /// </summary>
    private object FindText(RecordNode node, Cell4 cell, bool byBytes)
    {
        object findValue;
        string findText;
        object withinValue;
        System.Array withinArray;
        string withinText;
        int index;
        object startValue;
        int start;
        int position;

        if (node.Children == null || node.Children.Count < 2) {
            // Too few arguments raises a FormulaException instead of returning an error value. The
            // message joins strings from RecordTableEnumerator.b with text read from the cell,
            // including FormatPosition.
            throw new FormulaException(ErrorCode3.WrongArgumentCount,
                              MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",
                                                                                            5) + cell.uay().agqk().loo() +
                              MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + cell.FormatPosition());
        }
        findValue = EvaluateOperand((RecordNode)node.Children[0], cell);
        if (findValue == null) {
            // A null first argument is treated like empty search text and matches at position 1.
            return 1;
        }
        if (findValue is ErrorValue) {
            return findValue;
        }
        findText = findValue.ToString();
        if (findText == "") {
            return 1;
        }
        withinValue = EvaluateOperand((RecordNode)node.Children[1], cell);
        if (withinValue == null) {
            return ErrorValue.Value;
        }
        // An array result is accepted only if it holds a single element, in an outer array of one
        // row whose inner array has at most one item. That element is then used as the text. Any
        // larger shape gives ErrorValue.Value.
        if (withinValue is System.Array) {
            withinArray = (System.Array)withinValue;
            if (withinArray.Length > 1) {
                return ErrorValue.Value;
            }
            withinArray = (System.Array)withinArray.GetValue(0);
            if (withinArray.Length > 1) {
                return ErrorValue.Value;
            }
            withinValue = withinArray.GetValue(0);
            if (withinValue == null) {
                return ErrorValue.Value;
            }
        }
        // This check runs after unwrapping, so an error stored inside a one-element array is also
        // passed through.
        if (withinValue is ErrorValue) {
            return withinValue;
        }
        withinText = withinValue.ToString();
        if (withinText == "") {
            return ErrorValue.Value;
        }
        // In the two-argument form, string.IndexOf returns a zero-based index, so one is added.
        // For example, finding "b" in "abc" gives index 1, which is returned as 2.0.
        if (node.Children.Count == 2) {
            if (byBytes) {
                return ValueConverter.amjs(TextByteHelper.IndexOfExactFirst(findText, withinText), false);
            }
            index = withinText.IndexOf(findText);
            if (index == -1) {
                return ErrorValue.Value;
            }
            index++;
            return (double)index;
        }
        startValue = EvaluateOperand((RecordNode)node.Children[2], cell);
        if (startValue == null) {
            return ErrorValue.Value;
        }
        // The converted start is used below as a zero-based offset into withinText. The byte-based
        // helper receives start + 1 instead.
        start = ValueConverter.amju(ApplicationContext, startValue, true);
        if (start < 0) {
            return ErrorValue.Value;
        }
        if (byBytes) {
            return TextByteHelper.IndexOfExact(findText, withinText, start + 1);
        }
        // An offset at or past the end gives ErrorValue.Value before IndexOf is called. For
        // example, with "abcb", start 2 and text "b", IndexOf returns 3 and the result is 4.0.
        if (start >= withinText.Length) {
            return ErrorValue.Value;
        }
        position = withinText.IndexOf(findText, start);
        if (position == -1) {
            return ErrorValue.Value;
        }
        position++;
        return (double)position;
    }

    /// <summary>
    /// Case-insensitive search: both texts are upper-cased with the current culture before
    /// matching. The actual matching is handed to TextByteHelper. Unlike FindText, empty search
    /// text is not special-cased here, and an ErrorValue in the second argument is checked before
    /// any array unwrapping.
    /// </summary>
    private object SearchTextUpper(RecordNode node, Cell4 cell, bool byBytes)
    {
        object findValue;
        string findText;
        object withinValue;
        System.Array withinArray;
        string withinText;
        object startValue;

        if (node.Children == null || node.Children.Count < 2) {
            throw new FormulaException(ErrorCode3.WrongArgumentCount,
                              MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",
                                                                                            7) + cell.uay().agqk().loo() +
                              MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + cell.FormatPosition());
        }
        findValue = EvaluateOperand((RecordNode)node.Children[0], cell);
        if (findValue == null) {
            // A null first argument yields position 1, as in FindText.
            return 1;
        }
        if (findValue is ErrorValue) {
            return findValue;
        }
        // The upper-cased text is used only in the scalar path. When the first argument is a
        // jagged array, the original findValue is passed on instead.
        findText = findValue.ToString().ToUpper();
        withinValue = EvaluateOperand((RecordNode)node.Children[1], cell);
        if (withinValue == null) {
            return ErrorValue.Value;
        }
        if (withinValue is ErrorValue) {
            return withinValue;
        }
        if (withinValue is System.Array) {
            withinArray = (System.Array)withinValue;
            if (withinArray.Length > 1) {
                return ErrorValue.Value;
            }
            withinArray = (System.Array)withinArray.GetValue(0);
            if (withinArray.Length > 1) {
                return ErrorValue.Value;
            }
            withinValue = withinArray.GetValue(0);
            if (withinValue == null) {
                return ErrorValue.Value;
            }
        }
        withinText = withinValue.ToString().ToUpper();
        if (withinText == "") {
            return ErrorValue.Value;
        }
        // startValue stays null when no third argument is given, and the helpers receive that
        // null. An explicit third argument that evaluates to null is rejected instead.
        startValue = null;
        if (node.Children.Count > 2) {
            startValue = EvaluateOperand((RecordNode)node.Children[2], cell);
            if (startValue == null) {
                return ErrorValue.Value;
            }
        }
        // A jagged array in the first argument is resolved element by element against the same
        // withinText by ResolveArrayValues.
        if (findValue is object[][]) {
            return TextByteHelper.ResolveArrayValues((object[][])findValue, withinText, startValue, byBytes, ApplicationContext.afok());
        }
        return TextByteHelper.EvaluateOperand(findText, withinText, startValue, byBytes, ApplicationContext.afok());
    }

    /// <summary>
    /// Replaces count characters (or bytes, when byBytes is set) of the first argument, beginning
    /// at the converted start, with the fourth argument. Exactly four arguments are required.
    /// </summary>
    private object ReplaceText(RecordNode node, Cell4 cell, bool byBytes)
    {
        object oldValue;
        string oldText;
        object startValue;
        int start;
        object countValue;
        int count;
        object newValue;
        string newText;

        if (node.Children == null || node.Children.Count != 4) {
            throw new FormulaException(ErrorCode3.WrongArgumentCount,
                              MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",
                                                                                            7) + cell.uay().agqk().loo() +
                              MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + cell.FormatPosition());
        }
        oldValue = EvaluateOperand((RecordNode)node.Children[0], cell);
        // After the one-argument ValueConverter.amju, any result that is not an ErrorValue is cast
        // directly to string.
        oldValue = ValueConverter.amju(oldValue);
        if (oldValue is ErrorValue) {
            return oldValue;
        }
        oldText = (string)oldValue;
        startValue = EvaluateOperand((RecordNode)node.Children[1], cell);
        if (startValue == null) {
            return ErrorValue.Value;
        }
        start = ValueConverter.amju(ApplicationContext, startValue, true);
        if (start < 0) {
            return ErrorValue.Value;
        }
        countValue = EvaluateOperand((RecordNode)node.Children[2], cell);
        if (countValue == null) {
            return ErrorValue.Value;
        }
        // Start and count are both converted with amju, but with different flags. Start is then
        // used as a zero-based offset, while count is used as a length.
        count = ValueConverter.amju(ApplicationContext, countValue, false);
        if (count < 0) {
            return ErrorValue.Value;
        }
        newValue = EvaluateOperand((RecordNode)node.Children[3], cell);
        newValue = ValueConverter.amju(newValue);
        if (newValue is ErrorValue) {
            return newValue;
        }
        newText = (string)newValue;
        if (byBytes) {
            // The byte-based helper receives a one-based start.
            return TextByteHelper.ReplaceSubstringByBytes(oldText, start + 1, count, newText);
        }
        // Empty source text returns the replacement whatever start and count are.
        if (oldText == "") {
            return newText;
        }
        // A start at or past the end appends the replacement. For example, "abc" with start 5 and
        // new text "X" gives "abcX".
        if (start >= oldText.Length) {
            return oldText + newText;
        }
        // If the span fits, the text before it and after it is kept. For example, "abcdef" with
        // start 2, count 3 and "X" gives "ab" + "X" + "f" = "abXf". With start 4 and count 5, the
        // else branch gives "abcdX".
        if (start + count <= oldText.Length) {
            return oldText.Substring(0, start) + newText + oldText.Substring(start + count);
        }
        else {
            return oldText.Substring(0, start) + newText;
        }
    }

    /// <summary>
    /// Returns the second argument's text when one is given and it evaluates to non-null; otherwise
    /// it returns the first argument's text. A null first argument returns null even when a second
    /// argument is present. Both values go through amju and are cast to string, and the first
    /// ErrorValue met is returned. The argument count is not checked, so the node is assumed to
    /// have at least one child.
    /// </summary>
    private object EvaluateText2(RecordNode node, Cell4 cell)
    {
        object value;
        string text;

        value = EvaluateOperand((RecordNode)node.Children[0], cell);
        if (value == null) {
            return null;
        }
        value = ValueConverter.amju(value);
        if (value is ErrorValue) {
            return value;
        }
        text = (string)value;
        if (node.Children.Count > 1) {
            value = EvaluateOperand((RecordNode)node.Children[1], cell);
            if (value != null) {
                value = ValueConverter.amju(value);
                if (value is ErrorValue) {
                    return value;
                }
                text = (string)value;
            }
        }
        return text;
    }

    /// <summary>
    /// Looks up the first argument in the second and returns the matching entry of the third. With
    /// only two arguments, the work is handed to JaggedArrayAccessor.GetJaggedElement.
    /// </summary>
    private object EvaluateLookup(RecordNode node, Cell4 cell)
    {
        object lookupValue, lookupVector, resultVector;
        RangeReference range;
        System.Array rows, row;
        int column;
        object item, comparison;
        double difference;
        int rowIndex;
        object first;

        if (node.Children == null || node.Children.Count < 2) {
            throw new FormulaException(ErrorCode3.WrongArgumentCount,
                              MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",
                                                                                            10) + cell.uay().agqk().loo() +
                              MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + cell.FormatPosition());
        }
        lookupValue = EvaluateOperand((RecordNode)node.Children[0], cell);
        lookupVector = EvaluateOperand((RecordNode)node.Children[1], cell);
        if (node.Children.Count == 2) {
            return JaggedArrayAccessor.GetJaggedElement(lookupValue, lookupVector, ApplicationContext.afok().zqz());
        }
        resultVector = EvaluateOperand((RecordNode)node.Children[2], cell);
        // The null check on the lookup value is made only in the three-argument form, after the
        // result vector has been evaluated.
        if (lookupValue == null) {
            return ErrorValue.NotAvailable;
        }
        if (resultVector is RangeReference) {
            range = (RangeReference)resultVector;
            // A result range whose bbgc.aeeq differs from aeer and whose aees differs from aeet is
            // rejected with NotAvailable. ResolveReference uses aeeq and aees as the origin for
            // the offsets it adds.
            if (range.bbgc.aeeq != range.bbgc.aeer && range.bbgc.aees != range.bbgc.aeet) {
                return ErrorValue.NotAvailable;
            }
        }
        if (lookupValue is System.Array) {
            return ErrorValue.Value;
        }
        if (!(lookupVector is System.Array)) {
            return ErrorValue.NotAvailable;
        }
        rows = (System.Array)lookupVector;
        // A single-row lookup vector is scanned from the last column back to the first, skipping
        // nulls. The first column where CompareObjectValues returns zero or more gives the column
        // used in the result vector. For example, with row [1, 3, 5] and lookup value 4, if 4
        // against 5 compares below zero and 4 against 3 does not, column 1 is used.
        if (rows.Length == 1) {
            row = (System.Array)rows.GetValue(0);
            for (column = row.Length - 1; column >= 0; column--) {
                item = row.GetValue(column);
                if (item == null) {
                    continue;
                }
                comparison = CellValueComparer.CompareObjectValues(lookupValue, item, ApplicationContext.afok().zqz(), true);
                if (comparison is ErrorValue) {
                    return comparison;
                }
                difference = (double)comparison;
                if (difference >= 0) {
                    return ResolveReference(resultVector, 0, column);
                }
            }
            return ErrorValue.NotAvailable;
        }
        // Otherwise only the first item of each row is compared, from the bottom row up. Null and
        // error items are skipped. The matching row index is then resolved in column 0 of the
        // result.
        for (rowIndex = rows.Length - 1; rowIndex >= 0; rowIndex--) {
            first = ((System.Array)rows.GetValue(rowIndex)).GetValue(0);
            if (first == null || first is ErrorValue) {
                continue;
            }
            comparison = CellValueComparer.CompareObjectValues(lookupValue, first, ApplicationContext.afok().zqz(), true);
            if (comparison is ErrorValue) {
                return comparison;
            }
            difference = (double)comparison;
            if (difference >= 0) {
                return ResolveReference(resultVector, rowIndex, 0);
            }
        }
        return ErrorValue.NotAvailable;
    }

    /// <summary>
    /// Reads the item at (row, column) from a lookup result source and returns null when the
    /// position falls outside it. A jagged array is indexed directly, a range is offset from its
    /// origin and read from the worksheet, and any other value counts as a single cell at (0, 0).
    /// </summary>
    private object ResolveReference(object source, int row, int column)
    {
        System.Array rows;
        object rowValue;
        System.Array cells;
        RangeReference range;
        int rowIndex, columnIndex;
        Cell4 target;

        if (source == null) {
            return null;
        }
        if (source is System.Array) {
            rows = (System.Array)source;
            if (row >= rows.Length) {
                return null;
            }
            rowValue = rows.GetValue(row);
            // A row that is not itself an array is treated as a one-column row, so only column 0
            // returns it.
            if (rowValue is System.Array) {
                cells = (System.Array)rowValue;
                if (column < cells.Length) {
                    return cells.GetValue(column);
                }
                return null;
            }
            if (column != 0) {
                return null;
            }
            return rowValue;
        }
        else if (source is RangeReference) {
            range = (RangeReference)source;
            rowIndex = range.bbgc.aeeq + row;
            columnIndex = range.bbgc.aees + column;
            // The cell is located through the application context, using bbga and the computed
            // absolute indexes, and its value is read with ReadCell.
            target = ApplicationContext.afos().tdj(range.bbga).loi().agqz(rowIndex, columnIndex, false);
            return ReadCell(target);
        }
        else {
            if (row != 0 || column != 0) {
                return null;
            }
            return source;
        }
    }

    /// <summary>
    /// Conditional choice between two or three arguments. A scalar condition picks one branch, and
    /// only that branch is evaluated. An array condition evaluates both branches, reshapes all
    /// three values to matching jagged arrays, and chooses element by element.
    /// </summary>
    private object EvaluateArray3(RecordNode node, Cell4 cell)
    {
        object condition;
        bool trueMissing;
        object trueValue, falseValue;
        object[][]
                        conditions, trueValues, falseValues, results;
        int rowIndex;
        object[] arguments, reshaped, conditionRow;
        int columnIndex;
        object flag, test;

        if (node.Children == null || (node.Children.Count != 2 && node.Children.Count != 3)) {
            throw new FormulaException(ErrorCode3.WrongArgumentCount,
                              MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",
                                                                                            12) + cell.uay().agqk().loo() +
                              MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + cell.FormatPosition());
        }
        condition = EvaluateOperand((RecordNode)node.Children[0], cell);
        if (condition is ErrorValue) {
            return condition;
        }
        // IsMarked on the second child is read before any evaluation. In array mode, true
        // positions then get AngleUnits.mjl instead of a value from the second argument.
        trueMissing = ((RecordNode)node.Children[1]).IsMarked;

        if (!(condition is object[][])) {
            test = ValueConverter.amjt(condition, ApplicationContext.afok().zqz());
            // When the conversion does not produce a bool, its result is returned as the whole
            // result.
            if (!(test is bool)) {
                return test;
            }
            if ((bool)test) {
                return EvaluateOperand((RecordNode)node.Children[1], cell);
            }
            if (node.Children.Count != 2) {
                return EvaluateOperand((RecordNode)node.Children[2], cell);
            }
            // In the two-argument form, a false condition yields false.
            return false;
        }

        trueValue = EvaluateOperand((RecordNode)node.Children[1], cell);
        falseValue = null;
        if (node.Children.Count == 3) {
            falseValue = EvaluateOperand((RecordNode)node.Children[2], cell);
        }
        arguments = new object[3] {condition, trueValue, falseValue};
        // The three values are reshaped together so that rows and columns line up. trueValues and
        // falseValues may still come back null or with null rows; those positions are then left
        // null in the result.
        reshaped = NestedArrayZalnenor.ReshapeObjectArray(arguments);
        conditions = (object[][])reshaped[0];
        trueValues = (object[][])reshaped[1];
        falseValues = (object[][])reshaped[2];

        results = new object[conditions.Length][];
        for (rowIndex = 0; rowIndex < conditions.Length; ++rowIndex) {
            // Rows missing from the reshaped condition stay null in the result.
            if (conditions[rowIndex] == null) {
                continue;
            }
            conditionRow = conditions[rowIndex];
            results[rowIndex] = new object[conditionRow.Length];
            for (columnIndex = 0; columnIndex < conditionRow.Length; ++columnIndex) {
                flag = ValueConverter.amjt(conditionRow[columnIndex], ApplicationContext.afok().zqz());
                // A single element that does not convert to bool ends the whole evaluation and
                // returns that element's conversion result. Any partially filled results are
                // discarded.
                if (!(flag is bool)) {
                    return flag;
                }
                if ((bool)flag) {
                    if (trueMissing) {
                        results[rowIndex][columnIndex] = AngleUnits.mjl;
                    }
                    else if (trueValues != null && trueValues[rowIndex] != null) {
                        results[rowIndex][columnIndex] = trueValues[rowIndex][columnIndex];
                    }
                }
                else {
                    // In the two-argument form, false positions hold false, matching the scalar
                    // behaviour.
                    if (node.Children.Count == 2) {
                        results[rowIndex][columnIndex] = false;
                    }
                    else if (falseValues != null && falseValues[rowIndex] != null) {
                        results[rowIndex][columnIndex] = falseValues[rowIndex][columnIndex];
                    }
                }
            }
        }
        return results;
    }
}
