/*
 * Resolves a formula argument that evaluates to reference text into a reference, a number or cell
 * values. The text is trimmed and, when it is not A1 style, converted from R1C1 relative to the
 * current cell. It is then matched in a fixed order: a sheet-qualified range, cell or sheet-scoped
 * name, then an unqualified cell, an unqualified range, and finally a workbook named range. For
 * each match, the name of the enclosing function decides the result: an unevaluated
 * RangeReference, a one-based row or column number or size, or the values read through the value
 * readers. Any text that cannot be resolved yields ErrorValue.Reference.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator2
{
    /// <summary>
    /// Returns either an ErrorValue, a RangeReference, a double, or whatever the value readers
    /// produce. The result depends both on node's first argument and on node's parent.
    /// </summary>
    private object EvaluateCell(FormulaNode node, CellValue8 cell, bool isA1)
    {
        // Key passed with every Decode call below; the decoded texts serve as the markers and
        // function names that the branches test against.
        const int textKey = 13;
        string functionName;
        // Is false when cell is null. It is used only by the local-area path and the workbook-name
        // path, where it forces a whole range to be read.
        bool hasSpan = cell != null && cell.HasSpan();
        // Only the first argument is used, and node is expected to have at least one.
        FormulaNode argument = (FormulaNode)node.GetArguments()[0];
        object value = this.EvaluateArgument(argument, cell);
        // Errors raised while evaluating the argument pass through unchanged.
        if (value is ErrorValue)
        {
            return value;
        }
        // Anything that is not text is rejected, so a number such as 5 yields a reference error
        // rather than being treated as an address.
        if (!(value is string))
        {
            return ErrorValue.Reference;
        }
        // Trimming means padded text such as " A1 " still matches the address tests below.
        string text = ((string)value).Trim();
        if (!isA1)
        {
            // R1C1 text with neither an R nor a C cannot be a reference. The conversion is
            // relative to the current cell, so cell must be non-null on this path.
            if (text.IndexOf('R') == -1 && text.IndexOf('C') == -1)
            {
                return ErrorValue.Reference;
            }
            text = StringSplitter.ConvertR1C1ToA1(text, cell.Row(), cell.Column());
        }
        // Text containing the decoded marker takes the sheet-qualified path, which splits the text
        // at '!' into a sheet part and a reference part.
        if (text.IndexOf(RecordTableEnumerator.Decode("", textKey)) != -1)
        {
            string[] parts = text.Split(new char[]
            {
                '!'
            });
            // An empty sheet part, as in "!A1", cannot name a sheet.
            if (parts[0] == null || parts[0] == "")
            {
                return ErrorValue.Reference;
            }
            // More than one '!' produces more than two parts and is rejected.
            if (parts.Length != 2)
            {
                return ErrorValue.Reference;
            }
            string sheetName = parts[0];
            // A quoted name loses its first and last characters, so 'My Sheet' becomes My Sheet.
            if (sheetName[0] == '\'')
            {
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
            }
            // An unknown sheet name yields a reference error before any address is parsed.
            int sheetIndex = this.Context.GetWorkbook().GetSheetIndex(sheetName);
            if (sheetIndex == -1)
            {
                return ErrorValue.Reference;
            }
            WorkbookContext sheet = this.Context.GetWorkbook().GetSheet(sheetIndex);
            // Upper-casing the reference part lets lower-case input such as a1 parse like A1.
            parts[1] = parts[1].ToUpper();
            // A reference part containing the decoded marker is treated as a range and split at
            // ':' into two bounds.
            if (parts[1].IndexOf(RecordTableEnumerator.Decode("", textKey)) != -1)
            {
                string[] bounds = parts[1].Split(new char[]
                {
                    ':'
                });
                bool firstRowAbsolute = false;
                bool firstColumnAbsolute = false;
                bool firstNoColumn = false;
                bool firstNoRow = false;
                bool lastRowAbsolute = false;
                bool lastColumnAbsolute = false;
                bool lastNoColumn = false;
                bool lastNoRow = false;
                int firstRow;
                int firstColumn;
                int lastRow;
                int lastColumn;
                // TryParse reports the absolute flags and sets the no-column or no-row flag when a
                // bound lacks that part.
                bool firstValid = CellAddressParser.TryParse(bounds[0], out firstRow, out firstColumn, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstNoColumn, ref firstNoRow);
                bool lastValid = CellAddressParser.TryParse(bounds[1], out lastRow, out lastColumn, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastNoColumn, ref lastNoRow);
                if (!firstValid || !lastValid)
                {
                    return ErrorValue.Reference;
                }
                // Both bounds must have the same shape. A bound with only a column cannot pair
                // with a full cell address.
                if (firstNoColumn != lastNoColumn || firstNoRow != lastNoRow)
                {
                    return ErrorValue.Reference;
                }
                // A missing column on the last bound extends the range to 255, the largest column
                // the byte casts below can carry.
                if (lastNoColumn)
                {
                    lastColumn = 255;
                }
                // A missing row on the last bound extends the range to 65535, the largest row the
                // ushort casts below can carry.
                if (lastNoRow)
                {
                    lastRow = 65535;
                }
                // The last row is clamped to the sheet's GetMaxIndex(0). For example, with that
                // index at 99, a row-less range ending at 65535 is cut to 99.
                if (lastRow > sheet.GetCells().GetMaxIndex(0))
                {
                    lastRow = sheet.GetCells().GetMaxIndex(0);
                }
                // The enclosing function's name is stored in functionName and compared with
                // decoded names. A node with no parent, or a parent with no function name, goes
                // straight to reading values.
                if (node.GetParent() != null && (functionName = node.GetParent().GetFunctionName()) != null)
                {
                    if (functionName == RecordTableEnumerator.Decode("", textKey)
                        || functionName == RecordTableEnumerator.Decode("", textKey)
                        || functionName == RecordTableEnumerator.Decode("", textKey)
                        || functionName == RecordTableEnumerator.Decode("", textKey))
                    {
                        // For these four functions the range itself is returned unevaluated,
                        // tagged with the target sheet's index.
                        return new RangeReference
                        {
                            Range = new CellRange4
                            {
                                FirstRow = firstRow,
                                LastRow = lastRow,
                                FirstColumn = firstColumn,
                                LastColumn = lastColumn
                            },
                            SheetIndex = sheet.GetIndex()
                        };
                    }
                }
                // In all other cases the cell values are gathered. Rows are narrowed to ushort and
                // columns to byte, within the limits set above.
                return this.FillRangeValues(node, sheet, cell, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn, true);
            }
            // When the reference part is a single cell address, it is parsed after the decoded
            // marker is removed from it.
            if (StringHelper.IsCellAddress(parts[1]))
            {
                int row;
                int column;
                // Because row and column come back as indexes, the +1 steps below turn them into
                // one-based numbers.
                DateConverter.ParseCellAddress(parts[1].Replace(RecordTableEnumerator.Decode("", textKey), ""), out row, out column);
                if (node.GetParent() != null && (functionName = node.GetParent().GetFunctionName()) != null)
                {
                    if (functionName == RecordTableEnumerator.Decode("", textKey)
                        || functionName == RecordTableEnumerator.Decode("", textKey))
                    {
                        return new RangeReference
                        {
                            Range = new CellRange4
                            {
                                FirstRow = row,
                                LastRow = row,
                                FirstColumn = column,
                                LastColumn = column
                            },
                            SheetIndex = sheet.GetIndex()
                        };
                    }
                    if (functionName == RecordTableEnumerator.Decode("", textKey))
                    {
                        // For example, a row index of 4 returns 5.0.
                        return row + 1d;
                    }
                    if (functionName == RecordTableEnumerator.Decode("", textKey))
                    {
                        return column + 1d;
                    }
                    if (functionName == RecordTableEnumerator.Decode("", textKey)
                        || functionName == RecordTableEnumerator.Decode("", textKey))
                    {
                        // A single cell has a size of 1 for both of these functions.
                        return 1d;
                    }
                }
                // A null node is passed here, unlike the named-area path, which passes node.
                return this.ReadCellValue(null, sheet, cell, row, column);
            }
            // When the part is neither a range nor a cell, it is looked up as a name scoped to
            // that sheet. Element 1 of the result holds the name index, and -1 means not found.
            int[] found = this.Context.GetWorkbook().GetNames().Find(sheetIndex, parts[1], false, false);
            int nameIndex = found[1];
            if (nameIndex == -1)
            {
                return ErrorValue.Reference;
            }
            Formula3 nameFormula = this.Context.GetWorkbook().GetNames().GetFormula(nameIndex);
            // Only names that define an area can be resolved. Any other name formula yields a
            // reference error.
            if (!nameFormula.IsAreaReference())
            {
                return ErrorValue.Reference;
            }
            // The area info array holds, in order, the extern-sheet index, first row, first
            // column, last row and last column.
            int[] area = nameFormula.GetAreaInfo(0, 0, false);
            int externIndex = area[0];
            int areaFirstRow = area[1];
            int areaFirstColumn = area[2];
            int areaLastRow = area[3];
            int areaLastColumn = area[4];
            // The extern index is resolved to both a book and a sheet, so the name may point into
            // another workbook.
            int bookIndex = this.Context.GetWorkbook().GetExternSheets().GetBookIndex(externIndex);
            int targetSheetIndex = this.Context.GetWorkbook().GetExternSheets().GetSheetIndex(externIndex);
            if (node.GetParent() != null && (functionName = node.GetParent().GetFunctionName()) != null)
            {
                if (functionName == RecordTableEnumerator.Decode("", textKey))
                {
                    return new RangeReference
                    {
                        Range = new CellRange4
                        {
                            FirstRow = areaFirstRow,
                            LastRow = areaLastRow,
                            FirstColumn = areaFirstColumn,
                            LastColumn = areaLastColumn
                        },
                        SheetIndex = targetSheetIndex
                    };
                }
                if (functionName == RecordTableEnumerator.Decode("", textKey))
                {
                    // Unlike the cell path, the sheet index returned here is the name's target
                    // sheet, not the sheet named in the text.
                    return areaFirstRow + 1d;
                }
                if (functionName == RecordTableEnumerator.Decode("", textKey))
                {
                    return areaFirstColumn + 1d;
                }
                if (functionName == RecordTableEnumerator.Decode("", textKey))
                {
                    // The count is inclusive, so rows 2 through 6 give 6 - 2 + 1 = 5.
                    return (double)areaLastRow - (double)areaFirstRow + 1d;
                }
                if (functionName == RecordTableEnumerator.Decode("", textKey))
                {
                    return (double)areaLastColumn - (double)areaFirstColumn + 1d;
                }
            }
            // A single-cell area reads one value. The value comes from RangeEvaluator for another
            // book, or from the target sheet of this workbook.
            if (areaFirstRow == areaLastRow && areaFirstColumn == areaLastColumn)
            {
                if (bookIndex != this.Context.GetWorkbook().GetSelfBookIndex())
                {
                    return RangeEvaluator.ExtractBlock(this.Context.GetWorkbook(), bookIndex, targetSheetIndex, areaFirstRow, areaFirstColumn);
                }
                return this.ReadCellValue(node, this.Context.GetWorkbook().GetSheet(targetSheetIndex), cell, areaFirstRow, areaFirstColumn);
            }
            // A multi-cell area in another book is evaluated by RangeEvaluator, which shares this
            // evaluator's cacheTable.
            if (bookIndex != this.Context.GetWorkbook().GetSelfBookIndex())
            {
                return RangeEvaluator.EvaluateArea(node, bookIndex, this.Context.GetWorkbook(), targetSheetIndex, areaFirstRow, areaFirstColumn, areaLastRow, areaLastColumn, this.cacheTable, null);
            }
            // A local multi-cell area goes through EvaluateFunction, which receives hasSpan.
            return this.EvaluateFunction(node, this.Context.GetWorkbook().GetSheet(targetSheetIndex), cell, (ushort)areaFirstRow, (ushort)areaLastRow, (byte)areaFirstColumn, (byte)areaLastColumn, hasSpan, true);
        }
        // An unqualified cell address refers to the sheet of the current cell.
        if (StringHelper.IsCellAddress(text))
        {
            int row;
            int column;
            DateConverter.ParseCellAddress(text.Replace(RecordTableEnumerator.Decode("", textKey), ""), out row, out column);
            if (node.GetParent() != null && (functionName = node.GetParent().GetFunctionName()) != null)
            {
                // Only one function gets a reference here, and no size functions are checked.
                // Other names fall through to reading the value.
                if (functionName == RecordTableEnumerator.Decode("", textKey))
                {
                    return new RangeReference
                    {
                        Range = new CellRange4
                        {
                            FirstRow = row,
                            LastRow = row,
                            FirstColumn = column,
                            LastColumn = column
                        },
                        SheetIndex = cell.Sheet().GetContext().GetIndex()
                    };
                }
                if (functionName == RecordTableEnumerator.Decode("", textKey))
                {
                    return row + 1d;
                }
                if (functionName == RecordTableEnumerator.Decode("", textKey))
                {
                    return column + 1d;
                }
            }
            // The value is read from the current cell's sheet.
            return this.ReadCellValue(null, cell.Sheet().GetContext(), cell, row, column);
        }
        // An unqualified range follows the same parse, validate and clamp steps as the qualified
        // range, using the current cell's sheet.
        if (text.IndexOf(RecordTableEnumerator.Decode("", textKey)) != -1)
        {
            string[] bounds = text.Split(new char[]
            {
                ':'
            });
            bool firstRowAbsolute = false;
            bool firstColumnAbsolute = false;
            bool firstNoColumn = false;
            bool firstNoRow = false;
            bool lastRowAbsolute = false;
            bool lastColumnAbsolute = false;
            bool lastNoColumn = false;
            bool lastNoRow = false;
            int firstRow;
            int firstColumn;
            int lastRow;
            int lastColumn;
            bool firstValid = CellAddressParser.TryParse(bounds[0], out firstRow, out firstColumn, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstNoColumn, ref firstNoRow);
            bool lastValid = CellAddressParser.TryParse(bounds[1], out lastRow, out lastColumn, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastNoColumn, ref lastNoRow);
            if (!firstValid || !lastValid)
            {
                return ErrorValue.Reference;
            }
            if (firstNoColumn != lastNoColumn || firstNoRow != lastNoRow)
            {
                return ErrorValue.Reference;
            }
            if (lastNoColumn)
            {
                lastColumn = 255;
            }
            if (lastNoRow)
            {
                lastRow = 65535;
            }
            if (lastRow > cell.Sheet().GetContext().GetCells().GetMaxIndex(0))
            {
                lastRow = cell.Sheet().GetContext().GetCells().GetMaxIndex(0);
            }
            if (node.GetParent() != null && (functionName = node.GetParent().GetFunctionName()) != null)
            {
                if (functionName == RecordTableEnumerator.Decode("", textKey)
                    || functionName == RecordTableEnumerator.Decode("", textKey)
                    || functionName == RecordTableEnumerator.Decode("", textKey)
                    || functionName == RecordTableEnumerator.Decode("", textKey))
                {
                    return new RangeReference
                    {
                        Range = new CellRange4
                        {
                            FirstRow = firstRow,
                            LastRow = lastRow,
                            FirstColumn = firstColumn,
                            LastColumn = lastColumn
                        },
                        SheetIndex = cell.Sheet().GetContext().GetIndex()
                    };
                }
                // These two functions read the range through ReadRangeValues instead of the
                // FillRangeValues used by default.
                if (functionName == RecordTableEnumerator.Decode("", textKey)
                    || functionName == RecordTableEnumerator.Decode("", textKey))
                {
                    return this.ReadRangeValues(node, cell.Sheet().GetContext(), cell, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn);
                }
            }
            return this.FillRangeValues(node, cell.Sheet().GetContext(), cell, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn, true);
        }
        // As the last option, the whole text is looked up as a workbook named range, and a missing
        // name yields a reference error.
        CellRange3 namedRange = this.Context.GetWorkbook().GetNamedRange(text);
        if (namedRange == null)
        {
            return ErrorValue.Reference;
        }
        // Decides whether the caller gets the whole named range or only its top-left cell.
        bool useFirstCell = false;
        // With a span present, the whole range is always read.
        if (!hasSpan)
        {
            FormulaNode parent = node.GetParent();
            // A name used outside any function resolves to its top-left cell.
            if (parent == null || parent.GetFunctionName() == null)
            {
                useFirstCell = true;
            }
            else
            {
                functionName = parent.GetFunctionName();
                // The table mapping 11 decoded names to case numbers is built on first use and
                // reused by later calls.
                if (LookupTables2.FunctionIndex == null)
                {
                    Dictionary<string, int> indexes = new Dictionary<string, int>(11);
                    indexes.Add(RecordTableEnumerator.Decode("", textKey), 0);
                    indexes.Add(RecordTableEnumerator.Decode("", textKey), 1);
                    indexes.Add(RecordTableEnumerator.Decode("", textKey), 2);
                    indexes.Add(RecordTableEnumerator.Decode("", textKey), 3);
                    indexes.Add(RecordTableEnumerator.Decode("", textKey), 4);
                    indexes.Add(RecordTableEnumerator.Decode("", textKey), 5);
                    indexes.Add(RecordTableEnumerator.Decode("", textKey), 6);
                    indexes.Add(RecordTableEnumerator.Decode("", textKey), 7);
                    indexes.Add(RecordTableEnumerator.Decode("", textKey), 8);
                    indexes.Add(RecordTableEnumerator.Decode("", textKey), 9);
                    indexes.Add(RecordTableEnumerator.Decode("", textKey), 10);
                    LookupTables2.FunctionIndex = indexes;
                }
                int functionIndex;
                if (LookupTables2.FunctionIndex.TryGetValue(functionName, out functionIndex))
                {
                    switch (functionIndex)
                    {
                        // Cases 0 to 3 keep useFirstCell false, so the whole range is read.
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                            break;
                        case 4:
                        case 5:
                            return new RangeReference
                            {
                                Range = namedRange.Bounds,
                                SheetIndex = namedRange.Sheet.GetIndex()
                            };
                        case 6:
                            // Case 6 returns a reference only when this node is the parent's first
                            // argument. In any other position it uses the first cell.
                            if (!object.ReferenceEquals(parent.GetArguments()[0], node))
                            {
                                useFirstCell = true;
                                break;
                            }
                            return new RangeReference
                            {
                                Range = namedRange.Bounds,
                                SheetIndex = namedRange.Sheet.GetIndex()
                            };
                        case 7:
                            // Left and Top are made one-based, so a Left of 2 returns 3.0, while
                            // Width and Height are returned as they are.
                            return (double)(namedRange.Left + 1);
                        case 8:
                            return (double)(namedRange.Top + 1);
                        case 9:
                            return (double)namedRange.Width;
                        case 10:
                            return (double)namedRange.Height;
                        default:
                            useFirstCell = FormulaChecks.MatchesRecord(node, true);
                            break;
                    }
                }
                else
                {
                    // For a function not in the table, FormulaChecks.MatchesRecord decides whether
                    // only the first cell is used.
                    useFirstCell = FormulaChecks.MatchesRecord(node, true);
                }
            }
        }
        if (!useFirstCell)
        {
            // Inclusive end bounds are found as start + size - 1, so a Left of 2 with a Width of 3
            // spans 2 to 4.
            return this.ReadRangeValues(node, namedRange.Sheet, cell, namedRange.Left, namedRange.Left + namedRange.Width - 1, namedRange.Top, namedRange.Top + namedRange.Height - 1);
        }
        // The top-left cell is read from that cell's own sheet, located through GetCellRelative(0,
        // 0).
        CellValue8 firstCell = namedRange.GetCellRelative(0, 0);
        return this.ReadCellValue(null, firstCell.Sheet().GetContext(), cell, firstCell.Row(), firstCell.Column());
    }
}
