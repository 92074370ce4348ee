/*
 * Builds formula text by reading a two-byte function index and editing the shared formulaText
 * around text segments that were written earlier, whose start offsets are kept in an ArrayList
 * called positions and used like a stack. For each index in the switch, WriteFormulaTokens does
 * one of three things: it puts text in front of the newest segment, it pushes a new segment at the
 * end of the text, or it calls WrapArguments to merge the last few segments into one by adding
 * commas between them and a leading string before the first. An index that is not in the switch is
 * looked up through BorderRenderer2.ahvc, which supplies both the count and extra leading text.
 * Each path that succeeds ends with one more string appended. An unknown index, or too few
 * segments, returns early and leaves formulaText and positions as they were.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder
{
    /// <summary>
    /// Handles one function token whose index is stored in data[offset] and data[offset + 1]; no
    /// other bytes are read. positions holds the index in formulaText where each pending segment
    /// starts, and its last entry is the most recent one. Entries this method pushes equal the text
    /// length at that moment, so they never lie before existing text. The method edits formulaText
    /// and positions in place and returns nothing, so callers learn of a skipped token only through
    /// the unchanged state.
    /// </summary>
    private void WriteFormulaTokens(byte[] data, int offset, ArrayList positions)
    {
        // The same key goes to every RecordTableEnumerator.b call below, including the final
        // append after the switch.
        int key = 5;
        // BitConverter reads the two bytes in the machine's byte order, so offset + 1 must lie
        // inside data or it throws. The result ranges from 0 to 65535, which is why cases above
        // 255 can occur.
        ushort functionIndex = BitConverter.ToUInt16(data, offset);

        // The cases take three shapes. An Insert at positions[Count - 1] adds text in front of the
        // newest segment and leaves positions as it is. An Add followed by Append pushes a new
        // segment that uses no earlier one. A WrapArguments call with a fixed count folds that
        // many segments into one. Several listed values share the same body, and only the count
        // passed to WrapArguments differs among the folding ones.
        switch (functionIndex)
        {
            // Inserting at the newest segment's start shifts only the text from that index onward.
            // Every earlier entry in positions points before it and stays valid, while the newest
            // entry now marks the start of the inserted text. positions must not be empty here,
            // because the ArrayList indexer throws ArgumentOutOfRangeException for index -1.
            case 2:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 3:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            // The entry is pushed before the append, so it equals the index where the new text
            // begins. For example, with a text length of 7 the entry is 7 and the appended string
            // starts at 7. No existing entry is read, so this shape also works when positions is
            // empty.
            case 10:
                positions.Add(formulaText.Length);
                formulaText.Append(RecordTableEnumerator.b("", key));
                break;
            case 15:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 16:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 17:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 18:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 19:
                positions.Add(formulaText.Length);
                formulaText.Append(RecordTableEnumerator.b("", key));
                break;
            case 20:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 21:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 22:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 23:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 24:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 25:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 26:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            // Two segments become one. With segments starting at 4 and 9, a comma goes in at 9,
            // the string goes in at 4, and entry 9 is dropped, so 4 now marks the whole result.
            // With fewer than two entries the method returns before the final append and nothing
            // is written.
            case 27:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 30:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            // A count of 3 adds two commas. They are placed starting from the newest segment and
            // working backward, so each start index is still correct when it is used.
            case 31:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 32:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 33:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            // Like the other pushing cases, this leaves one more entry in positions than before. A
            // later fold can then count this text as one of its arguments.
            case 34:
                positions.Add(formulaText.Length);
                formulaText.Append(RecordTableEnumerator.b("", key));
                break;
            case 35:
                positions.Add(formulaText.Length);
                formulaText.Append(RecordTableEnumerator.b("", key));
                break;
            case 38:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 39:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 40:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 41:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 42:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 43:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 44:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 45:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            // Same two-segment fold as the other count-2 cases. If it fails, both the listed
            // string and the final append are skipped, so no partial text is left behind.
            case 47:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 48:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 63:
                positions.Add(formulaText.Length);
                formulaText.Append(RecordTableEnumerator.b("", key));
                break;
            case 65:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 66:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 67:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 68:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 69:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 71:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 72:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 73:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 74:
                positions.Add(formulaText.Length);
                formulaText.Append(RecordTableEnumerator.b("", key));
                break;
            case 75:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 76:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 77:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 83:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 97:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 98:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 99:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 105:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 111:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 112:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 113:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 114:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 117:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 118:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            // Four segments are joined with three commas and leave a single entry. positions
            // shrinks by three, for example from [0, 3, 6, 8, 11] to [0, 3].
            case 119:
                if (!WrapArguments(positions, 4, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 121:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 127:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 128:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 129:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 130:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 131:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 140:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 141:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 142:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            // A count of 4 needs at least four entries. With exactly three entries this returns
            // early even though the Insert cases would have worked.
            case 143:
                if (!WrapArguments(positions, 4, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 163:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 164:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 165:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 184:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 189:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 190:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 195:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 196:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 198:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 199:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 212:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 213:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 214:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 215:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            // A pushing case among mostly folding ones. Its entry is taken after any earlier
            // edits, so it equals the current text length.
            case 221:
                positions.Add(formulaText.Length);
                formulaText.Append(RecordTableEnumerator.b("", key));
                break;
            case 229:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 230:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 231:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 232:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 233:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 234:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 235:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 252:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            // Another four-segment fold. After it, the entry that was fourth from the top marks
            // the start of the leading string, and the entries above it are gone.
            case 273:
                if (!WrapArguments(positions, 4, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 274:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 275:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 276:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 277:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 278:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 279:
                // An Insert case between folding cases. It neither adds nor removes entries, so
                // the number of segments seen by the next token stays the same.
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 280:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 281:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 282:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 283:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 284:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 285:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 286:
                if (!WrapArguments(positions, 4, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 287:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 288:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 289:
                if (!WrapArguments(positions, 4, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 290:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 291:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 292:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 293:
                if (!WrapArguments(positions, 4, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 294:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 295:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 296:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 297:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 298:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 299:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 300:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 301:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 302:
                if (!WrapArguments(positions, 4, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 303:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 304:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 305:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 306:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 307:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 308:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 309:
                if (!WrapArguments(positions, 3, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 310:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 311:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 312:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 313:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 314:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 315:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 316:
                if (!WrapArguments(positions, 4, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 325:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 326:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 327:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 328:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 331:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 332:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            case 337:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            // Prefixes the newest segment just as the other Insert cases do. Text already appended
            // to that segment stays after the inserted string.
            case 342:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 343:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 346:
                if (!WrapArguments(positions, 2, RecordTableEnumerator.b("", key)))
                    return;
                break;
            // 347 is the highest listed value. Any larger index, and any gap such as 0, 1 or 4 to
            // 9, reaches the default lookup.
            case 347:
                formulaText.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            // Any index not listed is resolved through BorderRenderer2.ahvc. A null result means
            // no entry exists, and the token is skipped without writing anything.
            default:
                BorderRenderer2 function = BorderRenderer2.ahvc((int)functionIndex);
                if (function == null)
                    return;
                // ahuj is used as the segment count, and ahuh is placed ahead of the string from
                // RecordTableEnumerator.b, so both end up before the first segment. When ahuj is
                // 1, positions is left unchanged and the newest segment only gains a prefix.
                if (!WrapArguments(positions, function.ahuj, function.ahuh + RecordTableEnumerator.b("", key)))
                    return;
                break;
        }

        // This append runs for every case that did not return early, including each Insert and
        // push case. It adds to the very end of formulaText, so no index stored in positions
        // moves.
        formulaText.Append(RecordTableEnumerator.b("", key));
    }

    /// <summary>
    /// Merges the top argumentCount segments into one. A comma goes in front of each segment except
    /// the first, name goes in front of the first, and the entries of the joined segments collapse
    /// into the first one's entry. It returns false when too few segments exist, and
    /// WriteFormulaTokens then stops without its final append.
    /// </summary>
    private bool WrapArguments(ArrayList positions, int argumentCount, string name)
    {
        // This check runs before any edit, so a false result leaves formulaText and positions
        // exactly as they were.
        if (positions.Count < argumentCount)
            return false;

        // i runs from 1 to argumentCount - 1, visiting the segments from newest back to second
        // oldest. With a count of 1 the body never runs.
        for (int i = 1; i < argumentCount; i++)
        {
            // Each comma goes in at an index no earlier than every start still to be used, so
            // those starts are not shifted. Example: text abc with positions [0, 1, 2] and a count
            // of 3 first becomes ab,c and then a,b,c.
            formulaText.Insert((int)positions[positions.Count - i], ',');
        }

        // The oldest joined start is read after the commas are added, because none of them went in
        // before it. Inserting name there leaves that entry pointing at the start of name.
        // Continuing the example, a name N gives Na,b,c.
        int start = (int)positions[positions.Count - argumentCount];
        formulaText.Insert(start, name);

        // The entries of every joined segment except the first are removed, since the commas and
        // name inserted before them made their values stale. In the example positions becomes [0],
        // a single segment covering Na,b,c.
        if (argumentCount > 1)
            positions.RemoveRange(positions.Count - argumentCount + 1, argumentCount - 1);

        // A true result tells WriteFormulaTokens to go on to its final append.
        return true;
    }
}
