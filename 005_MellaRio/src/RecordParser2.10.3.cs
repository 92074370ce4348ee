/*
 * Reads binary spreadsheet records from a RecordStream2 and turns their payloads into cell values,
 * filters, styles, strings and span lists held by the format or the archive. Most methods first
 * load the current payload into the shared buffer pdf through ReadPayload or pel, then read fields
 * at fixed byte offsets with BitConverter. Methods that consume a run of records read each next id
 * into recordId through stream.ᜀ(headerBuffer). When that id does not belong to the run, they step
 * the stream back with stream.ᜁ(-2) so the id is read again by later parsing. pdf, recordId and
 * payloadLength are instance state overwritten by each call, so a payload must be used before the
 * next read.
 */
using System;
using System.IO;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordParser2
{
    /// <summary>
    /// The payload holds two operands, one at offset 4 and one at offset 14, each with a type byte
    /// and then a kind byte. Inline string text is stored after the fixed part, beginning at offset
    /// 24.
    /// </summary>
    private void ParseCellRecord(RecordStream2 stream, ExtendedFormat format)
    {
        // Key passed to every RecordTableEnumerator.b call in this method.
        int stringKey = 12;
        CellRecord2 record = null;
        try
        {
            ReadPayload(stream);
            int id = System.BitConverter.ToUInt16(pdf, 0);
            record = new CellRecord2(id);
            record.rre = System.BitConverter.ToUInt16(pdf, 2);
            int offset = 4;
            // Shared by both operands, so the second operand's string is read after the first
            // operand's string.
            int textOffset = 24;
            bool isEmpty = false;
            // The type byte decides how the bytes from offset+2 are read into record.ᜅ; type 0
            // marks the operand as empty.
            switch (pdf[offset])
            {
                case 0:
                    isEmpty = true;
                    break;
                case 2:
                    // A 32-bit value at offset+2 is passed through NumberEncoder.DecodeInt rather
                    // than stored as read.
                    record.ᜅ = NumberEncoder.DecodeInt(System.BitConverter.ToInt32(pdf, offset + 2));
                    break;
                case 4:
                    record.ᜅ = System.BitConverter.ToDouble(pdf, offset + 2);
                    break;
                case 6:
                    // The character count is at offset+6, and a nonzero flag byte at textOffset
                    // means two bytes per character. For example, 3 Unicode characters read 6
                    // bytes from 25 and move textOffset from 24 to 31.
                    int length = pdf[offset + 6];
                    if (pdf[textOffset] != 0)
                    {
                        record.ᜅ = System.Text.Encoding.Unicode.GetString(pdf, textOffset + 1, length * 2);
                        textOffset += 1 + length * 2;
                    }
                    else
                    {
                        record.ᜅ = System.Text.Encoding.ASCII.GetString(pdf, textOffset + 1, length);
                        textOffset += 1 + length;
                    }
                    break;
                case 8:
                    // If the byte at offset+3 is not 1, the byte at offset+2 is a boolean that is
                    // true only when it equals 1. Otherwise that byte is a code, and only the
                    // listed codes set a value.
                    if (pdf[offset + 3] != 1)
                    {
                        record.ᜅ = pdf[offset + 2] == 1;
                    }
                    else
                    {
                        switch (pdf[offset + 2])
                        {
                            case 0:
                                record.ᜅ = RecordTableEnumerator.b("", stringKey);
                                break;
                            case 7:
                                record.ᜅ = RecordTableEnumerator.b("", stringKey);
                                break;
                            case 15:
                                record.ᜅ = RecordTableEnumerator.b("", stringKey);
                                break;
                            case 23:
                                record.ᜅ = RecordTableEnumerator.b("", stringKey);
                                break;
                            case 29:
                                record.ᜅ = RecordTableEnumerator.b("", stringKey);
                                break;
                            case 36:
                                record.ᜅ = RecordTableEnumerator.b("", stringKey);
                                break;
                            case 42:
                                record.ᜅ = RecordTableEnumerator.b("", stringKey);
                                break;
                        }
                    }
                    break;
                case 12:
                    // Types 12 and 13 set the kind directly and return, so the second operand is
                    // never read; the finally block still runs.
                    record.rrf = CellKind8.ᜂ;
                    return;
                case 13:
                    record.rrf = CellKind8.ᜄ;
                    return;
            }

            // An empty first operand skips the kind mapping, leaving rrf unset.
            if (!isEmpty)
            {
                switch (pdf[offset + 1])
                {
                    case 0:
                        record.rrf = CellKind8.ᜆ;
                        break;
                    case 1:
                        record.rrf = CellKind8.ᜁ;
                        break;
                    case 2:
                        record.rrf = CellKind8.ᜂ;
                        break;
                    case 3:
                        record.rrf = CellKind8.ᜀ;
                        break;
                    case 4:
                        record.rrf = CellKind8.ᜃ;
                        break;
                    case 5:
                        record.rrf = CellKind8.ᜄ;
                        break;
                    case 6:
                        record.rrf = CellKind8.ᜅ;
                        break;
                }
            }

            // Moves to offset 14 for the second operand, which uses the same layout as the first.
            offset += 10;
            switch (pdf[offset])
            {
                case 0:
                    // An empty second operand ends parsing with ᜄ and rrg unset.
                    return;
                case 2:
                    record.ᜄ = NumberEncoder.DecodeInt(System.BitConverter.ToInt32(pdf, offset + 2));
                    break;
                case 4:
                    record.ᜄ = System.BitConverter.ToDouble(pdf, offset + 2);
                    break;
                case 6:
                    int secondLength = pdf[offset + 6];
                    // textOffset already points past the first string. For example, a 5-character
                    // ASCII first string leaves it at 30, so the flag byte is read at 30 and the
                    // text from 31.
                    if (pdf[textOffset] != 0)
                    {
                        record.ᜄ = System.Text.Encoding.Unicode.GetString(pdf, textOffset + 1, secondLength * 2);
                        textOffset += 1 + secondLength * 2;
                    }
                    else
                    {
                        record.ᜄ = System.Text.Encoding.ASCII.GetString(pdf, textOffset + 1, secondLength);
                        textOffset += 1 + secondLength;
                    }
                    break;
                case 8:
                    if (pdf[offset + 3] != 1)
                    {
                        record.ᜄ = pdf[offset + 2] == 1;
                    }
                    else
                    {
                        switch (pdf[offset + 2])
                        {
                            case 0:
                                record.ᜄ = RecordTableEnumerator.b("", stringKey);
                                break;
                            case 7:
                                record.ᜄ = RecordTableEnumerator.b("", stringKey);
                                break;
                            case 15:
                                record.ᜄ = RecordTableEnumerator.b("", stringKey);
                                break;
                            case 23:
                                record.ᜄ = RecordTableEnumerator.b("", stringKey);
                                break;
                            case 29:
                                record.ᜄ = RecordTableEnumerator.b("", stringKey);
                                break;
                            case 36:
                                record.ᜄ = RecordTableEnumerator.b("", stringKey);
                                break;
                            case 42:
                                record.ᜄ = RecordTableEnumerator.b("", stringKey);
                                break;
                        }
                    }
                    break;
                case 12:
                    record.rrg = CellKind8.ᜂ;
                    return;
                case 13:
                    record.rrg = CellKind8.ᜄ;
                    return;
            }

            switch (pdf[offset + 1])
            {
                case 0:
                    record.rrg = CellKind8.ᜆ;
                    break;
                case 1:
                    record.rrg = CellKind8.ᜁ;
                    break;
                case 2:
                    record.rrg = CellKind8.ᜂ;
                    break;
                case 3:
                    record.rrg = CellKind8.ᜀ;
                    break;
                case 4:
                    record.rrg = CellKind8.ᜃ;
                    break;
                case 5:
                    record.rrg = CellKind8.ᜄ;
                    break;
                case 6:
                    record.rrg = CellKind8.ᜅ;
                    break;
            }
        }
        finally
        {
            // Runs on every return, including the early ones above. It converts the record against
            // format.ᜎ(), adds the result to format.ᜎ() and clears format.ovt.
            spr᭄ condition = record.ᜀ(format.ᜎ());
            format.ᜎ().ᜀ(condition);
            format.ovt = false;
        }
    }

    /// <summary>
    /// Builds a spr᭄ filter from the id at offset 12 and from a flag that is set only when the int
    /// at 14 equals 1. It is then filled from itemCount following item records and groupCount
    /// following group records. The filter is added to format.ᜎ() only when every expected record
    /// is present.
    /// </summary>
    private void ParseRowRecord(RecordStream2 stream, ExtendedFormat format)
    {
        ReadPayload(stream);
        int id = System.BitConverter.ToUInt16(pdf, 12);
        spr᭄ filter = new spr᭄(format.ᜂ(), id);
        filter.ᜂ(System.BitConverter.ToInt32(pdf, 14) == 1);
        int firstValue = System.BitConverter.ToInt32(pdf, 18);
        int secondValue = System.BitConverter.ToInt32(pdf, 22);
        // A nonzero value in either int ends parsing before any following records are read, and
        // the filter is dropped.
        if (firstValue != 0 || secondValue != 0)
            return;

        int itemCount = System.BitConverter.ToInt32(pdf, 26);
        int groupCount = System.BitConverter.ToInt32(pdf, 30);
        FontRecord items = new FontRecord();
        for (int index = 0; index < itemCount; index++)
        {
            // Each item must be a record with id 2175. Otherwise the two id bytes are pushed back
            // and the method returns, dropping the items already gathered.
            recordId = stream.ᜀ(headerBuffer);
            if (recordId != 2175)
            {
                stream.ᜁ(-2);
                return;
            }
            ReadPayload(stream);
            byte kind = pdf[12];
            // Kind 6 with sub-byte 2 is text, with its length at 14, a wide flag at 22 and the
            // text from 23. Kind 12 calls items.ᜀ(true), and other kinds are skipped.
            if (kind == 6)
            {
                if (pdf[13] == 2)
                {
                    if (pdf[22] != 0)
                        items.ᜁ(System.Text.Encoding.Unicode.GetString(pdf, 23, pdf[14] * 2));
                    else
                        items.ᜁ(System.Text.Encoding.ASCII.GetString(pdf, 23, (int)pdf[14]));
                }
            }
            else if (kind == 12)
            {
                items.ᜀ(true);
            }
        }

        for (int index = 0; index < groupCount; index++)
        {
            recordId = stream.ᜀ(headerBuffer);
            if (recordId != 2175)
            {
                stream.ᜁ(-2);
                return;
            }
            ReadPayload(stream);
            // Each group takes 16-bit fields at 12, 14, 20, 22 and 24 and a 32-bit field at 16.
            // The byte at 32 picks the style kind, and any value outside 1 to 5 gives Year2.
            spr᫆ group = new spr᫆();
            group.ᜃ((int)System.BitConverter.ToInt16(pdf, 12));
            group.ᜁ((int)System.BitConverter.ToInt16(pdf, 14));
            group.ᜄ(System.BitConverter.ToInt32(pdf, 16));
            group.ᜀ((int)System.BitConverter.ToInt16(pdf, 20));
            group.ᜂ((int)System.BitConverter.ToInt16(pdf, 22));
            group.ᜅ((int)System.BitConverter.ToInt16(pdf, 24));
            switch (pdf[32])
            {
                case 1:
                    group.ᜀ(CellStyleKind.Month2);
                    break;
                case 2:
                    group.ᜀ(CellStyleKind.Date2);
                    break;
                case 3:
                    group.ᜀ(CellStyleKind.Hour2);
                    break;
                case 4:
                    group.ᜀ(CellStyleKind.Minute2);
                    break;
                case 5:
                    group.ᜀ(CellStyleKind.Second);
                    break;
                default:
                    group.ᜀ(CellStyleKind.Year2);
                    break;
            }
            items.ᜀ(group);
        }

        // The filter receives the collected items and the Number2 boundary before it is added to
        // the format.
        filter.ᜁ((object)items);
        filter.ᜀ(BoundaryKind.Number2);
        format.ᜎ().ᜀ(filter);
    }

    /// <summary>
    /// Finds the first entry in archive.gws() whose GetFlags equals the id at offset 6. The method
    /// returns without changes when there is no match or when the match is not a RowEntry.
    /// </summary>
    private void ReadStringRecord(RecordStream2 stream)
    {
        ReadPayload(stream);
        int id = System.BitConverter.ToUInt16(pdf, 6);
        sprẤ found = null;
        foreach (sprẤ item in archive.gws())
        {
            if (item.GetFlags() == id)
            {
                found = item;
                break;
            }
        }
        if (found == null)
            return;
        if (!((object)found is RowEntry))
            return;

        StyleInfo style = ((RowEntry)(object)found).ᜁ();
        style.ᜀ((int)System.BitConverter.ToUInt16(pdf, 0));
        style.ᜁ((int)pdf[2]);
        style.ᜁ(true);
        // The length counts characters, so Unicode text reads length*2 bytes from offset 11.
        int length = System.BitConverter.ToUInt16(pdf, 8);
        if (pdf[10] != 0)
            style.ᜁ(System.Text.Encoding.Unicode.GetString(pdf, 11, length * 2));
        else
            style.ᜁ(System.Text.Encoding.ASCII.GetString(pdf, 11, length));
    }

    /// <summary>
    /// Gathers a record and its continuation records into chunks until the total size announced at
    /// offset 8 is covered, then passes the list to archive.ᜁ.
    /// </summary>
    private void ReadContinuedRecord(RecordStream2 stream)
    {
        int stringKey = 3;
        System.Collections.ArrayList chunks = new System.Collections.ArrayList();
        // Steps back over the id already read so pel loads the whole record, header included.
        stream.ᜁ(-2);
        pel(stream);

        chunks.Add(pdf);
        // The first chunk adds its length minus 12 header bytes, and each continuation adds its
        // length minus 4. For example, an announced size of 100 with a 60-byte first chunk leaves
        // 52, and two 30-byte continuations bring that to 0.
        int headerLength = pdf.Length - 12;
        int remaining = System.BitConverter.ToInt32(pdf, 8);
        remaining -= headerLength;

        while (remaining > 0)
        {
            pel(stream);
            int id = System.BitConverter.ToInt16(pdf, 0);
            // A chunk whose id is neither 233 nor 60 stops the read with an IOException, and
            // nothing reaches the archive.
            if (id != 233 && id != 60)
                throw new IOException(RecordTableEnumerator.b("", stringKey));
            chunks.Add(pdf);
            remaining -= pdf.Length - 4;
        }
        archive.ᜁ(chunks);
    }

    private void ReadUnicodeString(RecordStream2 stream)
    {
        ReadPayload(stream);
        // The flag at offset 2 selects which decoder reads the bytes from offset 3 to the end.
        if (pdf[2] == 0)
            archive.ᜅ(StringCodec.ReadUtf16Chars(pdf, 3, pdf.Length - 3));
        else
        {
            archive.ᜅ(System.Text.Encoding.Unicode.GetString(pdf, 3, pdf.Length - 3));
        }
    }

    private void ProcessRecord(RecordStream2 stream)
    {
        // A new BiffReader does the parsing each time, given the workbook, the archive, this
        // parser and the stream.
        BiffReader reader = new BiffReader();
        reader.Parse(workbook, archive, this, stream);
    }

    /// <summary>
    /// Creates the archive's span collection on first use. It then reads a header and 6-byte
    /// entries starting at offset 9 and adds the header to that collection.
    /// </summary>
    private void ReadColumnSpans(RecordStream2 stream)
    {
        RowHeader header;
        CellRange range;
        if (archive.gwr() == null)
            archive.ᜀ(new CollectionLink(archive));
        ReadPayload(stream);
        header = new RowHeader(pdf[0]);
        header.ᜀ(pdf[0]);
        header.ᜀ((int)System.BitConverter.ToUInt16(pdf, 1));
        header.ᜁ((int)System.BitConverter.ToInt16(pdf, 3));
        header.ᜂ((int)System.BitConverter.ToUInt16(pdf, 5));
        int position = 9;
        // Only whole entries are read. For example, a 23-byte payload gives entries at 9 and 15,
        // and the last 2 bytes are ignored.
        while (position + 6 <= pdf.Length)
        {
            range = default(CellRange);
            range.nwh = System.BitConverter.ToUInt16(pdf, position);
            range.ᜁ = System.BitConverter.ToUInt16(pdf, position + 2);
            range.ᜂ = pdf[position + 4];
            range.ᜃ = pdf[position + 5];

            header.ᜅ().Add(range);
            position += 6;
        }
        archive.gwr().Add(header);
    }

    /// <summary>
    /// Steps back over the current id and then copies each following record whole into archive.ᝎ().
    /// It stops at the first id of 442, 10, 239 or 432 and pushes that id back so the record is
    /// left unread.
    /// </summary>
    private void ReadRecordHeader(RecordStream2 stream)
    {
        stream.ᜁ(-2);
        if (archive.ᝎ() == null)
            archive.ᜀ(new System.Collections.ArrayList());
        while (true)
        {
            recordId = stream.ᜀ(headerBuffer);
            if (recordId == 442 || recordId == 10 || recordId == 239 || recordId == 432)
            {
                stream.ᜁ(-2);
                return;
            }
            payloadLength = stream.ᜀ(headerBuffer);
            // After the id and the length are read, stepping back 4 bytes puts the stream at the
            // record start. pdf then holds the 4 header bytes plus payloadLength bytes of payload.
            stream.ᜁ(-4);
            pdf = new byte[payloadLength + 4];
            stream.ᜁ(pdf);
            archive.ᝎ().Add(pdf);
        }
    }
}
