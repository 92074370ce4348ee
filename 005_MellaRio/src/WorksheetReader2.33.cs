/*
 * Converts text names read from worksheet data into MellaRio enumeration values for cell data
 * type, alert style, validation operator, filter condition and conditional format type, and turns
 * space-separated cell or range references into zero-based TAddr rectangles. Each name parser is a
 * plain switch on exact, case-sensitive strings. Four of the five throw
 * ArgumentOutOfRangeException for a name they do not match, while ParseConditionalFormatType
 * reports it through an out flag instead. ParseAddresses hands each space-separated token to
 * ParseAddress, which tries a single-cell form first and a range form second. The methods share no
 * state apart from the formulaUtil field used for ranges.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal partial class WorksheetReader2
{
    private MellaRio.CellDataType ParseCellDataType(string typeName)
    {
        // Null and empty both raise ArgumentNullException, so an empty name never reaches the
        // switch; the same guard opens the other parsers except the filter and conditional format
        // ones.
        if (string.IsNullOrEmpty(typeName))
        {
            throw new ArgumentNullException("A_0");
        }
        // Matching is ordinal and case-sensitive, so "formula" in lower case falls through to the
        // ArgumentOutOfRangeException below.
        switch (typeName)
        {
        case "Formula":
            return MellaRio.CellDataType.Formula;
        case "Date":
            return MellaRio.CellDataType.Date;
        case "Decimal":
            return MellaRio.CellDataType.Decimal;
        case "User":
            return MellaRio.CellDataType.User;
        case "Any":
            return MellaRio.CellDataType.Any;
        case "TextLength":
            return MellaRio.CellDataType.TextLength;
        case "Time":
            return MellaRio.CellDataType.Time;
        case "Integer":
            return MellaRio.CellDataType.Integer;
        }
        throw new ArgumentOutOfRangeException("A_0");
    }

    private MellaRio.AlertStyleType ParseAlertStyle(string styleName)
    {
        if (string.IsNullOrEmpty(styleName))
        {
            throw new ArgumentNullException("A_0");
        }
        switch (styleName)
        {
        case "Info":
            return MellaRio.AlertStyleType.Info;
        case "Stop":
            return MellaRio.AlertStyleType.Stop;
        case "Warning":
            return MellaRio.AlertStyleType.Warning;
        }
        throw new ArgumentOutOfRangeException("A_0");
    }

    /// <summary>
    /// Between and NotBetween are recognised here, but they have no counterpart in
    /// ParseFilterCondition.
    /// </summary>
    private MellaRio.ValidationComparisonOperator ParseComparisonOperator(string operatorName)
    {
        if (string.IsNullOrEmpty(operatorName))
        {
            throw new ArgumentNullException("A_0");
        }
        switch (operatorName)
        {
        case "Between":
            return MellaRio.ValidationComparisonOperator.Between;
        case "Equal":
            return MellaRio.ValidationComparisonOperator.Equal;
        case "Greater":
            return MellaRio.ValidationComparisonOperator.Greater;
        case "GreaterOrEqual":
            return MellaRio.ValidationComparisonOperator.GreaterOrEqual;
        case "Less":
            return MellaRio.ValidationComparisonOperator.Less;
        case "LessOrEqual":
            return MellaRio.ValidationComparisonOperator.LessOrEqual;
        case "NotBetween":
            return MellaRio.ValidationComparisonOperator.NotBetween;
        case "NotEqual":
            return MellaRio.ValidationComparisonOperator.NotEqual;
        }
        throw new ArgumentOutOfRangeException("A_0");
    }

    private MellaRio.Core.Parser.Biff_Records.TAddr[] ParseAddresses(string addresses)
    {
        if (string.IsNullOrEmpty(addresses))
        {
            throw new ArgumentNullException("A_0");
        }
        // Splitting on a single space means "A1 B2:C3" yields two entries. A double, leading or
        // trailing space produces an empty token, which makes ParseAddress throw
        // ArgumentNullException.
        string[] parts = addresses.Split(new char[] { ' ' });
        List<MellaRio.Core.Parser.Biff_Records.TAddr> list = new List<MellaRio.Core.Parser.Biff_Records.TAddr>();
        foreach (string part in parts)
        {
            // The TAddr entries keep the order of the tokens in the text.
            list.Add(this.ParseAddress(part));
        }
        return list.ToArray();
    }

    private MellaRio.Core.Parser.Biff_Records.TAddr ParseAddress(string address)
    {
        if (string.IsNullOrEmpty(address))
        {
            throw new ArgumentNullException("A_0");
        }
        // These start empty and are filled by the out parameters of whichever matcher accepts the
        // address.
        string firstRow = string.Empty;
        string firstColumn = string.Empty;
        string lastRow = string.Empty;
        string lastColumn = string.Empty;
        // If neither the single-cell matcher nor the range matcher accepts the address, this
        // default TAddr is returned unchanged and no exception is thrown.
        MellaRio.Core.Parser.Biff_Records.TAddr result = default(MellaRio.Core.Parser.Biff_Records.TAddr);
        if (MellaRio.Core.Spreadsheet.FormulaUtil.IsCell(address, false, out firstRow, out firstColumn))
        {
            // Row text is one-based, so "5" becomes row index 4, and the column index is likewise
            // kr's result minus one. The cell becomes a TAddr whose first and last corners
            // coincide.
            int row = Convert.ToInt32(firstRow) - 1;
            int column = CellReference.kr(firstColumn) - 1;
            result = new MellaRio.Core.Parser.Biff_Records.TAddr(row, column, row, column);
        }
        else if (this.formulaUtil.cmz(address, false, out firstRow, out firstColumn, out lastRow, out lastColumn))
        {
            // Stripping runs only when the row text holds no word starting with a letter. It then
            // walks the text and removes a non-digit at the index being checked, so "$5" becomes
            // "5" before conversion.
            if (!Regex.IsMatch(firstRow, "\\b[a-zA-Z]\\w*\\b"))
            {
                for (int i = 0; i < firstRow.Length; i++)
                {
                    char ch = firstRow[i];
                    if (ch < '0' || ch > '9')
                    {
                        firstRow = firstRow.Remove(i, 1);
                    }
                }
            }
            // lastRow gets the same letter check and digit stripping as firstRow.
            if (!Regex.IsMatch(lastRow, "\\b[a-zA-Z]\\w*\\b"))
            {
                for (int i = 0; i < lastRow.Length; i++)
                {
                    char ch = lastRow[i];
                    if (ch < '0' || ch > '9')
                    {
                        lastRow = lastRow.Remove(i, 1);
                    }
                }
            }
            // All four values are shifted from one-based to zero-based, so a range whose rows read
            // 2 and 10 gives row indices 1 and 9 in the TAddr.
            int firstRowIndex = Convert.ToInt32(firstRow) - 1;
            int firstColumnIndex = CellReference.kr(firstColumn) - 1;
            int lastRowIndex = Convert.ToInt32(lastRow) - 1;
            int lastColumnIndex = CellReference.kr(lastColumn) - 1;
            result = new MellaRio.Core.Parser.Biff_Records.TAddr(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex);
        }
        return result;
    }

    private MellaRio.FilterConditionType ParseFilterCondition(string conditionName)
    {
        // Unlike the other name parsers, this one has no null guard. A null or empty name matches
        // no case and ends in ArgumentOutOfRangeException.
        switch (conditionName)
        {
        case "Equal":
            return MellaRio.FilterConditionType.Equal;
        case "Greater":
            return MellaRio.FilterConditionType.Greater;
        case "GreaterOrEqual":
            return MellaRio.FilterConditionType.GreaterOrEqual;
        case "Less":
            return MellaRio.FilterConditionType.Less;
        case "LessOrEqual":
            return MellaRio.FilterConditionType.LessOrEqual;
        case "NotEqual":
            return MellaRio.FilterConditionType.NotEqual;
        }
        throw new ArgumentOutOfRangeException("A_0");
    }

    private MellaRio.ConditionalFormatType ParseConditionalFormatType(string typeName, out bool isKnown)
    {
        // The flag is assumed true and is cleared only on the fall-through path, so every
        // recognised name returns with isKnown true.
        isKnown = true;
        switch (typeName)
        {
        case "CellValue":
            return MellaRio.ConditionalFormatType.CellValue;
        case "Formula":
            return MellaRio.ConditionalFormatType.Formula;
        case "DataBar":
            return MellaRio.ConditionalFormatType.DataBar;
        case "IconSet":
            return MellaRio.ConditionalFormatType.IconSet;
        case "ColorScale":
            return MellaRio.ConditionalFormatType.ColorScale;
        case "BeginsWith":
            return MellaRio.ConditionalFormatType.BeginsWith;
        case "ContainsText":
            return MellaRio.ConditionalFormatType.ContainsText;
        case "EndsWith":
            return MellaRio.ConditionalFormatType.EndsWith;
        case "NotContainsText":
            return MellaRio.ConditionalFormatType.NotContainsText;
        case "TopBottom":
            return MellaRio.ConditionalFormatType.TopBottom;
        case "Average":
            return MellaRio.ConditionalFormatType.Average;
        case "ContainsBlanks":
            return MellaRio.ConditionalFormatType.ContainsBlanks;
        case "ContainsErrors":
            return MellaRio.ConditionalFormatType.ContainsErrors;
        case "NotContainsBlanks":
            return MellaRio.ConditionalFormatType.NotContainsBlanks;
        case "NotContainsErrors":
            return MellaRio.ConditionalFormatType.NotContainsErrors;
        case "TimePeriod":
            return MellaRio.ConditionalFormatType.TimePeriod;
        case "UniqueValues":
            return MellaRio.ConditionalFormatType.UniqueValues;
        case "DuplicateValues":
            return MellaRio.ConditionalFormatType.DuplicateValues;
        }
        // An unrecognised or null name returns CellValue with isKnown false. Because CellValue is
        // also a valid match, callers must test isKnown to tell the two cases apart.
        isKnown = false;
        return MellaRio.ConditionalFormatType.CellValue;
    }
}
