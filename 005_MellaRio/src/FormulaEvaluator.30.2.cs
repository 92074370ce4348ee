/*
 * Holds four evaluator routines that each take a parsed formula node, evaluate its child arguments
 * through zuf with the caller's context, and return a result object or an ErrorValue. The first
 * routine reads a numeric selector and then walks cell ranges, scalars and nested arrays, either
 * counting values or gathering numbers for one of several ArrayConverter2 calls. The second
 * rewrites text by replacing either every match or only the Nth one. The third gathers numbers
 * through ValueConverter.alep and dispatches on the node's name using a lookup table that is built
 * once and then shared. The fourth collects five numbers plus an optional number and flag for
 * Calculator.jtx. In every routine the first ErrorValue met is returned at once, so later
 * arguments are not evaluated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator {

    /// <summary>
    /// Child 0 is the selector code and children 1 onward are the data arguments, so the node must
    /// have at least one child.
    /// </summary>
    private object EvaluateArguments(FormulaNode3 node, EvalContext context) {
        object obj = this.zuf((FormulaNode3)node.qqd()[0], context);
        obj = ValueConverter.alen(obj, this.Context.aely().ytl());
        if (obj is ErrorValue) {
            return obj;
        }
        // The cast to int drops any fraction, so a selector of 9.7 acts as 9.
        int num = (int)NumberConverter.jtg(obj);
        bool skipHiddenRows = false;
        // Only 1 to 111 pass this check. A code of 100 or more also turns on row skipping, and the
        // modulo below then reduces it. For example, 109 becomes 9 with skipping on, while 100
        // becomes 0, matches no case and ends in ErrorValue.
        if (num > 111 || num < 1) {
            return ErrorValue.Value;
        }
        if (num >= 100) {
            skipHiddenRows = true;
        }
        num %= 100;
        // Codes 12 to 99 get here unchanged and are rejected, so each accepted code ends in 0 to
        // 11 after the modulo.
        if (num > 11) {
            return ErrorValue.Value;
        }
        // values gathers numbers for the aggregate codes, while count is used only by codes 2 and
        // 3.
        ArrayList values = new ArrayList();
        int count = 0;
        for (int i = 1; i < node.qqd().Count; i++) {
            int firstRow = 0;
            int lastRow = 0;
            int firstColumn = 0;
            int lastColumn = 0;
            Workbook sheet = null;
            object argument = this.zuf((FormulaNode3)node.qqd()[i], context);
            if (argument == null) {
                continue;
            }
            // A reference supplies its sheet and an inclusive rectangle of row and column bounds.
            // If the sheet lookup gives null, the reference falls through to the scalar handling
            // below.
            if (argument is CellReference) {
                CellReference reference = (CellReference)argument;
                sheet = this.Context.aemh().src(reference.azug);
                firstRow = reference.azui.adch;
                firstColumn = reference.azui.adcj;
                lastRow = reference.azui.adci;
                lastColumn = reference.azui.adck;
            }
            if (sheet != null) {
                ArrayLookupSource rows = sheet.lez();
                for (int row = firstRow; row <= lastRow; row++) {
                    ColumnData rowData = rows.afnw().vge(row);
                    // Rows with no row data are skipped. When the code was 100 or more, rows for
                    // which aiyp() is true are skipped too.
                    if (rowData == null || (skipHiddenRows && rowData.aiyp())) {
                        continue;
                    }
                    for (int column = firstColumn; column <= lastColumn; column++) {
                        EvalContext cell = rowData.aiyo(column, true, false);
                        if (cell == null) {
                            continue;
                        }
                        // Cells whose tpf() is true and whose tqf() text starts with this prefix
                        // are left out of both counting and aggregation.
                        if (cell.tpf() && cell.tqf().StartsWith(RecordTableEnumerator.b("", 11))) {
                            continue;
                        }
                        obj = this.ReadCell(cell);
                        if (obj == null) {
                            continue;
                        }
                        // An error value in any cell of the range ends the whole evaluation with
                        // that error.
                        if (obj is ErrorValue) {
                            return obj;
                        }
                        TypeCode cellType = Type.GetTypeCode(obj.GetType());
                        // Code 2 counts only numbers and dates, and code 3 counts every non-null
                        // value. Every other code keeps numbers as they are, converts dates
                        // through atwy, and ignores text and booleans.
                        if (num == 2) {
                            if (cellType == TypeCode.Double || cellType == TypeCode.DateTime) {
                                count++;
                            }
                        } else if (num == 3) {
                            count++;
                        } else if (cellType == TypeCode.Double) {
                            values.Add(obj);
                        } else if (cellType == TypeCode.DateTime) {
                            values.Add(DateConverter2.atwy((DateTime)obj, this.Context.aely().ytl()));
                        }
                    }
                }
                // This skips the scalar and array handling, so a resolved range is processed only
                // once.
                continue;
            }
            if (argument is ErrorValue) {
                return argument;
            }
            TypeCode argumentType = Type.GetTypeCode(argument.GetType());
            // For codes 2 and 3 a scalar or array argument is judged as one value, so under code 3
            // an entire array argument adds just 1 to the count.
            if (num == 2) {
                if (argumentType == TypeCode.Double || argumentType == TypeCode.DateTime) {
                    count++;
                }
                continue;
            }
            if (num == 3) {
                count++;
                continue;
            }
            if (argumentType == TypeCode.Double) {
                values.Add(argument);
                continue;
            }
            if (argumentType == TypeCode.DateTime) {
                values.Add(DateConverter2.atwy((DateTime)argument, this.Context.aely().ytl()));
                continue;
            }
            // The column count is taken from the first row and used for every row that is not
            // null.
            if (argument is double[][]) {
                double[][] matrix = (double[][])argument;
                int width = matrix[0].Length;
                for (int row = 0; row < matrix.Length; row++) {
                    if (matrix[row] == null) {
                        continue;
                    }
                    for (int column = 0; column < width; column++) {
                        values.Add(matrix[row][column]);
                    }
                }
            }
            // Other arrays are read as an outer array of inner arrays. Nulls are skipped, errors
            // are returned, and only numbers and dates are kept.
            if (argument is Array) {
                Array outer = (Array)argument;
                for (int row = 0; row < outer.Length; row++) {
                    Array inner = (Array)outer.GetValue(row);
                    for (int column = 0; column < inner.Length; column++) {
                        object item = inner.GetValue(column);
                        if (item == null) {
                            continue;
                        }
                        if (item is ErrorValue) {
                            return item;
                        }
                        TypeCode itemType = Type.GetTypeCode(item.GetType());
                        if (itemType == TypeCode.Double) {
                            values.Add(item);
                        } else if (itemType == TypeCode.DateTime) {
                            values.Add(DateConverter2.atwy((DateTime)item, this.Context.aely().ytl()));
                        }
                    }
                }
            }
        }
        // Counts come back as double so that all codes return the same numeric type.
        if (num == 2 || num == 3) {
            return (double)count;
        }
        // Every item in values was added as a number or as a converted date, so the typed copy
        // gives the array each aggregate expects.
        double[] numbers = (double[])values.ToArray(typeof(double));
        switch (num) {
            case 1:
                return ArrayConverter2.antm(numbers);
            case 4:
                return ArrayConverter2.anto(numbers);
            case 5:
                return ArrayConverter2.antn(numbers);
            case 6:
                return ArrayConverter2.antp(numbers);
            case 7:
                return ArrayConverter2.antq(numbers);
            case 8:
                return ArrayConverter2.anth(numbers);
            case 9:
                return ArrayConverter2.antl(numbers);
            case 10:
                return ArrayConverter2.antg(numbers);
            case 11:
                return ArrayConverter2.anti(numbers);
        }
        return ErrorValue.Value;
    }

    /// <summary>
    /// The first three children are the text, the search string and the replacement, and each is
    /// converted through alep and then turned into a string.
    /// </summary>
    private object SubstituteText(FormulaNode3 node, EvalContext context) {
        object obj = ValueConverter.alep(this.zuf((FormulaNode3)node.qqd()[0], context));
        if (obj is ErrorValue) {
            return obj;
        }
        string text = obj.ToString();
        obj = ValueConverter.alep(this.zuf((FormulaNode3)node.qqd()[1], context));
        if (obj is ErrorValue) {
            return obj;
        }
        string oldValue = obj.ToString();
        obj = ValueConverter.alep(this.zuf((FormulaNode3)node.qqd()[2], context));
        if (obj is ErrorValue) {
            return obj;
        }
        string newValue = obj.ToString();
        // With three arguments every match is replaced. An empty search string returns the text
        // unchanged, because String.Replace rejects an empty search value.
        if (node.qqd().Count == 3) {
            return oldValue.Length == 0 ? text : text.Replace(oldValue, newValue);
        }
        obj = this.zuf((FormulaNode3)node.qqd()[3], context);
        // A boolean occurrence argument is rejected before any numeric conversion takes place.
        if (obj is bool) {
            return ErrorValue.Value;
        }
        obj = ValueConverter.alen(obj, this.Context.aely().ytl());
        if (obj is ErrorValue) {
            return obj;
        }
        int instance = (int)NumberConverter.jtg(obj);
        if (instance <= 0) {
            return ErrorValue.Value;
        }
        // Each pass searches from just after the previous match. For example, with text "a-b-c",
        // search "-" and occurrence 2, the first match is at 1 (position 2) and the second is at 3
        // (position 4). The result is then "a-b" plus the replacement plus "c".
        int position = 0;
        for (int found = 0; found < instance; found++) {
            int index = text.IndexOf(oldValue, position);
            // If there are fewer matches than the requested occurrence, the text is returned
            // unchanged.
            if (index == -1) {
                return text;
            }
            position = index + oldValue.Length;
        }
        return text.Substring(0, position - oldValue.Length) + newValue + text.Substring(position);
    }

    /// <summary>
    /// The four option flags are passed straight to ValueConverter.alep, which adds converted
    /// numbers to arrayList as each argument is processed.
    /// </summary>
    private object ResolveNumericArray(FormulaNode3 node, EvalContext context, bool firstOption, bool secondOption, bool thirdOption, bool fourthOption) {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < node.qqd().Count; i++) {
            object value = this.zuf((FormulaNode3)node.qqd()[i], context);
            value = ValueConverter.alep(arrayList, value, context, firstOption, secondOption, thirdOption, fourthOption, this.Context.aely().ytl(), false);
            if (value is ErrorValue) {
                return value;
            }
        }
        double[] array = new double[arrayList.Count];
        for (int j = 0; j < arrayList.Count; j++) {
            // This unboxing cast needs every element that alep added to be a double.
            array[j] = (double)arrayList[j];
        }
        string name = node.qqa();
        if (name != null) {
            // The name table is built on the first call and stored in the static
            // FunctionTable.baxm, so later calls reuse it. Dictionary.Add throws on duplicate
            // keys, so the 13 keys must all differ.
            if (FunctionTable.baxm == null) {
                Dictionary<string, int> table = new Dictionary<string, int>(13);
                table.Add(RecordTableEnumerator.b("", 6), 0);
                table.Add(RecordTableEnumerator.b("", 6), 1);
                table.Add(RecordTableEnumerator.b("", 6), 2);
                table.Add(RecordTableEnumerator.b("", 6), 3);
                table.Add(RecordTableEnumerator.b("", 6), 4);
                table.Add(RecordTableEnumerator.b("", 6), 5);
                table.Add(RecordTableEnumerator.b("", 6), 6);
                table.Add(RecordTableEnumerator.b("", 6), 7);
                table.Add(RecordTableEnumerator.b("", 6), 8);
                table.Add(RecordTableEnumerator.b("", 6), 9);
                table.Add(RecordTableEnumerator.b("", 6), 10);
                table.Add(RecordTableEnumerator.b("", 6), 11);
                table.Add(RecordTableEnumerator.b("", 6), 12);
                FunctionTable.baxm = table;
            }
            int index;
            if (FunctionTable.baxm.TryGetValue(name, out index)) {
                // Indexes 9 and 10 share one routine, and so do 11 and 12.
                switch (index) {
                    case 0:
                        return ArrayConverter2.antf(array);
                    case 1:
                        return ArrayConverter2.ante(array);
                    case 2:
                        return ArrayConverter2.antc(array);
                    case 3:
                        return ArrayConverter2.antk(array);
                    case 4:
                        {
                            // This branch truncates each value toward zero before calling asvf, so
                            // 2.9 is passed as 2.
                            int[] array2 = new int[array.Length];
                            for (int k = 0; k < array2.Length; k++) {
                                array2[k] = (int)array[k];
                            }
                            return MathFunctions.asvf(array2);
                        }
                    case 5:
                        return ArrayConverter2.antd(array);
                    case 6:
                        return ArrayConverter2.antq(array);
                    case 7:
                        return ArrayConverter2.anth(array);
                    case 8:
                        return MathFunctions.asvg(array);
                    case 9:
                    case 10:
                        return ArrayConverter2.antg(array);
                    case 11:
                    case 12:
                        return ArrayConverter2.anti(array);
                }
            }
        }
        // The result is null when the node has no name or the name is not in the table, rather
        // than an ErrorValue.
        return null;
    }

    /// <summary>
    /// The first five children are required, a sixth number is optional and defaults to 2.0, and a
    /// seventh flag is optional and defaults to false.
    /// </summary>
    private object ComputeFiveValueFunction(FormulaNode3 node, EvalContext context) {
        double[] array = new double[5];
        object obj;
        for (int i = 0; i < 5; i++) {
            obj = this.zuf((FormulaNode3)node.qqd()[i], context);
            // A null argument is treated as 0.0 instead of causing an error.
            if (obj == null) {
                array[i] = 0.0;
                continue;
            }
            if (obj is ErrorValue) {
                return obj;
            }
            // The false argument is passed on to alen unchanged, and the result is unboxed
            // directly to double.
            object number = ValueConverter.alen(this.Context, obj, false);
            if (number is ErrorValue) {
                return number;
            }
            array[i] = (double)number;
        }
        double num = 2.0;
        if (node.qqd().Count > 5) {
            obj = this.EvaluateNumber((FormulaNode3)node.qqd()[5], context);
            if (obj is ErrorValue) {
                return obj;
            }
            num = (double)obj;
        }
        bool flag = false;
        if (node.qqd().Count > 6) {
            obj = this.zuf((FormulaNode3)node.qqd()[6], context);
            // The seventh argument is converted with aleo, and a conversion error is returned
            // before the bool cast.
            obj = ValueConverter.aleo(obj, this.Context.aely().ytl());
            if (obj is ErrorValue) {
                return obj;
            }
            flag = (bool)obj;
        }
        // All seven values are passed positionally, in the same order as the node's children.
        return Calculator.jtx(array[0], array[1], array[2], array[3], array[4], num, flag);
    }

}
