/*
 * Encodes cell, range and external-name references as byte tokens and writes the header bytes of
 * function and call nodes into RecordNode.Data. EncodeReference builds an 11-byte sheet-qualified
 * range token, resolving or registering the sheet in the workbook's reference table and packing
 * both corners with relative-offset flags. WriteHeader, WriteReferenceTail and WriteCellToken fill
 * small fixed-size buffers and return the operand classes expected for the node's arguments.
 * WriteExternalSheet finds or creates an external name under an absolute external book, or
 * registers a new add-in book, and stores a 7-byte token on the node.
 */
using System;

internal partial class CellAddressParser
{
    /// <summary>
    /// Produces a sheet-qualified range token. `first` holds "sheet!corner" with the sheet name
    /// ending at separatorIndex, and `second` holds the other corner. Any exception inside the
    /// encoding is rethrown as an InvalidReference FormulaException carrying errorMessage.
    /// </summary>
    private byte[] EncodeReference(RecordNode node, string first, string second, int separatorIndex, TextAlignment2 operandClass)
    {
        if (second.IndexOf("") != -1)
        {
            // Encodes each side as a standalone reference and joins them, with one trailing byte
            // of 17 appended after both.
            byte[] ptgRef = BuildReference(node, first, TextAlignment2.Reference);
            byte[] ptgRef2 = BuildReference(node, second, TextAlignment2.Reference);
            byte[] retBytes = new byte[ptgRef.Length + ptgRef2.Length + 1];
            System.Array.Copy(ptgRef, retBytes, ptgRef.Length);
            System.Array.Copy(ptgRef2, 0, retBytes, ptgRef.Length, ptgRef2.Length);
            retBytes[retBytes.Length - 1] = 17;
            return retBytes;
        }

        // Picks the first external book that reports IsRelative, defaulting to index 0. This index
        // is used only when the sheet name is not already known to the reference table.
        int exSheetIndex = 0;
        if (workbook.GetExternalBooks() != null && workbook.GetExternalBooks().Count != 0)
        {
            for (int i = 0; i < workbook.GetExternalBooks().Count; i++)
            {
                FilePath sheetRec = workbook.GetExternalBooks().GetEntry(i);
                if (sheetRec.IsRelative())
                {
                    exSheetIndex = i;
                    break;
                }
            }
        }

        byte[] rtString;
        try
        {
            string sheetName = first.Substring(0, separatorIndex);
            sheetName = UnquoteText(sheetName);
            // An index of -1 means the sheet has no entry yet, so a new reference-table entry is
            // created against exSheetIndex and its returned index is used.
            int[] sheetRef = ValueConverter.ParseSheetReference(workbook, sheetName);
            int refSheetIndex = sheetRef[0];
            if (refSheetIndex == -1)
            {
                refSheetIndex = workbook.GetReferenceTable().AddReference(exSheetIndex, -1);
            }

            // Layout: byte 0 holds the class tag, 1-2 the sheet reference, 3-4 and 5-6 the two
            // rows, 7 and 9 the two columns, and 8 and 10 the flag bytes of the first and second
            // corner.
            rtString = new byte[11];
            System.Array.Copy(System.BitConverter.GetBytes((ushort)refSheetIndex), 0, rtString, 1, 2);
            first = first.Substring(separatorIndex + 1);

            bool rowAbs = false;
            bool colAbs = false;
            bool isWholeRow = false;
            bool isWholeColumn = false;
            int rowIndex;
            int colIndex;
            // Parses only the part after the sheet separator. The boolean flags must start false
            // because they are passed by ref.
            TryParseCellAddress(first, out rowIndex, out colIndex, true, ref rowAbs, ref colAbs, ref isWholeRow, ref isWholeColumn);

            if (isWholeRow)
            {
                // Absolute rows, or any row outside relative mode, store rowIndex directly.
                // BitConverter gives four bytes for an int, and only the first two are copied,
                // which is the low half on a little-endian machine.
                if (!IsRelativeMode() || rowAbs)
                {
                    System.Array.Copy(System.BitConverter.GetBytes(rowIndex), 0, rtString, 3, 2);
                }
                else if (rowIndex < LowBound)
                {
                    // A row above LowBound wraps to a 16-bit negative offset. For example, with
                    // LowBound 5 and rowIndex 3 the result is 65535 - 5 + 3 + 1 = 65534, which is
                    // -2 as a 16-bit value.
                    System.Array.Copy(System.BitConverter.GetBytes((ushort)(65535 - LowBound + rowIndex + 1)), 0, rtString, 3, 2);
                }
                else
                {
                    System.Array.Copy(System.BitConverter.GetBytes((ushort)(rowIndex - LowBound)), 0, rtString, 3, 2);
                }
                // A whole row spans every column, so the second corner's column byte is set to 255
                // while the first column stays 0.
                rtString[9] = 255;
                if (!rowAbs)
                {
                    // Bit 128 in a flag byte marks the row as relative, and bit 64 marks the
                    // column as relative.
                    rtString[8] |= 128;
                }
            }
            else if (isWholeColumn)
            {
                // A whole column spans every row, so the second corner's row bytes become 0xFFFF
                // while the first row stays 0.
                rtString[5] = 255;
                rtString[6] = 255;
                if (!IsRelativeMode() || colAbs)
                {
                    rtString[7] = (byte)colIndex;
                }
                else if (colIndex < HighBound)
                {
                    // A column left of HighBound wraps to an 8-bit negative offset. For example,
                    // with HighBound 10 and colIndex 7 the result is 255 - 10 + 7 + 1 = 253, which
                    // is -3 as a byte.
                    rtString[7] = (byte)(255 - HighBound + colIndex + 1);
                }
                else
                {
                    rtString[7] = (byte)(colIndex - HighBound);
                }
                if (!colAbs)
                {
                    rtString[8] |= 64;
                }
            }
            else
            {
                if (!IsRelativeMode() || rowAbs)
                {
                    System.Array.Copy(System.BitConverter.GetBytes(rowIndex), 0, rtString, 3, 2);
                }
                else if (rowIndex < LowBound)
                {
                    System.Array.Copy(System.BitConverter.GetBytes((ushort)(65535 - LowBound + rowIndex + 1)), 0, rtString, 3, 2);
                }
                else
                {
                    System.Array.Copy(System.BitConverter.GetBytes((ushort)(rowIndex - LowBound)), 0, rtString, 3, 2);
                }
                if (!IsRelativeMode() || colAbs)
                {
                    rtString[7] = (byte)colIndex;
                }
                else if (colIndex < HighBound)
                {
                    rtString[7] = (byte)(255 - HighBound + colIndex + 1);
                }
                else
                {
                    rtString[7] = (byte)(colIndex - HighBound);
                }
                if (!rowAbs)
                {
                    rtString[8] |= 128;
                }
                if (!colAbs)
                {
                    rtString[8] |= 64;
                }
            }

            // The first corner's shape is saved before the flags are reset, so the second parse
            // can be checked against it.
            bool firstWholeRow = isWholeRow;
            bool firstWholeColumn = isWholeColumn;
            rowAbs = false;
            colAbs = false;
            isWholeRow = false;
            isWholeColumn = false;
            TryParseCellAddress(second, out rowIndex, out colIndex, true, ref rowAbs, ref colAbs, ref isWholeRow, ref isWholeColumn);
            // Both corners must be of the same kind: a whole row with a whole row, a whole column
            // with a whole column, or two cells. This exception is caught below and replaced with
            // one carrying errorMessage.
            if (firstWholeRow != isWholeRow || firstWholeColumn != isWholeColumn)
            {
                throw new FormulaException(ErrorCode3.InvalidReference, "");
            }

            // Mirrors the first-corner encoding but writes the row to bytes 5-6, the column to
            // byte 9 and the flags to byte 10.
            if (isWholeRow)
            {
                if (!IsRelativeMode() || rowAbs)
                {
                    System.Array.Copy(System.BitConverter.GetBytes(rowIndex), 0, rtString, 5, 2);
                }
                else if (rowIndex < LowBound)
                {
                    System.Array.Copy(System.BitConverter.GetBytes((ushort)(65535 - LowBound + rowIndex + 1)), 0, rtString, 5, 2);
                }
                else
                {
                    System.Array.Copy(System.BitConverter.GetBytes((ushort)(rowIndex - LowBound)), 0, rtString, 5, 2);
                }
                if (!rowAbs)
                {
                    rtString[10] |= 128;
                }
            }
            else if (isWholeColumn)
            {
                if (!IsRelativeMode() || colAbs)
                {
                    rtString[9] = (byte)colIndex;
                }
                else if (colIndex < HighBound)
                {
                    rtString[9] = (byte)(255 - HighBound + colIndex + 1);
                }
                else
                {
                    rtString[9] = (byte)(colIndex - HighBound);
                }
                if (!colAbs)
                {
                    rtString[10] |= 64;
                }
            }
            else
            {
                if (!IsRelativeMode() || rowAbs)
                {
                    System.Array.Copy(System.BitConverter.GetBytes(rowIndex), 0, rtString, 5, 2);
                }
                else if (rowIndex < LowBound)
                {
                    System.Array.Copy(System.BitConverter.GetBytes((ushort)(65535 - LowBound + rowIndex + 1)), 0, rtString, 5, 2);
                }
                else
                {
                    System.Array.Copy(System.BitConverter.GetBytes((ushort)(rowIndex - LowBound)), 0, rtString, 5, 2);
                }
                if (!IsRelativeMode() || colAbs)
                {
                    rtString[9] = (byte)colIndex;
                }
                else if (colIndex < HighBound)
                {
                    rtString[9] = (byte)(255 - HighBound + colIndex + 1);
                }
                else
                {
                    rtString[9] = (byte)(colIndex - HighBound);
                }
                if (!rowAbs)
                {
                    rtString[10] |= 128;
                }
                if (!colAbs)
                {
                    rtString[10] |= 64;
                }
            }

            // An operandClass outside these three cases leaves byte 0 as zero.
            switch (operandClass)
            {
                case TextAlignment2.Reference:
                    rtString[0] = 59;
                    break;
                case TextAlignment2.Value:
                    rtString[0] = 91;
                    break;
                case TextAlignment2.Array:
                    rtString[0] = 123;
                    break;
            }
        }
        catch (Exception)
        {
            // Every failure, including substring errors from a bad separatorIndex, surfaces as the
            // same InvalidReference error.
            throw new FormulaException(ErrorCode3.InvalidReference, errorMessage);
        }
        return rtString;
    }

