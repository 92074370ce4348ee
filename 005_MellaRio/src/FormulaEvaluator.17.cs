using System;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Evaluates argument nodes through zuw, reads range values through one zuu overload and
    /// resolves single cells through the other.
    /// </summary>
    private EvaluationContext context;
    private WorkbookContext workbookContext;

    internal FormulaEvaluator(EvaluationContext workbook, WorkbookContext ctWorkbook)
    {
        this.context = workbook;
        this.workbookContext = ctWorkbook;
    }

    /// <summary>
    /// Element 0 of expression.qqs() is the value to find, element 1 the range or array to search,
    /// and an optional element 2 the match mode. The result is a 1-based position as a double, an
    /// ErrorValue, or an array of positions when the lookup value is itself an array.
    /// </summary>
    internal object Evaluate(ByteWriter3 expression, Cell3 book)
    {
        object lookupVal = this.context.zuw((ByteWriter3)expression.qqs()[0], book);
        // An empty lookup value is searched as the number 0, so Match never receives null.
        if (lookupVal == null)
        {
            lookupVal = 0d;
        }
        if (lookupVal is ErrorValue)
        {
            return lookupVal;
        }

        // With only two elements the mode stays 1, the ascending approximate search.
        int multiply = 1;
        if (expression.qqs().Count == 3)
        {
            object compareType = CellValueHelper.ParseCurrencyOrDate(this.context.zuw((ByteWriter3)expression.qqs()[2], book), this.workbookContext.aemp().yuc());
            // A mode that does not parse to a double is handed back unchanged as the result.
            if (!(compareType is double))
            {
                return compareType;
            }
            // The cast truncates toward zero and the sign then clamps the mode to -1, 0 or 1; for
            // example 2.7 becomes 2 and then 1, while -0.5 becomes 0, an exact search.
            multiply = (int)(double)compareType;
            if (multiply < 0)
            {
                multiply = -1;
            }
            else if (multiply > 0)
            {
                multiply = 1;
            }
        }

        int firstRow;
        int lastRow;
        int firstColumn;
        int lastColumn;
        object[][] array;
        object expressionObj = this.context.zuw((ByteWriter3)expression.qqs()[1], book);

        if (expressionObj is RangeReference)
        {
            RangeReference rangeEx = (RangeReference)expressionObj;
            WorksheetRecord sheet = this.workbookContext.aemy().sru(rangeEx.azvd);
            // The bounds are sheet coordinates, but Match only uses their differences, so returned
            // positions count from the range's top-left cell.
            firstRow = rangeEx.azvf.adcy;
            firstColumn = rangeEx.azvf.adda;
            lastRow = rangeEx.azvf.adcz;
            int rowCount = sheet.GetCellTable().afow();
            // A row count of -1 from the sheet's cell table ends the lookup with #N/A before any
            // values are read.
            if (rowCount == -1)
            {
                return ErrorValue.NotAvailable;
            }
            lastColumn = rangeEx.azvf.addb;
            int sheetIndex = sheet.GetItemCountValue();
            array = (object[][])this.context.zuu(sheetIndex, firstRow, firstColumn, lastRow, lastColumn, true, true).aabz;
        }
        else if (expressionObj is object[][])
        {
            // A literal array is searched whole, with its first row setting the column count.
            array = (object[][])expressionObj;
            firstRow = 0;
            lastRow = array.Length - 1;
            firstColumn = 0;
            lastColumn = array[0].Length - 1;
        }
        else
        {
            return ErrorValue.NotAvailable;
        }

        return this.Match(lookupVal, array, firstRow, lastRow, firstColumn, lastColumn, multiply);
    }

    /// <summary>
    /// True when every element from firstCellToLookIn to lastCellToLookIn inclusive is null; a
    /// start past the end also gives true.
    /// </summary>
    private bool IsEmptyRange(object[] doubleArray, int firstCellToLookIn, int lastCellToLookIn)
    {
        for (; firstCellToLookIn <= lastCellToLookIn; firstCellToLookIn++)
        {
            if (doubleArray[firstCellToLookIn] != null)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Picks the search line and dispatches on the lookup value's type, then turns the 0-based
    /// index into a 1-based position. A range spanning several rows is searched down its first
    /// column at positions 0 to last - first; only a single row spanning several columns is
    /// searched across row 0. For B2:F2 the row bounds are equal and the columns differ, so
    /// positions 0 to 4 of row 0 are scanned and a hit at index 2 returns 3.
    /// </summary>
    private object Match(object current, object[][] rangeArray, int first, int last, int firstColumnRef, int lastColumnRef, int multiply)
    {
        bool isColumn = true;
        int fixedIndex = 0;
        int start = 0;
        int length = last - first;
        if (first == last)
        {
            isColumn = lastColumnRef == firstColumnRef;
            if (!isColumn)
            {
                fixedIndex = 0;
                start = 0;
                length = lastColumnRef - firstColumnRef;
            }
        }

        object outputObject = ErrorValue.Value;
        switch (Type.GetTypeCode(current.GetType()))
        {
            case TypeCode.Double:
                outputObject = this.FindNumber((double)current, rangeArray, start, length, fixedIndex, isColumn, multiply);
                break;

            case TypeCode.DateTime:
                outputObject = this.FindNumber(DateConverter3.atxt((DateTime)current, this.workbookContext.aemp().yuc()), rangeArray, start, length, fixedIndex, isColumn, multiply);
                break;

            case TypeCode.String:
                outputObject = this.FindString((string)current, rangeArray, start, length, fixedIndex, isColumn, multiply);
                break;

            default:
                // Values that are neither number, date, string nor array fall through to a search
                // on their ToString text.
                if (current is Array)
                {
                    // an array of lookup values gives an array of positions
                    Array sourceArray = (Array)current;
                    object[][] returnArray = new object[sourceArray.Length][];
                    for (int rowIndex = 0; rowIndex < sourceArray.Length; rowIndex++)
                    {
                        Array columnArrayItem = (Array)sourceArray.GetValue(rowIndex);
                        if (columnArrayItem == null)
                        {
                            continue;
                        }
                        returnArray[rowIndex] = new object[columnArrayItem.Length];
                        for (int columnIndex = 0; columnIndex < columnArrayItem.Length; columnIndex++)
                        {
                            object itemObject = columnArrayItem.GetValue(columnIndex);
                            if (itemObject == null)
                            {
                                continue;
                            }
                            switch (Type.GetTypeCode(itemObject.GetType()))
                            {
                                case TypeCode.Double:
                                    outputObject = this.FindNumber((double)itemObject, rangeArray, start, length, fixedIndex, isColumn, multiply);
                                    break;
                                case TypeCode.DateTime:
                                    outputObject = this.FindNumber(DateConverter3.atxt((DateTime)itemObject, this.workbookContext.aemp().yuc()), rangeArray, start, length, fixedIndex, isColumn, multiply);
                                    break;
                                case TypeCode.String:
                                    outputObject = this.FindString((string)itemObject, rangeArray, start, length, fixedIndex, isColumn, multiply);
                                    break;
                                default:
                                    outputObject = this.FindString(itemObject.ToString(), rangeArray, start, length, fixedIndex, isColumn, multiply);
                                    break;
                            }
                            // The first item whose search does not yield a double stops the whole
                            // array, and that result becomes the function's result.
                            if (!(outputObject is double))
                            {
                                return outputObject;
                            }
                            returnArray[rowIndex][columnIndex] = (double)outputObject + 1d;
                        }
                    }
                    return returnArray;
                }
                outputObject = this.FindString(current.ToString(), rangeArray, start, length, fixedIndex, isColumn, multiply);
                break;
        }

        if (outputObject is double)
        {
            return (double)outputObject + 1d;
        }
        return outputObject;
    }

    /// <summary>
    /// In column mode position picks the row and fixedIndex the item; in row mode it is the
    /// reverse. A missing row reads as null.
    /// </summary>
    private object GetValueAt(object[][] rangeArray, int position, int fixedIndex, bool isColumn)
    {
        object[] line = isColumn ? rangeArray[position] : rangeArray[fixedIndex];
        if (line == null)
        {
            return null;
        }
        int itemIndex = isColumn ? fixedIndex : position;
        object value = line[itemIndex];
        if (value is Cell3)
        {
            // The resolved value is written back into the array, so later probes, including
            // repeated binary search probes, reuse it; the caller's array changes in place.
            value = this.context.zuu((Cell3)value);
            line[itemIndex] = value;
        }
        return value;
    }

    /// <summary>
    /// Returns a 0-based index as a double or #N/A. Mode 0 is a linear exact search; modes 1 and -1
    /// are a binary search that assumes the line is sorted ascending or descending.
    /// </summary>
    private object FindString(string lookupValue, object[][] rangeArray, int first, int last, int fixedIndex, bool isColumn, int multiply)
    {
        int index = -1;
        string lookupText = lookupValue.ToUpper();

        if (multiply == 0)
        {
            // The exact search compares the original lookupValue through alwz with its flag set;
            // the first item giving 0 wins.
            for (int position = first; position <= last; position++)
            {
                object current = this.GetValueAt(rangeArray, position, fixedIndex, isColumn);
                if (current != null && BinaryReaderHelper.alwz(lookupValue, current.ToString(), true) == 0)
                {
                    return (double)position;
                }
            }
            return ErrorValue.NotAvailable;
        }

        if (multiply != 1 && multiply != -1)
        {
            return ErrorValue.NotAvailable;
        }

        while (first <= last)
        {
            int middle = (first + last) / 2;
            object current = this.GetValueAt(rangeArray, middle, fixedIndex, isColumn);
            // A null middle cannot be ordered, so the right half is searched first and then the
            // left. If the left half also fails, any candidate already recorded in this call is
            // returned.
            if (current == null)
            {
                object result = this.FindString(lookupText, rangeArray, middle + 1, last, fixedIndex, isColumn, multiply);
                if (!(result is ErrorValue))
                {
                    return result;
                }
                object leftResult = this.FindString(lookupText, rangeArray, first, middle - 1, fixedIndex, isColumn, multiply);
                if (leftResult is ErrorValue && index != -1)
                {
                    return (double)index;
                }
                return leftResult;
            }

            // string.CompareTo is culture-sensitive, so on the upper-cased texts case is ignored
            // but culture ordering applies.
            int comparedNum = lookupText.CompareTo(current.ToString().ToUpper());
            if (comparedNum == 0)
            {
                // take the last of equal neighbouring entries
                index = middle;
                for (int next = middle + 1; next <= last; next++)
                {
                    object nextValue = this.GetValueAt(rangeArray, next, fixedIndex, isColumn);
                    if (nextValue == null)
                    {
                        continue;
                    }
                    if (nextValue.ToString().ToUpper() != lookupText)
                    {
                        return (double)index;
                    }
                    index = next;
                }
                return (double)index;
            }

            // Ascending mode records middle and moves right while the lookup is greater, keeping
            // the largest entry below it. Descending mode does this while the lookup is smaller.
            // Example: ascending "A","C","E" with lookup "D": middle 1 "C" is below, so index 1
            // and first 2. Middle 2 "E" is above, so last 1. The loop ends returning 1, which
            // Match reports as 2.
            bool moveForward = multiply == 1 ? comparedNum > 0 : comparedNum < 0;
            if (moveForward)
            {
                index = middle;
                first = middle + 1;
            }
            else
            {
                last = middle - 1;
            }
        }

        if (index == -1)
        {
            return ErrorValue.NotAvailable;
        }
        return (double)index;
    }

    /// <summary>
    /// A single linear pass that skips anything not a double; unlike FindString, the ordered modes
    /// also scan linearly and stop at the first item past the lookup.
    /// </summary>
    private object FindNumber(double lookupValue, object[][] rangeObj, int first, int last, int fixedIndex, bool isColumn, int multiply)
    {
        int index = -1;
        for (int position = first; position <= last; position++)
        {
            object current = this.GetValueAt(rangeObj, position, fixedIndex, isColumn);
            if (!(current is double))
            {
                continue;
            }
            double thisDouble = (double)current;

            // No nonzero double difference is smaller than double.Epsilon, so only exactly equal
            // values match.
            if (Math.Abs(lookupValue - thisDouble) < double.Epsilon)
            {
                // Exact and descending modes return the first equal item; only ascending mode
                // continues to the last one in the run.
                if (multiply != 1)
                {
                    return (double)position;
                }
                // take the last of equal neighbouring entries
                index = position;
                for (int next = position + 1; next <= last; next++)
                {
                    object nextValue = this.GetValueAt(rangeObj, next, fixedIndex, isColumn);
                    if (!(nextValue is double))
                    {
                        continue;
                    }
                    if (!(Math.Abs(lookupValue - (double)nextValue) < double.Epsilon))
                    {
                        return (double)index;
                    }
                    index = next;
                }
                return (double)index;
            }

            // Each item not above the lookup becomes the candidate until the first larger item.
            // For 1, 3, 5 with lookup 4, the candidate is 1 when 5 is reached, so Match returns 2.
            // A first item already above the lookup gives #N/A.
            if (multiply == 1)
            {
                if (lookupValue < thisDouble)
                {
                    if (index == -1)
                    {
                        return ErrorValue.NotAvailable;
                    }
                    return (double)index;
                }
                index = position;
            }
            else if (multiply == -1)
            {
                // For 9, 6, 2 with lookup 5, the scan stops at 2 with candidate 1.
                if (lookupValue > thisDouble)
                {
                    if (index == -1)
                    {
                        return ErrorValue.NotAvailable;
                    }
                    return (double)index;
                }
                index = position;
            }
        }

        // In an ordered mode, reaching the end returns the last candidate, as when every number is
        // below an ascending lookup.
        if (multiply == 0 || index == -1)
        {
            return ErrorValue.NotAvailable;
        }
        return (double)index;
    }
}
