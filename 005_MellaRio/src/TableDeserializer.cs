/*
 * Decodes one shared string at an offset: a flags byte, the text, optional 4-byte format runs and
 * optional 12-byte rich text rows. Font indexes in both are translated through the context's
 * FontIndexMap when in range and kept as read otherwise. The result type depends on what was
 * present: rich text, runs only, or plain text.
 */
#region Using Directives

using System;

#endregion

internal class TableDeserializer
{
    internal static SharedStringValue Read(byte[] buffer, int offset, ContextWrapper context)
    {
        bool hasFontRuns = false;
        bool hasRichText = false;
        // Bit 0 of the flags byte marks format runs and bit 1 marks rich text.
        hasFontRuns = ((buffer[offset] & 1) != 0);
        hasRichText = ((buffer[offset] & 2) != 0);
        offset++;
        string text = null;
        text = BinaryHelper.ReadString(buffer, ref offset);
        byte[] formatRuns = null;
        RichTextBlock richText = null;
        if (hasFontRuns)
        {
            int count = BitConverter.ToInt32(buffer, offset);
            offset += 4;
            // A count that is negative or would need more bytes than remain is rejected before
            // allocation.
            if (count < 0 || count > (buffer.Length - offset) / 4)
            {
                throw new ArgumentOutOfRangeException(nameof(buffer));
            }
            formatRuns = new byte[4 * count];
            for (int i = 0; i < count; i++)
            {
                Array.Copy(buffer, offset, formatRuns, i * 4, 4);
                int fontIndex = (int)BitConverter.ToUInt16(buffer, offset + 2);
                if (fontIndex < context.FontIndexMap().Count)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)((int)context.FontIndexMap()[fontIndex])), 0, formatRuns, i * 4 + 2, 2);
                }
                offset += 4;
            }
        }
        if (hasRichText)
        {
            richText = new RichTextBlock();
            richText.pool = new StringPool();
            string richString = BinaryHelper.ReadString(buffer, ref offset);
            int rowCount = BitConverter.ToInt32(buffer, offset);
            offset += 4;
            for (int j = 0; j < rowCount; j++)
            {
                StringRow row = new StringRow();
                int startIndex = (int)BitConverter.ToUInt16(buffer, offset);
                // The last row takes the rest of the string. Other rows run from their start index
                // through the next row's start index, which is read 12 bytes on.
                if (j == rowCount - 1)
                {
                    row.text = richString.Substring(startIndex);
                }
                else
                {
                    int endIndex = (int)BitConverter.ToUInt16(buffer, offset + 12);
                    row.text = richString.Substring(startIndex, endIndex - startIndex + 1);
                }
                row.position = (int)BitConverter.ToUInt16(buffer, offset + 2);
                row.fontIndex = (int)BitConverter.ToUInt16(buffer, offset + 4);
                // Only the first row supplies the block's font index and options byte.
                if (j == 0)
                {
                    int firstFont = (int)BitConverter.ToUInt16(buffer, offset + 6);
                    if (firstFont < context.FontIndexMap().Count)
                    {
                        firstFont = (int)context.FontIndexMap()[firstFont];
                    }
                    richText.fontIndex = firstFont;
                    richText.options = buffer[offset + 8];
                }
                offset += 12;
            }
        }
        if (richText != null)
        {
            return new ByteValue(text, formatRuns, richText);
        }
        if (formatRuns != null)
        {
            return new FormulaCell(text, formatRuns, 0);
        }
        return new SharedStringValue(text, 0);
    }
}
