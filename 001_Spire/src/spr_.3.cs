/*
 * Converts between a packed binary block of paragraph and character formatting records and the
 * paragraph and run objects of the owning sprᢢ, whose text comes from its bkx child. ᜂ() parses
 * the bytes kept in yek: first the paragraph records, then the character records, then it walks
 * the text and cuts it into runs at run ends, paragraph-style ends and carriage returns, appending
 * finished paragraphs to yej.swq. ᜀ(int, byte[]) and ᜃ() go the other way: they write all
 * paragraph records, then all character records, in the same field order the parser reads. The
 * serialized bytes are cached and rebuilt only when a stamp taken from the object chain behind ᜈ
 * changes.
 */
using System.IO;
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// yej is the owning sprᢢ; parsing reads its bkx text and fills its swq list, and writing reads
/// that list back.
/// </summary>
internal class sprᷢ : az
{
    /// <summary>
    /// Same value that every constructor without an explicit type stores in dxc and that ᜀ()
    /// returns.
    /// </summary>
    internal const int yei = 4001;

    internal sprᢢ yej;

    /// <summary>
    /// Private copy of the record body that ᜂ() parses; yel holds its length.
    /// </summary>
    internal byte[] yek;

    internal int yel;
    /// <summary>
    /// Stamp that cachedBytes was built for, read through ᜁ() and set through ᜀ(long); it starts at
    /// zero.
    /// </summary>
    private long cachedStamp;
    private static readonly char[] ParagraphBreakChars;
    private byte[] cachedBytes;
    internal long ᜁ()
    {
        return cachedStamp;
    }

    internal void ᜀ(long A_0)
    {
        cachedStamp = A_0;
    }

    /// <summary>
    /// Maps a text index to 0x20000 for characters in the U+F000 to U+F0FF range, or to 0x10000 for
    /// carriage returns when dxn() is nonzero.
    /// </summary>
    private SortedList specialPositions = new SortedList();
    internal sprᷢ()
    {
        dxc = 4001;
    }

    /// <summary>
    /// Takes ᜈ from the az returned by A_0.ᜁ(), so the stamp lookup in the writers follows the
    /// owner's chain.
    /// </summary>
    internal sprᷢ(sprᢢ A_0)
    {
        dxc = 4001;
        yej = A_0;
        ᜈ = ((az)A_0.ᜁ()).ᜈ;
    }

    /// <summary>
    /// A_1 becomes the record type, A_0 becomes ᜈ, and A_3 bytes of A_4 starting at A_2 are copied
    /// into yek.
    /// </summary>
    internal sprᷢ(object A_0, int A_1, int A_2, int A_3, byte[] A_4, sprᢢ A_5)
    {
        dxc = A_1;
        yej = A_5;
        ᜈ = A_0;
        ᜀ(A_4, A_2, A_3);
    }

    /// <summary>
    /// Does nothing until bytes have been stored, so a record built with either of the first two
    /// constructors keeps its runs as they are.
    /// </summary>
    internal void ᜂ()
    {
        if (yek != null)
        {
            ParseRuns(yek, 0, yel);
        }
    }

    /// <summary>
    /// Copies the slice instead of keeping A_0, so later changes to the caller's buffer do not
    /// reach the parser.
    /// </summary>
    protected override void ᜀ(byte[] A_0, int A_1, int A_2)
    {
        yek = new byte [A_2];
        Array.Copy(A_0, A_1, yek, 0, A_2);
        yel = A_2;
    }

