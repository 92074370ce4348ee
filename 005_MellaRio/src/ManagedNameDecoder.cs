/*
 * Turns binary name and reference records into formula text: sheet-qualified names, sheet ranges
 * such as A:B, and external-book references with the file name in brackets. The constructor builds
 * two lookups, one from sheet index to sheet text and one from a defined name's list position to a
 * renumbered index. Decode sends 23-byte records to ByteReader.smethod_0. Other records are stored
 * in Blob and parsed with the shared cursor position, which every Read method moves past the bytes
 * it consumes. These readers must therefore be called in the blob's field order.
 */
using System;
using System.Text;
using System.Collections;

internal class ManagedNameDecoder : NameDecoderBase
{
    /// <summary>
    /// Read cursor into Blob. It is shared by all Read methods and by the two Append overrides,
    /// which ignore their own data and offset arguments.
    /// </summary>
    private int position;

    protected byte[] Blob;

    private int sheetIndexBase;

    /// <summary>
    /// Keys come from method_127 and values from method_19. Lookups cast a 16-bit index to int, so
    /// a key only matches when it is stored as a boxed int.
    /// </summary>
    private Hashtable sheetNames = new Hashtable();

    private Hashtable definedNameIndexes;

    internal ManagedNameDecoder(Workbook3 workbook)
        : base(workbook)
    {
        foreach (Worksheet4 item in workbook)
        {
            sheetNames.Add(item.method_127(), item.method_19());
        }
        sheetIndexBase = 1;
        definedNameIndexes = new Hashtable();
        int num = 0;
        // Each skipped entry lowers the number given to later entries. For example, if entry 0 is
        // skipped and entry 1 has text, entry 1 maps to 1 + 1 - 1 = 1.
        for (int i = 0; i < class1584_0.method_88().Count; i++)
        {
            Cell3 definedName = class1584_0.method_88().method_0(i);
            if (definedName.method_15())
            {
                num++;
            }
            else if (definedName.method_29() != null && !(definedName.method_29().Trim() == ""))
            {
                // Keys are list positions, so Add never meets a duplicate key.
                definedNameIndexes.Add(i, i + 1 - num);
            }
            else
            {
                num++;
            }
        }
    }

    internal override void AppendNestedName(StringBuilder builder, byte[] data, int offset)
    {
        builder.Append(ReadExternalName());
    }

    internal override void AppendScopedName(StringBuilder builder, byte[] data, int offset)
    {
        builder.Append(ReadSheetQualifiedName());
    }

    internal override string Decode(int index, byte[] data)
    {
        if (data.Length == 23)
        {
            // Reads the 16-bit value at offset 20 and subtracts one, so a stored 5 becomes 4. A
            // stored 0 wraps to 65535 in the ushort cast.
            return ByteReader.smethod_0((ushort)(BitConverter.ToUInt16(data, 18 + 2) - 1U), class1584_0, sheetIndexBase, definedNameIndexes);
        }
        Blob = data;
        return DecodeReference();
    }

    private string DecodeReference()
    {
        bool quoted = false;
        // Field order is an optional book path, then the first sheet, then the last sheet. A book
        // path alone is enough to force quotes.
        string text = ReadBookPath();
        if (text != null)
        {
            quoted = true;
        }
        string text2 = ReadSheetName();
        string text3 = ReadSheetName();
        // A "\0" sheet string is treated the same as an absent sheet.
        if ("\0".Equals(text2))
        {
            text2 = null;
        }
        if ("\0".Equals(text3))
        {
            text3 = null;
        }
        // True when there is only one sheet, meaning the second is absent or equal to the first,
        // so no A:B range is written.
        bool flag = ((text3 == null || text2 == text3) ? true : false);
        if (StringHelper.smethod_25(text2))
        {
            quoted = true;
        }
        if (!flag && StringHelper.smethod_25(text3))
        {
            quoted = true;
        }
        StringBuilder stringBuilder = new StringBuilder();
        if (quoted)
        {
            stringBuilder.Append('\'');
        }
        if (text != null)
        {
            AppendExternalBook(stringBuilder, text);
        }
        if (flag)
        {
            if (text == null)
            {
                // With no book and a single sheet, the sheet text is returned as it is, and the
                // quote flag is not applied.
                return text2;
            }
            stringBuilder.Append(text2);
        }
        else
        {
            stringBuilder.Append(text2);
            stringBuilder.Append(':');
            stringBuilder.Append(text3);
        }
        if (quoted)
        {
            stringBuilder.Append('\'');
        }
        return stringBuilder.ToString();
    }

