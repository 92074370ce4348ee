/*
 * Reads a stream of id-tagged records in a loop and sends each id either to an inline handler or
 * to a helper method of this partial class, until id 0x000A ends the loop. Most inline cases call
 * ReadPayload and then decode a value at a fixed offset of the shared recordData field. They push
 * that value into the workbook, archive or container objects. The shared fields recordId,
 * payloadLength and recordData are overwritten as the loop goes on, so each case reads what it
 * needs before the next stream call. A local slots table and an isScaled flag carry state across
 * records and are passed to helpers or to SetFlag at the end.
 */
using System;
using System.Collections;

internal partial class RecordParser2
{
    /// <summary>
    /// The only way out is the return in the 0x000A case, so a record sequence without that id
    /// keeps the loop running until a stream call throws.
    /// </summary>
    private void ParseRecords(RecordStream2 stream)
    {
        // One entry for each possible byte value (0 to 255), each starting at 15. ReadSlots
        // (0x007D) and ReadItemList (0x00BE) both receive this same array, so any change made
        // while handling one record is seen by later records.
        ushort[] slots = new ushort[256];
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = 15;
        }
        // Resets the shared node and index map at the start of each call, so helpers begin with an
        // empty table rather than one left over from an earlier parse.
        currentNode = null;
        indexMap = new Hashtable();
        // Set to true only by a 0x00A0 record and handed to SetFlag when 0x000A ends the loop, so
        // SetFlag learns whether any 0x00A0 record appeared.
        bool isScaled = false;
        while (true)
        {
            // The returned value is stored in the shared recordId field, which the 0x0871 fallback
            // copies into its rebuilt record header.
            recordId = stream.ᜀ(headerBuffer);
            switch (recordId)
            {
                case 0x0006:
                case 0x0406:
                    ProcessPacket(stream);
                    break;
                // Terminating record: stream.ᜁ is called with 2 and SetFlag runs before the method
                // returns.
                case 0x000A:
                    stream.ᜁ(2);
                    SetFlag(isScaled);
                    return;
                case 0x000C:
                    ReadPayload(stream);
                    workbook.ᝄ().ᜧ().ᜉ((int)BitConverter.ToUInt16(recordData, 0));
                    break;
                case 0x000D:
                    ReadPayload(stream);
                    ushort mode = BitConverter.ToUInt16(recordData, 0);
                    // Three-way mapping: 0 and 1 each pick their own role, and any other value,
                    // such as 2 or 0xFFFF, falls to the third.
                    if (mode == 0)
                    {
                        workbook.ᝄ().ᜧ().ᜀ(ColorRole2.ᜂ);
                    }
                    else if (mode == 1)
                    {
                        workbook.ᝄ().ᜧ().ᜀ(ColorRole2.ᜀ);
                    }
                    else
                    {
                        workbook.ᝄ().ᜧ().ᜀ(ColorRole2.ᜁ);
                    }
                    break;
                case 0x000F:
                    ReadPayload(stream);
                    // Inverted test: a stored value of 0 passes true and any nonzero value passes
                    // false.
                    workbook.ᝄ().ᜧ().ᜆ(BitConverter.ToUInt16(recordData, 0) == 0);
                    break;
                case 0x0010:
                    ReadPayload(stream);
                    workbook.ᝄ().ᜧ().ᜆ(BitConverter.ToDouble(recordData, 0));
                    break;
                case 0x0011:
                    ReadPayload(stream);
                    // Only the exact byte 1 counts as true, so a byte of 2 gives false. The 0x005F
                    // case follows the same rule.
                    workbook.ᝄ().ᜧ().ᜁ(recordData[0] == 1);
                    break;
                case 0x0012:
                    ReadPayload(stream);
                    // Here a zero byte means true. The 0x0063 and 0x00DD cases use the same
                    // inverted test.
                    archive.gvv().ᜃ(recordData[0] == 0);
                    break;
                case 0x0013:
                    ReadPayload(stream);
                    archive.gvv().ᜀ(BitConverter.ToUInt16(recordData, 0));
                    break;
                case 0x0014:
                    ReadPayload(stream);
                    // An empty or missing payload is skipped, so the setter is never handed zero
                    // bytes.
                    if (recordData != null && recordData.Length != 0)
                    {
                        container.ova().ᜁ(recordData);
                    }
                    break;
                case 0x0015:
                    ReadPayload(stream);
                    if (recordData != null && recordData.Length != 0)
                    {
                        container.ova().ᜂ(recordData);
                    }
                    break;
                case 0x001A:
                    ReadRowStyles(stream);
                    break;
                case 0x001B:
                    ReadColumnStyles(stream);
                    break;
                case 0x001C:
                    ReadStringRecord(stream);
                    break;
                case 0x001D:
                    ReadColumnSpans(stream);
                    break;
                case 0x0026:
                    ReadPayload(stream);
                    double leftMargin = BitConverter.ToDouble(recordData, 0);
                    // Values outside 0 to 49 are replaced by 0. For example, 0.75 is kept, while
                    // 50.0 or -1.0 becomes 0. The other three margin cases below use the same
                    // bounds.
                    if (leftMargin < 0d || leftMargin > 49d)
                    {
                        leftMargin = 0d;
                    }
                    container.ova().ᜋ(leftMargin);
                    break;
                case 0x0027:
                    ReadPayload(stream);
                    double rightMargin = BitConverter.ToDouble(recordData, 0);
                    if (rightMargin < 0d || rightMargin > 49d)
                    {
                        rightMargin = 0d;
                    }
                    container.ova().ᜊ(rightMargin);
                    break;
                case 0x0028:
                    ReadPayload(stream);
                    double topMargin = BitConverter.ToDouble(recordData, 0);
                    if (topMargin < 0d || topMargin > 49d)
                    {
                        topMargin = 0d;
                    }
                    container.ova().ᜁ(topMargin);
                    break;
                case 0x0029:
                    ReadPayload(stream);
                    double bottomMargin = BitConverter.ToDouble(recordData, 0);
                    if (bottomMargin < 0d || bottomMargin > 49d)
                    {
                        bottomMargin = 0d;
                    }
                    container.ova().ᜃ(bottomMargin);
                    break;
                case 0x002A:
                    ReadPayload(stream);
                    // True if either of the first two payload bytes is nonzero. The 0x002B, 0x0083
                    // and 0x0084 cases use the same test.
                    if (recordData[0] != 0 || recordData[1] != 0)
                    {
                        container.ova().ᜎ(true);
                    }
                    else
                    {
                        container.ova().ᜎ(false);
                    }
                    break;
                case 0x002B:
                    ReadPayload(stream);
                    if (recordData[0] != 0 || recordData[1] != 0)
                    {
                        container.ova().ᜅ(true);
                    }
                    else
                    {
                        container.ova().ᜅ(false);
                    }
                    break;
                case 0x0041:
                    ReadHeader3(stream);
                    break;
                // Joins a record that is split over several pieces into one buffer. The first
                // piece carries a two-unit flag field after its length, which is why 2 is
                // subtracted from each length.
                case 0x004D:
                    payloadLength = stream.ᜀ(headerBuffer);
                    int chunkFlags = stream.ᜀ(headerBuffer);
                    // A nonzero flag on the first piece makes stream.ᜁ receive the remaining
                    // length (payloadLength - 2), and the case ends at once without collecting
                    // anything.
                    if (chunkFlags != 0)
                    {
                        stream.ᜁ(payloadLength - 2);
                        break;
                    }
                    // Math.Max keeps the array size from going negative. A declared length of 1
                    // gives an empty chunk instead of a negative-size exception.
                    byte[] chunk = new byte[Math.Max(payloadLength - 2, 0)];
                    stream.ᜁ(chunk);
                    ArrayList chunks = new ArrayList();
                    chunks.Add(chunk);
                    int totalLength = chunk.Length;
                    // Keeps collecting while the next id is 0x004D or 0x003C. Any other id ends
                    // the inner loop; this break exits only the while, not the switch.
                    while (true)
                    {
                        recordId = stream.ᜀ(headerBuffer);
                        if (recordId == 0x004D)
                        {
                            payloadLength = stream.ᜀ(headerBuffer);
                            chunkFlags = stream.ᜀ(headerBuffer);
                            chunk = new byte[Math.Max(payloadLength - 2, 0)];
                            stream.ᜁ(chunk);
                            chunks.Add(chunk);
                            totalLength += chunk.Length;
                        }
                        else if (recordId == 0x003C)
                        {
                            ReadPayload(stream);
                            chunks.Add(recordData);
                            // The running total is increased by payloadLength here rather than by
                            // recordData.Length. The merged array below is sized from this total.
                            totalLength += payloadLength;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Called after the inner loop has taken an id that this case does not handle.
                    // The 0x00A1 case makes the same -2 call after its look-ahead.
                    stream.ᜁ(-2);
                    byte[] merged = new byte[totalLength];
                    int position = 0;
                    // Chunks are copied back to back in the order they were read. For pieces of 10
                    // and 6 bytes, the merged array has 16 bytes, with the second piece starting
                    // at offset 10.
                    for (int k = 0; k < chunks.Count; k++)
                    {
                        byte[] part = (byte[])chunks[k];
                        Array.Copy(part, 0, merged, position, part.Length);
                        position += part.Length;
                    }
                    archive.gvx().ova().ᜃ(merged);
                    break;
                case 0x0055:
                    ProcessStatus(stream);
                    break;
                case 0x005F:
                    ReadPayload(stream);
                    workbook.ᝄ().ᜧ().ᜏ(recordData[0] == 1);
                    break;
                case 0x0063:
                    ReadPayload(stream);
                    archive.gvv().iqr(recordData[0] == 0);
                    break;
                case 0x007D:
                    ReadSlots(stream, slots);
                    break;
                case 0x0081:
                    ReadPayload(stream);
                    archive.guw = BitConverter.ToInt16(recordData, 0);
                    // Bit 256 controls the value passed to container.ova().ᜃ: true when that bit
                    // is clear. Bits 64 and 128 can only clear the two ᝂ() flags, never set them.
                    if ((archive.guw & 256) != 0)
                    {
                        container.ova().ᜃ(false);
                    }
                    else
                    {
                        container.ova().ᜃ(true);
                    }
                    if ((archive.guw & 64) == 0)
                    {
                        archive.ᝂ().iso = false;
                    }
                    if ((archive.guw & 128) == 0)
                    {
                        archive.ᝂ().ᜁ = false;
                    }
                    break;
                case 0x0083:
                    ReadPayload(stream);
                    if (recordData[0] != 0 || recordData[1] != 0)
                    {
                        container.ova().ᜁ(true);
                    }
                    else
                    {
                        container.ova().ᜁ(false);
                    }
                    break;
                case 0x0084:
                    ReadPayload(stream);
                    if (recordData[0] != 0 || recordData[1] != 0)
                    {
                        container.ova().ᜈ(true);
                    }
                    else
                    {
                        container.ova().ᜈ(false);
                    }
                    break;
                case 0x0090:
                    ReadPayload(stream);
                    // archive.ᜀ receives a new ShapeData before gwq() is given the payload. Keep
                    // this order if the two steps are moved.
                    archive.ᜀ(new ShapeData());
                    archive.gwq().ᜁ(recordData);
                    break;
                case 0x0099:
                    ReadPayload(stream);
                    ushort rawWidth = BitConverter.ToUInt16(recordData, 0);
                    // The value returned by workbook.jvk() is subtracted from the raw width, and
                    // the result is divided by 256. With a subtracted value of 0, a raw 2560 gives
                    // 10.0. A result below zero is clamped to 0.
                    double columnWidth = (rawWidth - workbook.jvk()) / 256d;
                    if (columnWidth < 0d)
                    {
                        columnWidth = 0d;
                    }
                    container.ᜃ(columnWidth);
                    break;
                case 0x009B:
                    stream.ᜁ(2);
                    break;
                case 0x009D:
                    ReadPayload(stream);
                    Cell filterCell = workbook.ᝐ().ᜀ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), archive.gwu());
                    // A null lookup result is ignored, so only an existing cell is handed to
                    // archive.ᝃ().
                    if (filterCell != null)
                    {
                        archive.ᝃ().ᜀ(filterCell);
                    }
                    break;
                case 0x009E:
                    ParseCellRecord(stream, archive.ᝃ());
                    break;
                case 0x00A0:
                    ReadPayload(stream);
                    isScaled = true;
                    ushort numerator = BitConverter.ToUInt16(recordData, 0);
                    ushort denominator = BitConverter.ToUInt16(recordData, 2);
                    // Integer arithmetic turns the pair into a percentage. Numerator 3 and
                    // denominator 4 give 3*100/4 = 75. A zero denominator skips the call, but
                    // isScaled stays true.
                    if (denominator != 0)
                    {
                        archive.ᜈ(numerator * 100 / denominator);
                    }
                    break;
                case 0x00A1:
                    ReadPayload(stream);
                    // The payload is stored only while container.ova().ᜊ() returns false, and
                    // ᜉ(true) is set alongside it.
                    if (!container.ova().ᜊ())
                    {
                        container.ova().ᜀ(recordData);
                        container.ova().ᜉ(true);
                    }
                    // Looks at the next id. A following 0x089C is read as a name table for the
                    // same container; any other id leads to the -2 call below.
                    recordId = stream.ᜀ(headerBuffer);
                    if (recordId == 0x089C)
                    {
                        ReadNameTable(container.ova(), stream, (byte[])null);
                    }
                    else
                    {
                        stream.ᜁ(-2);
                    }
                    break;
                case 0x00B0:
                    ProcessRecord(stream);
                    break;
                case 0x00BD:
                    ApplyRecordList(stream);
                    break;
                case 0x00BE:
                    ReadItemList(stream, slots);
                    break;
                case 0x00D7:
                    // workbook.ᝄ().ᜎ() runs first. Then a length is read and passed to stream.ᜁ
                    // without the payload being interpreted.
                    workbook.ᝄ().ᜎ();
                    payloadLength = stream.ᜀ(headerBuffer);
                    stream.ᜁ((int)payloadLength);
                    break;
                case 0x00DD:
                    ReadPayload(stream);
                    archive.gvv().iqg(recordData[0] == 0);
                    break;
                case 0x00E5:
                    ReadItems(stream);
                    break;
                case 0x00E9:
                    ReadContinuedRecord(stream);
                    break;
                case 0x00EC:
                    // A new ChartBuilder is created for each 0x00EC record and given the same
                    // stream, so it reads the records that follow before control returns here.
                    ChartBuilder chartBuilder = new ChartBuilder(this, stream, workbook, archive, archive);
                    chartBuilder.ᜂ();
                    break;
                case 0x00FD:
                    RegisterIndexedRecord(stream);
                    break;
                case 0x01AA:
                    ReadUserView(stream);
                    break;
                case 0x01AD:
                    ReadRecordHeader(stream);
                    break;
                case 0x01B0:
                    ProcessEntries(stream);
                    break;
                case 0x01B2:
                    ReadPayload(stream);
                    archive.gwv().ᜀ(recordData);
                    // The item count is an Int32 at offset 14 of the header payload. Each item is
                    // preceded by a stream.ᜁ(2) call before its own payload is read into
                    // recordData.
                    int itemCount = BitConverter.ToInt32(recordData, 14);
                    for (int k = 0; k < itemCount; k++)
                    {
                        stream.ᜁ(2);
                        ReadPayload(stream);
                        MessageCodec codec = new MessageCodec(archive);
                        CellRecord6 item = codec.Decode(recordData);
                        // A null result from Decode is dropped, so the collection gets at most
                        // itemCount entries.
                        if (item != null)
                        {
                            archive.gwv().ᜀ(item);
                        }
                    }
                    break;
                case 0x01B8:
                    ReadNameEntry(stream);
                    break;
                case 0x01BA:
                    ReadUnicodeString(stream);
                    break;
                case 0x0201:
                    ReadCell(stream);
                    break;
                case 0x0203:
                    ApplyFixedRecord(stream);
                    break;
                case 0x0204:
                    ReadName(stream);
                    break;
                case 0x0205:
                    ReadFlag(stream);
                    break;
                case 0x0208:
                    ReadItemRecord(stream);
                    break;
                case 0x0225:
                    ReadFrame(stream);
                    break;
                case 0x023E:
                    ReadWindow(stream);
                    break;
                case 0x027E:
                    ApplyPercentRecord(stream);
                    break;
                case 0x0418:
                    ReadHeader4(stream);
                    break;
                case 0x0862:
                    ReadDocumentProperties(stream);
                    break;
                case 0x0866:
                    ParseBlock(stream, archive.ᝇ());
                    break;
                case 0x0867:
                    ReadPayload(stream);
                    // Only payloads longer than 12 bytes with byte 12 equal to 2 are passed on.
                    // Shorter payloads are ignored, which avoids an index error.
                    if (recordData != null && recordData.Length > 12 && recordData[12] == 2)
                    {
                        archive.gvv().ᜀ(recordData);
                    }
                    break;
                case 0x0868:
                    ReadPayload(stream);
                    if (recordData == null || recordData.Length <= 12)
                    {
                        break;
                    }
                    // Byte 12 selects the handler: 2 runs ReadSection, 3 runs ReadRecords, and any
                    // other value does nothing.
                    if (recordData[12] == 2)
                    {
                        ReadSection();
                    }
                    else if (recordData[12] == 3)
                    {
                        ReadRecords();
                    }
                    break;
                case 0x0871:
                    ReadPayload(stream);
                    if (recordData != null && recordData.Length > 12 && recordData[12] == 5)
                    {
                        // The Int32 sits at offsets 23 to 26, which is why at least 27 bytes are
                        // required. Only a larger value replaces workbook.jue, so the highest seen
                        // is kept.
                        if (recordData.Length >= 27)
                        {
                            int version = BitConverter.ToInt32(recordData, 23);
                            if (version > workbook.jue)
                            {
                                workbook.jue = version;
                            }
                        }
                        ReadAll(stream);
                    }
                    else
                    {
                        // Creates the shared list the first time it is needed. The 0x0875 case
                        // uses the same lazy setup.
                        if (archive.gxf() == null)
                        {
                            archive.ᜂ(new ArrayList());
                        }
                        // Rebuilds the record with a four-byte header: two bytes of id, then two
                        // bytes of length, taken from BitConverter output. On a little-endian
                        // platform, id 0x0871 with length 20 gives a 24-byte array starting 71 08
                        // 14 00.
                        byte[] rawRecord = new byte[payloadLength + 4];
                        Array.Copy(BitConverter.GetBytes(recordId), 0, rawRecord, 0, 2);
                        Array.Copy(BitConverter.GetBytes(payloadLength), 0, rawRecord, 2, 2);
                        if (recordData != null)
                        {
                            // Math.Min keeps the copy inside the array, so a payload longer than
                            // the declared length is cut off at that length.
                            Array.Copy(recordData, 0, rawRecord, 4, Math.Min(recordData.Length, rawRecord.Length - 4));
                        }
                        archive.gxf().Add(rawRecord);
                    }
                    break;
                case 0x0872:
                    ReadBlock(stream);
                    break;
                case 0x0875:
                    if (archive.gxf() == null)
                    {
                        archive.ᜂ(new ArrayList());
                    }
                    // recordId is passed to ReadRecordBody, and whatever ends up in recordData is
                    // added to the shared list.
                    ReadRecordBody(stream, (int)recordId);
                    archive.gxf().Add(recordData);
                    break;
                case 0x0877:
                    ReadChunkHeader(stream);
                    break;
                case 0x0879:
                    ReadExtendedRecord(stream);
                    break;
                case 0x087B:
                    LoadTable(stream);
                    break;
                case 0x087E:
                    ParseRowRecord(stream, archive.ᝃ());
                    break;
                case 0x088B:
                    ReadHeader2(stream);
                    break;
                case 0x0895:
                    ReadPayload(stream);
                    spr᤻ target = null;
                    // The kind is taken from bits 3 to 5 of byte 12, because >> binds tighter than
                    // &. A byte of 0x10 gives 16 >> 3 = 2, which is kind 2.
                    int kind = (recordData != null && recordData.Length > 12) ? recordData[12] >> 3 & 7 : 0;
                    if (kind == 2)
                    {
                        target = archive.ᝃ().ᜆ();
                    }
                    // Only kind 2 gets a target. Every other kind, or a payload of 12 bytes or
                    // fewer, skips ReadRecordPayload.
                    if (target != null)
                    {
                        ReadRecordPayload(target, stream);
                    }
                    break;
                default:
                    // Any id without a case follows the same steps as 0x00D7: a length is read and
                    // passed to stream.ᜁ, and the payload is not interpreted.
                    payloadLength = stream.ᜀ(headerBuffer);
                    stream.ᜁ((int)payloadLength);
                    break;
            }
        }
    }
}
