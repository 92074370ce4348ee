/*
 * Resolves a text reference held in a function node's first argument and returns a cell value, an
 * area descriptor (sprᵗ), a one-based position or size as a double, or the error value bfg.ᜆ. The
 * single method evaluates the argument and then tries, in order: a sheet-qualified text (range,
 * single cell, or a name on that sheet), an unqualified single cell, an unqualified range, and
 * finally a workbook-level defined name. In each branch the name returned by A_0.ᜅ().ᜀ() decides
 * between returning a descriptor, returning a number, or reading the cells through an overload of
 * ᜀ or ᜃ. The static dictionary referenceFunctionIndexes is built on first use and shared by all
 * instances.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮦ
{
    /// <summary>
    /// Maps the eleven caller names tested in the defined-name branch to the switch cases 0 to 10.
    /// It stays null until the first call that reaches that branch with a non-null caller name.
    /// </summary>
    private static Dictionary<string, int> referenceFunctionIndexes;

    /// <summary>
    /// A_2 false means the text must be converted by btz.ᜁ before parsing, and A_1 is then
    /// dereferenced. A_1 may otherwise be null, which leaves callerFlag false.
    /// </summary>
    private object ᜁ(wt A_0, abs A_1, bool A_2)
    {
        // Passed as the second argument to every RecordTableEnumerator.b call in this method.
        int stringKey = 2;
        // When true, the defined-name branch skips the caller-name checks and always evaluates the
        // name's whole area through ᜃ.
        bool callerFlag = A_1 != null && A_1.kdb();
        wt firstArgument = (wt)A_0.ᜃ()[0];
        object argumentValue = ឫ(firstArgument, A_1);
        // An error produced while evaluating the argument is returned as it is, rather than being
        // replaced by bfg.ᜆ.
        if (argumentValue is bfg)
        {
            return argumentValue;
        }

        if (!(argumentValue is string))
        {
            return bfg.ᜆ;
        }

        string reference = ((string)argumentValue).Trim();
        // Without A_2 the text has to contain an 'R' or a 'C'; otherwise it is rejected before
        // conversion. The converted string then goes through the same parsing as in the A_2 case.
        if (!A_2)
        {
            if (reference.IndexOf('R') == -1 && reference.IndexOf('C') == -1)
            {
                return bfg.ᜆ;
            }

            reference = btz.ᜁ(reference, A_1.kci(), A_1.ᜧ());
        }

        string functionName;
        int row;
        int column;
        int firstRow;
        int firstColumn;
        int lastRow;
        int lastColumn;

        if (reference.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1)
        {
            // The text must split into exactly two non-empty-prefixed parts. For example, a text
            // with two '!' gives three parts and returns the error.
            string[] parts = reference.Split('!');
            if (parts[0] == null || parts[0] == "")
            {
                return bfg.ᜆ;
            }

            if (parts.Length != 2)
            {
                return bfg.ᜆ;
            }

            string sheetName = parts[0];
            // A leading quote is taken to mean the name is also closed by a quote, so the first
            // and last characters are both removed.
            if (sheetName[0] == '\'')
            {
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
            }

            int sheetIndex = mpo.oku().ᜉ(sheetName);
            if (sheetIndex == -1)
            {
                return bfg.ᜆ;
            }

            lm sheet = mpo.oku().ᜊ(sheetIndex);
            // Upper-casing the cell part lets the later parses and name lookups run on one letter
            // case.
            parts[1] = parts[1].ToUpper();

            if (parts[1].IndexOf(RecordTableEnumerator.b("", stringKey)) != -1)
            {
                string[] cells = parts[1].Split(':');
                bool firstFlagA = false;
                bool firstFlagB = false;
                // The flags are filled by the mv.ᜀ calls. Only the rows-only and columns-only
                // pairs are read afterwards.
                bool firstRowsOnly = false;
                bool firstColumnsOnly = false;
                bool lastFlagA = false;
                bool lastFlagB = false;
                bool lastRowsOnly = false;
                bool lastColumnsOnly = false;
                bool firstValid = mv.ᜀ(cells[0], out firstRow, out firstColumn, true, ref firstFlagA, ref firstFlagB, ref firstRowsOnly, ref firstColumnsOnly);
                bool lastValid = mv.ᜀ(cells[1], out lastRow, out lastColumn, true, ref lastFlagA, ref lastFlagB, ref lastRowsOnly, ref lastColumnsOnly);
                if (!firstValid || !lastValid)
                {
                    return bfg.ᜆ;
                }

                // Both endpoints must be of the same kind. Mixing a rows-only endpoint with a cell
                // or columns-only endpoint gives the error.
                if (firstRowsOnly != lastRowsOnly || firstColumnsOnly != lastColumnsOnly)
                {
                    return bfg.ᜆ;
                }

                // A rows-only range is widened across the columns up to index 255. A columns-only
                // range is widened down to row index 65535 and then capped by the next check.
                if (lastRowsOnly)
                {
                    lastColumn = 255;
                }

                if (lastColumnsOnly)
                {
                    lastRow = 65535;
                }

                // Caps the last row at the value the sheet's gvp().ᜆ(0) returns. This keeps the
                // read range within that bound even after the 65535 widening.
                if (lastRow > sheet.gvp().ᜆ(0))
                {
                    lastRow = sheet.gvp().ᜆ(0);
                }

                if (A_0.ᜅ() != null && (functionName = A_0.ᜅ().ᜀ()) != null)
                {
                    // For these four caller names no cells are read. Instead a descriptor is
                    // returned holding the zero-based bounds and the sheet's gwm() value.
                    if (functionName == RecordTableEnumerator.b("", stringKey)
                        || functionName == RecordTableEnumerator.b("", stringKey)
                        || functionName == RecordTableEnumerator.b("", stringKey)
                        || functionName == RecordTableEnumerator.b("", stringKey))
                    {
                        sprᵗ area = default(sprᵗ);
                        area.ᜃ = default(aqd);
                        area.ᜃ.nwb = firstRow;
                        area.ᜃ.ᜁ = lastRow;
                        area.ᜃ.ᜂ = firstColumn;
                        area.ᜃ.ᜃ = lastColumn;
                        area.ᜁ = sheet.gwm();
                        return area;
                    }
                }

                // Otherwise the range is read through the overload that takes narrowed bounds,
                // with rows cast to ushort and columns to byte.
                return ᜀ(A_0, sheet, A_1, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn, true);
            }

            if (wr.ᜀ(parts[1]))
            {
                // Dollar signs are stripped first, so absolute and relative forms of the same cell
                // give the same row and column.
                bpo.ᜀ(parts[1].Replace("$", ""), out row, out column);
                if (A_0.ᜅ() != null && (functionName = A_0.ᜅ().ᜀ()) != null)
                {
                    if (functionName == RecordTableEnumerator.b("", stringKey)
                        || functionName == RecordTableEnumerator.b("", stringKey))
                    {
                        sprᵗ cell = default(sprᵗ);
                        cell.ᜃ = default(aqd);
                        cell.ᜃ.nwb = row;
                        cell.ᜃ.ᜁ = row;
                        cell.ᜃ.ᜂ = column;
                        cell.ᜃ.ᜃ = column;
                        cell.ᜁ = sheet.gwm();
                        return cell;
                    }

                    if (functionName == RecordTableEnumerator.b("", stringKey))
                    {
                        // Row and column are zero-based here, and the returned numbers are
                        // one-based. For example, row 4 returns 5.
                        return row + 1d;
                    }

                    if (functionName == RecordTableEnumerator.b("", stringKey))
                    {
                        return column + 1d;
                    }

                    // A single cell counts as one row and one column, so both of these caller
                    // names return 1.
                    if (functionName == RecordTableEnumerator.b("", stringKey))
                    {
                        return 1d;
                    }

                    if (functionName == RecordTableEnumerator.b("", stringKey))
                    {
                        return 1d;
                    }
                }

                // Passes a null node so that the single-cell overload reads just the cell, with no
                // caller context.
                return ᜀ((wt)null, sheet, A_1, row, column);
            }

            // When the cell part is neither a range nor a cell, it is looked up as a name scoped
            // to the resolved sheet. Element 1 of the result is the name's index, or -1 if none is
            // found.
            int[] nameInfo = mpo.oku().ᜇ().ᜀ(sheetIndex, parts[1], false, false);
            int nameIndex = nameInfo[1];
            if (nameIndex == -1)
            {
                return bfg.ᜆ;
            }

            ajv nameArea = mpo.oku().ᜇ().ᜁ(nameIndex);
            // A name whose area fails mjt() is rejected here, before its bounds are read.
            if (!nameArea.mjt())
            {
                return bfg.ᜆ;
            }

            // The array holds the area index followed by first row, first column, last row and
            // last column. The area index then gives the book and the sheet through ᜋ().
            int[] bounds = nameArea.ᜀ(0, 0, false);
            int areaIndex = bounds[0];
            firstRow = bounds[1];
            firstColumn = bounds[2];
            lastRow = bounds[3];
            lastColumn = bounds[4];
            int bookIndex = mpo.oku().ᜋ().ᜃ(areaIndex);
            int targetSheetIndex = mpo.oku().ᜋ().ᜂ(areaIndex);

            if (A_0.ᜅ() != null && (functionName = A_0.ᜅ().ᜀ()) != null)
            {
                if (functionName == RecordTableEnumerator.b("", stringKey))
                {
                    sprᵗ area = default(sprᵗ);
                    area.ᜃ = default(aqd);
                    area.ᜃ.nwb = firstRow;
                    area.ᜃ.ᜁ = lastRow;
                    area.ᜃ.ᜂ = firstColumn;
                    area.ᜃ.ᜃ = lastColumn;
                    area.ᜁ = targetSheetIndex;
                    return area;
                }

                if (functionName == RecordTableEnumerator.b("", stringKey))
                {
                    return firstRow + 1d;
                }

                if (functionName == RecordTableEnumerator.b("", stringKey))
                {
                    return firstColumn + 1d;
                }

                // Sizes are inclusive counts. For example, rows 2 to 6 give 6 - 2 + 1 = 5.
                if (functionName == RecordTableEnumerator.b("", stringKey))
                {
                    return (double)lastRow - (double)firstRow + 1d;
                }

                if (functionName == RecordTableEnumerator.b("", stringKey))
                {
                    return (double)lastColumn - (double)firstColumn + 1d;
                }
            }

            // A one-cell area is read as a single cell. When its book differs from the one juo()
            // reports, the read is handed to sprᜅ.ᜀ with the book and sheet indexes instead of a
            // sheet object.
            if (firstRow == lastRow && firstColumn == lastColumn)
            {
                if (bookIndex != mpo.oku().juo())
                {
                    return sprᜅ.ᜀ(mpo.oku(), bookIndex, targetSheetIndex, firstRow, firstColumn);
                }

                return ᜀ(A_0, mpo.oku().ᜊ(targetSheetIndex), A_1, firstRow, firstColumn);
            }

            // A multi-cell area in another book also goes to sprᜅ.ᜀ, which receives the full
            // bounds and mpk.
            if (bookIndex != mpo.oku().juo())
            {
                return sprᜅ.ᜀ(A_0, bookIndex, mpo.oku(), targetSheetIndex, firstRow, firstColumn, lastRow, lastColumn, mpk, (string)null);
            }

            return ᜀ(A_0, mpo.oku().ᜊ(targetSheetIndex), A_1, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn, callerFlag, true);
        }

        // An unqualified cell or range refers to the sheet reached through A_1.kch().ous(), so A_1
        // must be non-null on these paths.
        if (wr.ᜀ(reference))
        {
            bpo.ᜀ(reference.Replace("$", ""), out row, out column);
            if (A_0.ᜅ() != null && (functionName = A_0.ᜅ().ᜀ()) != null)
            {
                if (functionName == RecordTableEnumerator.b("", stringKey))
                {
                    sprᵗ cell = default(sprᵗ);
                    cell.ᜃ = default(aqd);
                    cell.ᜃ.nwb = row;
                    cell.ᜃ.ᜁ = row;
                    cell.ᜃ.ᜂ = column;
                    cell.ᜃ.ᜃ = column;
                    cell.ᜁ = A_1.kch().ous().gwm();
                    return cell;
                }

                if (functionName == RecordTableEnumerator.b("", stringKey))
                {
                    return row + 1d;
                }

                if (functionName == RecordTableEnumerator.b("", stringKey))
                {
                    return column + 1d;
                }
            }

            return ᜀ((wt)null, A_1.kch().ous(), A_1, row, column);
        }

        // Applies the same endpoint parsing, widening and capping as the sheet-qualified range,
        // but against the caller's sheet.
        if (reference.IndexOf(":") != -1)
        {
            string[] cells = reference.Split(':');
            bool firstFlagA = false;
            bool firstFlagB = false;
            bool firstRowsOnly = false;
            bool firstColumnsOnly = false;
            bool lastFlagA = false;
            bool lastFlagB = false;
            bool lastRowsOnly = false;
            bool lastColumnsOnly = false;
            bool firstValid = mv.ᜀ(cells[0], out firstRow, out firstColumn, true, ref firstFlagA, ref firstFlagB, ref firstRowsOnly, ref firstColumnsOnly);
            bool lastValid = mv.ᜀ(cells[1], out lastRow, out lastColumn, true, ref lastFlagA, ref lastFlagB, ref lastRowsOnly, ref lastColumnsOnly);
            if (!firstValid || !lastValid)
            {
                return bfg.ᜆ;
            }

            if (firstRowsOnly != lastRowsOnly || firstColumnsOnly != lastColumnsOnly)
            {
                return bfg.ᜆ;
            }

            if (lastRowsOnly)
            {
                lastColumn = 255;
            }

            if (lastColumnsOnly)
            {
                lastRow = 65535;
            }

            if (lastRow > A_1.kch().ous().gvp().ᜆ(0))
            {
                lastRow = A_1.kch().ous().gvp().ᜆ(0);
            }

            if (A_0.ᜅ() != null && (functionName = A_0.ᜅ().ᜀ()) != null)
            {
                if (functionName == RecordTableEnumerator.b("", stringKey)
                    || functionName == RecordTableEnumerator.b("", stringKey)
                    || functionName == RecordTableEnumerator.b("", stringKey)
                    || functionName == RecordTableEnumerator.b("", stringKey))
                {
                    sprᵗ area = default(sprᵗ);
                    area.ᜃ = default(aqd);
                    area.ᜃ.nwb = firstRow;
                    area.ᜃ.ᜁ = lastRow;
                    area.ᜃ.ᜂ = firstColumn;
                    area.ᜃ.ᜃ = lastColumn;
                    area.ᜁ = A_1.kch().ous().gwm();
                    return area;
                }

                // These two caller names read the range through ᜃ instead of ᜀ.
                if (functionName == RecordTableEnumerator.b("", stringKey)
                    || functionName == RecordTableEnumerator.b("", stringKey))
                {
                    return ᜃ(A_0, A_1.kch().ous(), A_1, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn);
                }
            }

            return ᜀ(A_0, A_1.kch().ous(), A_1, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn, true);
        }

        // Any other text is looked up as a workbook-level defined name, and an unknown name gives
        // the error.
        lr definedName = mpo.oku().ᜅ(reference);
        if (definedName == null)
        {
            return bfg.ᜆ;
        }

        // False means the name's whole area is evaluated through ᜃ. True means only the first
        // area's top-left cell is read.
        bool useFirstArea = false;
        if (!callerFlag)
        {
            // With no caller name the first cell is used. The later null check on functionName is
            // therefore never reached through this path.
            if (A_0.ᜅ() == null || A_0.ᜅ().ᜀ() == null)
            {
                useFirstArea = true;
            }
            else
            {
                functionName = A_0.ᜅ().ᜀ();
                int functionIndex;
                if (functionName == null)
                {
                    useFirstArea = sprᦋ.ᜀ(A_0, true);
                }
                else
                {
                    if (referenceFunctionIndexes == null)
                    {
                        // Built once and cached in the static field. A later call reuses it
                        // without rebuilding.
                        Dictionary<string, int> indexes = new Dictionary<string, int>(11);
                        indexes.Add(RecordTableEnumerator.b("", stringKey), 0);
                        indexes.Add(RecordTableEnumerator.b("", stringKey), 1);
                        indexes.Add(RecordTableEnumerator.b("", stringKey), 2);
                        indexes.Add(RecordTableEnumerator.b("", stringKey), 3);
                        indexes.Add(RecordTableEnumerator.b("", stringKey), 4);
                        indexes.Add(RecordTableEnumerator.b("", stringKey), 5);
                        indexes.Add(RecordTableEnumerator.b("", stringKey), 6);
                        indexes.Add(RecordTableEnumerator.b("", stringKey), 7);
                        indexes.Add(RecordTableEnumerator.b("", stringKey), 8);
                        indexes.Add(RecordTableEnumerator.b("", stringKey), 9);
                        indexes.Add(RecordTableEnumerator.b("", stringKey), 10);
                        referenceFunctionIndexes = indexes;
                    }

                    // A caller name missing from the table is decided by sprᦋ.ᜀ(A_0, true), as is
                    // any index outside 0 to 10.
                    if (!referenceFunctionIndexes.TryGetValue(functionName, out functionIndex))
                    {
                        useFirstArea = sprᦋ.ᜀ(A_0, true);
                    }
                    else
                    {
                        switch (functionIndex)
                        {
                            // These four names break with useFirstArea still false, so the whole
                            // area is evaluated.
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                                break;
                            case 4:
                            case 5:
                                return new sprᵗ() { ᜃ = definedName.ᜆ(), ᜁ = definedName.ᜇ().gwm() };
                            case 6:
                                // Returns the name's reference only when A_0 is the first argument
                                // of its caller node. In any other argument position only the
                                // first cell is read.
                                if (!ReferenceEquals(A_0.ᜅ().ᜃ()[0], A_0))
                                {
                                    useFirstArea = true;
                                    break;
                                }

                                return new sprᵗ() { ᜃ = definedName.ᜆ(), ᜁ = definedName.ᜇ().gwm() };
                            case 7:
                                // Cases 7 and 8 give the one-based start row and column, while 9
                                // and 10 give the height and width taken straight from the name.
                                return (double)(definedName.ᜊ() + 1);
                            case 8:
                                return (double)(definedName.ᜉ() + 1);
                            case 9:
                                return (double)definedName.ᜍ();
                            case 10:
                                return (double)definedName.ᜀ();
                            default:
                                useFirstArea = sprᦋ.ᜀ(A_0, true);
                                break;
                        }
                    }
                }
            }
        }

        if (!useFirstArea)
        {
            // The end bounds come from start plus size minus one. For example, a start row of 3
            // with a height of 4 reads rows 3 to 6.
            return ᜃ(A_0, definedName.ᜇ(), A_1, definedName.ᜊ(), definedName.ᜊ() + definedName.ᜍ() - 1, definedName.ᜉ(), definedName.ᜉ() + definedName.ᜀ() - 1);
        }

        // The first area's own sheet and position are used, so the read ignores the name's full
        // extent.
        abs firstArea = definedName.ᜃ(0, 0);
        return ᜀ((wt)null, firstArea.kch().ous(), A_1, firstArea.kci(), firstArea.ᜧ());
    }
}
