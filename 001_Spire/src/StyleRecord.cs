/*
 * Converts between a raw byte block of paragraph and character formatting and the lines of a text
 * container. StoreBuffer keeps a private copy of the bytes, and Flush later runs ParseBuffer.
 * ParseBuffer reads paragraph entries and then run entries, each a character count plus flag bits
 * that select optional fields. It then walks the container's text, cutting it at paragraph ends,
 * run ends and carriage returns, and passes the resulting Paragraph objects to container.Lines.
 * For output, ReadInto and the length method rebuild the bytes with WriteParagraphs followed by
 * WriteRuns, caching them in serializedData until the owning presentation's nbn() value changes.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;

internal class StyleRecord : BinaryRecord
{
    /// <summary>
    /// The only character treated as a line end when the text is split into lines, both for the
    /// first search and for the later IndexOfAny calls.
    /// </summary>
    private static char[] lineBreakChars = new char[] { '\r' };

    /// <summary>
    /// Both the source of the text (its BindingAttribute) and the target that receives parsed
    /// lines; the writers read their lines back from its Lines collection.
    /// </summary>
    private ItemContainer2 container;
    /// <summary>
    /// Private copy of the bytes handed to StoreBuffer, kept until Flush parses it; it is not
    /// cleared afterwards, so every Flush parses the same bytes again.
    /// </summary>
    private byte[] pendingData;
    private int pendingLength;
    /// <summary>
    /// Keyed by character index: 131072 for a character in the range 0xF000–0xF0FF, and 65536 for a
    /// carriage return when Packed is nonzero; SortedList.Add throws on a key already present.
    /// </summary>
    private SortedList breakFlags;
    /// <summary>
    /// Holds the nbn() value that serializedData was built for; the two output methods rebuild only
    /// when the current value differs.
    /// </summary>
    private long timestamp;
    /// <summary>
    /// Cached result of WriteParagraphs followed by WriteRuns, shared by ReadInto and the length
    /// method.
    /// </summary>
    private byte[] serializedData;

    internal long Timestamp
    {
        get
        {
            return timestamp;
        }
        set
        {
            timestamp = value;
        }
    }

    /// <summary>
    /// Uses record type 4001 and sets no container, so ParseBuffer and the writers cannot be used
    /// on such an instance until a container is supplied.
    /// </summary>
    internal StyleRecord()
    {
        breakFlags = new System.Collections.SortedList();
        RecordType = 4001;
    }

    internal StyleRecord(ItemContainer2 A_0)
    {
        breakFlags = new System.Collections.SortedList();
        RecordType = 4001;
        container = A_0;
        // The owner is taken from the container's own Container, which ties the version lookup in
        // ReadInto to that owner.
        Owner = A_0.Container.Owner;
    }

    /// <summary>
    /// The record type comes from A_1 and the owner from A_0, and then A_4, A_2 and A_3 are passed
    /// to an inherited method; container must be set before that call in case it leads to parsing.
    /// </summary>
    internal StyleRecord(object A_0, int A_1, int A_2, int A_3, byte[] A_4, ItemContainer2 A_5)
    {
        breakFlags = new System.Collections.SortedList();
        RecordType = A_1;
        container = A_5;
        Owner = A_0;
        __n5feceb66ffc86f38d952786c(A_4, A_2, A_3);
    }

    /// <summary>
    /// Does nothing if StoreBuffer has not supplied bytes yet; the container's text has to be in
    /// place first, because ParseBuffer returns early without a BindingAttribute.
    /// </summary>
    internal void Flush()
    {
        if (pendingData != null)
        {
            ParseBuffer(pendingData, 0, pendingLength);
        }
    }

    /// <summary>
    /// Parsing is not done here; the A_2 bytes starting at A_1 are copied so the caller's buffer
    /// can be reused, and the work is left to Flush.
    /// </summary>
    protected override void StoreBuffer(byte[] A_0, int A_1, int A_2)
    {
        pendingData = new byte[A_2];
        System.Array.Copy((System.Array)A_0, A_1, (System.Array)pendingData, 0, A_2);
        pendingLength = A_2;
    }

    /// <summary>
    /// Reads two sections from data[offset..offset+length]: paragraph entries until they cover the
    /// text, then run entries until they do. It then merges three sets of boundaries to build
    /// lines. The field order read here must match WriteParagraphs and WriteRuns.
    /// </summary>
    private void ParseBuffer(byte[] data, int offset, int length)
    {
        // First pass over the text: it only fills breakFlags and does not move the byte position.
        if (container.FindItemOfType(typeof(BindingAttribute)) != null)
        {
            BindingAttribute binding = (BindingAttribute)container.FindItemOfType(typeof(BindingAttribute));
            string chars = binding.gxg();
            for (int i = 0; i < chars.Length; i++)
            {
                if ((chars[i] & 0xFF00) == 0xF000)
                {
                    breakFlags.Add(i, 131072);
                }
                else if (chars[i] == '\r' && Packed != 0)
                {
                    breakFlags.Add(i, 65536);
                }
            }
        }

        // With no text source there are no character counts to check against, so nothing is
        // parsed.
        BindingAttribute source = (BindingAttribute)container.FindItemOfType(typeof(BindingAttribute));
        if (source == null)
        {
            return;
        }

        // position is the byte cursor relative to offset; charPos adds up the characters covered
        // by the paragraph entries read so far.
        int position = 0;
        int charPos = 0;
        int textLength = source.gxg().Length;
        ArrayList paragraphs = new ArrayList();
        ArrayList paragraphLengths = new ArrayList();

        // An entry needs at least 10 bytes (count 4, level 2, flags 4). The <= test allows one
        // more entry once the counts reach the text length, which covers the final terminator.
        while (charPos <= textLength && length - position >= 10)
        {
            Paragraph paragraph = new Paragraph(0);
            paragraphs.Add(paragraph);
            int count = EndianBinaryCodec.ReadInt32At(data, offset + position);
            position += 4;
            // A negative count is treated as zero. The decrement below and the +1 at the end
            // cancel out, so the stored length is the count as read, for example 6 stays 6.
            if (count < 0)
            {
                count = 0;
            }
            paragraph.Level = EndianBinaryCodec.ReadInt16At(data, offset + position);
            position += 2;
            count--;
            int flags;
            // Each set bit adds one field, read in a fixed order: 15, 128, 16, 64, 32, 2048, 4096,
            // 8192, 16384, 256, 1024, 1048576, 32768, 65536, the packed bullet bits, then 2097152.
            paragraph.SetFlags = flags = EndianBinaryCodec.ReadInt32At(data, offset + position);
            position += 4;

            // Any of the four low bits means one short of style bits is present; WriteParagraphs
            // packs bold=1, italic=2, underline=4 and strikeout=8 into it.
            if ((flags & 15) != 0)
            {
                paragraph.ValueFlags = EndianBinaryCodec.ReadInt16At(data, offset + position);
                position += 2;
            }
            if ((flags & 128) != 0)
            {
                paragraph.StoredBulletChar = EndianBinaryCodec.ReadInt16At(data, offset + position);
                position += 2;
            }
            if ((flags & 16) != 0)
            {
                paragraph.StoredIndent = EndianBinaryCodec.ReadInt16At(data, offset + position);
                position += 2;
            }
            if ((flags & 64) != 0)
            {
                paragraph.StoredAlignment = EndianBinaryCodec.ReadInt16At(data, offset + position);
                position += 2;
            }
            if ((flags & 32) != 0)
            {
                uint color = (uint)EndianBinaryCodec.ReadInt32At(data, offset + position);
                position += 4;
                // All ones means no explicit colour, which is recorded as HasCustomColor = true
                // with no colour and no index; WriteParagraphs writes a colour only when
                // HasCustomColor is false.
                if (color == uint.MaxValue)
                {
                    paragraph.StoredFontColor = Color.Empty;
                    paragraph.StoredColorIndex = -1;
                    paragraph.HasCustomColor = true;
                }
                else
                {
                    paragraph.HasCustomColor = false;
                    paragraph.StoredColorIndex = -1;
                    // A high byte of 0xFE or 0xFF carries RGB in the low 24 bits, for example
                    // 0xFE112233 gives RGB 0x112233.
                    if ((color & 0xFE000000u) == 0xFE000000u)
                    {
                        color &= 0x00FFFFFFu;
                        paragraph.StoredFontColor = GraphicsUtils.ColorFromRgb(color);
                    }
                    else
                    {
                        // Otherwise it is an index. If bit 3 of the high byte is set, the index is
                        // the low 16 bits (0x08000012 gives 18); if not, the index is the high
                        // byte itself (0x03000000 gives 3).
                        byte kind = (byte)(color >> 24);
                        paragraph.StoredColorIndex = (int)((kind & 8) != 0 ? color & 0xFFFFu : kind);
                        paragraph.StoredFontColor = Color.Empty;
                    }
                }
            }
            // The field exists only when bit 2048 is set, and only its low two bits are kept as
            // the direction.
            if ((flags & 3840) != 0 && (flags & 2048) != 0)
            {
                short direction = EndianBinaryCodec.ReadInt16At(data, offset + position);
                position += 2;
                paragraph.TextDirection2 = (Alignment5)(direction & 3);
            }
            if ((flags & 4096) != 0)
            {
                paragraph.StoredLineSpacingPercent = EndianBinaryCodec.ReadInt16At(data, offset + position);
                position += 2;
            }
            if ((flags & 8192) != 0)
            {
                paragraph.StoredFirstLineIndent = EndianBinaryCodec.ReadInt16At(data, offset + position);
                position += 2;
            }
            if ((flags & 16384) != 0)
            {
                paragraph.StoredLeftMargin = EndianBinaryCodec.ReadInt16At(data, offset + position);
                position += 2;
            }
            if ((flags & 256) != 0)
            {
                paragraph.StoredOffset = EndianBinaryCodec.ReadInt16At(data, offset + position);
                position += 2;
            }
            if ((flags & 1024) != 0)
            {
                paragraph.StoredBaseline = EndianBinaryCodec.ReadInt16At(data, offset + position);
                position += 2;
            }
            if ((flags & 1048576) != 0)
            {
                paragraph.StoredWidth = EndianBinaryCodec.ReadInt16At(data, offset + position);
                position += 2;
            }
            // Fields for bits 32768 and 65536 are skipped at two bytes each so the later fields
            // stay aligned; WriteParagraphs never sets these bits.
            if ((flags & 32768) != 0)
            {
                position += 2;
            }
            if ((flags & 65536) != 0)
            {
                position += 2;
            }
            // 917504 is 131072|262144|524288. One short holds three one-bit values (bit 0, bit 1
            // and bit 2), and each is stored only if its own flag bit is set.
            if ((flags & 917504) != 0)
            {
                short bullets = EndianBinaryCodec.ReadInt16At(data, offset + position);
                position += 2;
                if ((flags & 131072) != 0)
                {
                    paragraph.StoredBulletEnabled = (short)(bullets & 1);
                }
                if ((flags & 262144) != 0)
                {
                    paragraph.RightMargin = (short)((bullets >> 1) & 1);
                }
                if ((flags & 524288) != 0)
                {
                    paragraph.StoredNumberingEnabled = (short)((bullets >> 2) & 1);
                }
            }
            if ((flags & 2097152) != 0)
            {
                paragraph.Kerning = EndianBinaryCodec.ReadInt16At(data, offset + position);
                position += 2;
            }

            paragraphLengths.Add(count + 1);
            charPos += count + 1;
        }

        // Run entries count characters from the start of the text again, separately from the
        // paragraph entries.
        charPos = 0;
        ArrayList runs = new ArrayList();
        ArrayList runLengths = new ArrayList();
        do
        {
            // A run entry needs at least 8 bytes (count and flags); once fewer remain, the run
            // section ends even if the text is not fully covered.
            if (length - position < 8)
            {
                break;
            }
            ShapeStyle4 run = new ShapeStyle4(0);
            runs.Add(run);
            int count = EndianBinaryCodec.ReadInt32At(data, offset + position);
            position += 4;
            if (count < 0)
            {
                count = 0;
            }
            // The count is clamped so the runs never go past the text; for example, with 10
            // characters and charPos 7, a count of 5 becomes 3.
            if (count > textLength - charPos)
            {
                count = textLength - charPos;
            }
            runLengths.Add(count);
            run.flagBits = EndianBinaryCodec.ReadInt32At(data, offset + position);
            position += 4;
            // Any of the low 16 flag bits means one short of styleBits follows.
            if ((run.flagBits & 0xFFFF) != 0)
            {
                run.styleBits = (ushort)EndianBinaryCodec.ReadInt16At(data, offset + position);
                position += 2;
            }

            // Bits 16–31 are visited in their storage order: 16, then 21–23, then 17–20, then
            // 24–31. WriteRuns writes height, left, top, width, rotation, colour and inset in this
            // same order.
            short[] fieldOrder = new short[] { 16, 21, 22, 23, 17, 18, 19, 20, 24, 25, 26, 27, 28, 29, 30, 31 };
            for (short index = 0; index < 16; index++)
            {
                short bit = fieldOrder[index];
                if ((run.flagBits & (1 << bit)) == 0)
                {
                    continue;
                }
                switch (bit)
                {
                    case 16:
                        run.height = EndianBinaryCodec.ReadInt16At(data, offset + position);
                        position += 2;
                        break;
                    case 17:
                        run.rotation = EndianBinaryCodec.ReadInt16At(data, offset + position);
                        position += 2;
                        break;
                    case 18:
                        {
                            uint color = (uint)EndianBinaryCodec.ReadInt32At(data, offset + position);
                            position += 4;
                            // All ones marks an automatic colour, which is read as black with
                            // index 3. WriteRuns writes no colour field for automatic runs, so
                            // this value is not written back.
                            if (color == uint.MaxValue)
                            {
                                run.fillColor = Color.Black;
                                run.themeIndex = 3;
                                run.isAutomatic = true;
                            }
                            else
                            {
                                run.isAutomatic = false;
                                run.themeIndex = -1;
                                if ((color & 0xFE000000u) == 0xFE000000u)
                                {
                                    color &= 0x00FFFFFFu;
                                    run.fillColor = GraphicsUtils.ColorFromRgb(color);
                                }
                                else
                                {
                                    byte kind = (byte)(color >> 24);
                                    run.themeIndex = (int)((kind & 8) != 0 ? color & 0xFFFFu : kind);
                                    run.fillColor = Color.Empty;
                                }
                            }
                            break;
                        }
                    case 19:
                        run.inset = EndianBinaryCodec.ReadInt16At(data, offset + position);
                        position += 2;
                        break;
                    case 21:
                        run.left = EndianBinaryCodec.ReadInt16At(data, offset + position);
                        position += 2;
                        break;
                    case 22:
                        run.top = EndianBinaryCodec.ReadInt16At(data, offset + position);
                        position += 2;
                        break;
                    case 23:
                        run.width = EndianBinaryCodec.ReadInt16At(data, offset + position);
                        position += 2;
                        break;
                    // Bit 20 and bits 24–31 have no stored meaning here; skipping two bytes for
                    // each keeps later entries aligned.
                    default:
                        position += 2;
                        break;
                }
            }

            charPos += count;
        }
        while (charPos < textLength);

        // The merge below needs at least one paragraph and one run entry; otherwise no lines are
        // produced.
        if (paragraphs.Count == 0 || runs.Count == 0)
        {
            return;
        }

        // Three cursors give absolute end positions (paragraph end, run end and next carriage
        // return), and lastIndex is the first character not yet taken. Each step handles the
        // smallest end; on a tie the run goes first, then the paragraph, then the line.
        int lastIndex = 0;
        int paragraphIndex = 0;
        int runIndex = 0;
        int paragraphEnd = (int)paragraphLengths[paragraphIndex];
        int runEnd = (int)runLengths[runIndex];
        int lineEnd = source.gxg().IndexOfAny(lineBreakChars);
        bool noMoreBreaks = false;
        // Text without any carriage return is treated as one line that ends at the text length.
        if (lineEnd < 0)
        {
            lineEnd = source.gxg().Length;
            noMoreBreaks = true;
        }
        ShapeStyle4 currentRun = (ShapeStyle4)runs[runIndex];
        Paragraph currentParagraph = (Paragraph)paragraphs[paragraphIndex];

        // int.MaxValue marks a finished source, and the loop stops only when all three are
        // finished.
        while (paragraphEnd != int.MaxValue || runEnd != int.MaxValue || lineEnd != int.MaxValue)
        {
            // Gives the run the text from lastIndex to runEnd. A run that crosses a carriage
            // return has already had its earlier part cut off by the line branch, so only the rest
            // is taken here.
            if (runEnd <= paragraphEnd && runEnd <= lineEnd)
            {
                int runLength = runEnd - lastIndex;
                if (runLength > 0)
                {
                    currentRun.Name = SafeSubstring(source.gxg(), lastIndex, runLength);
                }
                runIndex++;
                lastIndex = runEnd;
                // Runs that have no text are not added to the paragraph.
                if (currentRun.Name.Length > 0)
                {
                    currentParagraph.Runs.gyb(currentRun);
                }
                if (runIndex >= runs.Count)
                {
                    runEnd = int.MaxValue;
                }
                else
                {
                    runEnd += (int)runLengths[runIndex];
                    currentRun = (ShapeStyle4)runs[runIndex];
                }
            }
            else if (runEnd > paragraphEnd && paragraphEnd <= lineEnd)
            {
                // Paragraph lengths include the line's carriage return, so paragraphEnd is usually
                // one past lineEnd, and the line is handed on before the paragraph changes.
                paragraphIndex++;
                if (paragraphIndex >= paragraphs.Count)
                {
                    paragraphEnd = int.MaxValue;
                    // Once the paragraph entries run out, later lines use a copy of the last
                    // paragraph's formatting with its runs cleared.
                    currentParagraph = new Paragraph(currentParagraph);
                    currentParagraph.Runs.gyc();
                }
                else
                {
                    currentParagraph = (Paragraph)paragraphs[paragraphIndex];
                    paragraphEnd += (int)paragraphLengths[paragraphIndex];
                }
            }
            else
            {
                // Line branch. Trace for "ab\rcd" with one paragraph of 6 and one run of 5: "ab"
                // goes out as a copy of the run, lastIndex moves past the carriage return to 3,
                // then the run branch takes "cd", and the next line step hands on the second line.
                if (lastIndex < lineEnd)
                {
                    // The part before the break is a copy of the current run with pendingFlags
                    // cleared; the original run keeps the rest of its range.
                    ShapeStyle4 piece = new ShapeStyle4(currentRun);
                    piece.pendingFlags = 0;
                    piece.Name = SafeSubstring(source.gxg(), lastIndex, lineEnd - lastIndex);
                    currentParagraph.Runs.gyb(piece);
                }
                lastIndex = lineEnd + 1;
                // An empty line still gets one empty run copy, so every paragraph handed on has at
                // least one run.
                if (currentParagraph.Runs.Count == 0)
                {
                    ShapeStyle4 empty = new ShapeStyle4(currentRun);
                    empty.pendingFlags = 0;
                    currentParagraph.Runs.gyb(empty);
                }
                container.Lines.frz(currentParagraph);
                // The next line starts from a copy of this line's formatting, not from the next
                // paragraph entry; it changes only when the paragraph branch runs.
                currentParagraph = new Paragraph(currentParagraph);
                currentParagraph.Runs.gyc();
                if (noMoreBreaks)
                {
                    lineEnd = int.MaxValue;
                }
                else
                {
                    // If the break was the last character, there is no text left to search, and
                    // the end of the text becomes the final line boundary.
                    if (lastIndex < source.gxg().Length)
                    {
                        lineEnd = source.gxg().IndexOfAny(lineBreakChars, lastIndex);
                    }
                    else
                    {
                        lineEnd = -1;
                    }
                    if (lineEnd < 0)
                    {
                        lineEnd = source.gxg().Length;
                        noMoreBreaks = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cuts count back so the substring stays inside text, and returns "" when nothing is left. For
    /// example, with length 5, start 3 and count 4, the result is the 2 characters from index 3.
    /// </summary>
    private static string SafeSubstring(string text, int start, int count)
    {
        if (start + count >= text.Length)
        {
            count = text.Length - start;
        }
        if (count <= 0)
        {
            return "";
        }
        return text.Substring(start, count);
    }

    /// <summary>
    /// Writes one paragraph entry for each run of consecutive lines for which SameFormatAs holds,
    /// and only the first line of the group supplies the formatting. The field order is the one
    /// ParseBuffer reads.
    /// </summary>
    private void WriteParagraphs(MemoryStream stream)
    {
        PartCollection lines = container.Lines;
        int index = 0;
        while (index < lines.Count)
        {
            Paragraph paragraph = lines.fry(index);
            int next = index + 1;
            while (next < lines.Count && paragraph.SameFormatAs(lines.fry(next)))
            {
                next++;
            }

            // Each line adds its joined text length plus 1 for its carriage return; two lines "ab"
            // and "cd" in one group give 3 + 3 = 6.
            int charCount = 0;
            for (int k = index; k < next; k++)
            {
                charCount += ItemContainer2.JoinLines(lines.fry(k)).Length + 1;
            }

            int flags = 0;
            short level = paragraph.Level;
            // Levels above 4 are written as 4; the paragraph itself is not changed.
            if (level > 4)
            {
                level = 4;
            }
            // -1 means not set for each of these fields, and the flag bit for a field is set only
            // when its value differs from that.
            if (paragraph.StoredOffset != -1)
            {
                flags |= 256;
            }
            if (paragraph.StoredBaseline != -1)
            {
                flags |= 1024;
            }
            if (paragraph.TextDirectionValue != (Alignment5)(-1))
            {
                flags |= 2048;
            }
            if (paragraph.StoredLineSpacingPercent != -1)
            {
                flags |= 4096;
            }
            if (paragraph.StoredFirstLineIndent != -1)
            {
                flags |= 8192;
            }
            if (paragraph.StoredLeftMargin != -1)
            {
                flags |= 16384;
            }
            if (paragraph.StoredBulletEnabled != -1)
            {
                flags |= 131072;
            }
            if (paragraph.RightMargin != -1)
            {
                flags |= 262144;
            }
            if (paragraph.StoredNumberingEnabled != -1)
            {
                flags |= 524288;
            }
            if (paragraph.Kerning != -1)
            {
                flags |= 2097152;
            }
            // When IsSizeSet holds and SizeKind is 0, the bullet character and indent are reset to
            // -1 on the paragraph itself, so they are not written now or on later writes.
            if (paragraph.IsSizeSet && (int)paragraph.SizeKind == 0)
            {
                paragraph.StoredBulletChar = -1;
                paragraph.StoredIndent = -1;
            }
            if (paragraph.StoredBulletChar != -1)
            {
                flags |= 128;
            }
            if (paragraph.StoredIndent != -1)
            {
                flags |= 16;
            }
            if (paragraph.StoredAlignment != -1)
            {
                flags |= 64;
            }
            // The colour is written only when HasCustomColor is false, which matches the reader's
            // all-ones case, where it is set to true.
            if (!paragraph.HasCustomColor)
            {
                flags |= 32;
            }

            // The four low bits are always written and are rebuilt from the paragraph's
            // properties; for example, bold and underline give 1|4 = 5. This also changes SetFlags
            // and ValueFlags on the paragraph.
            int style = (paragraph.Bold ? 1 : 0) | (paragraph.Italic ? 2 : 0) | (paragraph.Underline ? 4 : 0) | (paragraph.Strikeout ? 8 : 0);
            paragraph.SetFlags |= 15;
            flags |= 15;
            paragraph.ValueFlags = (short)style;
            EndianBinaryCodec.WriteInt32ToStream(stream, charCount);
            EndianBinaryCodec.WriteInt16ToStream(stream, level);
            EndianBinaryCodec.WriteInt32ToStream(stream, flags);

            if ((flags & 15) != 0)
            {
                EndianBinaryCodec.WriteInt16ToStream(stream, paragraph.ValueFlags);
            }
            if ((flags & 128) != 0)
            {
                EndianBinaryCodec.WriteInt16ToStream(stream, paragraph.StoredBulletChar);
            }
            if ((flags & 16) != 0)
            {
                EndianBinaryCodec.WriteInt16ToStream(stream, paragraph.StoredIndent);
            }
            if ((flags & 64) != 0)
            {
                EndianBinaryCodec.WriteInt16ToStream(stream, paragraph.StoredAlignment);
            }
            if ((flags & 32) != 0)
            {
                uint color;
                // This is the reverse of the reader's decoding: RGB gets the 0xFE high byte, an
                // index below 8 goes into the high byte, and larger indexes are stored as
                // 0x08000000|index. For example, index 18 is written as 0x08000012.
                if (paragraph.StoredColorIndex < 0)
                {
                    color = GraphicsUtils.ColorToRgb(paragraph.StoredFontColor);
                    color |= 0xFE000000u;
                }
                else if (paragraph.StoredColorIndex < 8)
                {
                    color = (uint)(paragraph.StoredColorIndex << 24);
                }
                else
                {
                    color = (uint)(0x08000000 | paragraph.StoredColorIndex);
                }
                EndianBinaryCodec.WriteInt32ToStream(stream, (int)color);
            }
            if ((flags & 2048) != 0)
            {
                EndianBinaryCodec.WriteInt16ToStream(stream, (short)paragraph.TextDirection);
            }
            if ((flags & 4096) != 0)
            {
                EndianBinaryCodec.WriteInt16ToStream(stream, paragraph.StoredLineSpacingPercent);
            }
            if ((flags & 8192) != 0)
            {
                EndianBinaryCodec.WriteInt16ToStream(stream, paragraph.StoredFirstLineIndent);
            }
            if ((flags & 16384) != 0)
            {
                EndianBinaryCodec.WriteInt16ToStream(stream, paragraph.StoredLeftMargin);
            }
            if ((flags & 256) != 0)
            {
                EndianBinaryCodec.WriteInt16ToStream(stream, paragraph.StoredOffset);
            }
            if ((flags & 1024) != 0)
            {
                EndianBinaryCodec.WriteInt16ToStream(stream, paragraph.StoredBaseline);
            }
            // A property is written as 1 only when it is positive; -1 and 0 both give 0.
            if ((flags & 917504) != 0)
            {
                ushort bullets = 0;
                if (paragraph.StoredBulletEnabled > 0)
                {
                    bullets |= 1;
                }
                if (paragraph.RightMargin > 0)
                {
                    bullets |= 2;
                }
                if (paragraph.StoredNumberingEnabled > 0)
                {
                    bullets |= 4;
                }
                EndianBinaryCodec.WriteInt16ToStream(stream, (short)bullets);
            }
            if ((flags & 2097152) != 0)
            {
                EndianBinaryCodec.WriteInt16ToStream(stream, paragraph.Kerning);
            }

            index = next;
        }
    }

    /// <summary>
    /// Writes run entries line by line in the order that ParseBuffer's run section reads them, so
    /// the character counts cover each line plus its carriage return.
    /// </summary>
    private void WriteRuns(MemoryStream stream)
    {
        PartCollection lines = container.Lines;
        for (int lineIndex = 0; lineIndex < lines.Count; lineIndex++)
        {
            bool written = false;
            for (int runIndex = 0; runIndex < lines.fry(lineIndex).Runs.Count; runIndex++)
            {
                ShapeStyle4 run = lines.fry(lineIndex).Runs.gyb(runIndex);
                // Runs with empty text are skipped, except the last run of a line when nothing has
                // been written for that line yet, so each line gives at least one entry.
                if ((runIndex < lines.fry(lineIndex).Runs.Count - 1 || written) && run.Name == "")
                {
                    continue;
                }

                written = true;
                // Starts as all ones, which is the automatic marker. It is encoded like the
                // paragraph colour only for non-automatic runs that have a colour or an index.
                uint color = uint.MaxValue;
                if (!run.isAutomatic && (!run.fillColor.IsEmpty || run.themeIndex >= 0))
                {
                    if (run.themeIndex < 0)
                    {
                        color = GraphicsUtils.ColorToRgb(run.fillColor);
                        color |= 0xFE000000u;
                    }
                    else if (run.themeIndex < 8)
                    {
                        color = (uint)(run.themeIndex << 24);
                    }
                    else
                    {
                        color = (uint)(0x08000000 | run.themeIndex);
                    }
                }

                // Bit 0 is bit 0 of run.GetDefaults().myr.mzt when the run is not visible, and the
                // inverse of it when it is visible; for example, a default of 1 and a visible run
                // give 0.
                if (!run.IsVisible)
                {
                    run.flagBits &= -2;
                    run.flagBits |= run.GetDefaults().myr.mzt & 1;
                }
                else
                {
                    run.flagBits &= -2;
                    run.flagBits |= (run.GetDefaults().myr.mzt & 1) ^ 1;
                }
                // Bit 1 follows the same rule against the default's bit 1, driven by IsLocked.
                if (!run.IsLocked)
                {
                    run.flagBits &= -3;
                    run.flagBits |= run.GetDefaults().myr.mzt & 2;
                }
                else
                {
                    run.flagBits &= -3;
                    run.flagBits |= (run.GetDefaults().myr.mzt & 2) ^ 2;
                }
                // Bits 4, 16 and 512 are always set, so the low 16 bits of flags are never zero
                // and the styleBits short is always written.
                run.flagBits |= 532;
                if (!run.IsSelectable)
                {
                    run.styleBits = (ushort)(run.styleBits & -5);
                }
                else
                {
                    run.styleBits |= 4;
                }
                if (!run.IsBordered)
                {
                    run.styleBits = (ushort)(run.styleBits & -17);
                }
                else
                {
                    run.styleBits |= 16;
                }
                if (!run.IsGrouped)
                {
                    run.styleBits = (ushort)(run.styleBits & -513);
                }
                else
                {
                    run.styleBits |= 512;
                }

                // Only bits 0, 1, 2, 4 and 9 (mask 535) of flagBits are kept, and bits 10–13 are
                // copied in from styleBits.
                int flags = run.flagBits & 535;
                if ((run.styleBits & 15360) != 0)
                {
                    flags |= run.styleBits & 15360;
                }
                // For height, left, top, width and rotation, -1 means absent; for inset the absent
                // value is -101.
                if (run.height != -1)
                {
                    flags |= 65536;
                }
                if (run.left != -1)
                {
                    flags |= 2097152;
                }
                if (run.top != -1)
                {
                    flags |= 4194304;
                }
                if (run.width != -1)
                {
                    flags |= 8388608;
                }
                if (run.rotation != -1)
                {
                    flags |= 131072;
                }
                if (!run.isAutomatic)
                {
                    flags |= 262144;
                }
                if (run.inset != -101)
                {
                    flags |= 524288;
                }

                // The last run of a line counts one more character for the line's carriage return,
                // which lines the run counts up with the paragraph counts.
                int charCount = ItemContainer2.ItemText(run).Length;
                if (runIndex == lines.fry(lineIndex).Runs.Count - 1)
                {
                    charCount++;
                }

                EndianBinaryCodec.WriteInt32ToStream(stream, charCount);
                EndianBinaryCodec.WriteInt32ToStream(stream, flags);
                if ((flags & 65535) != 0)
                {
                    EndianBinaryCodec.WriteInt16ToStream(stream, (short)run.styleBits);
                }
                if ((flags & 65536) != 0)
                {
                    EndianBinaryCodec.WriteInt16ToStream(stream, run.height);
                }
                if ((flags & 2097152) != 0)
                {
                    EndianBinaryCodec.WriteInt16ToStream(stream, run.left);
                }
                if ((flags & 4194304) != 0)
                {
                    EndianBinaryCodec.WriteInt16ToStream(stream, run.top);
                }
                if ((flags & 8388608) != 0)
                {
                    EndianBinaryCodec.WriteInt16ToStream(stream, run.width);
                }
                if ((flags & 131072) != 0)
                {
                    EndianBinaryCodec.WriteInt16ToStream(stream, run.rotation);
                }
                if ((flags & 262144) != 0)
                {
                    EndianBinaryCodec.WriteInt32ToStream(stream, (int)color);
                }
                if ((flags & 524288) != 0)
                {
                    EndianBinaryCodec.WriteInt16ToStream(stream, run.inset);
                }
            }
        }
    }

    /// <summary>
    /// Copies the encoded bytes into A_1 starting at A_0 and returns their length; A_1 needs at
    /// least that much room from A_0, or Array.Copy throws.
    /// </summary>
    internal override int ReadInto(int A_0, byte[] A_1)
    {
        long version = 0L;
        // The version comes from the presentation reached through the owner; owners of any other
        // type give 0.
        if (Owner is PresentationDocument)
        {
            version = ((PresentationDocument)Owner).Presentation.nbn();
        }
        else if (Owner is AnimationEffect3)
        {
            version = ((PresentationDocument)((AnimationEffect3)Owner).Owner).Presentation.nbn();
        }
        else if (Owner is ShapeGroup2)
        {
            version = ((PresentationDocument)((ShapeGroup2)Owner).Owner).Presentation.nbn();
        }
        else if (Owner is IdentifiedRecord)
        {
            version = ((PresentationDocument)((IdentifiedRecord)Owner).Owner).Presentation.nbn();
        }

        // Rebuilding only when the version differs means later calls with the same version reuse
        // serializedData, even if the lines have changed since it was built.
        if (version != Timestamp)
        {
            MemoryStream stream = new MemoryStream();
            WriteParagraphs(stream);
            WriteRuns(stream);
            serializedData = stream.ToArray();
            Timestamp = version;
        }

        System.Array.Copy((System.Array)serializedData, 0, (System.Array)A_1, A_0, serializedData.Length);
        return serializedData.Length;
    }

    /// <summary>
    /// Uses the same version check and cache as ReadInto but returns only the length. Calling it
    /// first lets a following ReadInto with the same version reuse the bytes.
    /// </summary>
    internal override int __n4e07408562bedb8b60ce05c1()
    {
        long version = 0L;
        if (Owner is PresentationDocument)
        {
            version = ((PresentationDocument)Owner).Presentation.nbn();
        }
        else if (Owner is AnimationEffect3)
        {
            version = ((PresentationDocument)((AnimationEffect3)Owner).Owner).Presentation.nbn();
        }
        else if (Owner is ShapeGroup2)
        {
            version = ((PresentationDocument)((ShapeGroup2)Owner).Owner).Presentation.nbn();
        }
        else if (Owner is IdentifiedRecord)
        {
            version = ((PresentationDocument)((IdentifiedRecord)Owner).Owner).Presentation.nbn();
        }

        if (version != Timestamp)
        {
            MemoryStream stream = new MemoryStream();
            WriteParagraphs(stream);
            WriteRuns(stream);
            serializedData = stream.ToArray();
            Timestamp = version;
        }

        return serializedData.Length;
    }

    /// <summary>
    /// Always returns 4001, even when the third constructor set RecordType to another value.
    /// </summary>
    internal override int GetRecordType()
    {
        return 4001;
    }
}