    /// <summary>
    /// Reads every offset relative to A_1; the text length, not the byte length, decides how many
    /// records are read in each section.
    /// </summary>
    private void ParseRuns(byte[] A_0, int A_1, int A_2)
    {
        int offset = 0;
        if (yej.ᜀ(typeof (bkx)) != null)
        {
            bkx textAtom = (bkx) yej.ᜀ(typeof (bkx));
            string text = textAtom.ᜂ();
            for (int i = 0; i < text.Length; i++)
            {
                if ((text[i] & 0xff00) == 0xf000)
                {
                    specialPositions.Add(i, 0x20000);
                }
                else if (text[i] == '\r' && dxn() != 0)
                {
                    specialPositions.Add(i, 0x10000);
                }
            }
        }

        // Without a bkx there is no text to measure, so nothing is parsed and yej.swq is left
        // unchanged.
        bkx source = (bkx) yej.ᜀ(typeof (bkx));
        if (source == null)
        {
            return;
        }

        int position = 0, textLength = source.ᜂ().Length;

        ArrayList paragraphs = new ArrayList();
        ArrayList paragraphLengths = new ArrayList();
        // Records are read until their summed lengths pass the text length; with 10 characters and
        // counts 5 and 6, position goes 0, 5, 11 and the loop stops after two records.
        while (position <= textLength)
        {
            pm paragraph = new pm(0);
            paragraphs.Add(paragraph);

            // The 4-byte count covers the paragraph's characters including its break; the 2-byte
            // value read next goes to paragraph.ᜏ as the level.
            int count = sprᩣ.ᜅ(A_0, A_1 + offset);
            offset += 0x4;

            paragraph.ᜏ(sprᩣ.ᜈ(A_0, A_1 + offset));
            offset += 0x2;

            // runLength keeps count minus one, but the stored length adds the one back, so
            // paragraphLengths holds the count exactly as read.
            count--;
            int runLength = count;

            // Each set bit in the mask means one field follows, in the fixed order below; a field
            // read out of order would shift every later offset.
            int mask = sprᩣ.ᜅ(A_0, A_1 + offset);
            offset += 0x4;
            paragraph.leo = mask;

            if ((mask & 15) != 0)
            {
                paragraph.lep = sprᩣ.ᜈ(A_0, A_1 + offset);
                offset += 0x2;
            }

            if ((mask & 128) != 0)
            {
                paragraph.lew = sprᩣ.ᜈ(A_0, A_1 + offset);
                offset += 0x2;
            }

            if ((mask & 16) != 0)
            {
                paragraph.lex = sprᩣ.ᜈ(A_0, A_1 + offset);
                offset += 0x2;
            }

            if ((mask & 64) != 0)
            {
                paragraph.ley = sprᩣ.ᜈ(A_0, A_1 + offset);
                offset += 0x2;
            }

            if ((mask & 32) != 0)
            {
                uint color = (uint)sprᩣ.ᜅ(A_0, A_1 + offset);
                offset += 0x4;
                // All ones means no colour: lfb becomes true and both the RGB value and index are
                // cleared.
                if (color == 0xffffffff)
                {
                    paragraph.lez = System.Drawing.Color.Empty;
                    paragraph.lfa = -1;
                    paragraph.lfb = true;
                }
                else
                {
                    paragraph.lfb = false;
                    paragraph.lfa = -1;
                    // A top byte of 0xFE or 0xFF means RGB in the low 24 bits; 0xFE112233 gives
                    // colour 0x112233.
                    if ((color & 0xfe000000) == 0xfe000000)
                    {
                        color &= 0x00ffffff;
                        paragraph.lez = arl.ᜀ(color);
                    }
                    else
                    {
                        // Otherwise the top byte is an index, unless its 0x08 bit is set, in which
                        // case the low 16 bits are; 0x03000000 gives 3 and 0x0800000C gives 12.
                        byte colorIndex = (byte)(color >> 24);
                        paragraph.lfa = (int)(((colorIndex & 8) != 0) ? (color & 0xffff) : colorIndex);
                        paragraph.lez = Color.Empty;
                    }
                }
            }

            // Only bit 2048 of the 3840 group carries a value here, and only its low two bits
            // become the alignment.
            if ((mask & 3840) != 0)
            {
                if ((mask & 2048) != 0)
                {
                    short alignment = sprᩣ.ᜈ(A_0, A_1 + offset);
                    offset += 2;
                    paragraph.ᜁ((afi) (alignment & 3));
                }
            }

            if ((mask & 4096) != 0)
            {
                paragraph.lfj = sprᩣ.ᜈ(A_0, A_1 + offset);
                offset += 2;
            }

            if ((mask & 8192) != 0)
            {
                paragraph.lfk = sprᩣ.ᜈ(A_0, A_1 + offset);
                offset += 2;
            }

            if ((mask & 16384) != 0)
            {
                paragraph.lfl = sprᩣ.ᜈ(A_0, A_1 + offset);
                offset += 2;
            }

            if ((mask & 256) != 0)
            {
                paragraph.lfr = sprᩣ.ᜈ(A_0, A_1 + offset);
                offset += 2;
            }

            if ((mask & 1024) != 0)
            {
                paragraph.lfq = sprᩣ.ᜈ(A_0, A_1 + offset);
                offset += 2;
            }

            if ((mask & 1048576) != 0)
            {
                paragraph.lfs = sprᩣ.ᜈ(A_0, A_1 + offset);
                offset += 2;
            }

            // Bits 32768 and 65536 each take two bytes that are skipped without being kept.
            if ((mask & 32768) != 0)
            {
                offset += 2;
            }

            if ((mask & 65536) != 0)
            {
                offset += 2;
            }

            // Bits 131072, 262144 and 524288 share one 2-byte word; each keeps its own bit 0, 1 or
            // 2 as 0 or 1.
            if ((mask & 917504) != 0)
            {
                short flags = sprᩣ.ᜈ(A_0, A_1 + offset);
                offset += 2;

                if ((mask & 131072) != 0)
                {
                    paragraph.lfm = (short)(flags & 1);
                }

                if ((mask & 262144) != 0)
                {
                    paragraph.lfn = (short)((flags >> 1) & 1);
                }

                if ((mask & 524288) != 0)
                {
                    paragraph.lfo = (short)((flags >> 2) & 1);
                }
            }

            if ((mask & 2097152) != 0)
            {
                paragraph.lfp = sprᩣ.ᜈ(A_0, A_1 + offset);
                offset += 2;
            }

            paragraphLengths.Add(runLength + 1);
            // Adding count plus one moves position by the original count, matching the value
            // stored in paragraphLengths.
            position += count + 1;
        }

        position = 0;
        ArrayList charRuns = new ArrayList();
        ArrayList charLengths = new ArrayList();
        // do-while, so at least one character record is read even when the text is empty; its
        // length is then clamped to zero and the loop ends.
        do
        {
            bes run = new bes(0);

            charRuns.Add(run);

            int count = sprᩣ.ᜅ(A_0, A_1 + offset);
            offset += 4;

            // A count running past the text end is cut back; with 10 characters, position 8 and
            // count 3, the stored length becomes 2.
            int overflow = textLength - (position + count);
            if (overflow < 0)
            {
                count = textLength - position;
            }

            charLengths.Add(count);
            run.uzv = sprᩣ.ᜅ(A_0, A_1 + offset);
            offset += 4;

            // The 2-byte flag word is present only when some low 16 bit of the mask is set.
            if ((run.uzv & 0xffff) != 0)
            {
                run.uzw = (ushort)sprᩣ.ᜈ(A_0, A_1 + offset);
                offset += 0x2;
            }

            // Fields follow in this bit order, not numeric order; WriteCharacterStyles writes them
            // in the same sequence.
            short[] propertyOrder = new short[]{ 16, 21, 22, 23, 17, 18, 19, 20, 24, 25, 26, 27, 28, 29, 30, 31 };
            for (short id = 0; id < 16; id++)
            {
                short bit = propertyOrder[id];
                if ((run.uzv & (1 << bit)) == 0)
                {
                    continue;
                }
                switch (bit)
                {
                    case 16:
                        run.vag = sprᩣ.ᜈ(A_0, A_1 + offset);
                        offset += 0x2;
                        break;

                    case 21:
                        run.vah = sprᩣ.ᜈ(A_0, A_1 + offset);
                        offset += 0x2;
                        break;

                    case 22:
                        run.vai = sprᩣ.ᜈ(A_0, A_1 + offset);
                        offset += 0x2;
                        break;

                    case 23:
                        run.vaf = sprᩣ.ᜈ(A_0, A_1 + offset);
                        offset += 0x2;
                        break;

                    case 17:
                        run.vaj = sprᩣ.ᜈ(A_0, A_1 + offset);
                        offset += 0x2;
                        break;

                    case 18:
                    {
                        int rawColor = sprᩣ.ᜅ(A_0, A_1 + offset);
                        offset += 4;
                        uint color = (uint)rawColor;
                        if (color == 0xffffffff)
                        {
                            run.vak = System.Drawing.Color.Black;
                            run.vam = 3;
                            run.van = true;
                        }
                        else
                        {
                            run.van = false;
                            run.vam = -1;
                            if ((color & 0xfe000000) == 0xfe000000)
                            {
                                color = color & 0x00ffffff;
                                run.vak = arl.ᜀ(color);
                            }
                            else
                            {
                                byte colorIndex = (byte) (color >> 24);
                                run.vam = (int) (((colorIndex & 8) != 0) ? (color & 0xffff) : colorIndex);
                                run.vak = Color.Empty;
                            }
                        }
                    }
                        break;

                    case 19:
                        run.vao = sprᩣ.ᜈ(A_0, A_1 + offset);
                        offset += 0x2;
                        break;

                    // Bit 20 and bits 24 to 31 each take two bytes that are skipped.
                    case 20:
                    default:
                        offset += 0x2;
                        break;
                }
            }

            position += count;
        }
        while (position < textLength);

        // Merge step: three boundaries are tracked, the end of the current character run, the end
        // of the current paragraph style and the next carriage return, and the nearest one is
        // handled each pass.
        int textPos = 0;
        int paragraphIndex = 0;
        int runIndex = 0;
        int paragraphEnd = (int) paragraphLengths[paragraphIndex], runEnd = (int) charLengths[runIndex];

        // With no carriage return at all, the text end acts as the only break, so the final
        // paragraph is still appended.
        int breakPos = source.ᜂ().IndexOfAny(ParagraphBreakChars);
        bool noMoreBreaks = false;
        if (breakPos < 0)
        {
            breakPos = source.ᜂ().Length;
            noMoreBreaks = true;
        }

        bes currentRun = (bes) charRuns[runIndex];
        pm currentParagraph = (pm) paragraphs[paragraphIndex];
        // A boundary set to int.MaxValue is finished; the loop ends once all three are.
        while (paragraphEnd != int.MaxValue || runEnd != int.MaxValue || breakPos != int.MaxValue)
        {
            // On a tie the run end is handled first, so a run ending exactly at a break gets its
            // text before the break is processed.
            if (runEnd <= paragraphEnd && runEnd <= breakPos)
            {
                int length = runEnd - textPos;
                if (length > 0)
                {
                    currentRun.ᜀ(SafeSubstring(source.ᜂ(), textPos, length));
                }
                runIndex++;
                textPos = runEnd;
                // A run that received no text is not added, which drops runs lying wholly inside a
                // carriage return.
                if (currentRun.vaz().Length > 0)
                {
                    currentParagraph.ᜌ().ᜀ(currentRun);
                }
                if (runIndex < charRuns.Count)
                {
                    runEnd += (int) charLengths[runIndex];
                    currentRun = (bes) charRuns[runIndex];
                }
                else
                {
                    runEnd = int.MaxValue;
                }
            }
            else if (runEnd > paragraphEnd && paragraphEnd <= breakPos)
            {
                // Paragraph styles advance only when no break comes first; past the last record,
                // the current paragraph is copied and ᜂ() is called on its run list.
                paragraphIndex++;
                if (paragraphIndex >= paragraphs.Count)
                {
                    paragraphEnd = int.MaxValue;
                    currentParagraph = new pm(currentParagraph);
                    currentParagraph.ᜌ().ᜂ();
                }
                else
                {
                    currentParagraph = (pm) paragraphs[paragraphIndex];
                    paragraphEnd += (int) paragraphLengths[paragraphIndex];
                }
            }
            else
            {
                // Break first: text of the current run before the break is split off into a copy
                // of that run, and the run keeps the text after the break.
                if (textPos < breakPos)
                {
                    bes piece = new bes(currentRun);
                    piece.uzz = 0;
                    piece.ᜀ(SafeSubstring(source.ᜂ(), textPos, breakPos - textPos));
                    currentParagraph.ᜌ().ᜀ(piece);
                }

                // Skipping one character steps over the carriage return itself, so it never ends
                // up in any run's text.
                textPos = breakPos + 1;
                // A paragraph with no runs, such as an empty line, gets an empty copy of the
                // current run so it still carries character formatting.
                if (currentParagraph.ᜌ().get_Count() == 0)
                {
                    bes emptyRun = new bes(currentRun);
                    emptyRun.uzz = 0;
                    currentParagraph.ᜌ().ᜀ(emptyRun);
                }

                // Only here are paragraphs appended to yej.swq; the next one starts as a copy of
                // this one, with ᜂ() called on its run list.
                yej.swq.ᜁ(currentParagraph);
                currentParagraph = new pm(currentParagraph);
                currentParagraph.ᜌ().ᜂ();

                // For "ab\rc", breaks are found at 2 and then at 4 (the text end); after that the
                // break boundary is set to int.MaxValue.
                if (noMoreBreaks)
                {
                    breakPos = int.MaxValue;
                }
                else
                {
                    if (textPos < source.ᜂ().Length)
                    {
                        breakPos = source.ᜂ().IndexOfAny(ParagraphBreakChars, textPos);
                    }
                    else
                    {
                        breakPos = -1;
                    }

                    if (breakPos < 0)
                    {
                        breakPos = source.ᜂ().Length;
                        noMoreBreaks = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shortens the length so the slice stops at the end; ("abc", 1, 5) gives "bc", and a start at
    /// or past the end gives "".
    /// </summary>
    private static string SafeSubstring(string A_0, int A_1, int A_2)
    {
        if (A_1 + A_2 >= A_0.Length)
        {
            A_2 = A_0.Length - A_1;
        }

        if (A_2 > 0)
        {
            return A_0.Substring(A_1, A_2);
        }

        return "";
    }

    /// <summary>
    /// Writes one record per group of adjacent paragraphs for which paragraph.ᜀ returns true
    /// against the group's first paragraph; field order must match the parser.
    /// </summary>
    private void WriteParagraphStyles(MemoryStream A_0)
    {
        dbb paragraphList = yej.swq;
        int index = 0;
        while (index < paragraphList.get_Count())
        {
            pm paragraph = paragraphList.ᜆ(index);
            int next = index + 1;
            while (next < paragraphList.get_Count() && paragraph.ᜀ(paragraphList.ᜆ(next)))
            {
                next++;
            }

            int length = 0;
            for (int i = index; i < next; i++)
            {
                // Each paragraph contributes the length of what sprᢢ.ᜀ returns for it plus one for
                // its break, so two paragraphs of 3 and 4 characters give 9.
                length += sprᢢ.ᜀ(paragraphList.ᜆ(i)).Length + 1;
            }

            int mask = 0;
            short level = paragraph.ᜏ();
            // The level written is capped at 4, while the paragraph itself keeps its value.
            if (level > 4)
            {
                level = 4;
            }

            // Optional fields holding -1 are treated as unset and get no bit and no bytes.
            if (paragraph.lfr != -1)
            {
                mask |= 256;
            }

            if (paragraph.lfq != -1)
            {
                mask |= 1024;
            }

            // Alignment is written only when it differs from afi.ᜀ.
            if (paragraph.ᜂ() != afi.ᜀ)
            {
                mask |= 2048;
            }

            if (paragraph.lfj != -1)
            {
                mask |= 4096;
            }

            if (paragraph.lfk != -1)
            {
                mask |= 8192;
            }

            if (paragraph.lfl != -1)
            {
                mask |= 16384;
            }

            if (paragraph.lfm != -1)
            {
                mask |= 131072;
            }

            if (paragraph.lfn != -1)
            {
                mask |= 262144;
            }

            if (paragraph.lfo != -1)
            {
                mask |= 524288;
            }

            if (paragraph.lfp != -1)
            {
                mask |= 2097152;
            }

            // When ᜮ() is true and lfz() is zero, lew and lex are reset on the paragraph itself
            // before the mask is built, so the change outlives this call.
            if (paragraph.ᜮ() && paragraph.lfz() == 0)
            {
                paragraph.lew = -1;
                paragraph.lex = -1;
            }

            if (paragraph.lew != -1)
            {
                mask |= 128;
            }

            if (paragraph.lex != -1)
            {
                mask |= 16;
            }

            if (paragraph.ley != -1)
            {
                mask |= 64;
            }

            if (!paragraph.lfb)
            {
                mask |= 32;
            }

            // Four boolean properties become bits 0 to 3 of lep, and bits 15 are always set, so
            // this word is written for every record.
            int bulletFlags = paragraph.ᜈ() ? 1 : 0;
            bulletFlags = bulletFlags | (paragraph.ᜇ() ? 2 : 0) | (paragraph.lfu() ? 4 : 0) | (paragraph.ᜅ() ? 8 : 0);
            paragraph.leo |= 15;
            mask |= 15;
            paragraph.lep = (short)bulletFlags;
            // Header is length as 4 bytes, level as 2 bytes, mask as 4 bytes, then the fields for
            // each set bit.
            sprᩣ.ᜁ(A_0, length);
            sprᩣ.ᜀ(A_0, level);
            sprᩣ.ᜁ(A_0, mask);

            if ((mask & 15) != 0)
            {
                sprᩣ.ᜀ(A_0, paragraph.lep);
            }

            if ((mask & 128) != 0) 
            {
                sprᩣ.ᜀ(A_0, paragraph.lew);
            }

            if ((mask & 16) != 0) 
            {
                sprᩣ.ᜀ(A_0, paragraph.lex);
            }

            if ((mask & 64) != 0) 
            {
                sprᩣ.ᜀ(A_0, paragraph.ley);
            }

            if ((mask & 32) != 0) 
            {
                uint color;
                // Encoding mirrors the parser: no index gives RGB with 0xFE in the top byte,
                // indexes below 8 go in the top byte (5 gives 0x05000000), larger ones set
                // 0x08000000 and sit in the low bits (12 gives 0x0800000C).
                if (paragraph.lfa < 0)
                {
                    color = arl.ᜁ(paragraph.lez);
                    color |= 0xfe000000;
                }
                else if (paragraph.lfa < 8)
                {
                    color = (uint)(paragraph.lfa << 24);
                }
                else
                {
                    color = (uint)(134217728 | paragraph.lfa);
                }

                sprᩣ.ᜁ(A_0, (int)color);
            }

            if ((mask & 2048) != 0) 
            {
                sprᩣ.ᜀ(A_0, (short)paragraph.lfy());
            }

            if ((mask & 4096) != 0) 
            {
                sprᩣ.ᜀ(A_0, paragraph.lfj);
            }

            if ((mask & 8192) != 0) 
            {
                sprᩣ.ᜀ(A_0, paragraph.lfk);
            }

            if ((mask & 16384) != 0) 
            {
                sprᩣ.ᜀ(A_0, paragraph.lfl);
            }

            if ((mask & 256) != 0) 
            {
                sprᩣ.ᜀ(A_0, paragraph.lfr);
            }

            if ((mask & 1024) != 0) 
            {
                sprᩣ.ᜀ(A_0, paragraph.lfq);
            }

            // The three flags share one word and a flag counts as set only when its value is
            // positive.
            if ((mask & 917504) != 0) 
            {
                ushort flags = 0;
                if (paragraph.lfm > 0) 
                {
                    flags |= 1;
                }

                if (paragraph.lfn > 0) 
                {
                    flags |= 2;
                }

                if (paragraph.lfo > 0) 
                {
                    flags |= 4;
                }

                sprᩣ.ᜀ(A_0, (short)flags);
            }

            if ((mask & 2097152) != 0) 
            {
                sprᩣ.ᜀ(A_0, paragraph.lfp);
            }

            index = next;
        }
    }

    /// <summary>
    /// Writes one record per run; each paragraph's last record is one character longer to cover its
    /// break.
    /// </summary>
    private void WriteCharacterStyles(MemoryStream A_0)
    {
        dbb paragraphList = yej.swq;
        for (int paragraphIndex = 0; paragraphIndex < paragraphList.get_Count(); paragraphIndex++)
        {
            bool written = false;
            for (int runIndex = 0; runIndex < paragraphList.ᜆ(paragraphIndex).ᜌ().get_Count(); runIndex++)
            {
                bes run = paragraphList.ᜆ(paragraphIndex).ᜌ().ᜀ(runIndex);
                int lastIndex = paragraphList.ᜆ(paragraphIndex).ᜌ().get_Count() - 1;
                // Empty runs are skipped unless one is the paragraph's last run and nothing has
                // been written for that paragraph yet, so every paragraph yields at least one
                // record.
                if (run.vaz() == "" && (runIndex < lastIndex || written))
                {
                    continue;
                }

                written = true;
                // uint.MaxValue is written when colour is unset or has neither an RGB value nor an
                // index.
                uint color = uint.MaxValue;
                if (!run.van && (!run.vak.IsEmpty || run.vam >= 0))
                {
                    if (run.vam < 0)
                    {
                        color = arl.ᜁ(run.vak);
                        color |= 0xfe000000;
                    }
                    else if (run.vam < 8)
                    {
                        color = (uint)(run.vam << 24);
                    }
                    else
                    {
                        color = (uint)(134217728 | run.vam);
                    }
                }

                // Bit 0 of uzv is the matching bit of vbd().ᜁ.ᜁ, inverted when ᜟ() is true; bit 1
                // below does the same with ᜉ().
                if (run.ᜟ())
                {
                    run.uzv &= -2;
                    run.uzv |= (run.vbd().ᜁ.ᜁ & 1) ^ 1;
                }
                else
                {
                    run.uzv &= -2;
                    run.uzv |= run.vbd().ᜁ.ᜁ & 1;
                }

                if (run.ᜉ())
                {
                    run.uzv &= -3;
                    run.uzv |= (run.vbd().ᜁ.ᜁ & 2) ^ 2;
                }
                else
                {
                    run.uzv &= -3;
                    run.uzv |= run.vbd().ᜁ.ᜁ & 2;
                }

                // 532 sets bits 2, 4 and 9, the same bits that vas(), ᜂ() and ᜈ() control in uzw
                // next, so those three always appear in the mask.
                run.uzv |= 532;

                if (run.vas())
                {
                    run.uzw |= 4;
                }
                else
                {
                    run.uzw = (ushort)(run.uzw & -5);
                }

                if (run.ᜂ())
                {
                    run.uzw |= 16;
                }
                else
                {
                    run.uzw = (ushort)(run.uzw & -17);
                }

                if (run.ᜈ())
                {
                    run.uzw |= 512;
                }
                else
                {
                    run.uzw = (ushort)(run.uzw & -513);
                }

                // The mask takes bits 0, 1, 2, 4 and 9 from uzv and bits 10 to 13 from uzw; since
                // 532 is always in it, uzw is always written.
                int mask = run.uzv & 535;
                if ((run.uzw & 15360) != 0)
                {
                    mask |= run.uzw & 15360;
                }

                if (run.vag != -1)
                {
                    mask |= 65536;
                }

                if (run.vah != -1)
                {
                    mask |= 2097152;
                }

                if (run.vai != -1)
                {
                    mask |= 4194304;
                }

                if (run.vaf != -1)
                {
                    mask |= 8388608;
                }

                if (run.vaj != -1)
                {
                    mask |= 131072;
                }

                if (!run.van)
                {
                    mask |= 262144;
                }

                // This field uses -101 as its unset marker, not -1.
                if (run.vao != -101)
                {
                    mask |= 524288;
                }

                int length = sprᢢ.ᜀ(run).Length;
                if (runIndex == lastIndex)
                {
                    length++;
                }

                sprᩣ.ᜁ(A_0, length);
                sprᩣ.ᜁ(A_0, mask);

                // Value fields follow in the parser's order of bits 16, 21, 22, 23, 17, 18 and 19.
                if ((mask & 65535) != 0)
                {
                    sprᩣ.ᜀ(A_0, (short)run.uzw);
                }

                if ((mask & 65536) != 0)
                {
                    sprᩣ.ᜀ(A_0, run.vag);
                }

                if ((mask & 2097152) != 0)
                {
                    sprᩣ.ᜀ(A_0, run.vah);
                }

                if ((mask & 4194304) != 0)
                {
                    sprᩣ.ᜀ(A_0, run.vai);
                }

                if ((mask & 8388608) != 0)
                {
                    sprᩣ.ᜀ(A_0, run.vaf);
                }

                if ((mask & 131072) != 0)
                {
                    sprᩣ.ᜀ(A_0, run.vaj);
                }

                if ((mask & 262144) != 0)
                {
                    sprᩣ.ᜁ(A_0, (int)color);
                }

                if ((mask & 524288) != 0)
                {
                    sprᩣ.ᜀ(A_0, run.vao);
                }
            }
        }
    }

    /// <summary>
    /// Copies the serialized record into A_1 at A_0 and returns its byte count; A_1 must have room
    /// for ᜃ() bytes from A_0.
    /// </summary>
    internal override int ᜀ(int A_0, byte[] A_1)
    {
        long stamp = 0;
        // Each branch reaches an ali, directly or through the ᜈ of the object held in ᜈ; for any
        // other type the stamp stays 0, so the first build is reused.
        if (ᜈ is ali)
        {
            stamp = ((ali)ᜈ).ᜨ().ᜆ();
        }
        else if (ᜈ is bze)
        {
            stamp = ((ali) ((az)(bze)ᜈ).ᜈ).ᜨ().ᜆ();
        }
        else if (ᜈ is cti)
        {
            stamp = ((ali) ((az) (cti) ᜈ).ᜈ).ᜨ().ᜆ();
        }
        else if (ᜈ is bsv)
        {
            stamp = ((ali) ((bsv) ᜈ).ᜈ).ᜨ().ᜆ();
        }

        // Paragraph records must come before character records, because the parser reads them in
        // that order.
        if (stamp != this.ᜁ() || cachedBytes == null)
        {
            MemoryStream stream = new MemoryStream();
            WriteParagraphStyles(stream);
            WriteCharacterStyles(stream);
            cachedBytes = stream.ToArray();

            this.ᜀ(stamp);
        }

        Array.Copy(cachedBytes, 0, A_1, A_0, cachedBytes.Length);
        return cachedBytes.Length;
    }

    /// <summary>
    /// Returns the serialized size using the same cache as the writer, so calling it before ᜀ(int,
    /// byte[]) builds the bytes only once.
    /// </summary>
    internal override int ᜃ()
    {
        long stamp = 0;
        if (ᜈ is ali)
        {
            stamp = ((ali) ᜈ).ᜨ().ᜆ();
        }
        else if (ᜈ is bze)
        {
            stamp = ((ali) ((az) (bze) ᜈ).ᜈ).ᜨ().ᜆ();
        }
        else if (ᜈ is cti)
        {
            stamp = ((ali) ((az) (cti) ᜈ).ᜈ).ᜨ().ᜆ();
        }
        else if (ᜈ is bsv)
        {
            stamp = ((ali) ((bsv) ᜈ).ᜈ).ᜨ().ᜆ();
        }

        if (stamp != this.ᜁ() || cachedBytes == null)
        {
            MemoryStream stream = new MemoryStream();
            WriteParagraphStyles(stream);
            WriteCharacterStyles(stream);

            cachedBytes = stream.ToArray();
            this.ᜀ(stamp);
        }

        return this.cachedBytes.Length;
    }

    internal override int ᜀ()
    {
        // 0xFA1 is 4001, the value of yei.
        return 0xFA1;
    }

    /// <summary>
    /// Only the carriage return marks a paragraph break in the merge step.
    /// </summary>
    static sprᷢ()
    {
        ParagraphBreakChars = new char[] {
            '\r'
        };
    }
}
