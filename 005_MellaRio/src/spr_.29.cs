/*
 * Decodes a packed formula token stream held in a byte buffer into cell references, areas,
 * strings, error operands and inline arrays. Fill sets up two cursors. Offset walks the fixed-size
 * tokens up to Limit. Mark walks a data block after them that holds array contents and strings
 * that go with arrays. Every token is identified by its first byte, and each reader below handles
 * only some tokens, returning null or deferring to the base class for the rest; because array data
 * sits in the Mark area in token order, tokens must be consumed in sequence so both cursors stay
 * aligned.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Overrides the token readers of sprḶ; Buffer, Offset, Limit and Mark are inherited state shared
/// by every method here.
/// </summary>
internal class sprᾯ : sprḶ
{
    /// <summary>
    /// With a negative end, start points at a 4-byte length prefix: for start 10 and a stored
    /// length of 20, Offset becomes 14, Limit 34 and Mark 38, which skips 4 more bytes after the
    /// tokens before the data block. Otherwise the given range is used as is and the data block
    /// starts at end.
    /// </summary>
    public override void Fill(byte[] data, int start, int end)
    {
        Buffer = data;
        if (end < 0)
        {
            Offset = start + 4;
            Limit = Offset + BitConverter.ToInt32(Buffer, start);
            Mark = Limit + 4;
        }
        else
        {
            Offset = start;
            Limit = end;
            Mark = Limit;
        }
    }

    /// <summary>
    /// Advances Offset past one token without evaluating it, using a fixed size per token group;
    /// returns true for every token listed here and leaves all others to the base class.
    /// </summary>
    public override bool SkipRecord()
    {
        byte token = Buffer[Offset];
        switch (token)
        {
            case 1:
            case 2:
                Offset += 7;
                return true;
            // String token: a 16-bit character count at +1 followed by UTF-16 text, so a count of
            // 5 spans 3 + 10 = 13 bytes.
            case 23:
                Offset += 3 + 2 * BitConverter.ToUInt16(Buffer, Offset + 1);
                return true;
            // Array tokens keep their elements in the Mark area, so that data must be skipped as
            // well, or a later array would be read from the wrong position.
            case 32:
            case 64:
            case 96:
                SkipArray();
                Offset += 15;
                return true;
            case 36:
            case 42:
            case 44:
            case 68:
            case 74:
            case 76:
            case 100:
            case 106:
            case 108:
                Offset += 7;
                return true;
            case 37:
            case 43:
            case 45:
            case 69:
            case 75:
            case 77:
            case 101:
            case 107:
            case 109:
                Offset += 13;
                return true;
            case 58:
            case 60:
            case 90:
            case 92:
            case 122:
            case 124:
                Offset += 9;
                return true;
            case 59:
            case 61:
            case 91:
            case 93:
            case 123:
            case 125:
                Offset += 15;
                return true;
            default:
                return base.SkipRecord();
        }
    }

    /// <summary>
    /// Builds a CellArea from a reference token and advances Offset past it; any other token,
    /// including the error-reference groups that ReadOperand handles, returns null with Offset
    /// unchanged.
    /// </summary>
    public override CellArea Resolve(EvaluationContext2 context)
    {
        byte token = Buffer[Offset];
        switch (token)
        {
            case 1:
            case 2:
            case 36:
            case 68:
            case 100:
                {
                    CellArea reference = new CellArea();
                    reference.ᜂ(BitConverter.ToInt32(Buffer, Offset + 1));
                    // The 16-bit field at +5 shares its high byte with the flag byte at +6, so
                    // masking with 0x3FFF drops the two flag bits and keeps a 14-bit value.
                    reference.ᜃ(BitConverter.ToUInt16(Buffer, Offset + 5) & 0x3FFF);
                    byte flags = Buffer[Offset + 6];
                    // A clear flag bit is passed as true; in this group the flags are only
                    // recorded and never change the stored values.
                    reference.ᜂ((flags & 0x80) == 0);
                    reference.ᜁ((flags & 0x40) == 0);
                    reference.ᜂ();
                    Offset += 7;
                    return reference;
                }
            // Area layout: two 32-bit values at +1 and +5, then two 16-bit fields at +9 and +11
            // whose high bytes at +10 and +12 carry the flags for the first and second corner.
            case 37:
            case 69:
            case 101:
                {
                    CellArea area = new CellArea();
                    area.ᜂ(BitConverter.ToInt32(Buffer, Offset + 1));
                    area.ᜀ(BitConverter.ToInt32(Buffer, Offset + 5));
                    area.ᜃ(BitConverter.ToUInt16(Buffer, Offset + 9) & 0x3FFF);
                    area.ᜁ(BitConverter.ToUInt16(Buffer, Offset + 11) & 0x3FFF);
                    byte flags = Buffer[Offset + 10];
                    area.ᜂ((flags & 0x80) == 0);
                    area.ᜁ((flags & 0x40) == 0);
                    flags = Buffer[Offset + 12];
                    area.ᜃ((flags & 0x80) == 0);
                    area.ᜄ((flags & 0x40) == 0);
                    area.ᜆ();
                    area.ᜀ(true);
                    Offset += 13;
                    return area;
                }
            // Unlike the 36 group, a set flag bit makes the stored value relative: it is added to
            // context.few or context.fex and wrapped, so 1048570 + 10 gives 4 after % 1048576, and
            // 16380 + 10 gives 6 after % 16384.
            case 44:
            case 76:
            case 108:
                {
                    CellArea reference = new CellArea();
                    byte flags = Buffer[Offset + 6];
                    if ((flags & 0x80) == 0)
                    {
                        reference.ᜂ(BitConverter.ToInt32(Buffer, Offset + 1));
                        reference.ᜂ(true);
                    }
                    else
                    {
                        reference.ᜂ((BitConverter.ToInt32(Buffer, Offset + 1) + context.few) % 1048576);
                        reference.ᜂ(false);
                    }
                    if ((flags & 0x40) == 0)
                    {
                        reference.ᜃ(BitConverter.ToUInt16(Buffer, Offset + 5) & 0x3FFF);
                        reference.ᜁ(true);
                    }
                    else
                    {
                        reference.ᜃ(((BitConverter.ToUInt16(Buffer, Offset + 5) & 0x3FFF) + context.fex) % 16384);
                        reference.ᜁ(false);
                    }
                    reference.ᜂ();
                    Offset += 7;
                    return reference;
                }
            // Same relative handling as the 44 group, applied to each corner with its own flag
            // byte.
            case 45:
            case 77:
            case 109:
                {
                    CellArea area = new CellArea();
                    byte flags = Buffer[Offset + 10];
                    if ((flags & 0x80) == 0)
                    {
                        area.ᜂ(BitConverter.ToInt32(Buffer, Offset + 1));
                        area.ᜂ(true);
                    }
                    else
                    {
                        area.ᜂ((BitConverter.ToInt32(Buffer, Offset + 1) + context.few) % 1048576);
                        area.ᜂ(false);
                    }
                    if ((flags & 0x40) == 0)
                    {
                        area.ᜃ(BitConverter.ToUInt16(Buffer, Offset + 9) & 0x3FFF);
                        area.ᜁ(true);
                    }
                    else
                    {
                        area.ᜃ(((BitConverter.ToUInt16(Buffer, Offset + 9) & 0x3FFF) + context.fex) % 16384);
                        area.ᜁ(false);
                    }
                    flags = Buffer[Offset + 12];
                    if ((flags & 0x80) == 0)
                    {
                        area.ᜀ(BitConverter.ToInt32(Buffer, Offset + 5));
                        area.ᜃ(true);
                    }
                    else
                    {
                        area.ᜀ((BitConverter.ToInt32(Buffer, Offset + 5) + context.few) % 1048576);
                        area.ᜃ(false);
                    }
                    if ((flags & 0x40) == 0)
                    {
                        area.ᜁ(BitConverter.ToUInt16(Buffer, Offset + 11) & 0x3FFF);
                        area.ᜄ(true);
                    }
                    else
                    {
                        area.ᜁ(((BitConverter.ToUInt16(Buffer, Offset + 11) & 0x3FFF) + context.fex) % 16384);
                        area.ᜄ(false);
                    }
                    area.ᜆ();
                    area.ᜀ(true);
                    Offset += 13;
                    return area;
                }
            // These forms carry a 16-bit index at +1 that is passed through context.ᜅ().ᜋ().ᜀ and
            // stored on the result, which shifts the rest of the layout by two bytes.
            case 58:
            case 90:
            case 122:
                {
                    CellArea reference = new CellArea();
                    reference.ᜀ(context.ᜅ().ᜋ().ᜀ(BitConverter.ToUInt16(Buffer, Offset + 1)));
                    reference.ᜂ(BitConverter.ToInt32(Buffer, Offset + 3));
                    reference.ᜃ(BitConverter.ToUInt16(Buffer, Offset + 7) & 0x3FFF);
                    byte flags = Buffer[Offset + 8];
                    reference.ᜂ((flags & 0x80) == 0);
                    reference.ᜁ((flags & 0x40) == 0);
                    reference.ᜂ();
                    Offset += 9;
                    return reference;
                }
            case 59:
            case 91:
            case 123:
                {
                    CellArea area = new CellArea();
                    area.ᜀ(context.ᜅ().ᜋ().ᜀ(BitConverter.ToUInt16(Buffer, Offset + 1)));
                    // With context.fer at zero the flags are only recorded. Otherwise set bits
                    // make the values relative as in the 45 group, but they wrap at 65536 and 256,
                    // so 65530 + 10 gives 4.
                    if (context.fer == 0)
                    {
                        area.ᜂ(BitConverter.ToInt32(Buffer, Offset + 3));
                        area.ᜀ(BitConverter.ToInt32(Buffer, Offset + 7));
                        area.ᜃ(BitConverter.ToUInt16(Buffer, Offset + 11) & 0x3FFF);
                        area.ᜁ(BitConverter.ToUInt16(Buffer, Offset + 13) & 0x3FFF);
                        byte flags = Buffer[Offset + 12];
                        area.ᜂ((flags & 0x80) == 0);
                        area.ᜁ((flags & 0x40) == 0);
                        flags = Buffer[Offset + 14];
                        area.ᜃ((flags & 0x80) == 0);
                        area.ᜄ((flags & 0x40) == 0);
                    }
                    else
                    {
                        byte flags = Buffer[Offset + 12];
                        if ((flags & 0x80) == 0)
                        {
                            area.ᜂ(BitConverter.ToInt32(Buffer, Offset + 3));
                            area.ᜂ(true);
                        }
                        else
                        {
                            area.ᜂ((BitConverter.ToInt32(Buffer, Offset + 3) + context.few) % 65536);
                            area.ᜂ(false);
                        }
                        if ((flags & 0x40) == 0)
                        {
                            area.ᜃ(BitConverter.ToUInt16(Buffer, Offset + 11) & 0x3FFF);
                            area.ᜁ(true);
                        }
                        else
                        {
                            area.ᜃ(((BitConverter.ToUInt16(Buffer, Offset + 11) & 0x3FFF) + context.fex) % 256);
                            area.ᜁ(false);
                        }
                        flags = Buffer[Offset + 14];
                        if ((flags & 0x80) == 0)
                        {
                            area.ᜀ(BitConverter.ToInt32(Buffer, Offset + 7));
                            area.ᜃ(true);
                        }
                        else
                        {
                            area.ᜀ((BitConverter.ToInt32(Buffer, Offset + 7) + context.few) % 65536);
                            area.ᜃ(false);
                        }
                        if ((flags & 0x40) == 0)
                        {
                            area.ᜁ(BitConverter.ToUInt16(Buffer, Offset + 13) & 0x3FFF);
                            area.ᜄ(true);
                        }
                        else
                        {
                            area.ᜁ(((BitConverter.ToUInt16(Buffer, Offset + 13) & 0x3FFF) + context.fex) % 256);
                            area.ᜄ(false);
                        }
                    }
                    area.ᜆ();
                    area.ᜀ(true);
                    Offset += 15;
                    return area;
                }
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns the text of a string token, read from the token itself with Offset advanced. For an
    /// array token whose data block currently starts with string tag 1, the text is read from the
    /// Mark area and only Mark moves. A decode failure, such as a count running past the buffer, is
    /// rethrown as FormulaException; all other cases return null with both cursors unchanged.
    /// </summary>
    public override string Describe()
    {
        byte token = Buffer[Offset];
        if (token == 23)
        {
            try
            {
                int count = BitConverter.ToUInt16(Buffer, Offset + 1) * 2;
                string result = Encoding.Unicode.GetString(Buffer, Offset + 3, count);
                Offset += count + 3;
                return result;
            }
            catch
            {
                throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 7));
            }
        }
        if (token == 32 || token == 64 || token == 96)
        {
            if (Buffer[Mark] == 1)
            {
                try
                {
                    int count = BitConverter.ToUInt16(Buffer, Mark + 1) * 2;
                    string result = Encoding.Unicode.GetString(Buffer, Mark + 3, count);
                    Mark += count + 3;
                    return result;
                }
                catch
                {
                    throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 7));
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Maps the error-reference token groups to a CellResult holding ErrorValue.ᜆ and advances
    /// Offset by the same sizes SkipRecord uses. The 60 and 61 groups also attach the value looked
    /// up from the 16-bit index at +1. Other tokens return null without moving Offset.
    /// </summary>
    public override CellResult ReadOperand(EvaluationContext2 context)
    {
        byte token = Buffer[Offset];
        CellResult result;
        switch (token)
        {
            case 42:
            case 74:
            case 106:
                result = new CellResult(ErrorValue.ᜆ);
                Offset += 7;
                return result;
            case 43:
            case 75:
            case 107:
                result = new CellResult(ErrorValue.ᜆ);
                Offset += 13;
                return result;
            case 60:
            case 92:
            case 124:
                result = new CellResult(ErrorValue.ᜆ, context.ᜅ().ᜋ().ᜀ(BitConverter.ToUInt16(Buffer, Offset + 1)));
                Offset += 9;
                return result;
            case 61:
            case 93:
            case 125:
                result = new CellResult(ErrorValue.ᜆ, context.ᜅ().ᜋ().ᜀ(BitConverter.ToUInt16(Buffer, Offset + 1)));
                Offset += 15;
                return result;
            default:
                return null;
        }
    }

    /// <summary>
    /// Reads an inline array from the Mark area: a 32-bit column count, a 32-bit row count, then
    /// rows times columns tagged elements in row order.
    /// </summary>
    public override ArrayElement[][] GetSegments()
    {
        int columns = BitConverter.ToInt32(Buffer, Mark);
        Mark += 4;
        int rows = BitConverter.ToInt32(Buffer, Mark);
        Mark += 4;
        // Every element takes at least 2 bytes, so this rejects counts the remaining buffer cannot
        // hold; for example, 3 rows of 4 columns need at least 24 bytes. The long product keeps
        // the multiplication from overflowing int, and a zero column count still charges each row
        // once.
        if (columns < 0 || rows < 0 || (long)rows * Math.Max(columns, 1) * 2 > Buffer.Length - Mark)
        {
            throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 14));
        }
        ArrayElement[][] values = new ArrayElement[rows][];
        for (int row = 0; row < rows; row++)
        {
            values[row] = new ArrayElement[columns];
            for (int column = 0; column < columns; column++)
            {
                switch (Buffer[Mark])
                {
                    // Tag 0 is an 8-byte double, 9 bytes including the tag.
                    case 0:
                        values[row][column] = new sprṁ(BitConverter.ToDouble(Buffer, Mark + 1));
                        Mark += 9;
                        break;
                    case 1:
                        try
                        {
                            int count = BitConverter.ToUInt16(Buffer, Mark + 1) * 2;
                            values[row][column] = new StringValue(Encoding.Unicode.GetString(Buffer, Mark + 3, count));
                            Mark += count + 3;
                        }
                        catch
                        {
                            throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 14));
                        }
                        break;
                    // Tag 2 carries one error byte, converted by ErrorConverter, yet the element
                    // occupies 5 bytes.
                    case 2:
                        values[row][column] = new CellResult(ErrorConverter.ᜂ(Buffer[Mark + 1]));
                        Mark += 5;
                        break;
                    case 4:
                        values[row][column] = new BooleanOperand(Buffer[Mark + 1] != 0);
                        Mark += 2;
                        break;
                    // An unknown tag does not advance Mark here.
                    default:
                        spr‿.ᜀ(RecordTableEnumerator.b("", 14) + Buffer[Mark]);
                        break;
                }
            }
        }
        // The array token itself is consumed only after its data, which keeps Offset and Mark in
        // step for the next token.
        Offset += 15;
        return values;
    }

    /// <summary>
    /// Walks the same column count, row count and tagged elements as GetSegments but only advances
    /// Mark, so SkipRecord can pass over an array without building it; the counts are not validated
    /// here, and an unknown tag leaves Mark in place.
    /// </summary>
    private void SkipArray()
    {
        int columns = BitConverter.ToInt32(Buffer, Mark);
        Mark += 4;
        int rows = BitConverter.ToInt32(Buffer, Mark);
        Mark += 4;
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                switch (Buffer[Mark])
                {
                    case 0:
                        Mark += 9;
                        break;
                    case 1:
                        Mark += BitConverter.ToUInt16(Buffer, Mark + 1) * 2 + 3;
                        break;
                    case 2:
                        Mark += 2;
                        break;
                    case 4:
                        Mark += 5;
                        break;
                    default:
                        spr‿.ᜀ(RecordTableEnumerator.b("", 5) + Buffer[Mark]);
                        break;
                }
            }
        }
    }
}