    /// <summary>
    /// Writes a 4-byte header for a node with arguments. Both paths return
    /// FormulaToken2.SumOperandClasses as the classes for the children.
    /// </summary>
    private TextAlignment2[] WriteHeader(RecordNode node, TextAlignment2 mode)
    {
        // A node without children gets a fixed two-byte prefix of 25 and 16, with no argument
        // count.
        if (node.Children == null || node.Children.Count == 0)
        {
            node.Data = new byte[4];
            node.Data[0] = 25;
            node.Data[1] = 16;
            return FormulaToken2.SumOperandClasses;
        }
        // The argument count is stored in a single byte, so more than 255 children cannot be
        // encoded.
        if (node.Children.Count > 255)
        {
            throw new FormulaException(ErrorCode3.InvalidReference, errorMessage);
        }
        node.Data = new byte[4];
        if (mode == TextAlignment2.Array)
        {
            node.Data[0] = 98;
        }
        else
        {
            node.Data[0] = 66;
        }
        // Byte 1 holds the argument count and byte 2 is fixed at 4. Byte 0 is 98 in Array mode and
        // 66 otherwise.
        node.Data[1] = (byte)node.Children.Count;
        node.Data[2] = 4;
        return FormulaToken2.SumOperandClasses;
    }

    /// <summary>
    /// Writes a 4-byte token made of a class tag, an argument count and the 16-bit index, then
    /// returns the argument classes that ValueConverter reports for that index and option.
    /// </summary>
    private TextAlignment2[] WriteReferenceTail(RecordNode node, ushort index, TextAlignment2 operandClass, CalcOption option)
    {
        node.Data = new byte[4];
        switch (operandClass)
        {
            case TextAlignment2.Reference:
                node.Data[0] = 34;
                break;
            case TextAlignment2.Value:
                node.Data[0] = 66;
                break;
            case TextAlignment2.Array:
                node.Data[0] = 98;
                break;
        }
        // With no children the count byte stays 0.
        if (node.Children != null && node.Children.Count != 0)
        {
            node.Data[1] = (byte)node.Children.Count;
        }
        System.Array.Copy(System.BitConverter.GetBytes(index), 0, node.Data, 2, 2);
        return ValueConverter.GetArgumentClasses(index, option);
    }

