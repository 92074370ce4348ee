/*
 * Resolves a text value to a cell, a range or a defined name, then either evaluates what it points
 * to or, when the enclosing function asks for it, returns bounds or a row or column figure
 * instead. The method evaluates its first argument and rewrites R1C1 text to A1. It then tries, in
 * order, a sheet-qualified reference, a plain cell, a plain range and a workbook-level name. Each
 * branch checks the parent node's name to choose between a sprᵚ with bounds and a sheet id, a
 * one-based number, and the evaluated contents. Text that fails to parse or resolve yields bfh.ᜆ.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮧ
{
    /// <summary>
    /// node is the call whose first child supplies the reference text and whose parent, reached
    /// through ᜅ(), decides the result shape; when isA1Notation is false the text is treated as
    /// R1C1.
    /// </summary>
    private object ᜁ(wn node, abl context, bool isA1Notation)
    {
        // The same tag goes to every RecordTableEnumerator.b lookup here, so all compared names
        // and separators come from one table.
        int tag = 9;
        string functionName;

        // This flag is false when there is no context; it is passed to the sheet-local name
        // evaluation and, when true, skips parent classification for workbook names.
        bool contextFlag = context != null ? context.kdi() : false;
        wn firstArgument = (wn)node.ᜃ()[0];
        // An error result from the argument is passed through unchanged, so the caller gets the
        // original error rather than bfh.ᜆ.
        object value = ឫ(firstArgument, context);
        if (value is bfh)
        {
            return value;
        }
        if (!(value is string))
        {
            return bfh.ᜆ;
        }

        // Trimming lets surrounding spaces in the argument still match the parsers below.
        string text = ((string)value).Trim();

        // R1C1 text is converted to A1 notation relative to the current cell.
        if (!isA1Notation)
        {
            // Text with no uppercase R or C cannot be R1C1, so it is rejected before conversion.
            if (text.IndexOf('R') == -1 && text.IndexOf('C') == -1)
            {
                return bfh.ᜆ;
            }
            text = btv.ᜁ(text, context.kcp(), context.ᜧ());
        }

        // Sheet-qualified text is handled first, so the later cell and range tests only see
        // unqualified text.
        if (text.IndexOf(RecordTableEnumerator.b("", tag)) != -1)
        {
            // Reference on a named sheet.
            string[] parts = text.Split(new char[] { '!' });
            if (parts[0] == null || parts[0] == "")
            {
                return bfh.ᜆ;
            }
            // Only one '!' is allowed; "S!A1!B2" splits into three parts and is rejected.
            if (parts.Length != 2)
            {
                return bfh.ᜆ;
            }

            string sheetName = parts[0];
            // A quoted sheet name loses its first and last characters, so 'My Sheet' is looked up
            // as My Sheet.
            if (sheetName[0] == '\'')
            {
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
            }

            int sheetIndex = mpu.ola().ᜉ(sheetName);
            if (sheetIndex == -1)
            {
                return bfh.ᜆ;
            }

            ln sheet = mpu.ola().ᜊ(sheetIndex);
            // Upper-casing makes a1:b2 parse the same as A1:B2.
            parts[1] = parts[1].ToUpper();

            if (parts[1].IndexOf(RecordTableEnumerator.b("", tag)) != -1)
            {
                // Range on the named sheet.
                string[] range = parts[1].Split(new char[] { ':' });
                bool firstRowAbsolute = false;
                bool firstColumnAbsolute = false;
                bool firstIsRow = false;
                bool firstIsColumn = false;
                bool lastRowAbsolute = false;
                bool lastColumnAbsolute = false;
                bool lastIsRow = false;
                bool lastIsColumn = false;
                int firstRow, firstColumn, lastRow, lastColumn;
                // IsRow and IsColumn mark an endpoint that stands for a whole row or a whole
                // column.
                bool firstValid = spr᧐.ᜀ(range[0], out firstRow, out firstColumn, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstIsRow, ref firstIsColumn);
                bool lastValid = spr᧐.ᜀ(range[1], out lastRow, out lastColumn, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastIsRow, ref lastIsColumn);
                if (!firstValid || !lastValid)
                {
                    return bfh.ᜆ;
                }
                // Both endpoints must be of the same kind, so a mix such as a whole row paired
                // with a plain cell is rejected.
                if (firstIsRow != lastIsRow || firstIsColumn != lastIsColumn)
                {
                    return bfh.ᜆ;
                }
                // Only the last endpoint is widened. A whole-row range runs to column index 255,
                // and a whole-column range runs to row index 65535, the largest values the byte
                // and ushort casts below can hold.
                if (lastIsRow)
                {
                    lastColumn = 255;
                }
                if (lastIsColumn)
                {
                    lastRow = 65535;
                }
                // The open-ended last row is then capped at sheet.gvx().ᜆ(0); if that returns 40,
                // A:A ends at row index 40 instead of 65535.
                if (lastRow > sheet.gvx().ᜆ(0))
                {
                    lastRow = sheet.gvx().ᜆ(0);
                }

                // For four parent names the cells are not read; the zero-based bounds and the
                // sheet id from gwu() are returned for the parent to use.
                if (node.ᜅ() != null && (functionName = node.ᜅ().ᜀ()) != null
                    && (functionName == RecordTableEnumerator.b("", tag)
                        || functionName == RecordTableEnumerator.b("", tag)
                        || functionName == RecordTableEnumerator.b("", tag)
                        || functionName == RecordTableEnumerator.b("", tag)))
                {
                    sprᵚ result = default(sprᵚ);
                    result.ᜃ = default(apx);
                    result.ᜃ.nwh = firstRow;
                    result.ᜃ.ᜁ = lastRow;
                    result.ᜃ.ᜂ = firstColumn;
                    result.ᜃ.ᜃ = lastColumn;
                    result.ᜁ = sheet.gwu();
                    return result;
                }
                // Otherwise the range contents are evaluated, with rows narrowed to ushort and
                // columns to byte.
                return ᜀ(node, sheet, context, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn, true);
            }

            if (wl.ᜀ(parts[1]))
            {
                // Single cell on the named sheet.
                int row, column;
                // bpk.ᜀ parses the cell once one marker string has been removed from the text.
                bpk.ᜀ(parts[1].Replace(RecordTableEnumerator.b("", tag), ""), out row, out column);
                if (node.ᜅ() != null && (functionName = node.ᜅ().ᜀ()) != null)
                {
                    if (functionName == RecordTableEnumerator.b("", tag)
                        || functionName == RecordTableEnumerator.b("", tag))
                    {
                        sprᵚ result = default(sprᵚ);
                        result.ᜃ = default(apx);
                        result.ᜃ.nwh = row;
                        result.ᜃ.ᜁ = row;
                        result.ᜃ.ᜂ = column;
                        result.ᜃ.ᜃ = column;
                        result.ᜁ = sheet.gwu();
                        return result;
                    }
                    // Row and column are zero-based here, so the fourth row has row 3 and returns
                    // 4.
                    if (functionName == RecordTableEnumerator.b("", tag))
                    {
                        return row + 1d;
                    }
                    if (functionName == RecordTableEnumerator.b("", tag))
                    {
                        return column + 1d;
                    }
                    // A single cell spans one row and one column, so these two names return 1.
                    if (functionName == RecordTableEnumerator.b("", tag))
                    {
                        return 1d;
                    }
                    if (functionName == RecordTableEnumerator.b("", tag))
                    {
                        return 1d;
                    }
                }
                // The cell is evaluated with a null node, while the range path passes node on.
                return ᜀ((wn)null, sheet, context, row, column);
            }

            // Defined name local to the named sheet.
            int[] nameInfo = mpu.ola().ᝐ().ᜀ(sheetIndex, parts[1], false, false);
            int nameIndex = nameInfo[1];
            if (nameIndex == -1)
            {
                return bfh.ᜆ;
            }

            ajl name = mpu.ola().ᝐ().ᜁ(nameIndex);
            // Names for which mjz() is false are rejected before their area is read.
            if (!name.mjz())
            {
                return bfh.ᜆ;
            }

            // The area array holds reference, first row, first column, last row and last column;
            // the reference is then mapped to a book index and a sheet index.
            int[] nameArea = name.ᜀ(0, 0, false);
            int reference = nameArea[0];
            int nameFirstRow = nameArea[1];
            int nameFirstColumn = nameArea[2];
            int nameLastRow = nameArea[3];
            int nameLastColumn = nameArea[4];
            int bookIndex = mpu.ola().ᜋ().ᜃ(reference);
            int nameSheetIndex = mpu.ola().ᜋ().ᜂ(reference);

            if (node.ᜅ() != null && (functionName = node.ᜅ().ᜀ()) != null)
            {
                if (functionName == RecordTableEnumerator.b("", tag))
                {
                    sprᵚ result = default(sprᵚ);
                    result.ᜃ = default(apx);
                    result.ᜃ.nwh = nameFirstRow;
                    result.ᜃ.ᜁ = nameLastRow;
                    result.ᜃ.ᜂ = nameFirstColumn;
                    result.ᜃ.ᜃ = nameLastColumn;
                    // Here the sheet id is the index from the name's reference, not a gwu() value.
                    result.ᜁ = nameSheetIndex;
                    return result;
                }
                if (functionName == RecordTableEnumerator.b("", tag))
                {
                    return nameFirstRow + 1d;
                }
                if (functionName == RecordTableEnumerator.b("", tag))
                {
                    return nameFirstColumn + 1d;
                }
                // Counts are inclusive: a name spanning row indexes 2 to 6 gives 6 - 2 + 1 = 5.
                if (functionName == RecordTableEnumerator.b("", tag))
                {
                    return (double)nameLastRow - nameFirstRow + 1d;
                }
                if (functionName == RecordTableEnumerator.b("", tag))
                {
                    return (double)nameLastColumn - nameFirstColumn + 1d;
                }
            }

            // A one-cell name is read as a cell; when its book index differs from juu(), the read
            // goes through sprᜆ.ᜀ instead of a local sheet.
            if (nameFirstRow == nameLastRow && nameFirstColumn == nameLastColumn)
            {
                if (bookIndex != mpu.ola().juu())
                {
                    return sprᜆ.ᜀ(mpu.ola(), bookIndex, nameSheetIndex, nameFirstRow, nameFirstColumn);
                }
                return ᜀ(node, mpu.ola().ᜊ(nameSheetIndex), context, nameFirstRow, nameFirstColumn);
            }

            // Multi-cell names in another book also go through sprᜆ.ᜀ, with mpq passed along with
            // the bounds.
            if (bookIndex != mpu.ola().juu())
            {
                return sprᜆ.ᜀ(node, bookIndex, mpu.ola(), nameSheetIndex, nameFirstRow, nameFirstColumn, nameLastRow, nameLastColumn, mpq, (string)null);
            }
            return ᜀ(node, mpu.ola().ᜊ(nameSheetIndex), context, (ushort)nameFirstRow, (ushort)nameLastRow, (byte)nameFirstColumn, (byte)nameLastColumn, contextFlag, true);
        }

        // From here the text has no sheet qualifier and refers to the sheet from
        // context.kco().ouz().
        if (wl.ᜀ(text))
        {
            // Single cell on the current sheet.
            int row, column;
            bpk.ᜀ(text.Replace(RecordTableEnumerator.b("", tag), ""), out row, out column);
            if (node.ᜅ() != null && (functionName = node.ᜅ().ᜀ()) != null)
            {
                // Only one parent name returns bounds for an unqualified cell, while the
                // sheet-qualified path accepts two.
                if (functionName == RecordTableEnumerator.b("", tag))
                {
                    sprᵚ result = default(sprᵚ);
                    result.ᜃ = default(apx);
                    result.ᜃ.nwh = row;
                    result.ᜃ.ᜁ = row;
                    result.ᜃ.ᜂ = column;
                    result.ᜃ.ᜃ = column;
                    result.ᜁ = context.kco().ouz().gwu();
                    return result;
                }
                if (functionName == RecordTableEnumerator.b("", tag))
                {
                    return row + 1d;
                }
                if (functionName == RecordTableEnumerator.b("", tag))
                {
                    return column + 1d;
                }
            }
            return ᜀ((wn)null, context.kco().ouz(), context, row, column);
        }

        // The validation and widening match the sheet-qualified range, but the sheet and the row
        // cap come from the context.
        if (text.IndexOf(RecordTableEnumerator.b("", tag)) != -1)
        {
            // Range on the current sheet.
            string[] range = text.Split(new char[] { ':' });
            bool firstRowAbsolute = false;
            bool firstColumnAbsolute = false;
            bool firstIsRow = false;
            bool firstIsColumn = false;
            bool lastRowAbsolute = false;
            bool lastColumnAbsolute = false;
            bool lastIsRow = false;
            bool lastIsColumn = false;
            int firstRow, firstColumn, lastRow, lastColumn;
            bool firstValid = spr᧐.ᜀ(range[0], out firstRow, out firstColumn, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstIsRow, ref firstIsColumn);
            bool lastValid = spr᧐.ᜀ(range[1], out lastRow, out lastColumn, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastIsRow, ref lastIsColumn);
            if (!firstValid || !lastValid)
            {
                return bfh.ᜆ;
            }
            if (firstIsRow != lastIsRow || firstIsColumn != lastIsColumn)
            {
                return bfh.ᜆ;
            }
            if (lastIsRow)
            {
                lastColumn = 255;
            }
            if (lastIsColumn)
            {
                lastRow = 65535;
            }
            if (lastRow > context.kco().ouz().gvx().ᜆ(0))
            {
                lastRow = context.kco().ouz().gvx().ᜆ(0);
            }

            if (node.ᜅ() != null && (functionName = node.ᜅ().ᜀ()) != null)
            {
                if (functionName == RecordTableEnumerator.b("", tag)
                    || functionName == RecordTableEnumerator.b("", tag)
                    || functionName == RecordTableEnumerator.b("", tag)
                    || functionName == RecordTableEnumerator.b("", tag))
                {
                    sprᵚ result = default(sprᵚ);
                    result.ᜃ = default(apx);
                    result.ᜃ.nwh = firstRow;
                    result.ᜃ.ᜁ = lastRow;
                    result.ᜃ.ᜂ = firstColumn;
                    result.ᜃ.ᜃ = lastColumn;
                    result.ᜁ = context.kco().ouz().gwu();
                    return result;
                }
                // Two other parent names send the range to ᜃ instead of ᜀ.
                if (functionName == RecordTableEnumerator.b("", tag)
                    || functionName == RecordTableEnumerator.b("", tag))
                {
                    return ᜃ(node, context.kco().ouz(), context, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn);
                }
            }
            return ᜀ(node, context.kco().ouz(), context, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn, true);
        }

        // Workbook level defined name.
        lt namedRange = mpu.ola().ᜅ(text);
        if (namedRange == null)
        {
            return bfh.ᜆ;
        }

        // When isReference is false the whole name area is evaluated; when true, one cell is read
        // from the context returned by ᜃ(0, 0).
        bool isReference = false;
        if (!contextFlag)
        {
            // With no parent, or a parent without a name, the name is read as a single cell.
            if (node.ᜅ() == null || node.ᜅ().ᜀ() == null)
            {
                isReference = true;
            }
            else
            {
                string parentName = node.ᜅ().ᜀ();
                int parentKind = -1;
                if (parentName != null)
                {
                    // The name-to-kind table is built on first use with eleven entries and kept in
                    // spr៝.ᡌ, so later calls reuse it.
                    if (spr៝.ᡌ == null)
                    {
                        Dictionary<string, int> kinds = new Dictionary<string, int>(11);
                        kinds.Add(RecordTableEnumerator.b("", tag), 0);
                        kinds.Add(RecordTableEnumerator.b("", tag), 1);
                        kinds.Add(RecordTableEnumerator.b("", tag), 2);
                        kinds.Add(RecordTableEnumerator.b("", tag), 3);
                        kinds.Add(RecordTableEnumerator.b("", tag), 4);
                        kinds.Add(RecordTableEnumerator.b("", tag), 5);
                        kinds.Add(RecordTableEnumerator.b("", tag), 6);
                        kinds.Add(RecordTableEnumerator.b("", tag), 7);
                        kinds.Add(RecordTableEnumerator.b("", tag), 8);
                        kinds.Add(RecordTableEnumerator.b("", tag), 9);
                        kinds.Add(RecordTableEnumerator.b("", tag), 10);
                        spr៝.ᡌ = kinds;
                    }
                    // A parent name missing from the table gets kind -1 and falls to the default
                    // case.
                    if (!spr៝.ᡌ.TryGetValue(parentName, out parentKind))
                    {
                        parentKind = -1;
                    }
                }

                switch (parentKind)
                {
                    // Kinds 0 to 3 leave isReference false, so the full area is evaluated.
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                        break;
                    case 4:
                    case 5:
                        // Kinds 4 and 5 return the name's area and sheet id without reading any
                        // cell.
                        return new sprᵚ() { ᜃ = namedRange.ᜆ(), ᜁ = namedRange.ᜇ().gwu() };
                    case 6:
                        // Kind 6 returns the area only when this node is the parent's first
                        // argument; in any other position the name is read as a single cell.
                        if (node.ᜅ().ᜃ()[0] != (object)node)
                        {
                            isReference = true;
                            break;
                        }
                        return new sprᵚ() { ᜃ = namedRange.ᜆ(), ᜁ = namedRange.ᜇ().gwu() };
                    case 7:
                        // ᜊ and ᜉ are zero-based start row and column, so a name starting at row
                        // index 2 returns 3.
                        return (double)(namedRange.ᜊ() + 1);
                    case 8:
                        return (double)(namedRange.ᜉ() + 1);
                    case 9:
                        // ᜍ and ᜀ are returned as they are; the bounds calculation below uses them
                        // as row and column counts.
                        return (double)namedRange.ᜍ();
                    case 10:
                        return (double)namedRange.ᜀ();
                    default:
                        // For other parents, sprᦎ.ᜀ decides whether the name is read as a single
                        // cell.
                        isReference = sprᦎ.ᜀ(node, true);
                        break;
                }
            }
        }

        if (!isReference)
        {
            // The last bounds are start plus count minus one, so a name starting at row 3 with 4
            // rows ends at row 6.
            return ᜃ(node, namedRange.ᜇ(), context, namedRange.ᜊ(), namedRange.ᜊ() + namedRange.ᜍ() - 1, namedRange.ᜉ(), namedRange.ᜉ() + namedRange.ᜀ() - 1);
        }

        // The context returned by ᜃ(0, 0) supplies the sheet and, through kcp() and ᜧ(), the row
        // and column that are evaluated.
        abl rangeContext = namedRange.ᜃ(0, 0);
        return ᜀ((wn)null, rangeContext.kco().ouz(), context, rangeContext.kcp(), rangeContext.ᜧ());
    }
}
