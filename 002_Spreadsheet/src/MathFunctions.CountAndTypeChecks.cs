/*
 * Implements formula functions that count non-empty arguments, test the type or error kind of one
 * argument, and build or check cell reference text. Each method takes the evaluated argument list
 * and returns either a result or a FormulaException value rather than throwing, so callers must
 * check the returned object's type. The two reference methods share CellReferenceResolver, and
 * both keep to a grid of 65536 rows by 256 columns.
 */
using System;
using System.Collections;
using Spire.Spreadsheet.Forms.Formula.Operations;
using Spire.Spreadsheet.Forms;

internal partial class MathFunctions
    {
        #region Custom Function:CountNonEmptyText
        /// <summary>
        /// Counts arguments that are neither null nor an empty string, and counts inside arrays one
        /// level deep. For example, ("a", "", null, {1, "", 2}) gives 1 + 2 = 3. An empty array
        /// adds nothing, a string of spaces counts, and an array nested in an array counts as one
        /// item.
        /// </summary>
        private object CountNonEmptyText(ArrayList arr_parameters, bool ename)
        {
            // Calling it with no arguments is a CellValue error, not a count of zero.
            if (arr_parameters.Count == 0)//参数个数确定
            {
                return new FormulaException(FormulaErrorType.CellValue,  "#错误#");
            }
            int count = 0;
            // The enumerators are walked by hand and disposed in finally blocks, which is what
            // foreach would do.
            IEnumerator outerEnumerator = arr_parameters.GetEnumerator();
            try
            {
                while (outerEnumerator.MoveNext())
                {
                    object item = outerEnumerator.Current;
                    if (item == null ||
                       item is string && ((string)item).Length <= 0)
                    {
                        continue;
                    }
                    // An array stands for its elements, so the array itself is never counted.
                    if (item is System.Array)
                    {
                        IEnumerator innerEnumerator = ((System.Array)item).GetEnumerator();
                        try
                        {
                            while (innerEnumerator.MoveNext())
                            {
                                object current = innerEnumerator.Current;
                                if (current == null ||
                                    current is string && ((string)current).Length <= 0)
                                {
                                    continue;
                                }
                                count++;
                            }
                            // This skips the count++ below so the array is not counted in addition
                            // to its elements.
                            continue;
                        }
                        finally
                        {
                            System.IDisposable innerDisposable = innerEnumerator as System.IDisposable;
                            if (innerDisposable != null)
                            {
                                innerDisposable.Dispose();
                            }
                        }
                    }
                    count++;
                }

            }
            finally
            {
                System.IDisposable outerDisposable = outerEnumerator as System.IDisposable;
                if (outerDisposable != null)
                {
                    outerDisposable.Dispose();
                }
            }
            return count;
        }
        #endregion 
        #region Custom Function:ValidateErrorMatch
        /// <summary>
        /// Returns true only for an error of the six types listed below. It returns false for any
        /// other error type and for any value that is not an error.
        /// </summary>
        private object ValidateErrorMatch(ArrayList arr_parameters, bool ename)
        {
            // Any argument count other than one is a CellValue error.
            if (arr_parameters.Count == 1)//参数个数确定
            {
                object value = arr_parameters[0];
                if (value is FormulaException)
                {
                    FormulaErrorType errorType = ((FormulaException)value).ErrorType;
                    switch (errorType)
                    {
                        case FormulaErrorType.ErrRef:
                        case FormulaErrorType.Name:
                        case FormulaErrorType.Zero:
                        case FormulaErrorType.ErrNum:
                        case FormulaErrorType.CellValue:
                        case FormulaErrorType.IsNull:
                        return true;
                    }
                }
                return false;
            }
            return new FormulaException(FormulaErrorType.CellValue,  "#错误#");
        }
        #endregion 
        #region Custom Function:IsErrorArgument
        /// <summary>
        /// Any FormulaException counts, whatever its ErrorType.
        /// </summary>
        private object IsErrorArgument(System.Collections.ArrayList arr_parameters, bool ename)
        {
            if (arr_parameters.Count == 1)//参数个数确定
            {
                if (!(arr_parameters[0] is FormulaException))
                {
                    return false;
                }
                return true;
            }
            return new FormulaException(FormulaErrorType.CellValue,  "#错误#");
        }
        #endregion
        #region Custom Function:IsKnownError
        /// <summary>
        /// True only for an error whose type is Unknown. Every other error type, and any non-error
        /// value, gives false.
        /// </summary>
        private object IsKnownError(System.Collections.ArrayList arr_parameters, bool ename)
        {
            if (arr_parameters.Count == 1)//参数个数确定
            {
                object obj_value = arr_parameters[0];
                if (obj_value is FormulaException && ((FormulaException)obj_value).ErrorType == FormulaErrorType.Unknown)
                {
                    return true;
                }
                return false;
            }
            return new FormulaException(FormulaErrorType.CellValue,  "#错误#");
        }
        #endregion 
        #region Custom Function:EvaluateBoolean
        /// <summary>
        /// Returns a bool argument unchanged, so false stays false. Any other value, including a
        /// number or the text "TRUE", gives false.
        /// </summary>
        private object EvaluateBoolean(ArrayList arr_parameters, bool ename)
        {
            if (arr_parameters.Count == 1)
            {
                object o = arr_parameters[0];
                if (o is bool)
                {
                    return o;
                }
                return false;
            }
            return new FormulaException(FormulaErrorType.CellValue,  "#错误#");
        }
        #endregion 
        #region Custom Function:IsText
        /// <summary>
        /// Null is not a string, so an empty cell passed as null gives false here and true in
        /// IsNotText.
        /// </summary>
        private object IsText(ArrayList arr_parameters, bool ename)
        {
            if (arr_parameters.Count == 1)//参数个数确定
            {
                if (!(arr_parameters[0] is string))
                {
                    return false;
                }
                return true;
            }
            return new FormulaException(FormulaErrorType.CellValue,  "#错误#");
        }
        #endregion 
        #region Custom Function:IsNumberOrDate
        private object IsNumberOrDate(ArrayList arr_parameters, bool ename)
        {
            if (arr_parameters.Count == 1)
            {
                object value = arr_parameters[0];
                // Only boxed int, double and DateTime count. A boxed long, float or decimal gives
                // false.
                if (value is int || value is double || value is DateTime)
                {
                    return true;
                }
                return false;
            }
            return new FormulaException(FormulaErrorType.CellValue,  "#错误#");
        }
        #endregion 
        #region Custom Function:IsNotText
        /// <summary>
        /// Exact inverse of IsText for a single argument. Any other argument count gives the same
        /// error IsText returns.
        /// </summary>
        private object IsNotText(ArrayList arr_parameters, bool ename)
        {
            if (arr_parameters.Count == 1)//参数个数确定
            {
                if (!(arr_parameters[0] is string))
                {
                    return true;
                }
                return false;
            }
            return new FormulaException(FormulaErrorType.CellValue, "#错误#");
        }
        #endregion 
        #region Custom Function:BuildRangeText
        /// <summary>
        /// Builds reference text from a 1-based row and column. Optional arguments, in order, are
        /// an absolute mode from 1 to 8, a bool flag that must be true, and a prefix string. A
        /// non-int row, column or mode is a Name error, and every other rejection is a CellValue
        /// error.
        /// </summary>
        private object BuildRangeText(ArrayList arr_parameters, bool ename)
        {
            if (arr_parameters.Count < 2 || arr_parameters.Count > 5)//参数个数确定
            {
                return new FormulaException(FormulaErrorType.CellValue, "#错误#");
            }
            if (!(arr_parameters[0] is int) || !(arr_parameters[1] is int))
            {
                return new FormulaException(FormulaErrorType.Name, "#错误#");
            }
            int row = (int)arr_parameters[0];
            int column = (int)arr_parameters[1];
            // The limits are inclusive, so row 65536 and column 256 are accepted.
            if (row < 1 || row > 65536 || column < 1 || column > 256)
            {
                return new FormulaException(FormulaErrorType.CellValue, "#错误#");
            }
            bool absoluteRow = true;
            bool absoluteColumn = true;
            if (arr_parameters.Count > 2)
            {
                if (!(arr_parameters[2] is int))
                {
                    return new FormulaException(FormulaErrorType.Name, "#错误#");
                }
                int absoluteMode = (int)arr_parameters[2];
                if (absoluteMode < 1 || absoluteMode > 8)
                {
                    return new FormulaException(FormulaErrorType.CellValue, "#错误#");
                }
                // Modes 5 to 8 act like 1 to 4. Mode 1 keeps both parts absolute, 2 makes only the
                // column relative, 3 makes only the row relative, and 4 makes both relative. For
                // example, mode 7 gives 7 % 4 = 3, which is a relative row and an absolute column.
                switch (absoluteMode % 4)
                {
                    case 0:
                        absoluteColumn = false;
                        absoluteRow = false;
                        break;
                    case 2:
                        absoluteColumn = false;
                        break;
                    case 3:
                        absoluteRow = false;
                        break;
                }
            }
            if (arr_parameters.Count > 3)
            {
                // Only a literal true is accepted here. False or any non-bool ends with an error,
                // so this method never builds the other reference style.
                if (!(arr_parameters[3] is bool) || !(bool)arr_parameters[3])
                {
                    return new FormulaException(FormulaErrorType.CellValue, "#错误#");
                }
            }
            if (arr_parameters.Count > 4 && !(arr_parameters[4] is string))
            {
                return new FormulaException(FormulaErrorType.CellValue, "#错误#");
            }
            // The resolver takes zero-based indices, column first. Row 3, column 2 becomes column
            // 1, row 2.
            row--;
            column--;
            CellReferenceResolver resolver = new CellReferenceResolver();
            string text = resolver.FormatCellName(column, row, absoluteColumn, absoluteRow);
            // With a fifth argument, the prefix goes in front of the cell text, joined by the
            // separator this call returns.
            if (arr_parameters.Count == 5)
            {
                text = (string)arr_parameters[4] + Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 5) + text;
            }
            return text;
        }
        #endregion
        #region Custom Function:TryParseReference
        /// <summary>
        /// Accepts exactly one string that the resolver can parse as a reference, and returns 1 on
        /// success rather than the parsed location.
        /// </summary>
        private object TryParseReference(ArrayList arr_parameters, bool ename)
        {
            if (arr_parameters.Count != 1)//参数个数确定
            {
                return new FormulaException(FormulaErrorType.CellValue, "#错误#");
            }
            if (!(arr_parameters[0] is string))
            {
                return new FormulaException(FormulaErrorType.Name, "#错误#");
            }
            string text = (string)arr_parameters[0];
            CellReferenceResolver resolver = new CellReferenceResolver();
            int firstValue, secondValue, column, row;
            string prefix;
            if (!resolver.TryParseReference(text, out firstValue, out secondValue, out column, out row, out prefix))
            {
                return new FormulaException(FormulaErrorType.Name, "#错误#");
            }
            // These bounds equal the largest zero-based indices BuildRangeText can produce after
            // decrementing, 65535 for rows and 255 for columns.
            if (row > 65535 || column > 255)
            {
                return new FormulaException(FormulaErrorType.CellValue, "#错误#");
            }
            return 1;
        }
        #endregion 

    }
