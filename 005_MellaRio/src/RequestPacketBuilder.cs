/*
 * Serializes one conditional formatting rule into a record payload of type 463: a 42-byte fixed
 * area followed by a variable tail. BuildRequest first measures the tail from the rule's text and
 * two formula byte arrays, then allocates the array. It then writes kind-specific codes, format
 * index, priority and flags into the fixed area. Last, it appends the text and the full formula
 * bytes from offset 42 onward.
 */
using System;


/// <summary>
/// Builds the binary record of a conditional formatting rule.
/// </summary>
internal class RequestPacketBuilder : PacketBase
{
    internal RequestPacketBuilder()
    {
        RecordType = 463;
    }

    /// <summary>
    /// Fills the record data from the given rule.
    /// </summary>
    /// <param name="obj">The rule to write.</param>
    internal void BuildRequest(Cell obj)
    {
        // The size starts at the 42 fixed bytes and grows with each optional part; for example, a
        // 10-byte first formula, no second formula and the text "abc" give 42 + 10 + (4 + 3 * 2) =
        // 62.
        int src = 42;
        ContentKind type = obj.GetKind();
        byte[] left = obj.GetFirstFormula();
        byte[] top = obj.GetSecondFormula();
        string caption = obj.GetText();
        if (left != null)
        {
            src += left.Length;
        }

        if (top != null)
        {
            src += top.Length;
        }

        // The text reserves 4 bytes plus two per character, which is the space WriteString must
        // fit into at offset 42.
        if (caption != null)
        {
            src += 4 + caption.Length * 2;
        }
        else
        {
            // Even with no text, 4 bytes are kept so that the formulas still start after them;
            // they are filled with 0xFF later.
            src += 4;
        }

        Payload = new byte[src];
        // Byte 0 receives a type code and byte 4 a template code, and some kinds also set byte 16.
        // Many kinds share type 2 and differ only in their template code.
        switch (type)
        {
            case ContentKind.CellValue:
                Payload[0] = 1;
                Payload[4] = 0;
                Payload[16] = (byte)(SpreadsheetRecordMapper.OperatorKindCode(obj.GetOperator()));
                break;
            case ContentKind.Expression:
                Payload[0] = 2;
                Payload[4] = 0;
                break;
            case ContentKind.ColorScale:
                Payload[0] = 3;
                Payload[4] = 2;
                break;
            case ContentKind.DataBar:
                Payload[0] = 4;
                Payload[4] = 3;
                break;
            case ContentKind.IconSet:
                Payload[0] = 6;
                Payload[4] = 4;
                break;
            case ContentKind.TopBottom:
                Payload[0] = 5;
                Payload[4] = 5;
                // The rank is cast to a byte, so only its low 8 bits are stored.
                Payload[16] = (byte)(obj.GetTopRule().GetRank());
                break;
            case ContentKind.UniqueValues:
                Payload[0] = 2;
                Payload[4] = 7;
                break;
            case ContentKind.DuplicateValues:
                Payload[0] = 2;
                Payload[4] = 27;
                break;
            // The four text conditions share template 8 and are told apart only by byte 16, which
            // holds 0 to 3.
            case ContentKind.ContainsText:
                Payload[0] = 2;
                Payload[4] = 8;
                Payload[16] = 0;
                break;
            case ContentKind.NotContainsText:
                Payload[0] = 2;
                Payload[4] = 8;
                Payload[16] = 1;
                break;
            case ContentKind.BeginsWith:
                Payload[0] = 2;
                Payload[4] = 8;
                Payload[16] = 2;
                break;
            case ContentKind.EndsWith:
                Payload[0] = 2;
                Payload[4] = 8;
                Payload[16] = 3;
                break;
            case ContentKind.ContainsBlanks:
                Payload[0] = 2;
                Payload[4] = 9;
                break;
            case ContentKind.NotContainsBlanks:
                Payload[0] = 2;
                Payload[4] = 10;
                break;
            case ContentKind.ContainsErrors:
                Payload[0] = 2;
                Payload[4] = 11;
                break;
            case ContentKind.NotContainsErrors:
                Payload[0] = 2;
                Payload[4] = 12;
                break;
            case ContentKind.TimePeriod:
                // A time period matching none of the listed cases gets the same codes as Today.
                switch (obj.GetTimePeriod())
                {
                    case RecordCode2.Today:
                        Payload[0] = 2;
                        Payload[4] = 15;
                        break;
                    case RecordCode2.Yesterday:
                        Payload[0] = 2;
                        Payload[4] = 17;
                        break;
                    case RecordCode2.Tomorrow:
                        Payload[0] = 2;
                        Payload[4] = 16;
                        break;
                    case RecordCode2.Last7Days:
                        Payload[0] = 2;
                        Payload[4] = 18;
                        break;
                    case RecordCode2.ThisMonth:
                        Payload[0] = 2;
                        Payload[4] = 24;
                        break;
                    case RecordCode2.LastMonth:
                        Payload[0] = 2;
                        Payload[4] = 19;
                        break;
                    case RecordCode2.NextMonth:
                        Payload[0] = 2;
                        Payload[4] = 20;
                        break;
                    case RecordCode2.ThisWeek:
                        Payload[0] = 2;
                        Payload[4] = 21;
                        break;
                    case RecordCode2.LastWeek:
                        Payload[0] = 2;
                        Payload[4] = 23;
                        break;
                    case RecordCode2.NextWeek:
                        Payload[0] = 2;
                        Payload[4] = 22;
                        break;
                    default:
                        Payload[0] = 2;
                        Payload[4] = 15;
                        break;
                }
                break;
            case ContentKind.AboveAverage:
                // The deviation is written as 4 bytes at offset 16. The template then follows from
                // two booleans: above and inclusive gives 29, above alone 25, below and inclusive
                // 30, and below alone 26.
                PacketHeader average = obj.GetAverageRule();
                System.Array.Copy(System.BitConverter.GetBytes(average.GetDeviation()), 0, Payload, 16, 4);
                Payload[0] = 2;
                if (average.IsAbove())
                {
                    Payload[4] = (byte)(average.IsInclusive() ? 29 : 25);
                }
                else
                {
                    Payload[4] = (byte)(average.IsInclusive() ? 30 : 26);
                }
                break;
            // Any other kind leaves bytes 0, 4 and 16 at zero.
            default:
                break;
        }

        // The format index and priority each take 4 bytes at offsets 8 and 12, in the machine's
        // byte order as given by BitConverter.
        System.Array.Copy(System.BitConverter.GetBytes(obj.GetFormatIndex()), 0, Payload, 8, 4);
        System.Array.Copy(System.BitConverter.GetBytes(obj.GetPriority()), 0, Payload, 12, 4);
        // Bits 0x2 (stop if true), 0x8 (bottom) and 0x10 (percent) are collected into the single
        // byte at offset 28.
        var flags = 0;
        if (obj.StopIfTrue())
        {
            flags |= 0x2;
        }

        // The bottom and percent bits can only be set when the rule has a top/bottom part.
        if (obj.GetTopRule() != null)
        {
            if (obj.GetTopRule().IsBottom())
            {
                flags |= 0x8;
            }
        }

        if (obj.GetTopRule() != null)
        {
            if (obj.GetTopRule().IsPercent())
            {
                flags |= 0x10;
            }
        }

        Payload[28] = (byte)flags;
        // Only the first four bytes of each formula go into the fixed area, at offsets 30 and 34.
        // The full arrays are appended to the tail below.
        if (left != null)
        {
            System.Array.Copy(left, 0, Payload, 30, 4);
        }

        if (top != null)
        {
            System.Array.Copy(top, 0, Payload, 34, 4);
        }

        // The tail is written in a fixed order: text, first formula, second formula. The index
        // moves past each part so the next one follows it, and the sum matches the size computed
        // at the start.
        int index = 42;
        if (caption != null)
        {
            ByteWriter.WriteString(Payload, ref index, caption);
        }
        else
        {
            // Four 0xFF bytes in the text slot stand for "no text".
            byte[] bArr = new byte[] { 255, 255, 255, 255 };
            System.Array.Copy(bArr, 0, Payload, index, 4);
            index += 4;
        }

        if (left != null)
        {
            System.Array.Copy(left, 0, Payload, index, left.Length);
            index += left.Length;
        }

        if (top != null)
        {
            System.Array.Copy(top, 0, Payload, index, top.Length);
            index += top.Length;
        }
    }
}
