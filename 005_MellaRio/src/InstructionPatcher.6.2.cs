/*
 * Rewrites a byte array of variable-length tokens in place, moving embedded 16-bit values by a
 * signed delta when they lie at or past a threshold. PatchInstructions2 walks from position to end
 * and uses each token's first byte to decide how many bytes the token occupies. For a handful of
 * token kinds it reads the embedded values and passes them to StepWithinRange or StepRangeBounds.
 * It then either writes the results back or, when a helper returns true, changes the token byte
 * itself. Some kinds hold values relative to a base row, which are made absolute before the shift
 * and turned back into offsets afterwards.
 */
using System;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Callers either pass an explicit half-open range from position to end, or pass position -1 to
    /// have the range read from a two-byte length prefix. The adjust flag gates rewrites of the
    /// plain and relative kinds, while the sheet-qualified kinds are gated by a record comparison
    /// instead. Nothing is returned; every effect lands in tokens.
    /// </summary>
    internal static void PatchInstructions2(WorksheetRecord record, bool adjust, int threshold, int delta, int baseRow, int relativeBase, int position, int end, byte[] tokens)
    {
        // Scratch variables shared by all cases; each case assigns them before it reads them.
        int first;
        int last;
        int sheetIndex;
        bool relativeFirst;
        bool relativeLast;

        // With -1, the first two bytes hold the byte count of the token data that follows, so a
        // count of 10 makes the walk cover offsets 2 through 11.
        if (position == -1)
        {
            position = 2;
            end = position + BitConverter.ToUInt16(tokens, 0);
        }

        // Each case must advance position by exactly its token's size; one wrong size misaligns
        // every later token.
        while (position < end)
        {
            byte token = tokens[position];
            switch (token)
            {
                // A single value at offset 1 is shifted directly, without the helpers. A value at
                // or above threshold gets delta added and is capped at 65535, so 65530 with delta
                // 10 becomes 65535, while values below threshold stay as they are.
                case 1:
                    if (adjust)
                    {
                        first = BitConverter.ToUInt16(tokens, position + 1);
                        if (first >= threshold)
                        {
                            first += delta;
                            if (first > 65535)
                            {
                                first = 65535;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort) first), 0, tokens, position + 1, 2);
                        }
                    }
                    position += 5;
                    break;

                // One-byte tokens with no payload, so only the token byte itself is skipped.
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                    position++;
                    break;

                case 23:
                {
                    // The byte at +1 is a character count and the byte at +2 a flag; when the flag
                    // is nonzero each character takes two bytes. With a count of 5, the token
                    // spans 13 bytes when flagged and 8 otherwise.
                    byte length = tokens[position + 1];
                    if (tokens[position + 2] != 0)
                    {
                        position += (ushort)((length * 2) + 3);
                    }
                    else
                    {
                        position += (ushort)(length + 3);
                    }
                    break;
                }

                case 25:
                {
                    // Sub-kind 4 carries a two-byte count at +4 that is added to the fixed four
                    // bytes; every other sub-kind is four bytes in all.
                    byte attrType = tokens[position + 1];
                    if (attrType == 4)
                    {
                        ushort skip = BitConverter.ToUInt16(tokens, position + 4);
                        position += skip + 4;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                }

                // Fixed-size kinds with nothing to adjust, grouped by total size; the next several
                // groups only skip bytes.
                case 28:
                case 29:
                    position += 2;
                    break;

                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    position += 3;
                    break;

                case 31:
                case 43:
                case 75:
                case 107:
                    position += 9;
                    break;

                case 32:
                case 64:
                case 96:
                    position += 8;
                    break;

                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;

                case 35:
                case 42:
                case 67:
                case 74:
                case 99:
                case 106:
                    position += 5;
                    break;

                // A single value sits at +1. When StepWithinRange returns true the value is not
                // written back; instead the token byte rises by 6 to 42, 74 or 106. Those are
                // five-byte kinds the walk only skips, so alignment is kept.
                case 36:
                case 68:
                case 100:
                    if (adjust)
                    {
                        first = BitConverter.ToUInt16(tokens, position + 1);
                        if (StepWithinRange(threshold, delta, ref first, 65535))
                        {
                            tokens[position] = (byte)(tokens[position] + 6);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort) first), 0, tokens, position + 1, 2);
                        }
                    }
                    position += 5;
                    break;

                case 37:
                case 69:
                case 101:
                    if (adjust)
                    {
                        first = BitConverter.ToUInt16(tokens, position + 1);
                        last = BitConverter.ToUInt16(tokens, position + 3);
                        // A pair of 0 and 65535 spans the whole range and is left untouched.
                        if (first != 0 || last != 65535)
                        {
                            // On true the token becomes 43, 75 or 107, nine-byte kinds with
                            // nothing to adjust; otherwise both updated bounds are stored.
                            if (StepRangeBounds(threshold, delta, ref first, ref last, 65535))
                            {
                                tokens[position] = (byte)(tokens[position] + 6);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort) first), 0, tokens, position + 1, 2);
                                Array.Copy(BitConverter.GetBytes((ushort) last), 0, tokens, position + 3, 2);
                            }
                        }
                    }
                    position += 9;
                    break;

                // Seven-byte kinds with nothing to adjust.
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 57:
                case 60:
                case 72:
                case 89:
                case 92:
                case 104:
                case 121:
                case 124:
                    position += 7;
                    break;

                case 44:
                case 76:
                case 108:
                    if (adjust)
                    {
                        // The flag byte at +4 decides whether the value is a signed offset; if it
                        // is, adding baseRow makes it absolute before the shift.
                        relativeFirst = IsHighFlagSet(tokens[position + 4]);
                        if (relativeFirst)
                        {
                            first = BitConverter.ToInt16(tokens, position + 1) + baseRow;
                        }
                        else
                        {
                            first = BitConverter.ToUInt16(tokens, position + 1);
                        }
                        if (StepWithinRange(threshold, delta, ref first, 65535))
                        {
                            // On true the token byte drops by 2 to 42, 74 or 106, the same
                            // five-byte size, which the walk only skips.
                            tokens[position] = (byte)(tokens[position] - 2);
                        }
                        else if (relativeFirst)
                        {
                            // Relative values are stored back as an offset from relativeBase, not
                            // baseRow. For example, a stored -3 with baseRow 10 gives 7; if the
                            // helper moves it to 9, a relativeBase of 12 stores -3.
                            Array.Copy(BitConverter.GetBytes((short)(first - relativeBase)), 0, tokens, position + 1, 2);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort) first), 0, tokens, position + 1, 2);
                        }
                    }
                    position += 5;
                    break;

                case 45:
                case 77:
                case 109:
                    if (adjust)
                    {
                        // Flags at +6 and +8 govern first and last independently, so one bound may
                        // be relative while the other is absolute. Unlike kinds 37, 69 and 101,
                        // there is no full-range exemption here.
                        relativeFirst = IsHighFlagSet(tokens[position + 6]);
                        relativeLast = IsHighFlagSet(tokens[position + 8]);
                        if (relativeFirst)
                        {
                            first = BitConverter.ToInt16(tokens, position + 1) + baseRow;
                        }
                        else
                        {
                            first = BitConverter.ToUInt16(tokens, position + 1);
                        }
                        if (relativeLast)
                        {
                            last = BitConverter.ToInt16(tokens, position + 3) + baseRow;
                        }
                        else
                        {
                            last = BitConverter.ToUInt16(tokens, position + 3);
                        }
                        if (StepRangeBounds(threshold, delta, ref first, ref last, 65535))
                        {
                            // On true the token becomes 43, 75 or 107, keeping the nine-byte size.
                            tokens[position] = (byte)(tokens[position] - 2);
                        }
                        else
                        {
                            if (relativeFirst)
                            {
                                Array.Copy(BitConverter.GetBytes((short)(first - relativeBase)), 0, tokens, position + 1, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort) first), 0, tokens, position + 1, 2);
                            }
                            if (relativeLast)
                            {
                                Array.Copy(BitConverter.GetBytes((short)(last - relativeBase)), 0, tokens, position + 3, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort) last), 0, tokens, position + 3, 2);
                            }
                        }
                    }
                    position += 9;
                    break;

                case 58:
                case 90:
                case 122:
                    // The two-byte index at +1 is resolved through record and compared with
                    // record.GetItemCountValue(); only on a match are the values at +3 shifted.
                    // The adjust flag is not consulted for these kinds.
                    sheetIndex = BitConverter.ToUInt16(tokens, position + 1);
                    if (record.GetRows().srz().lwf(sheetIndex) == record.GetItemCountValue())
                    {
                        first = BitConverter.ToUInt16(tokens, position + 3);
                        if (StepWithinRange(threshold, delta, ref first, 65535))
                        {
                            // On true the token becomes 60, 92 or 124, seven-byte kinds that are
                            // only skipped.
                            tokens[position] = (byte)(tokens[position] + 2);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort) first), 0, tokens, position + 3, 2);
                        }
                    }
                    position += 7;
                    break;

                case 59:
                case 91:
                case 123:
                    sheetIndex = BitConverter.ToUInt16(tokens, position + 1);
                    if (record.GetRows().srz().lwf(sheetIndex) == record.GetItemCountValue())
                    {
                        first = BitConverter.ToUInt16(tokens, position + 3);
                        last = BitConverter.ToUInt16(tokens, position + 5);
                        // As with kinds 37, 69 and 101, a 0 to 65535 pair is exempt from shifting.
                        if (first != 0 || last != 65535)
                        {
                            if (StepRangeBounds(threshold, delta, ref first, ref last, 65535))
                            {
                                // On true the token becomes 61, 93 or 125, eleven-byte kinds that
                                // are only skipped; otherwise the bounds at +3 and +5 are stored.
                                tokens[position] = (byte)(tokens[position] + 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort) first), 0, tokens, position + 3, 2);
                                Array.Copy(BitConverter.GetBytes((ushort) last), 0, tokens, position + 5, 2);
                            }
                        }
                    }
                    position += 11;
                    break;

                // Eleven-byte kinds with nothing to adjust; these include the targets of the
                // sheet-qualified range conversion above.
                case 61:
                case 93:
                case 125:
                    position += 11;
                    break;

                // Any byte without a case ends the walk at once, because its size is unknown, and
                // the rest of the range is left unchanged.
                default:
                    return;
            }
        }
    }
}
