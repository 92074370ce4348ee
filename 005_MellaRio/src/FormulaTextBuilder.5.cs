/*
 * Rebuilds formula text from a token stream by treating positions as a stack of start offsets, one
 * for each operand already written to formulaText. Each call reads one 16-bit token id. Depending
 * on the id, it pushes a new operand start, inserts text before the last operand, or joins the
 * last two, three or four operands into one: commas go between them, text goes before the first,
 * and their stack entries collapse to one. Ids outside the listed groups are looked up through
 * FormulaToken4.akor, whose akny gives the operand count and aknw the prefix.
 */
using System;
using System.Collections;

internal partial class FormulaTextBuilder
{
    private void WriteFormulaTokens(byte[] data, int offset, ArrayList positions)
    {
        // BitConverter reads the id in machine byte order, so data must hold at least two bytes
        // from offset.
        ushort tokenId = BitConverter.ToUInt16(data, offset);
        string text = "";
        int a = 0;
        int operands = 0;
        bool keepPosition = false;
        switch (tokenId)
        {
            case 2:
            case 3:
            case 15:
            case 16:
            case 17:
            case 18:
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 32:
            case 33:
            case 38:
            case 67:
            case 68:
            case 69:
            case 71:
            case 72:
            case 73:
            case 75:
            case 76:
            case 77:
            case 83:
            case 98:
            case 99:
            case 105:
            case 111:
            case 112:
            case 113:
            case 114:
            case 118:
            case 121:
            case 126:
            case 127:
            case 128:
            case 129:
            case 130:
            case 131:
            case 140:
            case 141:
            case 163:
            case 164:
            case 184:
            case 190:
            case 198:
            case 214:
            case 215:
            case 229:
            case 230:
            case 231:
            case 232:
            case 233:
            case 234:
            case 279:
            case 283:
            case 284:
            case 294:
            case 296:
            case 298:
            case 342:
            case 343:
            case 347:
                // Prefix-style ids put text in front of the most recent operand. That operand's
                // start does not move, so positions is left unchanged.
                a = (int)positions[positions.Count - 1];
                formulaText.Insert(a, text);
                break;
            case 10:
            case 19:
            case 34:
            case 35:
            case 63:
            case 74:
            case 221:
                // The current end is pushed before writing, so the new entry marks where this
                // operand begins.
                positions.Add(formulaText.Length);
                formulaText.Append(text);
                break;
            case 27:
            case 30:
            case 39:
            case 48:
            case 97:
            case 117:
            case 165:
            case 212:
            case 213:
            case 274:
            case 275:
            case 276:
            case 299:
            case 303:
            case 304:
            case 305:
            case 306:
            case 307:
            case 308:
            case 312:
            case 313:
            case 314:
            case 315:
            case 326:
            case 327:
            case 328:
            case 331:
            case 332:
            case 346:
                // operands is how many stack entries the shared join below consumes, and
                // keepPosition asks it to rewrite the remaining top entry afterwards.
                operands = 2;
                keepPosition = true;
                break;
            case 252:
            case 285:
            case 288:
            case 310:
            case 311:
            case 325:
            case 337:
                // These ids join two operands like the group above but leave the top entry as the
                // removal left it.
                operands = 2;
                break;
            case 40:
            case 41:
            case 42:
            case 44:
            case 45:
            case 47:
            case 65:
            case 66:
            case 142:
            case 189:
            case 195:
            case 196:
            case 199:
            case 235:
            case 277:
            case 278:
            case 295:
            case 297:
            case 300:
            case 301:
            case 309:
                operands = 3;
                keepPosition = true;
                break;
            case 31:
            case 43:
            case 280:
            case 281:
            case 282:
            case 287:
            case 290:
            case 291:
            case 292:
                operands = 3;
                break;
            case 119:
            case 143:
            case 273:
            case 302:
            case 316:
                operands = 4;
                keepPosition = true;
                break;
            case 286:
            case 289:
            case 293:
                operands = 4;
                break;
            case 351:
                // These ids hand off to ApplyStringRanges with counts 3 and 1, passing positions
                // along so that it can change the stack there.
                ApplyStringRanges(text, 3, positions);
                break;
            case 352:
                ApplyStringRanges(text, 1, positions);
                break;
            default:
                FormulaToken4 token = FormulaToken4.akor((int)tokenId);
                // An unknown id, or fewer recorded operands than akny, ends the call early and
                // skips the final Append.
                if (token == null || positions.Count < token.akny)
                {
                    return;
                }
                // This is the same comma join as the shared path, with akny as the count.
                for (int i = 1; i < token.akny; i++)
                {
                    a = (int)positions[positions.Count - i];
                    formulaText.Insert(a, ',');
                }
                a = (int)positions[positions.Count - token.akny];
                formulaText.Insert(a, token.aknw + text);
                if (token.akny > 1)
                {
                    positions.RemoveRange(positions.Count - token.akny + 1, token.akny - 1);
                }
                if (positions.Count > 0)
                {
                    // Unlike the grouped path, the top entry here is always set to the first
                    // joined operand's start.
                    positions[positions.Count - 1] = a;
                }
                break;
        }
        if (operands > 0)
        {
            // With too few operands recorded, nothing is inserted or appended.
            if (positions.Count < operands)
            {
                return;
            }
            // Commas go in from the last operand's start backwards. Each insert only shifts text
            // after it, so earlier offsets stay valid. Example: with positions [0,5,9] and
            // operands 3, a comma goes in at 9, then at 5, then text goes in at 0.
            for (int i = 1; i < operands; i++)
            {
                a = (int)positions[positions.Count - i];
                formulaText.Insert(a, ',');
            }
            a = (int)positions[positions.Count - operands];
            formulaText.Insert(a, text);
            // Only the first joined entry is kept, so the combined text counts as one operand from
            // then on, and [0,5,9] becomes [0].
            positions.RemoveRange(positions.Count - operands + 1, operands - 1);
            if (keepPosition && positions.Count > 0)
            {
                positions[positions.Count - 1] = a;
            }
        }
        // This runs for every id that did not return early, including the operand-start group,
        // which therefore appends text a second time.
        formulaText.Append(text);
    }
}
