/*
 * Implements single-purpose formula functions that each take the evaluated argument list and
 * return either a boxed result or a FormulaException, so callers must check the result's type.
 * ResolveErrorCode turns a text key or an error value into a code from 1 to 7. CoerceArgument and
 * GetArgumentTypeCode convert or classify one value, and CountValues counts blanks. LargeNumber
 * and SmallNumber pick the k-th largest or smallest number. The only shared state is the keyword
 * dictionary that ResolveErrorCode builds on its first call and stores in
 * FormulaKeywordTables.OperatorIds.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Formula.Operations;


internal partial class MathFunctions
{
    /// <summary>
    /// Expects exactly one argument. A string is looked up in the keyword table, and an error value
    /// is mapped from its ErrorType. Both paths give codes 1 to 7. A string not found in the table
    /// falls through to the single-argument branch below and gets an Unknown error rather than a
    /// code.
    /// </summary>
    private object ResolveErrorCode(ArrayList args, bool flag)
    {
        if (args.Count == 1 && args[0] is string)
        {
            string text = (string)args[0];
            // The table is built only when the field is null and is then reused by every later
            // call. The dictionary is assigned to the field only after all fourteen entries are
            // added.
            if (FormulaKeywordTables.OperatorIds == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(14)
				{
					{
						HeaderClickEventHandler.b("Xßóå", 13),
						0
					},
					{
						HeaderClickEventHandler.b("ßíÞê", 13),
						1
					},
					{
						HeaderClickEventHandler.b("£êé", 13),
						2
					},
					{
						HeaderClickEventHandler.b("Ü×Ø", 13),
						3
					},
					{
						HeaderClickEventHandler.b("#", 13),
						4
					},
					{
						HeaderClickEventHandler.b("5", 13),
						5
					},
					{
						HeaderClickEventHandler.b("G", 13),
						6
					},
					{
						HeaderClickEventHandler.b("BHD\u0002", 13),
						7
					},
					{
						HeaderClickEventHandler.b("\u0001\b\t\0", 13),
						8
					},
					{
						HeaderClickEventHandler.b("\u0007\n\0\0\u000b", 13),
						9
					},
					{
						HeaderClickEventHandler.b("\u0001", 13),
						10
					},
					{
						HeaderClickEventHandler.b("\"", 13),
						11
					},
					{
						HeaderClickEventHandler.b("Cg", 13),
						12
					},
					{
						HeaderClickEventHandler.b("Pem", 13),
						13
					}
				};
                FormulaKeywordTables.OperatorIds = dictionary;
            }
            int num;
            if (FormulaKeywordTables.OperatorIds.TryGetValue(text, out num))
            {
                // The fourteen keys come in pairs, and each pair gives one code. For example, ids
                // 4 and 5 both return 3, and ids 12 and 13 both return 7.
                switch (num)
                {
                    case 0:
                        return 1;
                    case 1:
                        return 1;
                    case 2:
                        return 2;
                    case 3:
                        return 2;
                    case 4:
                        return 3;
                    case 5:
                        return 3;
                    case 6:
                        return 4;
                    case 7:
                        return 4;
                    case 8:
                        return 5;
                    case 9:
                        return 5;
                    case 10:
                        return 6;
                    case 11:
                        return 6;
                    case 12:
                        return 7;
                    case 13:
                        return 7;
                }
            }
        }
        if (args.Count == 1)
        {
            // This switch gives the same codes as the keyword table, so an error value and its
            // matching text key give the same number. An ErrorType not listed here, like any other
            // single argument, falls through to the Unknown error.
            if (args[0] is FormulaException)
            {
                FormulaException formulaError = (FormulaException)args[0];
                FormulaErrorType errorType = formulaError.ErrorType;
                switch (errorType)
                {
                    case Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Zero:
                        return 2;
                    case Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name:
                        return 5;
                    case Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name1:
                        return 5;
                    case Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.IsNull:
                        return 1;
                    case Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum:
                        return 6;
                    case Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef:
                        return 4;
                    case Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue:
                        return 3;
                    case Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Unknown:
                        return 7;
                }
            }
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Unknown, "");
        }
        // Reached when the argument count is not one, including when it is zero.
        return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b("¡ÍÎ", 13));
    }

    /// <summary>
    /// Converts one argument to a number where it can. Numbers and error values pass through
    /// unchanged, booleans become 1 or 0, and dates become serial numbers. Anything else, such as a
    /// string, null or array, becomes 0 rather than an error.
    /// </summary>
    private object CoerceArgument(ArrayList args, bool flag)
    {
        if (args.Count != 1)
        {
            // Any count other than one is a CellValue error.
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 7));
        }
        if (args[0] is int)
        {
            return args[0];
        }
        if (args[0] is double)
        {
            return args[0];
        }
        if (args[0] is FormulaException)
        {
            return args[0];
        }
        if (args[0] is bool)
        {
            bool value = (bool)args[0];
            if (value)
            {
                return 1;
            }
            return 0;
        }
        else
        {
            if (args[0] is DateTime)
            {
                // The false flag is passed as is to SerialNumberFromDate.
                return SerialNumberFromDate((DateTime)args[0], false);
            }
            return 0;
        }
    }

    /// <summary>
    /// Never returns a value, only an error. An empty list gives an Unknown error, and any
    /// non-empty list gives a CellValue error.
    /// </summary>
    private object ValidateArgumentCount(ArrayList args, bool flag)
    {
        if (args.Count == 0)
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Unknown, "");
        }
        return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b("9ÆÕ", 7));
    }

    /// <summary>
    /// Returns a bit-style type code for one argument: 1 for numbers, 2 for text, 4 for booleans,
    /// 16 for errors and 64 for arrays. The order of the checks matters only in that each type
    /// matches one branch.
    /// </summary>
    private object GetArgumentTypeCode(ArrayList args, bool flag)
    {
        if (args.Count == 1)
        {
            if (args[0] is int)
            {
                return 1;
            }
            if (args[0] is double)
            {
                return 1;
            }
            if (args[0] is string)
            {
                return 2;
            }
            if (args[0] is FormulaException)
            {
                return 16;
            }
            // Dates report 1, the same as numbers, so callers cannot tell them apart by this code.
            if (args[0] is DateTime)
            {
                return 1;
            }
            if (args[0] is bool)
            {
                return 4;
            }
            if (args[0] is Array)
            {
                return 64;
            }
            // Any other value, including null, also reports 1.
            return 1;
        }
        // A count other than one is a CellValue error.
        return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 11));
    }

    /// <summary>
    /// Counts blank values, meaning null or the empty string, across every argument. Arrays are
    /// searched one level deep. For example, the arguments null, "", 3 and {null, "x", ""} give 4.
    /// An array nested inside an array is neither null nor a string, so it is not counted.
    /// </summary>
    private object CountValues(ArrayList args, bool flag)
    {
        // Calling with no arguments is an error rather than a count of zero.
        if (args.Count == 0)
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b("G\u007f\ngF\u007fOW?g\u007f\\;d", 2));
        }
        int num = 0;
        foreach (object current in args)
        {
            if (current is Array)
            {
                Array array = (Array)current;
                foreach (object obj in array)
                {
                    if (obj == null)
                    {
                        num++;
                    }
                    else if (obj is string && (string)obj == "")
                    {
                        num++;
                    }
                }
            }
            else if (current == null)
            {
                num++;
            }
            else if (current is string && (string)current == "")
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// Returns the k-th largest number, where args[0] holds the data and args[1] holds k. For
    /// example, {3, 1, 4, 1, 5} with k = 2 sorts to {1, 1, 3, 4, 5} and returns the element at
    /// index 5 - 2 = 3, which is 4. The result is always a boxed double.
    /// </summary>
    private object LargeNumber(ArrayList args, bool flag)
    {
        if (args.Count != 2)
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b("G\"H\"IDB\"F", 5));
        }
        int num;
        if (args[1] is double)
        {
            num = (int)(double)args[1];
            // A fractional k is rejected rather than rounded. For example, 2.5 truncates to 2,
            // which differs from 2.5, so the result is ErrNum.
            if ((double)num != (double)args[1])
            {
                return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b("IDADA", 5));
            }
        }
        else if (args[1] is int)
        {
            num = (int)args[1];
        }
        else
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b("IDADA", 5));
        }
        // Only int and double values are collected, all converted to double. Strings, booleans,
        // nulls and errors inside the data are skipped, and a non-array, non-number first argument
        // leaves the list empty.
        ArrayList arrayList = new ArrayList();
        object current = args[0];
        if (current is Array)
        {
            Array array = (Array)current;
            foreach (object obj in array)
            {
                if (obj is double || obj is int)
                {
                    arrayList.Add(((IConvertible)obj).ToDouble(CultureInfo.InvariantCulture));
                }
            }
        }
        else if (current is double)
        {
            arrayList.Add(((IConvertible)current).ToDouble(CultureInfo.InvariantCulture));
        }
        else if (current is int)
        {
            arrayList.Add(((IConvertible)current).ToDouble(CultureInfo.InvariantCulture));
        }
        // These range checks run after collection because the upper bound depends on how many
        // numbers were found. An empty list therefore rejects every k.
        if (num < 1)
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b("IDADA", 5));
        }
        if (num > arrayList.Count)
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b("IDADA", 5));
        }
        // ArrayList.Sort orders the boxed doubles ascending, so the k-th largest sits k places
        // from the end.
        arrayList.Sort();
        return arrayList[arrayList.Count - num];
    }

    /// <summary>
    /// Mirrors LargeNumber but returns the k-th smallest number, with the same checks on k and the
    /// same filtering of the data.
    /// </summary>
    private object SmallNumber(ArrayList args, bool flag)
    {
        if (args.Count != 2)
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b("G\"H\"IDB\"F", 15));
        }
        int num;
        if (args[1] is double)
        {
            num = (int)(double)args[1];
            if ((double)num != (double)args[1])
            {
                return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b("IDADA", 15));
            }
        }
        else if (args[1] is int)
        {
            num = (int)args[1];
        }
        else
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b("IDADA", 15));
        }
        ArrayList arrayList = new ArrayList();
        object current = args[0];
        if (current is Array)
        {
            Array array = (Array)current;
            foreach (object obj in array)
            {
                if (obj is double || obj is int)
                {
                    arrayList.Add(((IConvertible)obj).ToDouble(CultureInfo.InvariantCulture));
                }
            }
        }
        else if (current is double)
        {
            arrayList.Add(((IConvertible)current).ToDouble(CultureInfo.InvariantCulture));
        }
        else if (current is int)
        {
            arrayList.Add(((IConvertible)current).ToDouble(CultureInfo.InvariantCulture));
        }
        if (num < 1)
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b("IDADA", 15));
        }
        if (num > arrayList.Count)
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b("IDADA", 15));
        }
        arrayList.Sort();
        // The list is sorted ascending, so k = 1 gives the smallest. For example, {3, 1, 4, 1, 5}
        // with k = 2 returns the element at index 1, which is 1.
        return arrayList[num - 1];
    }
}
