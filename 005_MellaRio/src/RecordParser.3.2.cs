/*
 * Walks a stream of one-byte tokens between start and end and moves the position past each token
 * by a fixed size or a size read from the token's own bytes. The walk stops at the first token
 * byte it has no case for. Tokens that refer to a name look up that name's cell and walk the
 * cell's ᜆ() bytes recursively. One shared set of name indices stops a name from being re-entered
 * while it is already being walked. Tokens that refer to a row and column fetch an
 * EvaluationContext and, if one is found, call ᜁ on it with evalContext.
 */
using System;
using System.Collections.Generic;

internal partial class RecordParser {
    /// <summary>
    /// Starts each top-level walk with an empty set, so the cycle tracking never carries over
    /// between separate calls.
    /// </summary>
    internal static void ParseRecords(byte[] data, int start, int end, EvaluationContext evalContext) {
        ParseRecords(data, start, end, evalContext, new HashSet<int>());
    }

    /// <summary>
    /// The names set is shared down the recursion. An index is added before descending and removed
    /// afterwards, so a name reached again by another path is walked again, while a name that
    /// refers back to itself ends the loop.
    /// </summary>
    private static void ParseRecords(byte[] data, int start, int end, EvaluationContext evalContext, HashSet<int> names) {
        int pos = start;
        // A start of -1 means data begins with a 16-bit length at offset 0, and the tokens follow
        // at offset 2; the end passed in is then ignored. For example, a prefix of 10 gives an end
        // of 12.
        if (pos == -1) {
            pos = 2;
            end = pos + BitConverter.ToUInt16(data, 0);
        }
        // Clamping keeps the loop bound within the array even when the stated length is too large.
        if (end > data.Length) {
            end = data.Length;
        }

        int index = 0;
        EvaluationContext target = null;
        Workbook3 workbook = evalContext.kco();
        WorkbookContext4 book = workbook.ᜬ();

        // Every case must advance pos, or the loop would never end.
        while (pos < end) {
            byte token = data[pos];
            switch (token) {
                case 1:
                    pos += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    pos++;
                    break;
                // The length byte is at pos+1. A nonzero flag at pos+2 makes each counted unit
                // take two bytes. For example, a length of 4 advances 11 with the flag set and 7
                // with it clear.
                case 23: {
                    byte length = data[pos + 1];
                    if (data[pos + 2] != 0) {
                        pos += length * 2 + 3;
                    } else {
                        pos += length + 3;
                    }
                    break;
                }
                case 25: {
                    byte attrType = data[pos + 1];
                    if (attrType == 4) {
                        ushort skip = BitConverter.ToUInt16(data, pos + 2);
                        // For attribute type 4, the stored 16-bit count adds count + 1 two-byte
                        // offsets to the 4-byte fixed part. For example, a count of 6 advances 18
                        // bytes.
                        pos += 2 * skip + 6;
                    } else {
                        pos += 4;
                    }
                    break;
                }
                case 28: case 29:
                    pos += 2;
                    break;
                case 30: case 33: case 65: case 97:
                    pos += 3;
                    break;
                case 31:
                    pos += 9;
                    break;
                case 32: case 64: case 96:
                    pos += 8;
                    break;
                case 34: case 66: case 98:
                    pos += 4;
                    break;
                // The 16-bit name index at pos+1 is one-based. A stored 0 becomes -1 and fails the
                // range check, so nothing is walked and the token is still skipped.
                case 35: case 67: case 99: {
                    index = BitConverter.ToUInt16(data, pos + 1) - 1;
                    if (index < book.ᝐ().Count && index >= 0) {
                        Cell nameCell = book.ᝐ().ᜁ(index);
                        if (nameCell.ᜆ() != null && names.Add(index)) {
                            ParseRecords(nameCell.ᜆ(), -1, -1, evalContext, names);
                            names.Remove(index);
                        }
                    }
                    pos += 5;
                    break;
                }
                // Row is 16 bits at pos+1 and column is one byte at pos+3. When ᜄ finds no
                // context, the token is simply skipped.
                case 36: case 68: case 100: {
                    int row = BitConverter.ToUInt16(data, pos + 1);
                    int column = data[pos + 3];
                    target = workbook.ᜄ(row, column);
                    if (target != null) {
                        target.ᜁ(evalContext);
                    }
                    pos += 5;
                    break;
                }
                case 37: case 69: case 101:
                    pos += 9;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    pos += 7;
                    break;
                case 41: case 73: case 105:
                    pos += 3;
                    break;
                case 42: case 74: case 106:
                    pos += 5;
                    break;
                case 43: case 75: case 107:
                    pos += 9;
                    break;
                case 44: case 76: case 108:
                    pos += 5;
                    break;
                case 45: case 77: case 109:
                    pos += 9;
                    break;
                // The name index at pos+3 is followed only when the 16-bit value at pos+1, mapped
                // through ᜋ().ᜃ, equals book.juu(). The name index is then handled as in the
                // one-based case above.
                case 57: case 89: case 121: {
                    index = BitConverter.ToUInt16(data, pos + 1);
                    if (book.ᜋ().ᜃ(index) == book.juu()) {
                        index = BitConverter.ToUInt16(data, pos + 3) - 1;
                        if (index < book.ᝐ().Count && index >= 0) {
                            Cell nameCell = book.ᝐ().ᜁ(index);
                            if (nameCell.ᜆ() != null && names.Add(index)) {
                                ParseRecords(nameCell.ᜆ(), -1, -1, evalContext, names);
                                names.Remove(index);
                            }
                        }
                    }
                    pos += 7;
                    break;
                }
                // The 16-bit value at pos+1 is mapped through ᜋ().ᜂ to an entry of book, and a
                // result outside 0 to Count-1 skips the lookup. Row (pos+3) and column (pos+5) are
                // then resolved within that entry's gvx().
                case 58: case 90: case 122: {
                    index = BitConverter.ToUInt16(data, pos + 1);
                    index = book.ᜋ().ᜂ(index);
                    if (index >= 0 && index < book.Count) {
                        int row = BitConverter.ToUInt16(data, pos + 3);
                        int column = data[pos + 5];
                        target = book.ᜊ(index).gvx().ᜄ(row, column);
                        if (target != null) {
                            target.ᜁ(evalContext);
                        }
                    }
                    pos += 7;
                    break;
                }
                case 59: case 91: case 123:
                    pos += 11;
                    break;
                case 60: case 92: case 124:
                    pos += 7;
                    break;
                case 61: case 93: case 125:
                    pos += 11;
                    break;
                // Any byte without a case ends the walk, including 0 and 2, and no error is
                // raised.
                default:
                    return;
            }
        }
    }
}