    /// <summary>
    /// Writes a 3-byte token made of a class tag and the 16-bit index, with no argument-count byte,
    /// and returns the argument classes for the index.
    /// </summary>
    private TextAlignment2[] WriteCellToken(RecordNode node, ushort index, TextAlignment2 operandClass, CalcOption option)
    {
        node.Data = new byte[3];
        // In relative mode the tag is always 33, whatever the requested operand class.
        if (IsRelativeMode())
        {
            node.Data[0] = 33;
        }
        else
        {
            switch (operandClass)
            {
                case TextAlignment2.Reference:
                    node.Data[0] = 33;
                    break;
                case TextAlignment2.Value:
                    // A value-class call whose return class is Array is tagged as an array only
                    // when the node has a parent. A root node keeps tag 65.
                    if (ValueConverter.GetReturnClass(index, option) == TextAlignment2.Array && node.Parent != null)
                    {
                        node.Data[0] = 97;
                    }
                    else
                    {
                        node.Data[0] = 65;
                    }
                    break;
                case TextAlignment2.Array:
                    node.Data[0] = 97;
                    break;
            }
        }
        System.Array.Copy(System.BitConverter.GetBytes(index), 0, node.Data, 1, 2);
        return ValueConverter.GetArgumentClasses(index, option);
    }

