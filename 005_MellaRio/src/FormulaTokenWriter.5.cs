/*
 * Builds byte tokens for sheet-qualified area references, function-call headers and add-in name
 * references, either returning them or appending them to the FormulaBuffer being written. They
 * share the writer's cellTable, whose record groups, defined names and sheet references may grow
 * as a side effect, and they share IsRelativeMode and the two base fields, which turn relative
 * cells into offsets. Parse failures surface as FormulaException carrying lastError, so lastError
 * should be set before these methods fail. The function writers return parameter kinds from
 * RecordFactory2, which the caller can use for the arguments that follow.
 */
using System;

internal partial class FormulaTokenWriter
{
    /// <summary>
    /// Returns an 11-byte token: kind at 0, sheet reference at 1-2, first and last row at 3-4 and
    /// 5-6, first column at 7 with its flags at 8, and last column at 9 with its flags at 10. The
    /// sheet name is the part of reference before sheetSeparator, and the cell part follows it.
    /// </summary>
    private byte[] EncodeReference(FormulaBuffer buffer, string reference, string endReference, int sheetSeparator, ReferenceKind kind)
    {
        // When endReference contains the text returned by this call, each side is compiled on its
        // own as a Reference, and the two are joined with one trailing operator byte of 17.
        if (endReference.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) != -1)
        {
            byte[] left = CompileReference(buffer, reference, ReferenceKind.Reference);
            byte[] right = CompileReference(buffer, endReference, ReferenceKind.Reference);
            // The extra byte holds the joining operator, so the result is left bytes, then right
            // bytes, then 17.
            byte[] combined = new byte[left.Length + right.Length + 1];
            Array.Copy(left, combined, left.Length);
            Array.Copy(right, 0, combined, left.Length, right.Length);
            combined[combined.Length - 1] = 17;
            return combined;
        }

        // Defaults to group 0 when there are no groups or none is internal. It is used only when
        // the sheet is not found.
        int bookIndex = 0;
        if (cellTable.GetRecordGroups() != null && cellTable.GetRecordGroups().Count != 0)
        {
            for (int index = 0; index < cellTable.GetRecordGroups().Count; index++)
            {
                RecordGroup group = cellTable.GetRecordGroups().GetItem(index);
                if (group.IsInternal())
                {
                    bookIndex = index;
                    break;
                }
            }
        }

