/*
 * Translates parts of a spreadsheet formula into byte records: function calls, defined-name
 * references and names in other workbooks, plus a few text tests used while parsing references.
 * EncodeArguments looks up the text held by the writer as a function token and writes either a
 * fixed-argument or variable-argument record; when no token is found it falls back to
 * EncodeNameReference. EncodeReference and EncodeNameReference resolve a name through the formula
 * context's name table into a 5-byte or 7-byte record, and EncodeExternalName does the same for
 * another workbook's name list, adding the name there if it is missing. Each record begins with a
 * class byte whose Reference, Value and Array variants differ by 32.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellReferenceParser
{
    private CellFormat8[] EncodeArguments(ByteWriter3 writer, CellFormat8 cellClass, CalcFlags flags)
    {
        const int stringKey = 7;
        // The writer's current text is read once here; any prefix is stripped from this local
        // copy, while writer.qqi is edited separately below.
        var text = writer.qqp();
        var hasQualifier = false;
        var hasPrefix = false;

        if (text.StartsWith(RecordTableEnumerator.b("", stringKey)))
        {
            text = text.Substring(RecordTableEnumerator.b("", stringKey).Length);
            hasPrefix = true;
        }
        else if (text.StartsWith(RecordTableEnumerator.b("", stringKey)))
        {
            text = text.Substring(RecordTableEnumerator.b("", stringKey).Length);
            hasQualifier = true;
        }

        var token = ParsedToken.ajlj(text, flags);
        // A token that is found but passes the integer check on ajkm is discarded, so the code
        // takes the name path; the prefix is put back on writer.qqi unless it was already present.
        if (token != null && ParsedToken.ajlj((int)token.ajkm))
        {
            if (!hasPrefix)
            {
                writer.qqi = RecordTableEnumerator.b("", stringKey) + writer.qqi;
            }
            token = null;
        }

        if (token == null)
        {
            // With a qualifier, the "!" length is cut from the front of writer.qqi before the rest
            // is written as a sheet name.
            if (hasQualifier)
            {
                writer.qqp(NodeKind.ExternalName);
                writer.qqi = writer.qqi.Substring("!".Length);
                WriteSheetName(writer, writer.qqi, cellClass);
                return ParsedToken.ajkt;
            }

            writer.qqp(NodeKind.ExternalName);
            writer.qqp(EncodeNameReference(writer, writer.qqi, cellClass));

            if (text == RecordTableEnumerator.b("", stringKey))
            {
                // One class per argument from qqs(): even positions get Reference and odd get
                // Value, so three arguments give Reference, Value, Reference.
                var alternating = new CellFormat8[writer.qqs().Count];
                for (var i = 0; i < alternating.Length; i++)
                {
                    alternating[i] = i % 2 != 0 ? CellFormat8.Value : CellFormat8.Reference;
                }
                return alternating;
            }

            if (text == RecordTableEnumerator.b("", stringKey))
            {
                var values = new CellFormat8[writer.qqs().Count];
                for (var i = 0; i < values.Length; i++)
                {
                    values[i] = CellFormat8.Value;
                }
                return values;
            }

            return ParsedToken.ajkt;
        }

        // An ajkm of 255 marks a token that is written as a sheet name rather than as a function
        // record.
        if (token.ajkm == 255)
        {
            writer.qqp(NodeKind.ExternalName);
            WriteSheetName(writer, writer.qqi, cellClass);
            return token.ajkq;
        }

        // Equal ajko and ajkp give a 3-byte record with no argument-count byte: the class byte,
        // then the first two bytes of BitConverter's encoding of ajkm.
        if (token.ajko == token.ajkp)
        {
            writer.qqp(new byte[3]);
            // When lsy() is true, 33 is used whatever the class; a class outside the three cases
            // leaves byte 0 as zero.
            if (lsy())
            {
                writer.qqq()[0] = 33;
            }
            else
            {
                switch (cellClass)
                {
                    case CellFormat8.Reference:
                        writer.qqq()[0] = 33;
                        break;
                    case CellFormat8.Value:
                        // A Value call of an Array-class token is promoted to the Array code 97,
                        // but only when qqr() is non-null.
                        if (token.ajkr == CellFormat8.Array && writer.qqr() != null)
                        {
                            writer.qqq()[0] = 97;
                        }
                        else
                        {
                            writer.qqq()[0] = 65;
                        }
                        break;
                    case CellFormat8.Array:
                        writer.qqq()[0] = 97;
                        break;
                }
            }
            Array.Copy(BitConverter.GetBytes(token.ajkm), 0, writer.qqq(), 1, 2);
            return token.ajkq;
        }

        // Variable-argument record of 4 bytes: class byte, argument count, then ajkm in bytes 2-3.
        writer.qqp(new byte[4]);
        switch (cellClass)
        {
            case CellFormat8.Reference:
                writer.qqq()[0] = 34;
                break;
            case CellFormat8.Value:
                writer.qqq()[0] = 66;
                break;
            case CellFormat8.Array:
                writer.qqq()[0] = 98;
                break;
        }
        // The count byte stays zero when qqs() is null or empty; the byte cast keeps only the low
        // 8 bits, so 300 arguments would store 44.
        if (writer.qqs() != null && writer.qqs().Count != 0)
        {
            writer.qqq()[1] = (byte)writer.qqs().Count;
        }
        Array.Copy(BitConverter.GetBytes(token.ajkm), 0, writer.qqq(), 2, 2);
        return token.ajkq;
    }

    private byte[] EncodeReference(ByteWriter3 writer, string name, CellFormat8 cellClass)
    {
        const int stringKey = 14;
        // Only the Workbook4 and FormulaEntry cases use the original casing of name; the
        // name-table lookup below uses upperName.
        formulaContext.ssc();
        var upperName = name.ToUpper();
        try
        {
            if (formulaContext.sqw() is Workbook4)
            {
                var workbook = (Workbook4)formulaContext.sqw();
                var index = workbook.alas(name);
                if (index == -1)
                {
                    // This FormulaException is caught by the catch block below, so callers receive
                    // InvalidFormula rather than NameNotFound.
                    throw new FormulaException(ErrorCode3.NameNotFound, RecordTableEnumerator.b("", stringKey));
                }
                // 6-byte record: two fixed bytes 24 and 29, then all four bytes of the index.
                var array = new byte[6];
                array[0] = 24;
                array[1] = 29;
                Array.Copy(BitConverter.GetBytes(index), 0, array, 2, 4);
                return array;
            }

            if (formulaContext.sqw() is FormulaEntry)
            {
                var entry = (FormulaEntry)formulaContext.sqw();
                var index = entry.FindTokenIndex(name);
                if (index == -1)
                {
                    throw new FormulaException(ErrorCode3.NameNotFound, RecordTableEnumerator.b("", stringKey));
                }
                var array = new byte[6];
                array[0] = 24;
                array[1] = 29;
                Array.Copy(BitConverter.GetBytes(index), 0, array, 2, 4);
                return array;
            }

            // A Function node is switched to ExternalName first, so the lookup below is told to
            // search external names.
            if (writer.qqt() == NodeKind.Function)
            {
                writer.qqp(NodeKind.ExternalName);
            }

            NameTable2 names = formulaContext.src();
            // Without a parse context the sheet index is -1.
            var sheetIndex = (parseContext == null) ? (-1) : parseContext.tpj().afoo().lhu();
            // qfk returns a pair: element 0 is the book index, -1 for a local name, and element 1
            // is the zero-based name index.
            var found = names.qfk(sheetIndex, upperName, writer.qqt() == NodeKind.ExternalName, true);
            var bookIndex = found[0];
            var nameIndex = found[1];

            byte[] result;
            if (bookIndex == -1)
            {
                result = new byte[5];
                // The name index is stored one-based in bytes 1-2; on a little-endian host index 4
                // is written as 0x05, 0x00, and bytes 3-4 stay zero.
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, result, 1, 2);
                switch (cellClass)
                {
                    case CellFormat8.Reference:
                        result[0] = 35;
                        break;
                    case CellFormat8.Value:
                        result[0] = 67;
                        break;
                    case CellFormat8.Array:
                        result[0] = 99;
                        break;
                }
            }
            else
            {
                // Names from another book take 7 bytes: book index in bytes 1-2, one-based name
                // index in bytes 3-4 and two trailing zero bytes.
                result = new byte[7];
                Array.Copy(BitConverter.GetBytes((ushort)bookIndex), 0, result, 1, 2);
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, result, 3, 2);
                switch (cellClass)
                {
                    case CellFormat8.Reference:
                        result[0] = 57;
                        break;
                    case CellFormat8.Value:
                        result[0] = 89;
                        break;
                    case CellFormat8.Array:
                        result[0] = 121;
                        break;
                }
            }

            // isExternal is only ever set here, never cleared, so once one name's definition bytes
            // show 25 then 1 at offsets 4 and 5, it stays true for later calls.
            if (!isExternal)
            {
                AreaReference area = formulaContext.src().qfm(nameIndex);
                var definition = area.zhz();
                if (definition != null && definition.Length > 8 && definition[4] == 25 && definition[5] == 1)
                {
                    isExternal = true;
                }
            }

            return result;
        }
        catch (Exception)
        {
            throw new FormulaException(ErrorCode3.InvalidFormula, ErrorMessage);
        }
    }

    private byte[] EncodeNameReference(ByteWriter3 writer, string name, CellFormat8 cellClass)
    {
        // Unlike EncodeReference, the node is always marked ExternalName and the name is looked up
        // with its casing unchanged and the external flag fixed to true.
        writer.qqp(NodeKind.ExternalName);
        formulaContext.ssc();
        try
        {
            NameTable2 names = formulaContext.src();
            var sheetIndex = (parseContext == null) ? (-1) : parseContext.tpj().afoo().lhu();
            var found = names.qfk(sheetIndex, name, true, true);
            var bookIndex = found[0];
            var nameIndex = found[1];

            byte[] array;
            if (bookIndex == -1)
            {
                array = new byte[5];
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 1, 2);
                switch (cellClass)
                {
                    case CellFormat8.Reference:
                        array[0] = 35;
                        break;
                    case CellFormat8.Value:
                        // A Value-class name takes the Reference code 35 whenever the writer
                        // reports ExternalName.
                        if (writer.qqt() != NodeKind.ExternalName)
                        {
                            array[0] = 67;
                        }
                        else
                        {
                            array[0] = 35;
                        }
                        break;
                    case CellFormat8.Array:
                        array[0] = 99;
                        break;
                }
            }
            else
            {
                array = new byte[7];
                Array.Copy(BitConverter.GetBytes((ushort)bookIndex), 0, array, 1, 2);
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 3, 2);
                switch (cellClass)
                {
                    case CellFormat8.Reference:
                        array[0] = 57;
                        break;
                    case CellFormat8.Value:
                        array[0] = 89;
                        break;
                    case CellFormat8.Array:
                        array[0] = 121;
                        break;
                }
            }

            return array;
        }
        catch (Exception)
        {
            throw new FormulaException(ErrorCode3.InvalidFormula, ErrorMessage);
        }
    }

    private bool IsWorkbookName(string text)
    {
        // True only for non-empty text ending in ']'.
        if (text.Length > 0 && text[text.Length - 1] == ']')
        {
            return true;
        }
        return false;
    }

    private bool IsValidName(string text)
    {
        // True for non-empty text that does not start with a single quote and contains '|'
        // anywhere.
        if (text.Length > 0 && text[0] != '\'' && text.IndexOf('|') != -1)
        {
            return true;
        }
        return false;
    }

    private bool HasSheetQualifier(string text)
    {
        // Scans right to left so the last '!' or ':' outside quotes decides: "A1:B2" gives false
        // and "'a:b'!C1" gives true.
        var index = text.Length - 1;
        while (index >= 0)
        {
            var c = text[index];
            if (c == '!')
            {
                return true;
            }
            if (c == '"' || c == '\'')
            {
                var quote = text[index];
                index--;
                // Skips back to the matching opening quote; with no match the index runs below
                // zero and the outer loop ends with true.
                while (index >= 0 && text[index] != quote)
                {
                    index--;
                }
            }
            else if (c == ':')
            {
                return false;
            }
            index--;
        }
        // Text with neither '!' nor an unquoted ':' counts as qualified, and so does the empty
        // string.
        return true;
    }

    internal static byte[] EncodeExternalName(RowCollection rows, int bookIndex, int sheetIndex, int currentSheet, string name, NodeKind kind, CellFormat8 cellClass)
    {
        var ownBook = rows.ssc();
        byte[] array = null;
        var nameIndex = -1;

        if (bookIndex == ownBook)
        {
            // In the own workbook the name is resolved per sheet; a result of -1 is written below
            // as a stored index of 0.
            nameIndex = rows.src().qfl(currentSheet, name);
        }
        else
        {
            // The first and last characters are dropped without checking that the last one is a
            // quote.
            if (name.Length > 2 && name[0] == '\'')
            {
                name = name.Substring(1, name.Length - 2);
            }
            name = name.ToUpper();
            CellBlock3 block = rows.sro().aiuq(bookIndex);
            if (block.ancy().Count > 0)
            {
                // Matching ignores case; the loop has no break, so with duplicates the last match
                // wins.
                for (var i = 0; i < block.ancy().Count; i++)
                {
                    var definedName = (DefinedName)block.ancy()[i];
                    if (definedName.awle().ToUpper() == name)
                    {
                        nameIndex = i;
                    }
                }
            }
            if (nameIndex == -1)
            {
                // A name not yet known is added to the other workbook's list, and the index
                // returned by Add is used.
                var added = new DefinedName(block);
                added.awky(name);
                nameIndex = block.ancy().Add(added);
            }
        }

        array = new byte[7];
        switch (cellClass)
        {
            case CellFormat8.Reference:
                array[0] = 57;
                break;
            case CellFormat8.Value:
                array[0] = 89;
                break;
            case CellFormat8.Array:
                array[0] = 121;
                break;
        }
        // The sheet index is cast to ushort, so -1 is stored as 0xFFFF; the name index is stored
        // one-based in bytes 3-4.
        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, array, 1, 2);
        Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 3, 2);
        return array;
    }
}