    /// <summary>
    /// Resolves `name` to an external-name slot and rewrites the node as an ExternalName operand.
    /// </summary>
    private void WriteExternalSheet(RecordNode node, string name, TextAlignment2 refPtg)
    {
        string refSheet = name;
        int firstTabIndex = -1;
        int sheetRef = -1;
        int added = -1;
        EntryCollection3 workBooks = workbook.GetExternalBooks();
        bool dblTransGot = false;
        bool newNeedAdd = false;
        FilePath sheetRec = null;
        // Looks for the first external book reporting IsAbsolute. If none is found, sheetRec may
        // still hold the last entry, but the else branch replaces it.
        for (int i = 0; i < workBooks.Count; i++)
        {
            sheetRec = workBooks.GetEntry(i);
            if (sheetRec.IsAbsolute())
            {
                firstTabIndex = i;
                dblTransGot = true;
                break;
            }
        }

        if (dblTransGot)
        {
            // The reference entry for the found book is looked up with both sheet bounds set to
            // 65534.
            sheetRef = workbook.GetReferenceTable().GetReference(firstTabIndex, 65534, 65534);
            for (int nameIndex = 0; nameIndex < sheetRec.Entries().Count; nameIndex++)
            {
                spr175Check:
                ExternalName tempExcelName = (ExternalName)sheetRec.Entries()[nameIndex];
                // Names are compared case-insensitively through ToUpper. `added` is a 1-based
                // position, so the third name gives 3. In this loop newNeedAdd means a match was
                // found.
                if (tempExcelName.GetName().ToUpper() == refSheet.ToUpper())
                {
                    added = nameIndex + 1;
                    newNeedAdd = true;
                    break;
                }
            }
            if (!newNeedAdd)
            {
                // When no name matches, a new one is appended, and its 1-based position equals the
                // new count.
                ExternalName excelName = new ExternalName(sheetRec);
                excelName.SetName(refSheet, false);
                sheetRec.Entries().Add(excelName);
                added = sheetRec.Entries().Count;
            }
        }
        else
        {
            // Without an absolute book, a new add-in book holding just this name is appended. Its
            // reference entry points at the last book index, and the name position is 1.
            sheetRec = new FilePath();
            sheetRec.Mode(ValueKind6.AddIn);
            ExternalName locExcelName = new ExternalName(sheetRec);
            locExcelName.SetName(refSheet, false);
            sheetRec.Entries().Add(locExcelName);
            added = 1;
            workbook.GetExternalBooks().AppendEntry(sheetRec);
            sheetRef = workbook.GetReferenceTable().AddReference((ushort)(workbook.GetExternalBooks().Count - 1), (ushort)65534, (ushort)65534);
        }

        // Token layout: byte 0 holds the class tag, bytes 1-2 the reference index, bytes 3-4 the
        // 1-based name position, and bytes 5-6 stay zero.
        byte[] ptg = new byte[7];
        System.Array.Copy(System.BitConverter.GetBytes((ushort)sheetRef), 0, ptg, 1, 2);
        System.Array.Copy(System.BitConverter.GetBytes((ushort)added), 0, ptg, 3, 2);
        TextAlignment2 refPtgClass = refPtg;
        switch (refPtgClass)
        {
            case TextAlignment2.Reference:
                ptg[0] = 57;
                break;
            case TextAlignment2.Value:
                ptg[0] = 89;
                break;
            case TextAlignment2.Array:
                ptg[0] = 121;
                break;
        }
        // The node's kind is changed along with its data, so later stages see an external-name
        // operand rather than the original node type.
        node.Kind = OperandKind2.ExternalName;
        node.Data = ptg;
    }
}
