/*
 * Rebuilds formula text from a byte-coded token stream by splicing symbols into the shared
 * formulaText builder. Each record at pos holds a count byte followed by a 16-bit id. A call takes
 * the last N operand start offsets from cutList, where N is the count byte, and separates those
 * operands with semicolons. It then inserts the id's symbol in front of the first of them, folds
 * the N offsets into one, and appends a comma. Id 255 is passed to EmitArgumentList instead, and
 * an id with no known symbol ends the call early.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FormulaDecoder2
{
    // ----------------------- Private part -----------------------
    #region Private

    private StringBuilder formulaText = null;

    /// <summary>
    /// cutList holds offsets into formulaText where pending operands begin; this method reads,
    /// extends and trims it, so callers must keep passing the same list for one formula.
    /// </summary>
    private void DecodeFormulaTokens(byte[] data, int pos, ArrayList cutList)
    {
        int iIndex = 0;
        int iOffset = 0;
        int iCutIndex = 0;

        FormulaToken3 ptg = null;
        ushort uiData = 0;

        // The id sits in the two bytes after the count byte and is read in the machine's byte
        // order, so data needs at least pos + 3 bytes.
        uiData = BitConverter.ToUInt16(data, pos + 1);

        // Id 255 skips everything below, including the cutList trim and the trailing comma.
        if (uiData == 255)
        {
            EmitArgumentList(data, pos, cutList);
            return;
        }

        // For count N this inserts N-1 semicolons, working from the newest offset backwards, so
        // that when offsets ascend, each insert shifts only text after the offsets still to be
        // used. Example: cutList [0,5,9,14] and N=3 gives semicolons at 14 and then at 9.
        for (iCutIndex = 1; iCutIndex < data[pos]; iCutIndex++)
        {
            iIndex = (int)cutList[cutList.Count - iCutIndex];
            formulaText.Insert(iIndex, ';');
        }

        // The first of the N operands is at index Count-N. With the example above, iOffset is 1,
        // so the symbol goes at offset 5.
        iOffset = cutList.Count - data[pos];
        // This holds only when the count byte is 0: the symbol then goes at the end of the text
        // and that end offset becomes a new operand start.
        if (iOffset >= cutList.Count)
        {
            iIndex = formulaText.Length;
            cutList.Add(iIndex);
        }
        else
            iIndex = (int)cutList[iOffset];

        // Each case inserts its symbol at the operand start, so it ends up in front of the joined
        // operands, not between them.
        switch (uiData)
        {
            case 0:
                formulaText.Insert(iIndex, "(");
                break;

            case 1:
                formulaText.Insert(iIndex, "+");
                break;

            case 4:
                formulaText.Insert(iIndex, "^");
                break;

            case 5:
                formulaText.Insert(iIndex, "&");
                break;

            case 6:
                formulaText.Insert(iIndex, "<");
                break;

            case 7:
                formulaText.Insert(iIndex, "<=");
                break;

            case 8:
                formulaText.Insert(iIndex, "><");
                break;

            case 9:
                formulaText.Insert(iIndex, ">");
                break;

            case 11:
                formulaText.Insert(iIndex, "=");
                break;

            case 12:
                formulaText.Insert(iIndex, "-");
                break;

            case 13:
                formulaText.Insert(iIndex, "%");
                break;

            // Ids that insert an empty string leave the text unchanged, but they still merge
            // offsets and append the comma below.
            case 14:
                formulaText.Insert(iIndex, "");
                break;

            case 28:
                formulaText.Insert(iIndex, "");
                break;

            case 29:
                formulaText.Insert(iIndex, "");
                break;

            case 36:
                formulaText.Insert(iIndex, "");
                break;

            case 37:
                formulaText.Insert(iIndex, "");
                break;

            case 46:
                formulaText.Insert(iIndex, "");
                break;

            case 49:
                formulaText.Insert(iIndex, "");
                break;

            case 50:
                formulaText.Insert(iIndex, "");
                break;

            case 51:
                formulaText.Insert(iIndex, "");
                break;

            case 52:
                formulaText.Insert(iIndex, "");
                break;

            case 56:
                formulaText.Insert(iIndex, "");
                break;

            case 57:
                formulaText.Insert(iIndex, "");
                break;

            case 59:
                formulaText.Insert(iIndex, "");
                break;

            case 62:
                formulaText.Insert(iIndex, "");
                break;

            case 64:
                formulaText.Insert(iIndex, "");
                break;

            case 70:
                formulaText.Insert(iIndex, "");
                break;

            case 78:
                formulaText.Insert(iIndex, "<>");
                break;

            case 82:
                formulaText.Insert(iIndex, "");
                break;

            case 100:
                formulaText.Insert(iIndex, "");
                break;

            case 101:
                formulaText.Insert(iIndex, "");
                break;

            case 102:
                formulaText.Insert(iIndex, "");
                break;

            case 109:
                formulaText.Insert(iIndex, "%");
                break;

            case 115:
                formulaText.Insert(iIndex, "");
                break;

            case 116:
                formulaText.Insert(iIndex, "");
                break;

            case 120:
                formulaText.Insert(iIndex, "");
                break;

            case 124:
                formulaText.Insert(iIndex, "");
                break;

            case 125:
                formulaText.Insert(iIndex, "%%");
                break;

            case 144:
                formulaText.Insert(iIndex, "");
                break;

            case 148:
                formulaText.Insert(iIndex, "");
                break;

            case 169:
                formulaText.Insert(iIndex, "");
                break;

            case 183:
                formulaText.Insert(iIndex, "");
                break;

            case 193:
                formulaText.Insert(iIndex, "");
                break;

            case 194:
                formulaText.Insert(iIndex, "");
                break;

            case 197:
                formulaText.Insert(iIndex, "");
                break;

            case 204:
                formulaText.Insert(iIndex, "");
                break;

            case 216:
                formulaText.Insert(iIndex, "");
                break;

            case 219:
                formulaText.Insert(iIndex, "");
                break;

            case 220:
                formulaText.Insert(iIndex, "");
                break;

            case 227:
                formulaText.Insert(iIndex, "");
                break;

            case 228:
                formulaText.Insert(iIndex, "");
                break;

            case 269:
                formulaText.Insert(iIndex, "");
                break;

            case 270:
                formulaText.Insert(iIndex, "");
                break;

            case 272:
                formulaText.Insert(iIndex, "");
                break;

            case 317:
                formulaText.Insert(iIndex, "");
                break;

            case 318:
                formulaText.Insert(iIndex, "");
                break;

            case 319:
                formulaText.Insert(iIndex, "");
                break;

            case 320:
                formulaText.Insert(iIndex, "");
                break;

            case 321:
                formulaText.Insert(iIndex, "");
                break;

            case 322:
                formulaText.Insert(iIndex, "");
                break;

            case 323:
                formulaText.Insert(iIndex, "");
                break;

            case 324:
                formulaText.Insert(iIndex, "");
                break;

            case 329:
                formulaText.Insert(iIndex, "");
                break;

            case 330:
                formulaText.Insert(iIndex, "");
                break;

            case 336:
                formulaText.Insert(iIndex, "");
                break;

            case 344:
                formulaText.Insert(iIndex, "");
                break;

            case 345:
                formulaText.Insert(iIndex, "");
                break;

            case 354:
                formulaText.Insert(iIndex, "");
                break;

            case 358:
                formulaText.Insert(iIndex, "");
                break;

            case 359:
                formulaText.Insert(iIndex, "");
                break;

            case 361:
                formulaText.Insert(iIndex, "");
                break;

            case 363:
                formulaText.Insert(iIndex, "");
                break;

            case 364:
                formulaText.Insert(iIndex, "");
                break;

            case 366:
                formulaText.Insert(iIndex, "");
                break;

            case 367:
                formulaText.Insert(iIndex, "");
                break;

            // Ids not listed above are looked up through FormulaToken3.akob.
            default:
                ptg = FormulaToken3.akob(uiData);
                // An unknown id returns here before the trim and the comma, so cutList keeps all N
                // offsets.
                if (ptg == null)
                    return;
                // Concatenating with an empty string turns akng into its string form for Insert.
                formulaText.Insert(iIndex, ptg.akng + "");
                break;
        }

        // This drops the N-1 newer offsets and keeps only the first operand's start, so the
        // combined result acts as a single operand for later tokens. In the example, removing two
        // entries from index 2 leaves [0,5].
        if ((data[pos] - 1) > 0)
            cutList.RemoveRange((cutList.Count - data[pos]) + 1, data[pos] - 1);
        // The comma always goes at the end of the text, not at iIndex, and marks the end of this
        // record's output.
        formulaText.Append(",");
    }

    #endregion
}