        try
        {
            // A separator of 0 gives an empty sheet name. A separator beyond the string makes
            // Substring throw, which the outer catch turns into a FormulaException.
            string sheetName = reference.Substring(0, sheetSeparator);
            sheetName = UnquoteSheetName(sheetName);
            int[] sheetIndexes = RecordFactory2.GetSheetIndexes(cellTable, sheetName);
            // Only the first index returned is used. A value of -1 means the sheet has no
            // reference yet, so one is added against the internal book.
            int sheetReference = sheetIndexes[0];
            if (sheetReference == -1)
            {
                sheetReference = cellTable.GetSheetReferences().AddReference(bookIndex, -1);
            }

            // The array starts zeroed, so the flag bytes can be built with |= alone, and any field
            // a branch skips stays 0.
            byte[] token = new byte[11];
            Array.Copy(BitConverter.GetBytes((ushort)sheetReference), 0, token, 1, 2);
            reference = reference.Substring(sheetSeparator + 1);
            // These are outputs that ParseCellReference fills in through ref, so they must be
            // reset before the second parse.
            bool rowAbsolute = false;
            bool columnAbsolute = false;
            bool wholeRow = false;
            bool wholeColumn = false;
            int row;
            int column;

            try
            {
                ParseCellReference(reference, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);
                if (wholeRow)
                {
                    // Absolute rows, or any row outside relative mode, are stored as is. A
                    // relative row below the base wraps into 16 bits, so row 2 with base 5 gives
                    // 65536 + 2 - 5 = 65533.
                    if (!IsRelativeMode() || rowAbsolute)
                        Array.Copy(BitConverter.GetBytes(row), 0, token, 3, 2);
                    else if (row < baseColumn)
                        Array.Copy(BitConverter.GetBytes((ushort)(65535 - baseColumn + row + 1)), 0, token, 3, 2);
                    else
                        Array.Copy(BitConverter.GetBytes((ushort)(row - baseColumn)), 0, token, 3, 2);
                    // A whole row spans every column, so the last column is set to 255, while the
                    // first column keeps its zero.
                    token[9] = 255;
                    if (!rowAbsolute)
                        token[8] |= 128;
                }
                else if (wholeColumn)
                {
                    // A whole column spans every row, so the last row is 0xFFFF.
                    token[5] = 255;
                    token[6] = 255;
                    // Columns wrap within one byte in the same way: column 1 with base 4 gives 256
                    // + 1 - 4 = 253.
                    if (!IsRelativeMode() || columnAbsolute)
                        token[7] = (byte)column;
                    else if (column < baseRow)
                        token[7] = (byte)(255 - baseRow + column + 1);
                    else
                        token[7] = (byte)(column - baseRow);
                    if (!columnAbsolute)
                        token[8] |= 64;
                }
                else
                {
                    if (!IsRelativeMode() || rowAbsolute)
                        Array.Copy(BitConverter.GetBytes(row), 0, token, 3, 2);
                    else if (row < baseColumn)
                        Array.Copy(BitConverter.GetBytes((ushort)(65535 - baseColumn + row + 1)), 0, token, 3, 2);
                    else
                        Array.Copy(BitConverter.GetBytes((ushort)(row - baseColumn)), 0, token, 3, 2);

                    if (!IsRelativeMode() || columnAbsolute)
                        token[7] = (byte)column;
                    else if (column < baseRow)
                        token[7] = (byte)(255 - baseRow + column + 1);
                    else
                        token[7] = (byte)(column - baseRow);

                    // Bit 128 marks the row as relative and bit 64 marks the column, in each flag
                    // byte.
                    if (!rowAbsolute)
                        token[8] |= 128;
                    if (!columnAbsolute)
                        token[8] |= 64;
                }

                // Keeps the first cell's shape so the end cell can be checked against it, then
                // clears the flags for the second parse.
                bool firstWholeRow = wholeRow;
                bool firstWholeColumn = wholeColumn;
                rowAbsolute = false;
                columnAbsolute = false;
                wholeRow = false;
                wholeColumn = false;
                ParseCellReference(endReference, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);
                // A whole row cannot be paired with a whole column or a single cell. This
                // exception is caught by the catch below and rethrown with lastError.
                if (firstWholeRow != wholeRow || firstWholeColumn != wholeColumn)
                {
                    throw new FormulaException(ErrorCode.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                }

                // The end cell fills the last-row bytes, the last-column byte and flag byte 10,
                // using the same wrap rules as the first cell. The 255 or 0xFFFF written for the
                // first cell's whole-row or whole-column case stays in place.
                if (wholeRow)
                {
                    if (!IsRelativeMode() || rowAbsolute)
                        Array.Copy(BitConverter.GetBytes(row), 0, token, 5, 2);
                    else if (row < baseColumn)
                        Array.Copy(BitConverter.GetBytes((ushort)(65535 - baseColumn + row + 1)), 0, token, 5, 2);
                    else
                        Array.Copy(BitConverter.GetBytes((ushort)(row - baseColumn)), 0, token, 5, 2);
                    if (!rowAbsolute)
                        token[10] |= 128;
                }
                else if (wholeColumn)
                {
                    if (!IsRelativeMode() || columnAbsolute)
                        token[9] = (byte)column;
                    else if (column < baseRow)
                        token[9] = (byte)(255 - baseRow + column + 1);
                    else
                        token[9] = (byte)(column - baseRow);
                    if (!columnAbsolute)
                        token[10] |= 64;
                }
                else
                {
                    if (!IsRelativeMode() || rowAbsolute)
                        Array.Copy(BitConverter.GetBytes(row), 0, token, 5, 2);
                    else if (row < baseColumn)
                        Array.Copy(BitConverter.GetBytes((ushort)(65535 - baseColumn + row + 1)), 0, token, 5, 2);
                    else
                        Array.Copy(BitConverter.GetBytes((ushort)(row - baseColumn)), 0, token, 5, 2);

                    if (!IsRelativeMode() || columnAbsolute)
                        token[9] = (byte)column;
                    else if (column < baseRow)
                        token[9] = (byte)(255 - baseRow + column + 1);
                    else
                        token[9] = (byte)(column - baseRow);

                    if (!rowAbsolute)
                        token[10] |= 128;
                    if (!columnAbsolute)
                        token[10] |= 64;
                }
            }
            catch (Exception)
            {
                throw new FormulaException(ErrorCode.InvalidFormula, lastError);
            }

            // Each kind's byte differs by 32 from the one before it. Any other kind leaves byte 0
            // as 0.
            switch (kind)
            {
                case ReferenceKind.Reference:
                    token[0] = 59;
                    break;
                case ReferenceKind.Value:
                    token[0] = 91;
                    break;
                case ReferenceKind.Array:
                    token[0] = 123;
                    break;
            }
            return token;
        }
        catch (Exception)
        {
            // Wraps every failure, including FormulaExceptions thrown above, in a new
            // FormulaException carrying lastError.
            throw new FormulaException(ErrorCode.InvalidFormula, lastError);
        }
    }