    private void AppendExternalBook(StringBuilder builder, string path)
    {
        // For example, "C:/dir/b.xls" becomes "C:\dir\[b.xls]". A path without a separator is
        // wrapped as a whole.
        string text = path.Replace('/', '\\');
        int num = text.LastIndexOf('\\');
        if (num != -1)
        {
            builder.Append(text.Substring(0, num + 1));
            builder.Append('[');
            builder.Append(text.Substring(num + 1));
        }
        else if (text.Length > 2 && text[1] == ':')
        {
            builder.Append(text.Substring(0, 3));
            builder.Append('[');
            builder.Append(text.Substring(3));
        }
        else
        {
            builder.Append('[');
            builder.Append(text);
        }
        builder.Append(']');
    }

    private string ReadSheetQualifiedName()
    {
        short num = BitConverter.ToInt16(Blob, position);
        position += 2;
        // The name is read before the index check so the cursor passes it in both cases. An index
        // of -1 gives an unqualified name.
        string text = ReadName();
        if (num == -1)
        {
            return text;
        }
        StringBuilder stringBuilder = new StringBuilder();
        string text2 = (string)sheetNames[(int)num];
        if (StringHelper.smethod_25(text2))
        {
            stringBuilder.Append('\'');
            stringBuilder.Append(text2);
            stringBuilder.Append('\'');
        }
        else
        {
            stringBuilder.Append(text2);
        }
        stringBuilder.Append('!');
        stringBuilder.Append(text);
        return stringBuilder.ToString();
    }

    private string ReadExternalName()
    {
        string text = ReadBookPath();
        bool flag = ((text != null) ? true : false);
        // A zero byte here means there is no explicit sheet string, so the rest is read as a sheet
        // index plus name.
        if (Blob[position] == 0)
        {
            position++;
            return ReadSheetQualifiedName();
        }
        string text2 = BlobReader.smethod_1(Blob, position);
        // The string has a 3-byte header. If its third byte is 0, each character takes one byte;
        // otherwise each takes two.
        if (Blob[position + 2] == 0)
        {
            position += 3 + text2.Length;
        }
        else
        {
            position += 3 + text2.Length + text2.Length;
        }
        string text3 = ReadName();
        StringBuilder stringBuilder = new StringBuilder();
        if (!flag && StringHelper.smethod_25(text2))
        {
            flag = true;
        }
        if (flag)
        {
            stringBuilder.Append('\'');
        }
        if (text != null)
        {
            AppendExternalBook(stringBuilder, text);
        }
        stringBuilder.Append(text2);
        stringBuilder.Append('!');
        stringBuilder.Append(text3);
        if (flag)
        {
            stringBuilder.Append('\'');
        }
        return stringBuilder.ToString();
    }

    private string ReadName()
    {
        string text = null;
        if (Blob[position] != 0)
        {
            // A nonzero lead byte is a one-based code passed to CellFormula2.smethod_0. The inline
            // string that follows is still skipped, and the code's text wins over it.
            text = CellFormula2.smethod_0((byte)(Blob[position] - 1));
        }
        position++;
        bool flag = Blob[position + 2] == 0;
        string text2 = BlobReader.smethod_1(Blob, position);
        position += 3;
        if (text2 != null)
        {
            position += text2.Length + (!flag ? text2.Length : 0);
        }
        if (text == null)
        {
            text = text2;
        }
        return text;
    }

    private string ReadBookPath()
    {
        string text = null;
        // A marker byte of 1 means there is no book, and two bytes are skipped. Any other marker
        // is followed by a string that is resolved through Cell3.smethod_0.
        if (Blob[position] != 1)
        {
            position++;
            bool flag = Blob[position + 2] == 0;
            text = BlobReader.smethod_1(Blob, position);
            position += 3;
            if (text != null)
            {
                position += text.Length + (!flag ? text.Length : 0);
            }
            text = Cell3.smethod_0(text, class1584_0.method_34());
        }
        else
        {
            position += 2;
        }
        return text;
    }

    private string ReadSheetName()
    {
        string text = "";
        // The tag byte selects the form: 0 is a 16-bit sheet index, 1 is an inline string, 2 is
        // absent, and 3 is "#REF". Cases 2 and 3 consume only the tag, and an unknown tag yields
        // "".
        switch (Blob[position])
        {
            case 0:
                text = (string)sheetNames[(int)BitConverter.ToInt16(Blob, position + 1)];
                position += 2;
                break;
            case 1:
                {
                    bool flag = Blob[position + 3] == 0;
                    text = BlobReader.smethod_1(Blob, position + 1);
                    position += 3;
                    if (text != null)
                    {
                        position += text.Length + (!flag ? text.Length : 0);
                    }
                    break;
                }
            case 2:
                text = null;
                break;
            case 3:
                text = "#REF";
                break;
        }
        // Consumes the tag byte. Together with the case's own advance, case 0 takes 3 bytes in
        // all.
        position++;
        return text;
    }
}
