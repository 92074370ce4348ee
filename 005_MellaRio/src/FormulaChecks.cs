/*
 * Holds static checks over formula tree nodes and cell coordinates. MatchesRecord decides whether
 * a node matches by looking at its token bytes, its parent's kind and its position among the
 * parent's children. It can call itself on the parent and uses a name-to-position table that is
 * built on first use and kept in LookupTables2. ClipRange fits a cell position onto a one-row or
 * one-column range. IsRootNamed searches a node's ancestors for a named Formula node. TextMatches
 * compares text either by case-insensitive equality or as a regular expression. Every name and
 * pattern is produced by RecordTableEnumerator.b with a numeric key.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaChecks
{
    public FormulaChecks()
    {
    }

    /// <summary>
    /// Returns true for a null node or a node without a parent. When force is false, the node's
    /// first token byte decides whether force is set: 24 followed by 7, or any of 69, 77, 89 and
    /// 91. Otherwise a parent of a named Formula, Numeric or String kind can settle the result
    /// directly or by recursion. If force is still false after that, the result is false.
    /// </summary>
    internal static bool MatchesRecord(FormulaNode node, bool force)
    {
        int stringKey = 19;
        if (node == null || node.Parent() == null)
        {
            return true;
        }

        FormulaNode parent = node.Parent();
        if (!force)
        {
            // Assumes TokenBytes has at least one byte. Case 24 also reads a second byte.
            byte token = node.TokenBytes()[0];
            switch (token)
            {
                case 24:
                    if (node.TokenBytes()[1] == 7)
                    {
                        force = true;
                    }

                    break;
                case 69:
                case 77:
                case 89:
                case 91:
                    force = true;
                    break;
                default:
                    NodeKind parentKind = parent.Kind();
                    if (parentKind == NodeKind.Formula || parentKind == NodeKind.Numeric || parentKind == NodeKind.String)
                    {
                        string parentName = parent.Name();
                        if (parentName != null)
                        {
                            if (parentName == RecordTableEnumerator.b("", stringKey))
                            {
                                if (parent.Children()[0] != (object)node)
                                {
                                    // A node that is not its parent's first child is decided by
                                    // the parent's own position, with force set, so the check
                                    // moves one level up the tree.
                                    return MatchesRecord(parent, true);
                                }
                            }
                            else if (parentName == RecordTableEnumerator.b("", stringKey))
                            {
                                if (parent.Children()[2] == (object)node)
                                {
                                    return true;
                                }
                            }
                        }
                    }

                    break;
            }
        }

        if (!force)
        {
            return false;
        }

        // With force set, an Array or Union parent always matches. Formula, Numeric and String
        // parents go on to the name lookup, and any other kind fails.
        switch (parent.Kind())
        {
            case NodeKind.Array:
            case NodeKind.Union:
                return true;
            case NodeKind.Formula:
            case NodeKind.Numeric:
            case NodeKind.String:
                break;
            default:
                return false;
        }

        string name = parent.Name();
        if (name == null)
        {
            return false;
        }

        // The name table is filled once and shared through LookupTables2.TokenIndex, so later
        // calls only read it.
        if (LookupTables2.TokenIndex == null)
        {
            Dictionary<string, int> tokenIndex = new Dictionary<string, int>(7);
            tokenIndex.Add(RecordTableEnumerator.b("", stringKey), 0);
            tokenIndex.Add(RecordTableEnumerator.b("", stringKey), 1);
            tokenIndex.Add(RecordTableEnumerator.b("", stringKey), 2);
            tokenIndex.Add(RecordTableEnumerator.b("", stringKey), 3);
            tokenIndex.Add(RecordTableEnumerator.b("", stringKey), 4);
            tokenIndex.Add(RecordTableEnumerator.b("", stringKey), 5);
            tokenIndex.Add(RecordTableEnumerator.b("", stringKey), 6);
            LookupTables2.TokenIndex = tokenIndex;
        }

        int position;
        if (!LookupTables2.TokenIndex.TryGetValue(name, out position))
        {
            return false;
        }

        // Positions 0 and 1 always match. Position 2 needs the node to be the first child and the
        // parent's first token byte to be 34. Positions 3 and 4 need the node to be the first
        // child. Positions 5 and 6 need the node at an odd child index, such as 1 or 3.
        switch (position)
        {
            case 0:
            case 1:
                return true;
            case 2:
                return parent.Children()[0] == (object)node && parent.TokenBytes()[0] == 34;
            case 3:
            case 4:
                return parent.Children()[0] == (object)node;
            case 5:
            case 6:
                for (int i = 0; i < parent.Children().Count; i++)
                {
                    if (parent.Children()[i] == (object)node && i % 2 == 1)
                    {
                        return true;
                    }
                }

                return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns a new {row, column} pair, or null when the cell cannot be fitted to the range. A
    /// null cell counts as (0, 0), and a position inside the range is returned unchanged. Outside
    /// the range, a single-cell range returns that cell. A one-row range keeps the column and moves
    /// the row onto the range, as long as the column is within bounds. A one-column range does the
    /// same with the roles of row and column swapped. Any wider range gives null.
    /// </summary>
    internal static int[] ClipRange(CellValue8 cell, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        int[] position = new int[0x02];
        if (cell != null)
        {
            position[0x00] = cell.Row();
            position[0x01] = cell.Column();
        }

        if (position[0x00] >= firstRow && position[0x00] <= lastRow && position[0x01] >= firstColumn && position[0x01] <= lastColumn)
        {
            return position;
        }

        if (firstRow == lastRow)
        {
            if (firstColumn == lastColumn)
            {
                position[0x00] = firstRow;
                position[0x01] = firstColumn;
                return position;
            }

            // For example, with range row 4 and columns 1..5, cell (9, 3) becomes (4, 3), while
            // cell (9, 7) gives null.
            if (position[0x01] < firstColumn || position[0x01] > lastColumn)
            {
                return null;
            }

            position[0x00] = firstRow;
            return position;
        }

        if (firstColumn != lastColumn)
        {
            return null;
        }

        if (position[0x00] < firstRow || position[0x00] > lastRow)
        {
            return null;
        }

        position[0x01] = firstColumn;
        return position;
    }

    /// <summary>
    /// Checks only the ancestors, not the node itself, and returns true at the first Formula
    /// ancestor with the expected name. The node must not be null.
    /// </summary>
    internal static bool IsRootNamed(FormulaNode node)
    {
        int stringKey = 17;
        while (node.Parent() != null)
        {
            node = node.Parent();
            if (node.Kind() == NodeKind.Formula)
            {
                string name = node.Name();
                if (name != null && name == RecordTableEnumerator.b("", stringKey))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Either substring check can rewrite the pattern and mark it as a regular expression.
    /// Regex.IsMatch succeeds on a match anywhere in text unless the pattern is anchored. With no
    /// rewrite, both strings are compared after ToUpper. Neither text nor pattern may be null.
    /// </summary>
    internal static bool TextMatches(string text, string pattern)
    {
        int stringKey = 0x01;
        bool isPattern = false;
        if (pattern.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1)
        {
            pattern = pattern.Replace(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
            isPattern = true;
        }

        if (pattern.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1)
        {
            pattern = pattern.Replace(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
            isPattern = true;
        }

        if (isPattern)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(text, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        return text.ToUpper() == pattern.ToUpper();
    }
}