    /// <summary>
    /// Appends a 4-byte call header and always returns the empty parameter list.
    /// </summary>
    private ReferenceKind[] WriteReferenceHeader(FormulaBuffer buffer, ReferenceKind kind)
    {
        // With no arguments, a fixed token of 25 then 16 is written.
        if (buffer.GetArguments() == null || buffer.GetArguments().Count == 0)
        {
            buffer.Append(new byte[4]);
            buffer.GetCurrentToken()[0] = 25;
            buffer.GetCurrentToken()[1] = 16;
            return EmptyReferences.Empty;
        }

        // The argument count must fit in byte 1.
        if (buffer.GetArguments().Count > 255)
        {
            throw new FormulaException(ErrorCode.InvalidFormula, lastError);
        }

        // Byte 2 is fixed at 4 and byte 3 stays 0.
        buffer.Append(new byte[4]);
        if (kind != ReferenceKind.Array)
            buffer.GetCurrentToken()[0] = 66;
        else
            buffer.GetCurrentToken()[0] = 98;
        buffer.GetCurrentToken()[1] = (byte)buffer.GetArguments().Count;
        buffer.GetCurrentToken()[2] = 4;
        return EmptyReferences.Empty;
    }

    /// <summary>
    /// Appends a 4-byte call token with the kind byte, the argument count at 1 and the function
    /// index at 2-3. It returns that function's parameter kinds.
    /// </summary>
    private ReferenceKind[] WriteColumnRef(FormulaBuffer buffer, ushort functionIndex, ReferenceKind kind, ParseSettings settings)
    {
        buffer.Append(new byte[4]);
        switch (kind)
        {
            case ReferenceKind.Reference:
                buffer.GetCurrentToken()[0] = 34;
                break;
            case ReferenceKind.Value:
                buffer.GetCurrentToken()[0] = 66;
                break;
            case ReferenceKind.Array:
                buffer.GetCurrentToken()[0] = 98;
                break;
        }

        // With no arguments, byte 1 stays 0.
        if (buffer.GetArguments() != null && buffer.GetArguments().Count != 0)
        {
            buffer.GetCurrentToken()[1] = (byte)buffer.GetArguments().Count;
        }

        Array.Copy(BitConverter.GetBytes(functionIndex), 0, buffer.GetCurrentToken(), 2, 2);
        return RecordFactory2.GetParameterKinds((int)functionIndex, settings);
    }

