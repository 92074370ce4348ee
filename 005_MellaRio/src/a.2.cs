internal partial class sprᮤ {
    private object ᜁ(wu node, abp cell, bool a1Style) {
        int tag = 8;
        // isArray is true only when a cell is given and its ker() returns true; when it is false,
        // the named-range branch near the end may reduce the result to the top-left cell.
        bool isArray = cell != null && cell.ker();
        // The first child of the node is evaluated against the calling cell through ឫ, and the
        // rest of the method works on that result as text.
        wu argument = (wu)node.ᜃ()[0];
        object value = ឫ(argument, cell);
        // A bfq value coming out of the argument's evaluation is passed straight back unchanged,
        // so errors raised inside the argument win over anything below.
        if (value is bfq) {
            return value;
        }
        // Any other non-string result, such as a number, cannot be read as an address and is
        // answered with bfq.ᜆ.
        if (!(value is string)) {
            return bfq.ᜆ;
        }
        // Surrounding whitespace is dropped before any parsing, so "  B3 " is handled as "B3".
        string reference = ((string)value).Trim();
        // When a1Style is false, a reference with neither an 'R' nor a 'C' is rejected at once.
        // Otherwise it is rewritten by bud.ᜁ relative to the calling cell's kdy() and ᜧ() values,
        // so every later branch parses a single address form.
        if (!a1Style) {
            if (reference.IndexOf('R') == -1 && reference.IndexOf('C') == -1) {
                return bfq.ᜆ;
            }
            reference = bud.ᜁ(reference, cell.kdy(), cell.ᜧ());
        }
        string functionName;
        // Sheet-qualified branch: the text is split on '!' into a sheet part and an address part,
        // and each check below returns bfq.ᜆ on failure.
        if (reference.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) != -1) {
            string[] parts = reference.Split('!');
            // Split always yields at least one element, so parts[0] can be read safely here. For
            // example, "!A1" gives an empty first part and is rejected.
            if (parts[0] == null || parts[0] == "") {
                return bfq.ᜆ;
            }
            // Exactly one '!' is accepted; text such as "a!b!c" yields three parts and is
            // rejected.
            if (parts.Length != 2) {
                return bfq.ᜆ;
            }
            string sheetName = parts[0];
            // A quoted sheet name loses its first and last characters, so "'My Sheet'" becomes "My
            // Sheet" before the lookup.
            if (sheetName[0] == '\'') {
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
            }
            // An index of -1 means no sheet by that name exists in mrd.omn().
            int sheetIndex = mrd.omn().ᜉ(sheetName);
            if (sheetIndex == -1) {
                return bfq.ᜆ;
            }
            lp sheet = mrd.omn().ᜊ(sheetIndex);
            // The address part is upper-cased so that lower-case input parses the same as
            // upper-case input.
            parts[1] = parts[1].ToUpper();
            if (parts[1].IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) != -1) {
                string[] corners = parts[1].Split(':');
                bool firstRowAbsolute = false, firstColumnAbsolute = false, firstRowOnly = false, firstColumnOnly = false;
                bool lastRowAbsolute = false, lastColumnAbsolute = false, lastRowOnly = false, lastColumnOnly = false;
                int firstRow, firstColumn, lastRow, lastColumn;
                // Each corner of the area is parsed separately. If either call to my.ᜀ returns
                // false, the whole reference is rejected.
                bool firstValid = my.ᜀ(corners[0], out firstRow, out firstColumn, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstRowOnly, ref firstColumnOnly);
                bool lastValid = my.ᜀ(corners[1], out lastRow, out lastColumn, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastRowOnly, ref lastColumnOnly);
                if (!firstValid || !lastValid) {
                    return bfq.ᜆ;
                }
                // Both corners must agree on the row-only and column-only flags; mixing a row-only
                // corner with a full cell corner is rejected.
                if (firstRowOnly != lastRowOnly || firstColumnOnly != lastColumnOnly) {
                    return bfq.ᜆ;
                }
                // A row-only area is widened to the last column, 255, and a column-only area to
                // the last row, 65535. Both values still fit the byte and ushort casts used
                // further down.
                if (lastRowOnly) {
                    lastColumn = 255;
                }
                if (lastColumnOnly) {
                    lastRow = 65535;
                }
                // The last row is clamped to the value from the target sheet's gxf().ᜆ(0). For
                // example, with a limit of 40, an area ending at row 65535 is cut down to 40.
                if (lastRow > sheet.gxf().ᜆ(0)) {
                    lastRow = sheet.gxf().ᜆ(0);
                }
                // The name of the node returned by node.ᜅ() decides the result shape. For the
                // names listed here, the bounds come back as an sprᵘ holding an aqb and the
                // sheet's gyc(), and no cells are read.
                functionName = node.ᜅ() != null ? node.ᜅ().ᜀ() : null;
                if (functionName != null
                    && (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)
                        || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)
                        || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)
                        || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag))) {
                    return new sprᵘ() { ᜃ = new aqb() { nxq = firstRow, ᜁ = lastRow, ᜂ = firstColumn, ᜃ = lastColumn }, ᜁ = sheet.gyc() };
                }
                // In every other case, including when there is no enclosing node, the area's cells
                // on the named sheet are evaluated through the area overload of ᜀ.
                return ᜀ(node, sheet, cell, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn, true);
            }
            // Single-cell address on a named sheet. A marker string is removed before bpr.ᜀ fills
            // in row and column.
            if (ws.ᜀ(parts[1])) {
                int row, column;
                bpr.ᜀ(parts[1].Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag), ""), out row, out column);
                functionName = node.ᜅ() != null ? node.ᜅ().ᜀ() : null;
                if (functionName != null) {
                    if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)
                        || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                        return new sprᵘ() { ᜃ = new aqb() { nxq = row, ᜁ = row, ᜂ = column, ᜃ = column }, ᜁ = sheet.gyc() };
                    }
                    if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                        // These numeric answers are one more than the parsed index. A parsed row
                        // of 4, for instance, returns 5.0.
                        return row + 1d;
                    }
                    if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                        return column + 1d;
                    }
                    if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)
                        || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                        return 1d;
                    }
                }
                // A null node is passed so that the cell's value is fetched without any
                // enclosing-function handling.
                return ᜀ((wu)null, sheet, cell, row, column);
            }
            // Neither an area nor a cell address matched, so the address part is looked up as a
            // defined name scoped to the sheet found above. Element 1 of the result is the name
            // index, and -1 means it was not found.
            int[] nameInfo = mrd.omn().ᜇ().ᜀ(sheetIndex, parts[1], false, false);
            int nameIndex = nameInfo[1];
            if (nameIndex == -1) {
                return bfq.ᜆ;
            }
            ajr definedName = mrd.omn().ᜇ().ᜁ(nameIndex);
            // A name whose mli() returns false cannot be resolved to an area and is rejected.
            if (!definedName.mli()) {
                return bfq.ᜆ;
            }
            // Elements 0 to 4 of the returned array are read in this order: a reference index,
            // first row, first column, last row, last column.
            int[] area = definedName.ᜀ(0, 0, false);
            int referenceIndex = area[0];
            int areaFirstRow = area[1];
            int areaFirstColumn = area[2];
            int areaLastRow = area[3];
            int areaLastColumn = area[4];
            // The reference index maps through ᜋ() to a book index and a sheet index. The book
            // index is compared with omn().jwe() below to choose between local evaluation and
            // sprᜅ.ᜀ.
            int bookIndex = mrd.omn().ᜋ().ᜃ(referenceIndex);
            int areaSheetIndex = mrd.omn().ᜋ().ᜂ(referenceIndex);
            functionName = node.ᜅ() != null ? node.ᜅ().ᜀ() : null;
            if (functionName != null) {
                if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                    return new sprᵘ() { ᜃ = new aqb() { nxq = areaFirstRow, ᜁ = areaLastRow, ᜂ = areaFirstColumn, ᜃ = areaLastColumn }, ᜁ = areaSheetIndex };
                }
                if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                    return areaFirstRow + 1d;
                }
                if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                    return areaFirstColumn + 1d;
                }
                if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                    // The counts are inclusive: rows 2 to 6 give 6 - 2 + 1 = 5.0. The operands are
                    // cast to double before the arithmetic.
                    return (double)areaLastRow - (double)areaFirstRow + 1d;
                }
                if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                    return (double)areaLastColumn - (double)areaFirstColumn + 1d;
                }
            }
            // A name that covers a single cell is evaluated as one value rather than as an area.
            if (areaFirstRow == areaLastRow && areaFirstColumn == areaLastColumn) {
                if (bookIndex != mrd.omn().jwe()) {
                    return sprᜅ.ᜀ(mrd.omn(), bookIndex, areaSheetIndex, areaFirstRow, areaFirstColumn);
                }
                return ᜀ(node, mrd.omn().ᜊ(areaSheetIndex), cell, areaFirstRow, areaFirstColumn);
            }
            if (bookIndex != mrd.omn().jwe()) {
                return sprᜅ.ᜀ(node, bookIndex, mrd.omn(), areaSheetIndex, areaFirstRow, areaFirstColumn, areaLastRow, areaLastColumn, mqz, (string)null);
            }
            // Unlike the area call earlier, this one forwards isArray together with an extra true
            // flag.
            return ᜀ(node, mrd.omn().ᜊ(areaSheetIndex), cell, (ushort)areaFirstRow, (ushort)areaLastRow, (byte)areaFirstColumn, (byte)areaLastColumn, isArray, true);
        }
        // Unqualified single-cell address, resolved on the sheet owning the calling cell,
        // cell.kdx().owl().
        if (ws.ᜀ(reference)) {
            int row, column;
            bpr.ᜀ(reference.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag), ""), out row, out column);
            functionName = node.ᜅ() != null ? node.ᜅ().ᜀ() : null;
            if (functionName != null) {
                if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                    return new sprᵘ() { ᜃ = new aqb() { nxq = row, ᜁ = row, ᜂ = column, ᜃ = column }, ᜁ = cell.kdx().owl().gyc() };
                }
                if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                    return row + 1d;
                }
                if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                    return column + 1d;
                }
            }
            return ᜀ((wu)null, cell.kdx().owl(), cell, row, column);
        }
        // Unqualified area. It follows the same parsing, flag checks, widening and clamping as the
        // sheet-qualified area, but against the calling cell's own sheet.
        if (reference.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) != -1) {
            string[] corners = reference.Split(':');
            bool firstRowAbsolute = false, firstColumnAbsolute = false, firstRowOnly = false, firstColumnOnly = false;
            bool lastRowAbsolute = false, lastColumnAbsolute = false, lastRowOnly = false, lastColumnOnly = false;
            int firstRow, firstColumn, lastRow, lastColumn;
            bool firstValid = my.ᜀ(corners[0], out firstRow, out firstColumn, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstRowOnly, ref firstColumnOnly);
            bool lastValid = my.ᜀ(corners[1], out lastRow, out lastColumn, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastRowOnly, ref lastColumnOnly);
            if (!firstValid || !lastValid) {
                return bfq.ᜆ;
            }
            if (firstRowOnly != lastRowOnly || firstColumnOnly != lastColumnOnly) {
                return bfq.ᜆ;
            }
            if (lastRowOnly) {
                lastColumn = 255;
            }
            if (lastColumnOnly) {
                lastRow = 65535;
            }
            if (lastRow > cell.kdx().owl().gxf().ᜆ(0)) {
                lastRow = cell.kdx().owl().gxf().ᜆ(0);
            }
            functionName = node.ᜅ() != null ? node.ᜅ().ᜀ() : null;
            if (functionName != null) {
                if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)
                    || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)
                    || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)
                    || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                    return new sprᵘ() { ᜃ = new aqb() { nxq = firstRow, ᜁ = lastRow, ᜂ = firstColumn, ᜃ = lastColumn }, ᜁ = cell.kdx().owl().gyc() };
                }
                // Two further enclosing-function names send the area to ᜃ instead of ᜀ.
                if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)
                    || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                    return ᜃ(node, cell.kdx().owl(), cell, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn);
                }
            }
            return ᜀ(node, cell.kdx().owl(), cell, (ushort)firstRow, (ushort)lastRow, (byte)firstColumn, (byte)lastColumn, true);
        }
        // As a last resort, the whole text is looked up through mrd.omn().ᜅ. A null result means
        // nothing matched and yields bfq.ᜆ.
        lu range = mrd.omn().ᜅ(reference);
        if (range == null) {
            return bfq.ᜆ;
        }
        // In array context, useTopLeft stays false, so the whole range goes to ᜃ.
        bool useTopLeft = false;
        if (!isArray) {
            functionName = node.ᜅ() != null ? node.ᜅ().ᜀ() : null;
            if (functionName == null) {
                useTopLeft = true;
            }
            else if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)
                || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)
                || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)
                || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                useTopLeft = false;
            }
            else if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)
                || functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                return new sprᵘ() { ᜃ = range.ᜆ(), ᜁ = range.ᜇ().gyc() };
            }
            else if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                // For this function name, the range is returned as an sprᵘ only when this node is
                // the first child of the enclosing node. In any other position, only the top-left
                // cell is used.
                if (!ReferenceEquals(node.ᜅ().ᜃ()[0], node)) {
                    useTopLeft = true;
                }
                else {
                    return new sprᵘ() { ᜃ = range.ᜆ(), ᜁ = range.ᜇ().gyc() };
                }
            }
            else if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                // Here ᜊ() and ᜉ() act as zero-based first row and first column, and ᜍ() and ᜀ()
                // act as row and column counts. This matches the ᜃ call below, which computes the
                // last row as ᜊ() + ᜍ() - 1.
                return (double)(range.ᜊ() + 1);
            }
            else if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                return (double)(range.ᜉ() + 1);
            }
            else if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                return (double)range.ᜍ();
            }
            else if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", tag)) {
                return (double)range.ᜀ();
            }
            else {
                // Any other function name leaves the choice to sprᦌ.ᜀ.
                useTopLeft = sprᦌ.ᜀ(node, true);
            }
        }
        if (!useTopLeft) {
            // For example, with ᜊ() = 2 and ᜍ() = 3, the rows passed to ᜃ are 2 through 4.
            return ᜃ(node, range.ᜇ(), cell, range.ᜊ(), range.ᜊ() + range.ᜍ() - 1, range.ᜉ(), range.ᜉ() + range.ᜀ() - 1);
        }
        // The top-left cell is taken with range.ᜃ(0, 0) and read from its own sheet, which can
        // differ from the calling cell's sheet.
        abp topLeft = range.ᜃ(0, 0);
        return ᜀ((wu)null, topLeft.kdx().owl(), cell, topLeft.kdy(), topLeft.ᜧ());
    }
}
