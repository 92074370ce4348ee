/*
 * Evaluates three worksheet formula functions: the k-th smallest or largest number in an array, a
 * subtotal over ranges and values, and text substitution. Each method reads its arguments through
 * GetOperandValue for the current cell and returns an ExtendedFormer value unchanged as soon as
 * one appears, so the first failing operand decides the result. Subtotal turns area references
 * into row and cell lookups on the named sheet and passes each scalar to CollectSubtotalValue.
 * That method either counts the value or adds it to a shared list of numbers, which
 * StatisticFunctions aggregates at the end. GetKthValue throws when it does not get exactly two
 * operands; bad argument values mostly come back as error values.
 */
using System;
using System.Data;
using System.Web;
using System.Collections;
using System.Windows.Forms;
using MellaRio.Core;
using MellaRio.Base;
using MellaRio.Base.Model;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Spreadsheet.PageSetup;
using MellaRio.Core.Spreadsheet.Autofilters;
using MellaRio.Core.Spreadsheet.HtmlRender;
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Core.Spreadsheet.DataValidation;
using MellaRio.Core.Spreadsheet.HPageBreaks;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.FormulaUtil;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Spreadsheet.Collections
{
	internal partial class RecordTableEnumerator
    {
                /// <summary>
                /// Returns the k-th smallest number when bIsSmall is true and the k-th largest
                /// otherwise. The first operand is the data and the second is k. It handles either
                /// an array of rows or a single number.
                /// </summary>
                object GetKthValue(Function expression, CellPositionInternal cell, bool bIsSmall)
                {
                    // A missing operand list or any count other than two is a hard failure. The
                    // exception message carries the parent's name and the cell address instead of
                    // an error value.
                    if (expression.GetOperands() == null || expression.GetOperands().Count != 2)
                        throw new CalcEngineException(CalcErrorCode.InvalidArguments, InnerException.ErrorStr7365 + cell.GetSheet().GetParent().GetName() + InnerException.ErrorStr7366 + cell.GetAddress());

                    Function arrayOperand = (Function)expression.GetOperands()[0];
                    // The data operand is evaluated first, so an error in it wins over an error in
                    // the position operand.
                    object arrayValue = GetOperandValue(arrayOperand, cell);
                    if (arrayValue is ExtendedFormer)
                        return arrayValue;

                    Function positionOperand = (Function)expression.GetOperands()[1];
                    object positionValue = GetOperandValue(positionOperand, cell);
                    if (positionValue is ExtendedFormer)
                        return positionValue;

                    object[][] arrValues = arrayValue as object[][];
                    if (arrValues != null)
                    {
                        // When the data is an array, a non-numeric k gives ErrorValue, while the
                        // scalar path below gives ErrorNum for the same case.
                        if (!(positionValue is double))
                            return ExtendedFormer.ErrorValue;

                        // k is truncated for the smallest case and rounded up for the largest, so
                        // 2.3 becomes 2 for smallest and 3 for largest.
                        int k = bIsSmall
                            ? (int)FormulaConvert.ToDouble(positionValue)
                            : (int)System.Math.Ceiling(FormulaConvert.ToDouble(positionValue));
                        if (k <= 0)
                            return ExtendedFormer.ErrorNum;

                        // The column count of every row is taken from the first row. Null rows are
                        // skipped, and only double items are kept, so text, booleans and other
                        // values are ignored.
                        object[] firstRow = arrValues[0];
                        ArrayList numbers = new ArrayList();
                        for (int i = 0; i < arrValues.Length; i++)
                        {
                            if (arrValues[i] == null)
                                continue;
                            for (int j = 0; j < firstRow.Length; j++)
                            {
                                object item = arrValues[i][j];
                                if (item is double)
                                    numbers.Add(item);
                            }
                        }

                        // The ArrayList holds boxed doubles, so the default sort puts them in
                        // ascending order. For example, items 3, 1, 2 sort to 1, 2, 3.
                        numbers.Sort();
                        if (k > numbers.Count)
                            return ExtendedFormer.ErrorNum;

                        // With the sorted list 1, 2, 3 and k = 2, the smallest case reads index 1
                        // and returns 2. The largest case reads index 3 - 2 = 1 and also returns
                        // 2. With k = 1 it returns 3.
                        if (bIsSmall)
                            return numbers[k - 1];
                        return numbers[numbers.Count - k];
                    }

                    // A single number counts as a one-element set, so only position 1 is valid.
                    // For example, 0.5 rounds up to 1 for largest, but truncates to 0 for smallest
                    // and fails.
                    if (!(arrayValue is double) || !(positionValue is double))
                        return ExtendedFormer.ErrorNum;

                    int position = bIsSmall
                        ? (int)FormulaConvert.ToDouble(positionValue)
                        : (int)System.Math.Ceiling(FormulaConvert.ToDouble(positionValue));
                    if (position != 1)
                        return ExtendedFormer.ErrorNum;

                    return arrayValue;
                }


                /// <summary>
                /// The first operand selects the aggregate. Every later operand supplies data as an
                /// area reference, a single value or an array, and all of it feeds one list of
                /// numbers and one counter.
                /// </summary>
                object Subtotal(Function expression, CellPositionInternal cell)
                {
                    Function functionOperand = (Function)expression.GetOperands()[0];
                    object value = GetOperandValue(functionOperand, cell);
                    value = ConvertOperandValue.ConvertValue(value, mrd.GetSettings().GetDateMode());
                    if (value is ExtendedFormer)
                        return value;

                    // Codes from 100 to 111 drop hidden rows and then use the last two digits. For
                    // example, 109 becomes 9 with hidden rows ignored. Codes 12 to 99 fail the
                    // check below. Code 100 becomes 0 and ends in the default error case.
                    int functionNum = (int)FormulaConvert.ToDouble(value);
                    bool bIgnoreHidden = false;
                    if (functionNum > 111 || functionNum < 1)
                        return ExtendedFormer.ErrorValue;
                    if (functionNum >= 100)
                        bIgnoreHidden = true;
                    functionNum %= 100;
                    if (functionNum > 11)
                        return ExtendedFormer.ErrorValue;

                    ArrayList values = new ArrayList();
                    int count = 0;

                    // Operand 0 is the function code, so data starts at index 1. Null operand
                    // values add nothing.
                    for (int i = 1; i < expression.GetOperands().Count; i++)
                    {
                        object operandValue = GetOperandValue((Function)expression.GetOperands()[i], cell);
                        if (operandValue == null)
                            continue;

                        WorksheetImpl sheet = null;
                        int firstRow = 0, lastRow = 0, firstColumn = 0, lastColumn = 0;
                        // Only an AreaReference gives a sheet. For any other operand, sheet stays
                        // null and the value is handled as a scalar or an array further down.
                        AreaReference area = operandValue as AreaReference;
                        if (area != null)
                        {
                            sheet = mrd.GetSheets().FindByName(area.SheetName);
                            firstRow = area.Range.FirstRow;
                            firstColumn = area.Range.FirstColumn;
                            lastRow = area.Range.LastRow;
                            lastColumn = area.Range.LastColumn;
                        }

                        if (sheet != null)
                        {
                            CellRecordCollection records = sheet.GetCellRecords();
                            for (int row = firstRow; row <= lastRow; row++)
                            {
                                RowRecord rowRecord = records.GetRows().GetRow(row);
                                // A row without a row record contributes nothing. Hidden rows are
                                // skipped only for the 100-series codes.
                                if (rowRecord == null || (bIgnoreHidden && rowRecord.IsHidden()))
                                    continue;

                                for (int col = firstColumn; col <= lastColumn; col++)
                                {
                                    CellPositionInternal rangeCell = rowRecord.GetCell(col, true, false);
                                    if (rangeCell == null)
                                        continue;
                                    // nested subtotals are not counted again
                                    if (rangeCell.HasFormula() && rangeCell.GetFormula().StartsWith(b("", 12)))
                                        continue;

                                    object cellValue = GetCellValue(rangeCell);
                                    if (cellValue == null)
                                        continue;
                                    // An error value in any cell of the range stops the whole
                                    // subtotal and becomes its result.
                                    if (cellValue is ExtendedFormer)
                                        return cellValue;

                                    CollectSubtotalValue(cellValue, functionNum, values, ref count);
                                }
                            }
                            // A resolved range is fully consumed here, so it never reaches the
                            // scalar and array handling below.
                            continue;
                        }

                        if (operandValue is ExtendedFormer)
                            return operandValue;

                        // A value that CollectSubtotalValue accepts is finished. For codes 2 and 3
                        // that holds for every value, because those cases always return true.
                        if (CollectSubtotalValue(operandValue, functionNum, values, ref count))
                            continue;

                        double[][] numberRows = operandValue as double[][];
                        if (numberRows != null)
                        {
                            // The column count for every row comes from the first row, and null
                            // rows are skipped.
                            int columnCount = numberRows[0].Length;
                            for (int r = 0; r < numberRows.Length; r++)
                            {
                                if (numberRows[r] == null)
                                    continue;
                                for (int j = 0; j < columnCount; j++)
                                {
                                    values.Add(numberRows[r][j]);
                                }
                            }
                        }

                        System.Array arrValue = operandValue as System.Array;
                        if (arrValue != null)
                        {
                            // Each element is treated as a row array. Null items are skipped, and
                            // an error item ends the subtotal with that error.
                            for (int r = 0; r < arrValue.Length; r++)
                            {
                                System.Array rowValues = (System.Array)arrValue.GetValue(r);
                                for (int j = 0; j < rowValues.Length; j++)
                                {
                                    object item = rowValues.GetValue(j);
                                    if (item == null)
                                        continue;
                                    if (item is ExtendedFormer)
                                        return item;

                                    CollectSubtotalValue(item, functionNum, values, ref count);
                                }
                            }
                        }
                    }

                    // Codes 2 and 3 return only the counter. The collected numbers are used just
                    // for the other codes.
                    if (functionNum == 2 || functionNum == 3)
                        return (double)count;

                    // DateTime values were already turned into serial numbers when they were
                    // collected, so every entry can be converted to double.
                    double[] numbers = (double[])values.ToArray(typeof(double));
                    switch (functionNum)
                    {
                        case 1:
                            return StatisticFunctions.Average(numbers);
                        case 4:
                            return StatisticFunctions.Max(numbers);
                        case 5:
                            return StatisticFunctions.Min(numbers);
                        case 6:
                            return StatisticFunctions.Product(numbers);
                        case 7:
                            return StatisticFunctions.StDev(numbers);
                        case 8:
                            return StatisticFunctions.StDevP(numbers);
                        case 9:
                            return StatisticFunctions.Sum(numbers);
                        case 10:
                            return StatisticFunctions.Var(numbers);
                        case 11:
                            return StatisticFunctions.VarP(numbers);
                        default:
                            return ExtendedFormer.ErrorValue;
                    }
                }


                /// <summary>
                /// Sorts one scalar into the running totals and returns whether it was used. For
                /// code 2 it counts doubles and DateTimes, and for code 3 it counts any value. For
                /// other codes it adds doubles, and DateTimes as date serials, to the list. It
                /// returns false for anything else, such as text or booleans. The value must not be
                /// null, because its type is read directly.
                /// </summary>
                bool CollectSubtotalValue(object value, int functionNum, ArrayList values, ref int count)
                {
                    TypeCode typeCode = Type.GetTypeCode(value.GetType());
                    switch (functionNum)
                    {
                        case 2:
                            if (typeCode == TypeCode.Double || typeCode == TypeCode.DateTime)
                                count++;
                            return true;
                        case 3:
                            count++;
                            return true;
                    }

                    if (typeCode == TypeCode.Double)
                    {
                        values.Add(value);
                        return true;
                    }
                    if (typeCode == TypeCode.DateTime)
                    {
                        values.Add(DateConverter.ToSerial((DateTime)value, mrd.GetSettings().GetDateMode()));
                        return true;
                    }
                    return false;
                }


                /// <summary>
                /// Replaces occurrences of the second operand inside the text of the first operand
                /// with the third operand. An optional fourth operand picks a single occurrence to
                /// replace instead of all of them.
                /// </summary>
                object Substitute(Function expression, CellPositionInternal cell)
                {
                    object value = GetOperandValue((Function)expression.GetOperands()[0], cell);
                    // Each of the first three operands is reduced to a single value and then used
                    // as text through ToString.
                    value = ConvertOperandValue.ToSingleValue(value);
                    if (value is ExtendedFormer)
                        return value;
                    string text = value.ToString();

                    value = GetOperandValue((Function)expression.GetOperands()[1], cell);
                    value = ConvertOperandValue.ToSingleValue(value);
                    if (value is ExtendedFormer)
                        return value;
                    string oldText = value.ToString();

                    value = GetOperandValue((Function)expression.GetOperands()[2], cell);
                    value = ConvertOperandValue.ToSingleValue(value);
                    if (value is ExtendedFormer)
                        return value;
                    string newText = value.ToString();

                    if (expression.GetOperands().Count == 3)
                    {
                        // Without an instance number, an empty search text returns the original
                        // text. Any other search text replaces every occurrence.
                        if (oldText.Length == 0)
                            return text;
                        return text.Replace(oldText, newText);
                    }

                    value = GetOperandValue((Function)expression.GetOperands()[3], cell);
                    // A boolean instance number is rejected before numeric conversion.
                    if (value is bool)
                        return ExtendedFormer.ErrorValue;

                    value = ConvertOperandValue.ConvertValue(value, mrd.GetSettings().GetDateMode());
                    if (value is ExtendedFormer)
                        return value;

                    // The instance number is truncated, so 2.9 selects the second occurrence. Zero
                    // or a negative number gives ErrorValue.
                    int instanceNum = (int)FormulaConvert.ToDouble(value);
                    if (instanceNum <= 0)
                        return ExtendedFormer.ErrorValue;

                    int index = 0;
                    // Each search starts just past the previous match, so matches never overlap.
                    // For example, "aaa" with "aa" finds one match at 0, the next search from 2
                    // fails, and the text comes back unchanged.
                    for (int found = 0; found < instanceNum; found++)
                    {
                        int position = text.IndexOf(oldText, index);
                        if (position == -1)
                            return text;
                        index = position + oldText.Length;
                    }

                    // After the loop, index points just past the chosen match. For "a-b-c", "-",
                    // "+" and instance 2, the matches are at 1 and 3, index is 4, and the result
                    // is "a-b" + "+" + "c" = "a-b+c".
                    return text.Substring(0, index - oldText.Length) + newText + text.Substring(index);
                }
    }
}
