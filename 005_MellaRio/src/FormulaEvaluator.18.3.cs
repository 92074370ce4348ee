internal partial class FormulaEvaluator {
    /// <summary>
    /// Returns a 1-based match position as a double. It needs at least two nodes in qqd(): the text
    /// to find, then the text to search in. A null or empty find value returns 1 before the second
    /// node is evaluated. When isSearch is set, the lookup goes to StringUtil.algc; otherwise it
    /// uses ordinal-free String.IndexOf. For example, finding "b" in "abc" gets index 1 from
    /// IndexOf, and the method returns 2.0.
    /// </summary>
    private object EvaluateCondition (FormulaNode3 node, EvalContext context, bool isSearch) {
        object findValue = default;
        string findText = default;
        object withinValue = default;
        System.Array array = default;
        string withinText = default;
        int position = default;
        object startValue = default;
        int start = default, found = default;
        // A null qqd() and a list with fewer than two nodes both throw the same WrongArgumentCount
        // exception. Its message joins two b(...) pieces with values read from context.
        if (node.qqd() == null) {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)
                + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + context.tpl());
        } else if (node.qqd().Count >= 2) {
            findValue = zuf((FormulaNode3)node.qqd()[0], context);
            // The find value is checked before the second node is evaluated, so an error in the
            // search-in argument is never seen when this returns early.
            if (findValue == null) {
                return 1;
            } else if (findValue is ErrorValue) {
                return findValue;
            }
            findText = findValue.ToString();
            if (findText == "") {
                return 1;
            }
            withinValue = zuf((FormulaNode3)node.qqd()[1], context);
            if (withinValue == null) {
                return ErrorValue.Value;
            }
            // An array is accepted only when it holds one element that is itself a one-element
            // array. That single inner value is then used as the text to search in. A larger outer
            // or inner array gives #VALUE.
            if (withinValue is System.Array) {
                array = (System.Array)withinValue;
                if (array.Length > 1) {
                    return ErrorValue.Value;
                }
                array = (System.Array)array.GetValue(0);
                if (array.Length > 1) {
                    return ErrorValue.Value;
                }
                withinValue = array.GetValue(0);
                if (withinValue == null) {
                    return ErrorValue.Value;
                }
            }
            if (withinValue is ErrorValue) {
                return withinValue;
            }
            withinText = withinValue.ToString();
            if (withinText == "") {
                return ErrorValue.Value;
            }
            // The two-node form searches from the beginning. The String.IndexOf(string) overload
            // compares using the current culture.
            if (node.qqd().Count == 2) {
                if (isSearch) {
                    return ValueConverter.alen(StringUtil.algc(findText, withinText), false);
                }
                position = withinText.IndexOf(findText);
                if (position == -1) {
                    return ErrorValue.Value;
                } else {
                    position = position + 1;
                    return (double)position;
                }
            }
            // The optional third node is converted by alep(Context, startValue, true), and a
            // negative result gives #VALUE. In the non-search path the converted value is used
            // directly as a zero-based IndexOf start.
            startValue = zuf((FormulaNode3)node.qqd()[2], context);
            if (startValue == null) {
                return ErrorValue.Value;
            }
            start = ValueConverter.alep(Context, startValue, true);
            if (start < 0) {
                return ErrorValue.Value;
            }
            if (isSearch) {
                // The search path receives start + 1, and its result is returned as algc produces
                // it, without the +1 applied in the IndexOf path.
                return StringUtil.algc(findText, withinText, start + 1);
            }
            // A start at or past the end of the text is rejected before IndexOf is called.
            if (start >= withinText.Length) {
                return ErrorValue.Value;
            }
            // For example, finding "a" in "abcabc" with start 2 makes IndexOf return 3, so the
            // method returns 4.0.
            found = withinText.IndexOf(findText, start);
            if (found == -1) {
                return ErrorValue.Value;
            } else {
                found = found + 1;
                return (double)found;
            }
        } else {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)
                + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + context.tpl());
        }
    }
    /// <summary>
    /// Both the value and the pattern are upper-cased with ToUpper before they reach
    /// StringUtil.algc. An optional third node is forwarded as option, together with flag and
    /// Context.aely(). A null first value returns 1. A null or empty pattern, or a null option,
    /// gives #VALUE.
    /// </summary>
    private object EvaluateFindText (FormulaNode3 node, EvalContext context, bool flag) {
        object value = default;
        string text = default;
        object pattern = default;
        System.Array array = default;
        string patternText = default;
        object option = default;
        if (node.qqd() == null) {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)
                + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + context.tpl());
        } else if (node.qqd().Count >= 2) {
            value = zuf((FormulaNode3)node.qqd()[0], context);
            if (value == null) {
                return 1;
            } else if (value is ErrorValue) {
                return value;
            }
            text = value.ToString().ToUpper();
            pattern = zuf((FormulaNode3)node.qqd()[1], context);
            if (pattern == null) {
                return ErrorValue.Value;
            } else if (pattern is ErrorValue) {
                return pattern;
            }
            // The same one-element unwrapping rule as in EvaluateCondition applies here: an outer
            // or inner length above one gives #VALUE.
            if (pattern is System.Array) {
                array = (System.Array)pattern;
                if (array.Length > 1) {
                    return ErrorValue.Value;
                }
                array = (System.Array)array.GetValue(0);
                if (array.Length > 1) {
                    return ErrorValue.Value;
                }
                pattern = array.GetValue(0);
                if (pattern == null) {
                    return ErrorValue.Value;
                }
            }
            patternText = pattern.ToString().ToUpper();
            if (patternText == "") {
                return ErrorValue.Value;
            }
            // option stays null for the two-node form, so algc gets null as the option argument in
            // that case.
            option = null;
            if (node.qqd().Count > 2) {
                option = zuf((FormulaNode3)node.qqd()[2], context);
                if (option == null) {
                    return ErrorValue.Value;
                }
            }
            // A jagged object[][] first value is passed as the original array, not as the
            // upper-cased text computed above, so upper-casing its elements is left to the array
            // overload.
            if (value is object[][]) {
                return StringUtil.algc((object[][])value, patternText, option, flag, Context.aely());
            } else {
                return StringUtil.algc(text, patternText, option, flag, Context.aely());
            }
        } else {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)
                + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + context.tpl());
        }
    }
    /// <summary>
    /// Requires exactly four nodes: text, start, count and new text. Start and count come from alep
    /// with true and false respectively, and a negative value gives #VALUE. In byte mode the work
    /// goes to StringUtil.algc with start + 1. Otherwise the replacement is spliced in here using
    /// String.Substring.
    /// </summary>
    private object EvaluateReplace (FormulaNode3 node, EvalContext context, bool isByteMode) {
        object value = default;
        string text = default;
        object startValue = default;
        int start = default;
        object countValue = default;
        int count = default;
        string newText = default;
        object replacement;
        if (node.qqd() == null) {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)
                + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + context.tpl());
        } else if (node.qqd().Count == 4) {
            value = zuf((FormulaNode3)node.qqd()[0], context);
            // The single-argument alep is expected to yield either an ErrorValue or a string,
            // because the result is cast straight to string.
            value = ValueConverter.alep(value);
            if (value is ErrorValue) {
                return value;
            }
            text = (string)value;
            startValue = zuf((FormulaNode3)node.qqd()[1], context);
            if (startValue == null) {
                return ErrorValue.Value;
            }
            start = ValueConverter.alep(Context, startValue, true);
            if (start < 0) {
                return ErrorValue.Value;
            }
            countValue = zuf((FormulaNode3)node.qqd()[2], context);
            if (countValue == null) {
                return ErrorValue.Value;
            }
            count = ValueConverter.alep(Context, countValue, false);
            if (count < 0) {
                return ErrorValue.Value;
            }
            // The replacement goes through the same single-argument alep and cast as the first
            // text, with no separate error check here.
            replacement = zuf((FormulaNode3)node.qqd()[3], context);
            replacement = ValueConverter.alep(replacement);
            newText = (string)replacement;
            if (isByteMode) {
                return StringUtil.algc(text, start + 1, count, newText);
            }
            // Cases for "abcdef" with new text "X": start 2 and count 3 give "ab"+"X"+"f" =
            // "abXf". Start 4 and count 5 overrun the end, giving "abcdX". Start 6 or more
            // appends, giving "abcdefX".
            if (text == "") {
                return newText;
            } else if (start >= text.Length) {
                return text + newText;
            } else if (start + count <= text.Length) {
                return text.Substring(0, start) + newText + text.Substring(start + count);
            } else {
                return text.Substring(0, start) + newText;
            }
        } else {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)
                + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + context.tpl());
        }
    }
    /// <summary>
    /// Evaluates the first node, converts it with alep and keeps it as a string. When a second node
    /// exists and evaluates to non-null, its converted string replaces that result. So the returned
    /// text is the second value when present, otherwise the first. A null first value returns null,
    /// and an error from either value is returned.
    /// </summary>
    private object EvaluateText2 (FormulaNode3 node, EvalContext context) {
        object value = default;
        string result = default;
        value = zuf((FormulaNode3)node.qqd()[0], context);
        if (value == null) {
            return null;
        }
        value = ValueConverter.alep(value);
        if (value is ErrorValue) {
            return value;
        }
        result = (string)value;
        if (node.qqd().Count > 1) {
            value = zuf((FormulaNode3)node.qqd()[1], context);
            if (value != null) {
                value = ValueConverter.alep(value);
                if (value is ErrorValue) {
                    return value;
                }
                result = (string)value;
            }
        }
        return result;
    }
    /// <summary>
    /// With two nodes, the work goes to TextSearch.jts. With three nodes, the lookup vector is
    /// scanned from its last element backwards. The first element whose LookupHelper.asvc
    /// comparison gives a value of 0 or more selects a position. ResolveReference then reads the
    /// same position from the result vector. For example, a one-row vector of three cells is tried
    /// at columns 2, 1 and then 0.
    /// </summary>
    private object EvaluateIndex (FormulaNode3 node, EvalContext context) {
        object lookupValue = default, lookupVector = default, resultVector = default;
        CellReference reference = default;
        System.Array rows = default, firstRow = default;
        int column = default;
        object cellValue = default, comparison = default;
        double columnResult = default;
        int row = default;
        object rowValue = default, rowComparison = default;
        double rowResult = default;
        System.Array rowArray;
        if (node.qqd() == null) {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)
                + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + context.tpl());
        } else if (node.qqd().Count >= 2) {
            lookupValue = zuf((FormulaNode3)node.qqd()[0], context);
            lookupVector = zuf((FormulaNode3)node.qqd()[1], context);
            if (node.qqd().Count == 2) {
                // The two-node form returns before any null or array checks, so jts handles those
                // cases itself.
                return TextSearch.jts(lookupValue, lookupVector, Context.aely().ytl());
            }
            resultVector = zuf((FormulaNode3)node.qqd()[2], context);
            if (lookupValue == null) {
                return ErrorValue.NotAvailable;
            }
            // ResolveReference adds the row offset to adch and the column offset to adcj. This
            // test therefore rejects, with #N/A, a result reference whose row pair and column pair
            // both differ.
            if (resultVector is CellReference) {
                reference = (CellReference)resultVector;
                if (reference.azui.adch != reference.azui.adci && reference.azui.adcj != reference.azui.adck) {
                    return ErrorValue.NotAvailable;
                }
            }
            // An array lookup value gives #VALUE, and a non-array lookup vector gives #N/A. Both
            // checks come after the result vector has been evaluated.
            if (lookupValue is System.Array) {
                return ErrorValue.Value;
            } else if (!(lookupVector is System.Array)) {
                return ErrorValue.NotAvailable;
            }
            rows = (System.Array)lookupVector;
            // A single row is scanned by column, and null cells are skipped. An error from asvc is
            // returned at once rather than skipped.
            if (rows.Length == 1) {
                firstRow = (System.Array)rows.GetValue(0);
                column = firstRow.Length - 1;
                while (column >= 0) {
                    cellValue = firstRow.GetValue(column);
                    if (cellValue != null) {
                        comparison = LookupHelper.asvc(lookupValue, cellValue, Context.aely().ytl(), true);
                        if (comparison is ErrorValue) {
                            return comparison;
                        } else {
                            columnResult = (double)comparison;
                            if (columnResult >= 0d) {
                                return ResolveReference(resultVector, 0, column);
                            }
                        }
                    }
                    column--;
                }
                return ErrorValue.NotAvailable;
            } else {
                // With several rows, only the first cell of each row is compared. Null and
                // ErrorValue cells are skipped, and the match is resolved at (row, 0).
                row = rows.Length - 1;
                while (row >= 0) {
                    rowArray = (System.Array)rows.GetValue(row);
                    rowValue = rowArray.GetValue(0);
                    if (rowValue != null && !(rowValue is ErrorValue)) {
                        rowComparison = LookupHelper.asvc(lookupValue, rowValue, Context.aely().ytl(), true);
                        if (rowComparison is ErrorValue) {
                            return rowComparison;
                        } else {
                            rowResult = (double)rowComparison;
                            if (rowResult >= 0d) {
                                return ResolveReference(resultVector, row, 0);
                            }
                        }
                    }
                    row--;
                }
                return ErrorValue.NotAvailable;
            }
        } else {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)
                + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + context.tpl());
        }
    }
    /// <summary>
    /// Reads the element at (rowOffset, columnOffset) from an array, a cell reference or a scalar,
    /// returning null when the position lies outside the source. A null source is returned as is. A
    /// scalar counts only at offset (0, 0). In an array, a row element that is not itself an array
    /// counts only at column 0.
    /// </summary>
    private object ResolveReference (object source, int rowOffset, int columnOffset) {
        System.Array rows = default;
        object rowValue = default;
        System.Array columns = default;
        CellReference reference;
        int row, column;
        EvalContext cell;
        if (source == null) {
            return source;
        } else if (source is System.Array) {
            rows = (System.Array)source;
            if (rowOffset >= rows.Length) {
                return null;
            } else {
                rowValue = rows.GetValue(rowOffset);
                if (rowValue is System.Array) {
                    columns = (System.Array)rowValue;
                    if (columnOffset >= columns.Length) {
                        return null;
                    } else {
                        return columns.GetValue(columnOffset);
                    }
                } else {
                    if (columnOffset != 0) {
                        return null;
                    } else {
                        return rowValue;
                    }
                }
            }
        } else if (source is CellReference) {
            // For a reference, the offsets are added to azui.adch and azui.adcj. For example, adch
            // 5 and adcj 1 with offsets (0, 2) fetch afnr(5, 3, false) from the sheet found
            // through reference.azug, and ReadCell reads it.
            reference = (CellReference)source;
            row = reference.azui.adch + rowOffset;
            column = reference.azui.adcj + columnOffset;
            cell = Context.aemh().src(reference.azug).lez()
                    .afnr(row, column, false);
            return ReadCell(cell);
        } else {
            if (rowOffset != 0 || columnOffset != 0) {
                return null;
            }
            return source;
        }
    }
    /// <summary>
    /// Takes two or three nodes. With a scalar condition, only the chosen branch node is evaluated.
    /// With an array condition, both branches are evaluated and expanded by AddressHelper.aeyl.
    /// Each condition cell then picks the matching element, position for position, from the
    /// expanded true or false array.
    /// </summary>
    private object EvaluateArrayFunction (FormulaNode3 node, EvalContext context) {
        object condition = default;
        bool trueArgumentEmpty = default;
        object trueValue = default, falseValue = default;
        object[][] conditions = default, trueValues = default, falseValues = default, results = default;
        int rowIndex = default;
        object[] conditionRow = default;
        int columnIndex = default;
        object flag = default, conditionFlag = default;
        object[] expanded, arguments;
        if (node.qqd() == null) {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)
                + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + context.tpl());
        } else if (node.qqd().Count == 2 || node.qqd().Count == 3) {
            condition = zuf((FormulaNode3)node.qqd()[0], context);
            if (condition is ErrorValue) {
                return condition;
            }
            // qpz() on the second node is read before any evaluation. When it is set, true cells
            // in the array path get MarkerTable.mab instead of a value.
            trueArgumentEmpty = ((FormulaNode3)node.qqd()[1]).qpz();
            if (!(condition is object[][])) {
                // If aleo does not yield a bool, its result is returned unchanged as the
                // function's value.
                conditionFlag = ValueConverter.aleo(condition, Context.aely().ytl());
                if (!(conditionFlag is bool)) {
                    return conditionFlag;
                } else if ((bool)conditionFlag) {
                    return zuf((FormulaNode3)node.qqd()[1], context);
                } else if (node.qqd().Count == 2) {
                    return false;
                } else {
                    return zuf((FormulaNode3)node.qqd()[2], context);
                }
            }
            trueValue = zuf((FormulaNode3)node.qqd()[1], context);
            falseValue = null;
            if (node.qqd().Count == 3) {
                falseValue = zuf((FormulaNode3)node.qqd()[2], context);
            }
            // All three values go to aeyl together in one array so they come back in the same
            // order; the shown code treats each as an object[][].
            arguments = new object[3];
            arguments[0] = condition;
            arguments[1] = trueValue;
            arguments[2] = falseValue;
            expanded = AddressHelper.aeyl(arguments);
            conditions = (object[][])expanded[0];
            trueValues = (object[][])expanded[1];
            falseValues = (object[][])expanded[2];
            // Each result row takes the shape of its condition row, and null condition rows stay
            // null. A cell whose branch array or row is null is left null.
            results = new object[conditions.Length][];
            rowIndex = 0;
            while (rowIndex < conditions.Length) {
                if (conditions[rowIndex] != null) {
                    conditionRow = conditions[rowIndex];
                    results[rowIndex] = new object[conditionRow.Length];
                    columnIndex = 0;
                    while (columnIndex < conditionRow.Length) {
                        flag = ValueConverter.aleo(conditionRow[columnIndex], Context.aely().ytl());
                        // A single cell that does not convert to a bool ends the whole call,
                        // discarding the results built so far.
                        if (!(flag is bool)) {
                            return flag;
                        }
                        if ((bool)flag) {
                            if (trueArgumentEmpty) {
                                results[rowIndex][columnIndex] = MarkerTable.mab;
                            } else if (trueValues != null && trueValues[rowIndex] != null) {
                                results[rowIndex][columnIndex] = trueValues[rowIndex][columnIndex];
                            }
                        } else if (node.qqd().Count == 2) {
                            results[rowIndex][columnIndex] = false;
                        } else if (falseValues != null && falseValues[rowIndex] != null) {
                            results[rowIndex][columnIndex] = falseValues[rowIndex][columnIndex];
                        }
                        columnIndex++;
                    }
                }
                rowIndex++;
            }
            return results;
        } else {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)
                + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + context.tpl());
        }
    }
}