    /// <summary>
    /// Appends a 3-byte call token with no argument count, holding the kind byte and the function
    /// index at 1-2. It returns the function's parameter kinds.
    /// </summary>
    private ReferenceKind[] WriteRowRef(FormulaBuffer buffer, ushort functionIndex, ReferenceKind kind, ParseSettings settings)
    {
        buffer.Append(new byte[3]);
        // In relative mode the kind is ignored and the reference byte 33 is always used.
        if (IsRelativeMode())
        {
            buffer.GetCurrentToken()[0] = 33;
        }
        else
        {
            switch (kind)
            {
                case ReferenceKind.Reference:
                    buffer.GetCurrentToken()[0] = 33;
                    break;
                case ReferenceKind.Value:
                    // A Value request becomes the array form when the function returns an array
                    // and the buffer is nested in a parent.
                    if (RecordFactory2.GetReturnKind((int)functionIndex, settings) == ReferenceKind.Array && buffer.GetParent() != null)
                        buffer.GetCurrentToken()[0] = 97;
                    else
                        buffer.GetCurrentToken()[0] = 65;
                    break;
                case ReferenceKind.Array:
                    buffer.GetCurrentToken()[0] = 97;
                    break;
            }
        }

        Array.Copy(BitConverter.GetBytes(functionIndex), 0, buffer.GetCurrentToken(), 1, 2);
        return RecordFactory2.GetParameterKinds((int)functionIndex, settings);
    }

    /// <summary>
    /// Appends a 7-byte name token that points into the first add-in group, creating the group, the
    /// name or both when they are missing. Bytes 5-6 stay zero.
    /// </summary>
    private void WriteNameRecord(FormulaBuffer buffer, string name, ReferenceKind kind)
    {
        string searchName = name;
        int groupIndex = -1;
        int sheetReference = -1;
        int nameIndex = -1;
        CellRangeResolver groups = cellTable.GetRecordGroups();
        bool groupFound = false;
        bool nameFound = false;
        RecordGroup group = null;

        // Only the first add-in group found is used. If none is found, the loop leaves group set
        // to the last group examined, and the else branch below replaces it.
        for (int index = 0; index < groups.Count; index++)
        {
            group = groups.GetItem(index);
            if (group.IsAddIn())
            {
                groupIndex = index;
                groupFound = true;
                break;
            }
        }

        if (groupFound)
        {
            // Looks up the existing sheet reference for the add-in group, using 65534 for both
            // sheet values.
            sheetReference = cellTable.GetSheetReferences().FindReference(groupIndex, 65534, 65534);
            groupFound = true;
            for (int position = 0; position < group.GetNames().Count; position++)
            {
                DefinedName existing = (DefinedName)group.GetNames()[position];
                // Names match case-insensitively through ToUpper, and the index is 1-based, so the
                // third name gives 3.
                if (existing.GetName().ToUpper() == searchName.ToUpper())
                {
                    nameIndex = position + 1;
                    nameFound = true;
                    break;
                }
            }

            // An unknown name is appended, so its 1-based index equals the new count.
            if (!nameFound)
            {
                DefinedName added = new DefinedName(group);
                added.SetName(searchName, false);
                group.GetNames().Add((object)added);
                nameIndex = group.GetNames().Count;
            }
        }
        else
        {
            // Without an add-in group, a new one holding only this name is added at the end, so
            // the name index is 1.
            group = new RecordGroup();
            group.SetType(CellType.AddIn);
            DefinedName created = new DefinedName(group);
            created.SetName(searchName, false);
            group.GetNames().Add((object)created);
            nameIndex = 1;
            cellTable.GetRecordGroups().AddItem(group);
            // Refers to the new group by its position, which is the last one after AddItem.
            sheetReference = cellTable.GetSheetReferences().AddReference((ushort)(cellTable.GetRecordGroups().Count - 1), (ushort)65534, (ushort)65534);
        }

        byte[] token = new byte[7];
        Array.Copy(BitConverter.GetBytes((ushort)sheetReference), 0, token, 1, 2);
        Array.Copy(BitConverter.GetBytes((ushort)nameIndex), 0, token, 3, 2);
        switch (kind)
        {
            case ReferenceKind.Reference:
                token[0] = 57;
                break;
            case ReferenceKind.Value:
                token[0] = 89;
                break;
            case ReferenceKind.Array:
                token[0] = 121;
                break;
        }

        // The Biff8 value is appended to the buffer before the name token.
        buffer.Append(BiffVersion.Biff8);
        buffer.Append(token);
    }
}
