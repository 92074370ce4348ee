/*
 * Answers questions about parsed formula nodes (RecordNode trees) and about cell positions.
 * IsStructuredReference decides, from the node's token bytes, its parent's kind and the name of
 * the enclosing function, whether an operand is used as a reference. It calls itself on the parent
 * for one function name. ClipIndexRange fits a cell's row and column into a range that is one row
 * or one column wide, IsTopLevelSheetRef searches a node's ancestors for a named function, and
 * MatchesPattern compares text against a pattern either as a regular expression or by
 * case-insensitive equality.
 */
using System;
using System.Collections.Generic;
using MellaRio.Base.Drawing;
using MellaRio.Base;
using MellaRio.Base.Model;
using MellaRio.Base.Drawing.Auto;
using MellaRio.Base.Collections;
using MellaRio.Bin;
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.DataSources;
using MellaRio.Core.XReport;

/// <summary>
/// Inspects parsed formula records to decide how their operands are referenced.
/// </summary>
internal class ReferenceScanner
{
    public ReferenceScanner()
    {

    }
    internal static bool IsStructuredReference(RecordNode node, bool isReference)
    {
        int stringKey = 13;
        // A node with no parent is treated as a reference.
        if (node == null || node.Parent == null)
            return true;
        RecordNode parent = node.Parent;
        if (!isReference)
        {
            // Some values of the first data byte mark the node as a reference directly, and byte
            // 24 does so only when the second byte is 7.
            byte token = node.Data[0];
            if (token == 69 || token == 77 || token == 89 || token == 91)
            {
                isReference = true;
            }
            else if (token == 24)
            {
                if (node.Data[1] == 7)
                    isReference = true;
            }
            else
            {
                OperandKind2 parentKind = parent.Kind;
                if (parentKind == OperandKind2.Function || parentKind == OperandKind2.FunctionVar || parentKind == OperandKind2.CustomFunction)
                {
                    string parentName = parent.Name;
                    if (parentName != null)
                    {
                        if (parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                        {
                            // For this function name, any argument except the first is judged by
                            // whether the function call itself is a reference, so the check climbs
                            // one level.
                            if (parent.Children[0] != node)
                                return IsStructuredReference(parent, true);
                        }
                        else if (parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                        {
                            // For the other name, the third argument counts as a reference without
                            // the later checks.
                            if (parent.Children[2] == node)
                                return true;
                        }
                    }
                }
            }
        }

        if (!isReference)
            return false;

        // Under an operator or parentheses a reference always counts. Under a function the answer
        // depends on the function's argument kind, and under any other parent kind it does not
        // count.
        switch (parent.Kind)
        {
            case OperandKind2.Operator:
            case OperandKind2.Parentheses:
                return true;
            case OperandKind2.Function:
            case OperandKind2.FunctionVar:
            case OperandKind2.CustomFunction:
                break;
            default:
                return false;
        }

        string functionName = parent.Name;
        if (functionName == null)
            return false;
        // The name-to-kind table is built only once and kept in LookupTables, so later calls reuse
        // it. Each of the seven names maps to a kind from 0 to 6.
        if (LookupTables.FunctionArgumentKinds == null)
        {
            var functionMap = new Dictionary<string, int>(7)
            {
                {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0},
                {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1},
                {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2},
                {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3},
                {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4},
                {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5},
                {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6}
            };
            LookupTables.FunctionArgumentKinds = functionMap;
        }

        int argumentKind;
        if (!LookupTables.FunctionArgumentKinds.TryGetValue(functionName, out argumentKind))
            return false;

        switch (argumentKind)
        {
            case 0:
            case 1:
                return true;
            case 2:
                // Kind 2 accepts only the first argument, and only when the parent's first data
                // byte is 34.
                return parent.Children[0] == node && parent.Data[0] == 34;
            case 3:
            case 4:
                return parent.Children[0] == node;
            case 5:
            case 6:
                // Kinds 5 and 6 accept arguments at odd positions (the second, the fourth and so
                // on). For a call with four arguments, the nodes at positions 1 and 3 pass.
                for (int index = 0; index < parent.Children.Count; index++)
                {
                    if (parent.Children[index] == node && index % 2 == 1)
                        return true;
                }
                return false;
            default:
                return false;
        }
    }
    /// <summary>
    /// Returns a two-element {row, column} array. A null cell starts at (0,0).
    /// </summary>
    internal static int[] ClipIndexRange(Cell4 cell, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        int[] position = new int[2];
        if (cell != null)
        {
            position[0] = cell.GetRow();
            position[1] = cell.GetColumn();
        }

        // A position already inside the range is returned unchanged.
        if (position[0] >= firstRow && position[0] <= lastRow && position[1] >= firstColumn && position[1] <= lastColumn)
            return position;

        // A one-row range moves the row onto that row, as long as the column lies within the
        // range. For rows 1..1 and columns 2..5, a cell at row 10, column 3 gives (1,3), and a
        // cell at column 7 gives null.
        if (firstRow == lastRow)
        {
            if (firstColumn == lastColumn)
            {
                position[0] = firstRow;
                position[1] = firstColumn;
                return position;
            }
            if (position[1] < firstColumn || position[1] > lastColumn)
                return null;
            position[0] = firstRow;
            return position;
        }

        // A range that spans more than one row and more than one column cannot be fitted, so the
        // method returns null. A one-column range fits the column in the same way the one-row
        // branch fits the row.
        if (firstColumn != lastColumn)
            return null;
        if (position[0] < firstRow || position[0] > lastRow)
            return null;
        position[1] = firstColumn;
        return position;
    }
    internal static bool IsTopLevelSheetRef(RecordNode node)
    {
        int stringKey = 2;
        // Walks every ancestor up to the root, but tests only nodes whose kind is exactly
        // Function. FunctionVar and CustomFunction ancestors are skipped.
        while (node.Parent != null)
        {
            node = node.Parent;
            if (node.Kind != OperandKind2.Function)
                continue;
            string name = node.Name;
            if (name == null)
                continue;
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                return true;
        }
        return false;
    }
    internal static bool MatchesPattern(string text, string pattern)
    {
        int stringKey = 14;
        bool isWildcard = false;
        // If the pattern holds either of two fixed substrings, they are replaced and the pattern
        // is treated as a regular expression. Regex.IsMatch succeeds when the pattern matches
        // anywhere in the text, with case ignored.
        if (pattern.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) != -1)
        {
            pattern = pattern.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
            isWildcard = true;
        }
        if (pattern.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) != -1)
        {
            pattern = pattern.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
            isWildcard = true;
        }
        if (isWildcard)
            return System.Text.RegularExpressions.Regex.IsMatch(text, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        // With no such substring, the whole text must equal the pattern apart from letter case. A
        // null text or pattern throws.
        return text.ToUpper() == pattern.ToUpper();
    }

}
