/*
 * Converts attribute strings from shape XML into spreadsheet enum values and cell-range addresses.
 * Data-type and comparison-operator names are looked up in dictionaries that map each accepted
 * string to an integer code, after FlushSTNameSpace is called, and that code is switched onto an
 * enum value. Filter conditions use a third dictionary without that call, while alert styles and
 * conditional-format types switch directly on the literal text. ParseAddressList splits a
 * space-separated list and passes each piece to ParseAddress, which produces zero-based column and
 * row bounds. Unknown input usually throws ArgumentOutOfRangeException, but ParseAddress and
 * ParseConditionalFormatType return fallback values instead.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

#region converting enums

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Maps a data-type name to CellDataType through the integer code stored for it in _csconvers.
    /// A name missing from the dictionary, or a code outside 0 to 7, throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private CellDataType ParseCellDataType(string str)
    {
        if (str == null)
            throw new ArgumentNullException("str");
        // An empty string is rejected with ArgumentNullException, the same exception used for
        // null.
        if (str == string.Empty)
            throw new ArgumentNullException("str");

        // Called before every read of _csconvers in this method, so keep it ahead of the
        // ContainsKey check.
        FlushSTNameSpace();
        if (!_csconvers.ContainsKey(str))
            throw new ArgumentOutOfRangeException("str");

        // The codes are positions in this switch, so the dictionary values and these cases must
        // stay in step; for example, a string stored with code 4 yields CellDataType.Any.
        switch (_csconvers[str])
        {
            case 0:
                return CellDataType.Formula;
            case 1:
                return CellDataType.Date;
            case 2:
                return CellDataType.Decimal;
            case 3:
                return CellDataType.User;
            case 4:
                return CellDataType.Any;
            case 5:
                return CellDataType.TextLength;
            case 6:
                return CellDataType.Time;
            case 7:
                return CellDataType.Integer;
            default:
                throw new ArgumentOutOfRangeException("str");
        }
    }

    /// <summary>
    /// Matches the three alert-style words exactly and case-sensitively, so "Stop" or "info" throw
    /// ArgumentOutOfRangeException; no dictionary lookup is involved.
    /// </summary>
    private AlertStyleType ParseAlertStyleType(string str)
    {
        if (str == null)
            throw new ArgumentNullException("str");
        if (str == string.Empty)
            throw new ArgumentNullException("str");

        switch (str)
        {
            case ("stop"):
                return AlertStyleType.Stop;
            case ("warning"):
                return AlertStyleType.Warning;
            case ("information"):
                return AlertStyleType.Info;
            default:
                throw new ArgumentOutOfRangeException("str");
        }
    }

    /// <summary>
    /// Uses the same two-step scheme as ParseCellDataType but with _csconv: the string's code, 0 to
    /// 7, picks the operator, so code 6 gives NotBetween.
    /// </summary>
    private ValidationComparisonOperator ParseComparisonOperator(string str)
    {
        if (str == null)
            throw new ArgumentNullException("str");
        if (str == string.Empty)
            throw new ArgumentNullException("str");

        FlushSTNameSpace();
        if (!_csconv.ContainsKey(str))
            throw new ArgumentOutOfRangeException("str");

        switch (_csconv[str])
        {
            case 0:
                return ValidationComparisonOperator.Between;
            case 1:
                return ValidationComparisonOperator.Equal;
            case 2:
                return ValidationComparisonOperator.Greater;
            case 3:
                return ValidationComparisonOperator.GreaterOrEqual;
            case 4:
                return ValidationComparisonOperator.Less;
            case 5:
                return ValidationComparisonOperator.LessOrEqual;
            case 6:
                return ValidationComparisonOperator.NotBetween;
            case 7:
                return ValidationComparisonOperator.NotEqual;
            default:
                throw new ArgumentOutOfRangeException("str");
        }
    }

    /// <summary>
    /// Splits on single spaces and parses each piece in order, so a value holding two
    /// space-separated references gives a two-element array. Two adjacent spaces, or a leading or
    /// trailing space, produce an empty piece, and ParseAddress throws ArgumentNullException for
    /// it.
    /// </summary>
    private TAddr[] ParseAddressList(string str)
    {
        if (str == null)
            throw new ArgumentNullException("str");
        if (str == string.Empty)
            throw new ArgumentNullException("str");
        string[] parts = str.Split(' ');
        List<TAddr> res = new List<TAddr>();
        foreach (string part in parts)
            res.Add(ParseAddress(part));

        return res.ToArray();
    }

    /// <summary>
    /// Parsing given cells.
    /// </summary>
    /// <param name="s">cell coordinates.</param>
    /// <returns>new cell coordinates.</returns>
    private TAddr ParseAddress(string s)
    {
        string firstColumn = string.Empty, firstRow = string.Empty;
        string lastColumn = string.Empty, lastRow = string.Empty;

        if (s == null)
            throw new ArgumentNullException("s");
        if (s == string.Empty)
            throw new ArgumentNullException("s");

        // A single-cell reference becomes a range whose two corners are the same cell. The column
        // text is parsed as a decimal integer and made zero-based, so a column string "3" gives
        // index 2; the row is the value from CellReferenceHelper.kr minus one.
        if (FormulaUtil.IsCell(s, false, out firstColumn, out firstRow))
        {
            int colLeft = Convert.ToInt32(firstColumn) - 1;
            int rwLeft = CellReferenceHelper.kr(firstRow) - 1;

            TAddr addr = new TAddr(colLeft, rwLeft, colLeft, rwLeft);

            return addr;
        }
        else if (aslo.cmt(s, false, out firstColumn, out firstRow, out lastColumn, out lastRow))
        {
            if (!Regex.IsMatch(firstColumn, @"\d"))
            {
                for (int index = 0; index < firstColumn.Length; ++index)
                {
                    char ch = firstColumn[index];
                    if (ch < '0' || ch > '9')
                    {
                        firstColumn = firstColumn.Remove(index, 1);
                    }
                }
            }

            if (!Regex.IsMatch(lastColumn, @"\d"))
            {
                for (int index = 0; index < lastColumn.Length; ++index)
                {
                    char ch = lastColumn[index];
                    if (ch < '0' || ch > '9')
                    {
                        lastColumn = lastColumn.Remove(index, 1);
                    }
                }
            }

            // Each corner is converted the same way as a single cell. The first pair becomes the
            // left values and the last pair the right values passed to TAddr, all shifted down by
            // one.
            int colLeft = Convert.ToInt32(firstColumn) - 1;
            int rwLeft = CellReferenceHelper.kr(firstRow) - 1;

            int colRight = Convert.ToInt32(lastColumn) - 1;
            int rwRight = CellReferenceHelper.kr(lastRow) - 1;

            TAddr addr = new TAddr(colLeft, rwLeft, colRight, rwRight);

            return addr;
        }
        else
        {
            // Text that matches neither form yields default(TAddr) instead of an exception.
            return default(TAddr);
        }
    }

    /// <summary>
    /// Looks the condition up in _csconvf and maps codes 0 to 5 onto FilterConditionType. Unlike
    /// the other parsers, null throws ArgumentOutOfRangeException, an empty string goes on to the
    /// dictionary lookup instead of being rejected first, and FlushSTNameSpace is not called.
    /// </summary>
    private FilterConditionType ParseFilterConditionType(string str)
    {
        if (str == null)
            throw new ArgumentOutOfRangeException("str");

        if (!_csconvf.ContainsKey(str))
            throw new ArgumentOutOfRangeException("str");

        switch (_csconvf[str])
        {
            // The default label is written first but is still taken only for codes other than 0 to
            // 5, because case order in a C# switch does not affect matching.
            default:
                throw new ArgumentOutOfRangeException("str");
            case 0:
                return FilterConditionType.Equal;
            case 1:
                return FilterConditionType.Greater;
            case 2:
                return FilterConditionType.GreaterOrEqual;
            case 3:
                return FilterConditionType.Less;
            case 4:
                return FilterConditionType.LessOrEqual;
            case 5:
                return FilterConditionType.NotEqual;
        }
    }

    /// <summary>
    /// Maps a conditional-formatting rule type string onto ConditionalFormatType with exact,
    /// case-sensitive matching. bOperator is true for every recognised string and false only on the
    /// fallback path. Callers must check it to tell an unknown type from "cellIs", since both
    /// return CellValue; a null str also reaches the fallback.
    /// </summary>
    private ConditionalFormatType ParseConditionalFormatType(string str, out bool bOperator)
    {
        // Set before the switch so every recognised case can return without assigning it again.
        bOperator = true;
        switch (str)
        {
            #region Cell Value
            case "cellIs":
                {
                    return ConditionalFormatType.CellValue;
                }
            #endregion

            #region Date
            case "timePeriod":
                {
                    return ConditionalFormatType.TimePeriod;

                }
            #endregion

            #region Formula
            case "expression":
                {
                    return ConditionalFormatType.Formula;

                }
            #endregion

            #region Text Rule
            #region Contains Text
            case "containsText":
                {
                    return ConditionalFormatType.ContainsText;

                }
            #endregion

            #region Does not contain
            case "notContainsText":
                {
                    return ConditionalFormatType.NotContainsText;

                }
            #endregion

            #region Start With
            case "beginsWith":
                {
                    return ConditionalFormatType.BeginsWith;

                }
            #endregion

            #region End With
            case "endsWith":
                {
                    return ConditionalFormatType.EndsWith;

                }
            #endregion
            #endregion

            #region Blank
            #region Contains Blank
            case "containsBlanks":
                {
                    return ConditionalFormatType.ContainsBlanks;

                }
            #endregion

            #region Does not contain blank
            case "notContainsBlanks":
                {
                    return ConditionalFormatType.NotContainsBlanks;

                }
            #endregion
            #endregion

            #region Error
            #region Contains Error
            case "containsErrors":
                {
                    return ConditionalFormatType.ContainsErrors;

                }
            #endregion

            #region Does not contain Error
            case "notContainsErrors":
                {
                    return ConditionalFormatType.NotContainsErrors;

                }
            #endregion

            #endregion

            #region Determine based on the distribution of the values
            #region Top Bottom
            // The "top10" string maps to the single TopBottom value, so top and bottom rules are
            // not separated by this method.
            case "top10":
                {
                    return ConditionalFormatType.TopBottom;

                }
            #endregion

            #region Unique
            case "uniqueValues":
                {
                    return ConditionalFormatType.UniqueValues;

                }
            #endregion

            #region Duplicate
            case "duplicateValues":
                {
                    return ConditionalFormatType.DuplicateValues;

                }
            #endregion

            #region Average
            // "aboveAverage" maps to the general Average value; the string alone does not
            // distinguish above from below here.
            case "aboveAverage":
                {
                    return ConditionalFormatType.Average;

                }
            #endregion
            #endregion

            #region Special
            case "colorScale":
                {
                    return ConditionalFormatType.ColorScale;

                }

            case "dataBar":
                {
                    return ConditionalFormatType.DataBar;

                }

            case "iconSet":
                {
                    return ConditionalFormatType.IconSet;

                }

            // Unknown strings return CellValue with bOperator cleared instead of throwing.
            default:
                {
                    bOperator = false;
                    return ConditionalFormatType.CellValue;
                }
            #endregion
        }
    }
    #endregion
}
