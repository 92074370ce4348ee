/*
 * Builds byte arrays for one formula node and reports which operand kinds the result carries, as
 * an array of TokenKind6. EncodeTokens first checks the node's name. It then branches on
 * FormulaNodeType: arrays are flattened cell by cell into a buffer appended to the shared chunks
 * list, and literals and custom functions get short byte patterns passed to node.ᜀ. Other names
 * are looked up in a static function table, whose index picks a count rule and one of
 * WriteIndexRef, WriteShortRef or WriteTokenMarker. Both static tables are built lazily and shared
 * by every instance; names found in neither end at ParseTokens or EncodeCell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEncoder
{
    /// <summary>
    /// Shared by every FormulaEncoder and filled by the first Literal node that reaches
    /// EncodeTokens. It maps a name, compared after ToUpper, to a case number 0 to 11 in the
    /// literal switch. All twelve keys must be distinct, because Dictionary.Add throws
    /// ArgumentException on a repeated key and the table would then stay unbuilt.
    /// </summary>
    private static Dictionary<string, int> literalIndexes;
    /// <summary>
    /// Built by the first node that gets past the type switch and kept for later calls. It maps a
    /// name, matched exactly as given with no case change, to a case number 0 to 262 in the
    /// function switch. Moving a key's position changes which count rule, helper and number that
    /// name gets, so the Add order and the case labels must change together.
    /// </summary>
    private static Dictionary<string, int> functionIndexes;

    /// <summary>
    /// Returns the operand kinds for the node: usually one of the sprᷛ fields, but in two branches
    /// a fresh one-element array holding the kind that was passed in. The kind also picks the
    /// leading byte for arrays and custom functions, and it is forwarded to every helper. Every
    /// count violation, an Array node with an empty list and more than 254 custom-function items
    /// surface as FormulaException with ErrorCode2.ᜅ and Label, so one catch covers each rejected
    /// shape.
    /// </summary>
    private TokenKind6[] EncodeTokens(FormulaNode node, TokenKind6 kind, ParseOptions options)
    {
        string name = node.ᜀ();
        // A null name wins over every node type: even an Array or CustomFunction node takes this
        // early return, and neither static table is built or consulted. The ToUpper call in the
        // Literal branch relies on this check, since name is used there without another test.
        if (name == null)
        {
            // Passes the fixed ByteConstants.ByteValue22 array to node.ᜀ and reports sprᷛ.ᜈ,
            // without touching chunks or entryCount.
            node.ᜀ(ByteConstants.ByteValue22);
            return sprᷛ.ᜈ;
        }

        // Only three node types are handled here, and each of those branches returns or throws.
        // Identifier and Expression nodes are therefore the only ones that continue to the
        // function table below.
        switch (node.ᜄ())
        {
            case FormulaNodeType.Array:
            {
                // The list must hold at least one item. Only its first item is examined, and any
                // further items are ignored by this branch.
                if (node.ᜃ() == null || node.ᜃ().Count == 0)
                    throw new FormulaException(ErrorCode2.ᜅ, Label);
                // The first item is read as a plain object; only null and FormulaNode[][] are
                // treated specially below.
                object data = node.ᜃ()[0];
                // A null first item yields an empty array. The 8 zero bytes added to chunks read
                // as a column count and a row count of 0 in the same header layout the filled case
                // writes. entryCount grows by exactly those 8 bytes, so it stays equal to the
                // bytes added. The leading byte is 96 here, whatever kind was asked for.
                if (data == null)
                {
                    node.ᜀ(new byte[15]);
                    node.ᜁ()[0] = 96;
                    entryCount += 8;
                    chunks.Add(new byte[8]);
                    return sprᷛ.ᜉ;
                }
                // Any first item that is neither null nor a jagged FormulaNode array returns at
                // once, without passing bytes to node.ᜀ, adding a chunk or moving entryCount.
                if (!(data is FormulaNode[][]))
                    return sprᷛ.ᜉ;
                FormulaNode[][] rows = (FormulaNode[][])data;
                node.ᜀ(new byte[15]);
                // Value requests get 64. Reference and Array requests, and the None, Default and
                // Deferred aliases that share their numbers, get 96.
                if (kind == TokenKind6.Value)
                    node.ᜁ()[0] = 64;
                else
                    node.ᜁ()[0] = 96;
                // Holds each cell's byte array in row-major order, so the copy loop below can lay
                // them out after the header in the same order they were produced.
                ArrayList cellData = new ArrayList();
                // Starts at 8 for the two 4-byte counts at the front of the buffer. For 2 rows of
                // 3 cells whose byte arrays are 9 bytes each, size ends at 8 + 6 × 9 = 62.
                int size = 8;
                for (int row = 0; row < rows.Length; row++)
                {
                    for (int column = 0; column < rows[row].Length; column++)
                    {
                        FormulaNode cell = rows[row][column];
                        // WriteCellValue runs before cell.ᜁ() is read, so the array captured and
                        // measured is whatever the cell holds after that call; swapping these
                        // lines would record the earlier state. Rows may differ in length, and
                        // every cell of every row counts toward size.
                        WriteCellValue(cell);
                        cellData.Add(cell.ᜁ());
                        // The same captured arrays decide both this total and the offsets in the
                        // copy loop, so the two loops agree on layout.
                        size += cell.ᜁ().Length;
                    }
                }
                // Sized once from the totals above. The copy loop relies on size being 8 plus the
                // sum of the captured lengths; otherwise Array.Copy would run past the end.
                byte[] buffer = new byte[size];
                // The buffer goes into chunks before it is filled. The list keeps a reference to
                // the same array, so the copies below still land in the stored chunk.
                chunks.Add(buffer);
                entryCount += size;
                // The first count is the length of rows[0] only, so at least one row is required,
                // and a ragged array reports its first row's width. BitConverter uses the
                // machine's byte order. In the 2-by-3 example, bytes 0 to 3 hold 3 and bytes 4 to
                // 7 hold 2, least significant byte first on a little-endian machine.
                Array.Copy(BitConverter.GetBytes(rows[0].Length), 0, buffer, 0, 4);
                // The second count is the number of rows and, unlike the first, does not depend on
                // any row's contents.
                Array.Copy(BitConverter.GetBytes(rows.Length), 0, buffer, 4, 4);
                int offset = 8;
                // Cell arrays follow the header back to back, with no separators or per-cell
                // lengths. In the 9-byte example, offset walks 8, 17, 26 and so on, and ends at
                // 62, the buffer length.
                for (int i = 0; i < cellData.Count; i++)
                {
                    byte[] bytes = (byte[])cellData[i];
                    Array.Copy(bytes, 0, buffer, offset, bytes.Length);
                    offset += bytes.Length;
                }
                return sprᷛ.ᜉ;
            }
            case FormulaNodeType.Literal:
            {
                // The first Literal node to arrive builds the table, and every later call on any
                // instance reuses it.
                if (literalIndexes == null)
                {
                    // Capacity 12 equals the number of entries added, so the dictionary does not
                    // resize while it is filled.
                    Dictionary<string, int> table = new Dictionary<string, int>(12);
                    // This is the one key not produced by RecordTableEnumerator.b. It maps to
                    // index 0, which shares its encoding with index 1.
                    table.Add("", 0);
                    table.Add(RecordTableEnumerator.b("", 3), 1);
                    table.Add(RecordTableEnumerator.b("", 3), 2);
                    table.Add(RecordTableEnumerator.b("", 3), 3);
                    table.Add(RecordTableEnumerator.b("", 3), 4);
                    table.Add(RecordTableEnumerator.b("", 3), 5);
                    table.Add(RecordTableEnumerator.b("", 3), 6);
                    table.Add(RecordTableEnumerator.b("", 3), 7);
                    table.Add(RecordTableEnumerator.b("", 3), 8);
                    table.Add(RecordTableEnumerator.b("", 3), 9);
                    table.Add(RecordTableEnumerator.b("", 3), 10);
                    table.Add(RecordTableEnumerator.b("", 3), 11);
                    // The field is assigned only after all twelve Adds succeed. A failed build
                    // leaves it null, and the next Literal node tries again.
                    literalIndexes = table;
                }
                int literalIndex;
                // Lookup is on name.ToUpper(), which follows the current culture's casing rules,
                // so a key only matches if it is stored in the form ToUpper produces. A miss skips
                // the switch and falls through to EncodeCell.
                if (literalIndexes.TryGetValue(name.ToUpper(), out literalIndex))
                {
                    switch (literalIndex)
                    {
                        // Indexes 0 and 1 share one encoding: a 3-byte array whose first byte is
                        // 23, with the other two bytes left at 0 from allocation.
                        case 0:
                        case 1:
                            node.ᜀ(new byte[3]);
                            node.ᜁ()[0] = 23;
                            return sprᷛ.ᜇ;
                        // Indexes 2 to 8 all produce a 2-byte array starting with 28, and each
                        // returns sprᷛ.ᜇ. Only the second byte differs, rising 0, 7, 15, 23, 29,
                        // 36, 42 with the index.
                        case 2:
                            node.ᜀ(new byte[2]);
                            node.ᜁ()[0] = 28;
                            node.ᜁ()[1] = 0;
                            return sprᷛ.ᜇ;
                        case 3:
                            node.ᜀ(new byte[2]);
                            node.ᜁ()[0] = 28;
                            node.ᜁ()[1] = 7;
                            return sprᷛ.ᜇ;
                        case 4:
                            node.ᜀ(new byte[2]);
                            node.ᜁ()[0] = 28;
                            node.ᜁ()[1] = 15;
                            return sprᷛ.ᜇ;
                        case 5:
                            node.ᜀ(new byte[2]);
                            node.ᜁ()[0] = 28;
                            node.ᜁ()[1] = 23;
                            return sprᷛ.ᜇ;
                        case 6:
                            node.ᜀ(new byte[2]);
                            node.ᜁ()[0] = 28;
                            node.ᜁ()[1] = 29;
                            return sprᷛ.ᜇ;
                        case 7:
                            node.ᜀ(new byte[2]);
                            node.ᜁ()[0] = 28;
                            node.ᜁ()[1] = 36;
                            return sprᷛ.ᜇ;
                        case 8:
                            node.ᜀ(new byte[2]);
                            node.ᜁ()[0] = 28;
                            node.ᜁ()[1] = 42;
                            return sprᷛ.ᜇ;
                        // Indexes 9 and 10 start with 29 and differ in the second byte: 0 from
                        // allocation for 9 and 1 for 10. Unlike indexes 2 to 8, they return
                        // sprᷛ.ᜈ.
                        case 9:
                            node.ᜀ(new byte[2]);
                            node.ᜁ()[0] = 29;
                            return sprᷛ.ᜈ;
                        case 10:
                            node.ᜀ(new byte[2]);
                            node.ᜁ()[0] = 29;
                            node.ᜁ()[1] = 1;
                            return sprᷛ.ᜈ;
                        // Index 11 writes a single byte, 21, and returns a new array holding only
                        // the kind the caller passed, so the result follows the request rather
                        // than a fixed sprᷛ field.
                        case 11:
                            node.ᜀ(new byte[1]);
                            node.ᜁ()[0] = 21;
                            return new TokenKind6[] { kind };
                    }
                }
                // Unmatched literal names go to EncodeCell and report sprᷛ.ᜈ. The EncodeCell exit
                // at the end of the method reports sprᷛ.ᜇ instead, so the two exits differ in the
                // kinds they return.
                EncodeCell(node, kind);
                return sprᷛ.ᜈ;
            }
            case FormulaNodeType.CustomFunction:
            {
                // A null list counts as zero items, so a CustomFunction with no list still
                // encodes, with 1 in the count byte.
                int count = node.ᜃ() == null ? 0 : node.ᜃ().Count;
                // The limit comes from the byte cast below: 254 items store 255, while 255 items
                // would give (byte)256, which wraps to 0.
                if (count > 254)
                    throw new FormulaException(ErrorCode2.ᜅ, Label);
                node.ᜀ(new byte[4]);
                // The three leading values step by 32 in the enum's order: 34 for Reference, 66
                // for Value and 98 for Array. A kind value outside these three leaves byte 0 at 0.
                switch (kind)
                {
                    case TokenKind6.Reference:
                        node.ᜁ()[0] = 34;
                        break;
                    case TokenKind6.Value:
                        node.ᜁ()[0] = 66;
                        break;
                    case TokenKind6.Array:
                        node.ᜁ()[0] = 98;
                        break;
                }
                // Stores one more than the item count, so 3 items give 4. Byte 2 is fixed at 255,
                // and byte 3 stays 0 from allocation.
                node.ᜁ()[1] = (byte)(count + 1);
                node.ᜁ()[2] = 255;
                return sprᷛ.ᜈ;
            }
        }

        // Reached only by Identifier and Expression nodes whose name is not null; the first such
        // node builds the table for all instances.
        if (functionIndexes == null)
        {
            // Capacity 263 matches the 263 entries, numbered 0 to 262, that follow. A repeated key
            // from RecordTableEnumerator.b would make Add throw ArgumentException and leave the
            // field null.
            Dictionary<string, int> table = new Dictionary<string, int>(263);
            table.Add(RecordTableEnumerator.b("", 3), 0);
            table.Add(RecordTableEnumerator.b("", 3), 1);
            table.Add(RecordTableEnumerator.b("", 3), 2);
            table.Add(RecordTableEnumerator.b("", 3), 3);
            table.Add(RecordTableEnumerator.b("", 3), 4);
            table.Add(RecordTableEnumerator.b("", 3), 5);
            table.Add(RecordTableEnumerator.b("", 3), 6);
            table.Add(RecordTableEnumerator.b("", 3), 7);
            table.Add(RecordTableEnumerator.b("", 3), 8);
            table.Add(RecordTableEnumerator.b("", 3), 9);
            table.Add(RecordTableEnumerator.b("", 3), 10);
            table.Add(RecordTableEnumerator.b("", 3), 11);
            table.Add(RecordTableEnumerator.b("", 3), 12);
            table.Add(RecordTableEnumerator.b("", 3), 13);
            table.Add(RecordTableEnumerator.b("", 3), 14);
            table.Add(RecordTableEnumerator.b("", 3), 15);
            table.Add(RecordTableEnumerator.b("", 3), 16);
            table.Add(RecordTableEnumerator.b("", 3), 17);
            table.Add(RecordTableEnumerator.b("", 3), 18);
            table.Add(RecordTableEnumerator.b("", 3), 19);
            table.Add(RecordTableEnumerator.b("", 3), 20);
            table.Add(RecordTableEnumerator.b("", 3), 21);
            table.Add(RecordTableEnumerator.b("", 3), 22);
            table.Add(RecordTableEnumerator.b("", 3), 23);
            table.Add(RecordTableEnumerator.b("", 3), 24);
            table.Add(RecordTableEnumerator.b("", 3), 25);
            table.Add(RecordTableEnumerator.b("", 3), 26);
            table.Add(RecordTableEnumerator.b("", 3), 27);
            table.Add(RecordTableEnumerator.b("", 3), 28);
            table.Add(RecordTableEnumerator.b("", 3), 29);
            table.Add(RecordTableEnumerator.b("", 3), 30);
            table.Add(RecordTableEnumerator.b("", 3), 31);
            table.Add(RecordTableEnumerator.b("", 3), 32);
            table.Add(RecordTableEnumerator.b("", 3), 33);
            table.Add(RecordTableEnumerator.b("", 3), 34);
            table.Add(RecordTableEnumerator.b("", 3), 35);
            table.Add(RecordTableEnumerator.b("", 3), 36);
            table.Add(RecordTableEnumerator.b("", 3), 37);
            table.Add(RecordTableEnumerator.b("", 3), 38);
            table.Add(RecordTableEnumerator.b("", 3), 39);
            table.Add(RecordTableEnumerator.b("", 3), 40);
            table.Add(RecordTableEnumerator.b("", 3), 41);
            table.Add(RecordTableEnumerator.b("", 3), 42);
            table.Add(RecordTableEnumerator.b("", 3), 43);
            table.Add(RecordTableEnumerator.b("", 3), 44);
            table.Add(RecordTableEnumerator.b("", 3), 45);
            table.Add(RecordTableEnumerator.b("", 3), 46);
            table.Add(RecordTableEnumerator.b("", 3), 47);
            table.Add(RecordTableEnumerator.b("", 3), 48);
            table.Add(RecordTableEnumerator.b("", 3), 49);
            table.Add(RecordTableEnumerator.b("", 3), 50);
            table.Add(RecordTableEnumerator.b("", 3), 51);
            table.Add(RecordTableEnumerator.b("", 3), 52);
            table.Add(RecordTableEnumerator.b("", 3), 53);
            table.Add(RecordTableEnumerator.b("", 3), 54);
            table.Add(RecordTableEnumerator.b("", 3), 55);
            table.Add(RecordTableEnumerator.b("", 3), 56);
            table.Add(RecordTableEnumerator.b("", 3), 57);
            table.Add(RecordTableEnumerator.b("", 3), 58);
            table.Add(RecordTableEnumerator.b("", 3), 59);
            table.Add(RecordTableEnumerator.b("", 3), 60);
            table.Add(RecordTableEnumerator.b("", 3), 61);
            table.Add(RecordTableEnumerator.b("", 3), 62);
            table.Add(RecordTableEnumerator.b("", 3), 63);
            table.Add(RecordTableEnumerator.b("", 3), 64);
            table.Add(RecordTableEnumerator.b("", 3), 65);
            table.Add(RecordTableEnumerator.b("", 3), 66);
            table.Add(RecordTableEnumerator.b("", 3), 67);
            table.Add(RecordTableEnumerator.b("", 3), 68);
            table.Add(RecordTableEnumerator.b("", 3), 69);
            table.Add(RecordTableEnumerator.b("", 3), 70);
            table.Add(RecordTableEnumerator.b("", 3), 71);
            table.Add(RecordTableEnumerator.b("", 3), 72);
            table.Add(RecordTableEnumerator.b("", 3), 73);
            table.Add(RecordTableEnumerator.b("", 3), 74);
            table.Add(RecordTableEnumerator.b("", 3), 75);
            table.Add(RecordTableEnumerator.b("", 3), 76);
            table.Add(RecordTableEnumerator.b("", 3), 77);
            table.Add(RecordTableEnumerator.b("", 3), 78);
            table.Add(RecordTableEnumerator.b("", 3), 79);
            table.Add(RecordTableEnumerator.b("", 3), 80);
            table.Add(RecordTableEnumerator.b("", 3), 81);
            table.Add(RecordTableEnumerator.b("", 3), 82);
            table.Add(RecordTableEnumerator.b("", 3), 83);
            table.Add(RecordTableEnumerator.b("", 3), 84);
            table.Add(RecordTableEnumerator.b("", 3), 85);
            table.Add(RecordTableEnumerator.b("", 3), 86);
            table.Add(RecordTableEnumerator.b("", 3), 87);
            table.Add(RecordTableEnumerator.b("", 3), 88);
            table.Add(RecordTableEnumerator.b("", 3), 89);
            table.Add(RecordTableEnumerator.b("", 3), 90);
            table.Add(RecordTableEnumerator.b("", 3), 91);
            table.Add(RecordTableEnumerator.b("", 3), 92);
            table.Add(RecordTableEnumerator.b("", 3), 93);
            table.Add(RecordTableEnumerator.b("", 3), 94);
            table.Add(RecordTableEnumerator.b("", 3), 95);
            table.Add(RecordTableEnumerator.b("", 3), 96);
            table.Add(RecordTableEnumerator.b("", 3), 97);
            table.Add(RecordTableEnumerator.b("", 3), 98);
            table.Add(RecordTableEnumerator.b("", 3), 99);
            table.Add(RecordTableEnumerator.b("", 3), 100);
            table.Add(RecordTableEnumerator.b("", 3), 101);
            table.Add(RecordTableEnumerator.b("", 3), 102);
            table.Add(RecordTableEnumerator.b("", 3), 103);
            table.Add(RecordTableEnumerator.b("", 3), 104);
            table.Add(RecordTableEnumerator.b("", 3), 105);
            table.Add(RecordTableEnumerator.b("", 3), 106);
            table.Add(RecordTableEnumerator.b("", 3), 107);
            table.Add(RecordTableEnumerator.b("", 3), 108);
            table.Add(RecordTableEnumerator.b("", 3), 109);
            table.Add(RecordTableEnumerator.b("", 3), 110);
            table.Add(RecordTableEnumerator.b("", 3), 111);
            table.Add(RecordTableEnumerator.b("", 3), 112);
            table.Add(RecordTableEnumerator.b("", 3), 113);
            table.Add(RecordTableEnumerator.b("", 3), 114);
            table.Add(RecordTableEnumerator.b("", 3), 115);
            table.Add(RecordTableEnumerator.b("", 3), 116);
            table.Add(RecordTableEnumerator.b("", 3), 117);
            table.Add(RecordTableEnumerator.b("", 3), 118);
            table.Add(RecordTableEnumerator.b("", 3), 119);
            table.Add(RecordTableEnumerator.b("", 3), 120);
            table.Add(RecordTableEnumerator.b("", 3), 121);
            table.Add(RecordTableEnumerator.b("", 3), 122);
            table.Add(RecordTableEnumerator.b("", 3), 123);
            table.Add(RecordTableEnumerator.b("", 3), 124);
            table.Add(RecordTableEnumerator.b("", 3), 125);
            table.Add(RecordTableEnumerator.b("", 3), 126);
            table.Add(RecordTableEnumerator.b("", 3), 127);
            table.Add(RecordTableEnumerator.b("", 3), 128);
            table.Add(RecordTableEnumerator.b("", 3), 129);
            table.Add(RecordTableEnumerator.b("", 3), 130);
            table.Add(RecordTableEnumerator.b("", 3), 131);
            table.Add(RecordTableEnumerator.b("", 3), 132);
            table.Add(RecordTableEnumerator.b("", 3), 133);
            table.Add(RecordTableEnumerator.b("", 3), 134);
            table.Add(RecordTableEnumerator.b("", 3), 135);
            table.Add(RecordTableEnumerator.b("", 3), 136);
            table.Add(RecordTableEnumerator.b("", 3), 137);
            table.Add(RecordTableEnumerator.b("", 3), 138);
            table.Add(RecordTableEnumerator.b("", 3), 139);
            table.Add(RecordTableEnumerator.b("", 3), 140);
            table.Add(RecordTableEnumerator.b("", 3), 141);
            table.Add(RecordTableEnumerator.b("", 3), 142);
            table.Add(RecordTableEnumerator.b("", 3), 143);
            table.Add(RecordTableEnumerator.b("", 3), 144);
            table.Add(RecordTableEnumerator.b("", 3), 145);
            table.Add(RecordTableEnumerator.b("", 3), 146);
            table.Add(RecordTableEnumerator.b("", 3), 147);
            table.Add(RecordTableEnumerator.b("", 3), 148);
            table.Add(RecordTableEnumerator.b("", 3), 149);
            table.Add(RecordTableEnumerator.b("", 3), 150);
            table.Add(RecordTableEnumerator.b("", 3), 151);
            table.Add(RecordTableEnumerator.b("", 3), 152);
            table.Add(RecordTableEnumerator.b("", 3), 153);
            table.Add(RecordTableEnumerator.b("", 3), 154);
            table.Add(RecordTableEnumerator.b("", 3), 155);
            table.Add(RecordTableEnumerator.b("", 3), 156);
            table.Add(RecordTableEnumerator.b("", 3), 157);
            table.Add(RecordTableEnumerator.b("", 3), 158);
            table.Add(RecordTableEnumerator.b("", 3), 159);
            table.Add(RecordTableEnumerator.b("", 3), 160);
            table.Add(RecordTableEnumerator.b("", 3), 161);
            table.Add(RecordTableEnumerator.b("", 3), 162);
            table.Add(RecordTableEnumerator.b("", 3), 163);
            table.Add(RecordTableEnumerator.b("", 3), 164);
            table.Add(RecordTableEnumerator.b("", 3), 165);
            table.Add(RecordTableEnumerator.b("", 3), 166);
            table.Add(RecordTableEnumerator.b("", 3), 167);
            table.Add(RecordTableEnumerator.b("", 3), 168);
            table.Add(RecordTableEnumerator.b("", 3), 169);
            table.Add(RecordTableEnumerator.b("", 3), 170);
            table.Add(RecordTableEnumerator.b("", 3), 171);
            table.Add(RecordTableEnumerator.b("", 3), 172);
            table.Add(RecordTableEnumerator.b("", 3), 173);
            table.Add(RecordTableEnumerator.b("", 3), 174);
            table.Add(RecordTableEnumerator.b("", 3), 175);
            table.Add(RecordTableEnumerator.b("", 3), 176);
            table.Add(RecordTableEnumerator.b("", 3), 177);
            table.Add(RecordTableEnumerator.b("", 3), 178);
            table.Add(RecordTableEnumerator.b("", 3), 179);
            table.Add(RecordTableEnumerator.b("", 3), 180);
            table.Add(RecordTableEnumerator.b("", 3), 181);
            table.Add(RecordTableEnumerator.b("", 3), 182);
            table.Add(RecordTableEnumerator.b("", 3), 183);
            table.Add(RecordTableEnumerator.b("", 3), 184);
            table.Add(RecordTableEnumerator.b("", 3), 185);
            table.Add(RecordTableEnumerator.b("", 3), 186);
            table.Add(RecordTableEnumerator.b("", 3), 187);
            table.Add(RecordTableEnumerator.b("", 3), 188);
            table.Add(RecordTableEnumerator.b("", 3), 189);
            table.Add(RecordTableEnumerator.b("", 3), 190);
            table.Add(RecordTableEnumerator.b("", 3), 191);
            table.Add(RecordTableEnumerator.b("", 3), 192);
            table.Add(RecordTableEnumerator.b("", 3), 193);
            table.Add(RecordTableEnumerator.b("", 3), 194);
            table.Add(RecordTableEnumerator.b("", 3), 195);
            table.Add(RecordTableEnumerator.b("", 3), 196);
            table.Add(RecordTableEnumerator.b("", 3), 197);
            table.Add(RecordTableEnumerator.b("", 3), 198);
            table.Add(RecordTableEnumerator.b("", 3), 199);
            table.Add(RecordTableEnumerator.b("", 3), 200);
            table.Add(RecordTableEnumerator.b("", 3), 201);
            table.Add(RecordTableEnumerator.b("", 3), 202);
            table.Add(RecordTableEnumerator.b("", 3), 203);
            table.Add(RecordTableEnumerator.b("", 3), 204);
            table.Add(RecordTableEnumerator.b("", 3), 205);
            table.Add(RecordTableEnumerator.b("", 3), 206);
            table.Add(RecordTableEnumerator.b("", 3), 207);
            table.Add(RecordTableEnumerator.b("", 3), 208);
            table.Add(RecordTableEnumerator.b("", 3), 209);
            table.Add(RecordTableEnumerator.b("", 3), 210);
            table.Add(RecordTableEnumerator.b("", 3), 211);
            table.Add(RecordTableEnumerator.b("", 3), 212);
            table.Add(RecordTableEnumerator.b("", 3), 213);
            table.Add(RecordTableEnumerator.b("", 3), 214);
            table.Add(RecordTableEnumerator.b("", 3), 215);
            table.Add(RecordTableEnumerator.b("", 3), 216);
            table.Add(RecordTableEnumerator.b("", 3), 217);
            table.Add(RecordTableEnumerator.b("", 3), 218);
            table.Add(RecordTableEnumerator.b("", 3), 219);
            table.Add(RecordTableEnumerator.b("", 3), 220);
            table.Add(RecordTableEnumerator.b("", 3), 221);
            table.Add(RecordTableEnumerator.b("", 3), 222);
            table.Add(RecordTableEnumerator.b("", 3), 223);
            table.Add(RecordTableEnumerator.b("", 3), 224);
            table.Add(RecordTableEnumerator.b("", 3), 225);
            table.Add(RecordTableEnumerator.b("", 3), 226);
            table.Add(RecordTableEnumerator.b("", 3), 227);
            table.Add(RecordTableEnumerator.b("", 3), 228);
            table.Add(RecordTableEnumerator.b("", 3), 229);
            table.Add(RecordTableEnumerator.b("", 3), 230);
            table.Add(RecordTableEnumerator.b("", 3), 231);
            table.Add(RecordTableEnumerator.b("", 3), 232);
            table.Add(RecordTableEnumerator.b("", 3), 233);
            table.Add(RecordTableEnumerator.b("", 3), 234);
            table.Add(RecordTableEnumerator.b("", 3), 235);
            table.Add(RecordTableEnumerator.b("", 3), 236);
            table.Add(RecordTableEnumerator.b("", 3), 237);
            table.Add(RecordTableEnumerator.b("", 3), 238);
            table.Add(RecordTableEnumerator.b("", 3), 239);
            table.Add(RecordTableEnumerator.b("", 3), 240);
            table.Add(RecordTableEnumerator.b("", 3), 241);
            table.Add(RecordTableEnumerator.b("", 3), 242);
            table.Add(RecordTableEnumerator.b("", 3), 243);
            table.Add(RecordTableEnumerator.b("", 3), 244);
            table.Add(RecordTableEnumerator.b("", 3), 245);
            table.Add(RecordTableEnumerator.b("", 3), 246);
            table.Add(RecordTableEnumerator.b("", 3), 247);
            table.Add(RecordTableEnumerator.b("", 3), 248);
            table.Add(RecordTableEnumerator.b("", 3), 249);
            table.Add(RecordTableEnumerator.b("", 3), 250);
            table.Add(RecordTableEnumerator.b("", 3), 251);
            table.Add(RecordTableEnumerator.b("", 3), 252);
            table.Add(RecordTableEnumerator.b("", 3), 253);
            table.Add(RecordTableEnumerator.b("", 3), 254);
            table.Add(RecordTableEnumerator.b("", 3), 255);
            table.Add(RecordTableEnumerator.b("", 3), 256);
            table.Add(RecordTableEnumerator.b("", 3), 257);
            table.Add(RecordTableEnumerator.b("", 3), 258);
            table.Add(RecordTableEnumerator.b("", 3), 259);
            table.Add(RecordTableEnumerator.b("", 3), 260);
            table.Add(RecordTableEnumerator.b("", 3), 261);
            table.Add(RecordTableEnumerator.b("", 3), 262);
            // Assigned only after every entry is in, so no later call reads a half-filled table
            // through this field.
            functionIndexes = table;
        }

        int functionIndex;
        // Unlike the Literal branch, the name is looked up exactly as given, without ToUpper.
        // Names that differ only in case miss and fall to the end of the method.
        if (functionIndexes.TryGetValue(name, out functionIndex))
        {
            switch (functionIndex)
            {
                // Cases 0 to 16 use no helper: each passes one of the fixed ByteConstants arrays
                // to node.ᜀ and returns a sprᷛ field. Case 0 needs exactly two items in the ᜃ()
                // list and returns sprᷛ.ᜈ.
                case 0:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    node.ᜀ(ByteConstants.ByteValue15);
                    return sprᷛ.ᜈ;
                // Cases 1 and 2 accept one or two items and choose a different ByteConstants array
                // for each count. Zero items, more than two, or a null list throw before any array
                // is chosen.
                case 1:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0 || node.ᜃ().Count > 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    // Exactly one of the two following assignments runs, since the count was
                    // already limited to 1 or 2.
                    if (node.ᜃ().Count == 1)
                        node.ᜀ(ByteConstants.ByteValue18);
                    if (node.ᜃ().Count == 2)
                        node.ᜀ(ByteConstants.ByteValue3);
                    return sprᷛ.ᜇ;
                case 2:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0 || node.ᜃ().Count > 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    if (node.ᜃ().Count == 1)
                        node.ᜀ(ByteConstants.ByteValue19);
                    if (node.ᜃ().Count == 2)
                        node.ᜀ(ByteConstants.ByteValue4);
                    return sprᷛ.ᜇ;
                // Cases 3 to 6 each need exactly two items and return sprᷛ.ᜇ with their own
                // ByteConstants array. Case 0, with the same rule, returns sprᷛ.ᜈ instead, so the
                // returned field must be kept per case.
                case 3:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    node.ᜀ(ByteConstants.ByteValue5);
                    return sprᷛ.ᜇ;
                case 4:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    node.ᜀ(ByteConstants.ByteValue6);
                    return sprᷛ.ᜇ;
                case 5:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    node.ᜀ(ByteConstants.ByteValue7);
                    return sprᷛ.ᜇ;
                case 6:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    node.ᜀ(ByteConstants.ByteValue8);
                    return sprᷛ.ᜇ;
                // Cases 7 and 9 to 16 check no count at all, so a null or empty list is accepted
                // for them. Case 8, between them, still requires exactly two items.
                case 7:
                    node.ᜀ(ByteConstants.ByteValue16);
                    return sprᷛ.ᜈ;
                case 8:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    node.ᜀ(ByteConstants.ByteValue17);
                    return sprᷛ.ᜈ;
                case 9:
                    node.ᜀ(ByteConstants.ByteValue20);
                    return sprᷛ.ᜇ;
                // Case 10 is the one fixed-array case whose result is the caller's kind wrapped in
                // a new array, the same pattern as literal index 11.
                case 10:
                    node.ᜀ(ByteConstants.ByteValue21);
                    return new TokenKind6[] { kind };
                case 11:
                    node.ᜀ(ByteConstants.ByteValue9);
                    return sprᷛ.ᜇ;
                case 12:
                    node.ᜀ(ByteConstants.ByteValue11);
                    return sprᷛ.ᜇ;
                case 13:
                    node.ᜀ(ByteConstants.ByteValue10);
                    return sprᷛ.ᜇ;
                case 14:
                    node.ᜀ(ByteConstants.ByteValue12);
                    return sprᷛ.ᜇ;
                case 15:
                    node.ᜀ(ByteConstants.ByteValue13);
                    return sprᷛ.ᜇ;
                case 16:
                    node.ᜀ(ByteConstants.ByteValue14);
                    return sprᷛ.ᜇ;
                case 17:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    // From here on, each case applies its count rule and then hands the node, a
                    // case-specific number, the kind and the options to WriteIndexRef or
                    // WriteShortRef, returning that helper's result unchanged. In the plain cases,
                    // only the rule, the helper and the number differ. Cases 110, 170, 197 to 199
                    // and 225 add or change steps.
                    return WriteIndexRef(node, 24, kind, options);
                case 18:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 99, kind, options);
                case 19:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 233, kind, options);
                // Case 20 has no count rule and goes straight to WriteShortRef, so a null list
                // reaches the helper.
                case 20:
                    return WriteShortRef(node, 219, kind, options);
                case 21:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 214, kind, options);
                case 22:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 98, kind, options);
                case 23:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 232, kind, options);
                // The Count == 0 form demands at least one item with no upper bound. Cases 29 to
                // 31, 52, 53, 143 to 145, 150, 151, 171, 214 to 221, 225 and 226 use the same
                // open-ended rule.
                case 24:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 36, kind, options);
                case 25:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 18, kind, options);
                case 26:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 18, kind, options);
                case 27:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 97, kind, options);
                case 28:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 234, kind, options);
                case 29:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 269, kind, options);
                case 30:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 5, kind, options);
                case 31:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 361, kind, options);
                // Three to five items pass, so two or six throw. Cases 33, 97, 167, 170, 178 and
                // 185 share this range, each with its own number.
                case 32:
                    if (node.ᜃ() == null || node.ᜃ().Count < 3 || node.ᜃ().Count > 5)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 270, kind, options);
                case 33:
                    if (node.ᜃ() == null || node.ᜃ().Count < 3 || node.ᜃ().Count > 5)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 272, kind, options);
                case 34:
                    if (node.ᜃ() == null || node.ᜃ().Count != 4)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 273, kind, options);
                // One or two items pass, and zero or three throw. Cases 74, 106, 110, 115, 128,
                // 129, 134, 194 to 196, 247 and 258 apply the same limit in various spellings.
                case 35:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 1 && node.ᜃ().Count != 2))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 125, kind, options);
                case 36:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 288, kind, options);
                case 37:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 111, kind, options);
                case 38:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 274, kind, options);
                case 39:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 275, kind, options);
                case 40:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 306, kind, options);
                case 41:
                    if (node.ᜃ() == null || node.ᜃ().Count < 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 100, kind, options);
                case 42:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 162, kind, options);
                case 43:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 121, kind, options);
                // This form allows a null list as well as zero or one item; only two or more
                // throw. Case 200 uses the same rule.
                case 44:
                    if (node.ᜃ() != null && node.ᜃ().Count > 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 9, kind, options);
                case 45:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 77, kind, options);
                case 46:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 276, kind, options);
                case 47:
                    if (node.ᜃ() == null || node.ᜃ().Count < 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 336, kind, options);
                case 48:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 277, kind, options);
                case 49:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 307, kind, options);
                case 50:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 16, kind, options);
                case 51:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 230, kind, options);
                case 52:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 0, kind, options);
                case 53:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 169, kind, options);
                case 54:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 347, kind, options);
                case 55:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 346, kind, options);
                case 56:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 308, kind, options);
                case 57:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 278, kind, options);
                case 58:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 65, kind, options);
                case 59:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 351, kind, options);
                case 60:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 352, kind, options);
                case 61:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 140, kind, options);
                case 62:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 42, kind, options);
                // Two or three items pass. Cases 90, 91, 108, 140, 142, 189, 203, 204, 227 and 262
                // share this limit, as does case 174, which goes to WriteIndexRef instead.
                case 63:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 2 && node.ᜃ().Count != 3))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 220, kind, options);
                case 64:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 40, kind, options);
                case 65:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 199, kind, options);
                case 66:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 67, kind, options);
                case 67:
                    // Either four or five items pass, while three or six throw. Case 68 has the
                    // same rule with a different number.
                    if (node.ᜃ() == null || (node.ᜃ().Count != 4 && node.ᜃ().Count != 5))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 247, kind, options);
                case 68:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 4 && node.ᜃ().Count != 5))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 144, kind, options);
                case 69:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 235, kind, options);
                case 70:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 343, kind, options);
                // Only a null list is rejected here, so an empty list passes. Cases 101, 103, 126,
                // 156 and 209 share this rule.
                case 71:
                    if (node.ᜃ() == null)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 318, kind, options);
                case 72:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 44, kind, options);
                case 73:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 43, kind, options);
                case 74:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 1 && node.ᜃ().Count != 2))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 204, kind, options);
                case 75:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 189, kind, options);
                case 76:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 45, kind, options);
                case 77:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 195, kind, options);
                case 78:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 41, kind, options);
                case 79:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 47, kind, options);
                case 80:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 196, kind, options);
                case 81:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 261, kind, options);
                case 82:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 279, kind, options);
                case 83:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 117, kind, options);
                case 84:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 21, kind, options);
                case 85:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 280, kind, options);
                case 86:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 184, kind, options);
                // The reversed test accepts a null or empty list and throws once any item is
                // present, so the name must be used with no items. Cases 165, 177, 188, 241 and
                // 246 follow the same rule.
                case 87:
                    if (node.ᜃ() != null && node.ᜃ().Count != 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 35, kind, options);
                case 88:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 281, kind, options);
                case 89:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 282, kind, options);
                case 90:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 2 && node.ᜃ().Count != 3))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 124, kind, options);
                case 91:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 2 && node.ᜃ().Count != 3))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 205, kind, options);
                case 92:
                    // One to three items pass; this is the only case with that range.
                    if (node.ᜃ() == null || node.ᜃ().Count < 1 || node.ᜃ().Count > 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 14, kind, options);
                case 93:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 285, kind, options);
                case 94:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 309, kind, options);
                case 95:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 252, kind, options);
                case 96:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 310, kind, options);
                case 97:
                    if (node.ᜃ() == null || node.ᜃ().Count < 3 || node.ᜃ().Count > 5)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 57, kind, options);
                case 98:
                    if (node.ᜃ() == null || node.ᜃ().Count != 4)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 286, kind, options);
                case 99:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 287, kind, options);
                case 100:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 271, kind, options);
                case 101:
                    if (node.ᜃ() == null)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 319, kind, options);
                case 102:
                    if (node.ᜃ() == null || node.ᜃ().Count < 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 358, kind, options);
                case 103:
                    if (node.ᜃ() == null)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 320, kind, options);
                case 104:
                    // Three or four items pass. Cases 182, 223 and 257 share this limit.
                    if (node.ᜃ() == null || node.ᜃ().Count < 3 || node.ᜃ().Count > 4)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 101, kind, options);
                case 105:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 71, kind, options);
                case 106:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 2 && node.ᜃ().Count != 1))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 359, kind, options);
                case 107:
                    if (node.ᜃ() == null || node.ᜃ().Count != 4)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 289, kind, options);
                case 108:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 2 && node.ᜃ().Count != 3))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 1, kind, options);
                case 109:
                    // Two to four items pass; zero, one or five throw.
                    if (node.ᜃ() == null || node.ᜃ().Count < 2 || node.ᜃ().Count > 4)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 29, kind, options);
                case 110:
                {
                    if (node.ᜃ() == null || (node.ᜃ().Count != 1 && node.ᜃ().Count != 2))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    // The helper runs before hasExternalRef is set, so if WriteShortRef throws,
                    // the flag keeps its earlier value. This method only ever sets the flag to
                    // true.
                    TokenKind6[] result = WriteShortRef(node, 148, kind, options);
                    hasExternalRef = true;
                    return result;
                }
                case 111:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 244, kind, options);
                case 112:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 25, kind, options);
                case 113:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 311, kind, options);
                case 114:
                    // Four to six items pass; case 181 uses the same range.
                    if (node.ᜃ() == null || node.ᜃ().Count < 4 || node.ᜃ().Count > 6)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 167, kind, options);
                case 115:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 1 && node.ᜃ().Count != 2))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 62, kind, options);
                case 116:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 129, kind, options);
                case 117:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 126, kind, options);
                case 118:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 198, kind, options);
                case 119:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 3, kind, options);
                case 120:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 2, kind, options);
                case 121:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 190, kind, options);
                case 122:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 128, kind, options);
                case 123:
                    if (node.ᜃ() == null || node.ᜃ().Count != 4)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 350, kind, options);
                case 124:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 105, kind, options);
                case 125:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 127, kind, options);
                case 126:
                    if (node.ᜃ() == null)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 322, kind, options);
                case 127:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 325, kind, options);
                case 128:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 1 && node.ᜃ().Count != 2))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 115, kind, options);
                case 129:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 1 && node.ᜃ().Count != 2))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 208, kind, options);
                case 130:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 32, kind, options);
                case 131:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 211, kind, options);
                case 132:
                    // One to four items pass. Cases 138 and 243 apply the same range, with the
                    // bounds written in other orders.
                    if (node.ᜃ() == null || node.ᜃ().Count == 0 || node.ᜃ().Count > 4)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 49, kind, options);
                // Cases 133, 158 and 159 skip the count check entirely and pass even a null list
                // to WriteIndexRef.
                case 133:
                    return WriteIndexRef(node, 22, kind, options);
                case 134:
                    if (node.ᜃ() == null || node.ᜃ().Count < 1 || node.ᜃ().Count > 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 109, kind, options);
                case 135:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 23, kind, options);
                case 136:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 290, kind, options);
                case 137:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 291, kind, options);
                case 138:
                    if (node.ᜃ() == null || node.ᜃ().Count > 4 || node.ᜃ().Count < 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 51, kind, options);
                case 139:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 292, kind, options);
                case 140:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 2 && node.ᜃ().Count != 3))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 28, kind, options);
                case 141:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 112, kind, options);
                case 142:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 2 && node.ᜃ().Count != 3))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 64, kind, options);
                case 143:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 7, kind, options);
                case 144:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 362, kind, options);
                case 145:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 227, kind, options);
                case 146:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    // Cases 146 and 147, like case 25, require exactly one item yet call
                    // WriteShortRef, so the choice of helper does not follow from whether the
                    // count is fixed.
                    return WriteShortRef(node, 163, kind, options);
                case 147:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 164, kind, options);
                case 148:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 31, kind, options);
                case 149:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 210, kind, options);
                case 150:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 6, kind, options);
                case 151:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 363, kind, options);
                case 152:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 72, kind, options);
                case 153:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 61, kind, options);
                case 154:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 165, kind, options);
                case 155:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 39, kind, options);
                case 156:
                    if (node.ᜃ() == null)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 330, kind, options);
                case 157:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 68, kind, options);
                case 158:
                    return WriteIndexRef(node, 131, kind, options);
                case 159:
                    return WriteIndexRef(node, 10, kind, options);
                case 160:
                    if (node.ᜃ() == null || node.ᜃ().Count != 4)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 293, kind, options);
                case 161:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 294, kind, options);
                case 162:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 295, kind, options);
                case 163:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 296, kind, options);
                case 164:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 38, kind, options);
                case 165:
                    if (node.ᜃ() != null && node.ᜃ().Count != 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 74, kind, options);
                case 166:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 353, kind, options);
                case 167:
                    if (node.ᜃ() == null || node.ᜃ().Count < 3 || node.ᜃ().Count > 5)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 58, kind, options);
                case 168:
                    if (node.ᜃ() == null || node.ᜃ().Count < 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 11, kind, options);
                case 169:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 298, kind, options);
                case 170:
                {
                    // Case 170 follows the same steps as case 110: the count is checked,
                    // WriteShortRef runs, and only a successful return sets hasExternalRef.
                    if (node.ᜃ() == null || node.ᜃ().Count < 3 || node.ᜃ().Count > 5)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    TokenKind6[] result = WriteShortRef(node, 78, kind, options);
                    hasExternalRef = true;
                    return result;
                }
                case 171:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 37, kind, options);
                case 172:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 312, kind, options);
                case 173:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 328, kind, options);
                case 174:
                    // Case 174 allows two or three items yet uses WriteIndexRef.
                    if (node.ᜃ() == null || node.ᜃ().Count < 2 || node.ᜃ().Count > 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 329, kind, options);
                case 175:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 299, kind, options);
                case 176:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 360, kind, options);
                case 177:
                    if (node.ᜃ() != null && node.ᜃ().Count != 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 19, kind, options);
                case 178:
                    if (node.ᜃ() == null || node.ᜃ().Count < 3 || node.ᜃ().Count > 5)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 59, kind, options);
                case 179:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 300, kind, options);
                case 180:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 337, kind, options);
                case 181:
                    if (node.ᜃ() == null || node.ᜃ().Count < 4 || node.ᜃ().Count > 6)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 168, kind, options);
                case 182:
                    if (node.ᜃ() == null || node.ᜃ().Count < 3 || node.ᜃ().Count > 4)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 317, kind, options);
                case 183:
                    if (node.ᜃ() == null || node.ᜃ().Count < 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 183, kind, options);
                case 184:
                    // A null list or exactly one item passes, while an empty list or more than one
                    // throws; no other case uses this rule.
                    if (node.ᜃ() != null && node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 114, kind, options);
                case 185:
                    if (node.ᜃ() == null || node.ᜃ().Count < 3 || node.ᜃ().Count > 5)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 56, kind, options);
                case 186:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 327, kind, options);
                case 187:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 342, kind, options);
                case 188:
                    if (node.ᜃ() != null && node.ᜃ().Count != 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 63, kind, options);
                case 189:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 2 && node.ᜃ().Count != 3))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 216, kind, options);
                case 190:
                    if (node.ᜃ() == null || node.ᜃ().Count < 3 || node.ᜃ().Count > 6)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 60, kind, options);
                case 191:
                    if (node.ᜃ() == null || node.ᜃ().Count != 4)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 119, kind, options);
                case 192:
                    if (node.ᜃ() == null || node.ᜃ().Count != 4)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 207, kind, options);
                case 193:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 30, kind, options);
                case 194:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 1 && node.ᜃ().Count != 2))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 116, kind, options);
                case 195:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 1 && node.ᜃ().Count != 2))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 209, kind, options);
                case 196:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 1 && node.ᜃ().Count != 2))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 354, kind, options);
                case 197:
                    if (node.ᜃ() == null)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    // With exactly one item, a new Literal node built from RecordTableEnumerator.b
                    // is passed to node.ᜁ before the count is tested again. The check below passes
                    // only if that call has grown the list to two. If it does, the added item
                    // stays on the node after this method returns, and a later pass over the same
                    // node finds two items. Cases 198 and 199 repeat these steps.
                    if (node.ᜃ().Count == 1)
                    {
                        FormulaNode defaultArgument = new FormulaNode();
                        defaultArgument.ᜁ(RecordTableEnumerator.b("", 3));
                        defaultArgument.ᜀ(FormulaNodeType.Literal);
                        node.ᜁ(defaultArgument);
                    }
                    // Zero items, or three or more, throw here. Two items pass straight through
                    // without a default being added.
                    if (node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 27, kind, options);
                case 198:
                    if (node.ᜃ() == null)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    if (node.ᜃ().Count == 1)
                    {
                        FormulaNode defaultArgument = new FormulaNode();
                        defaultArgument.ᜁ(RecordTableEnumerator.b("", 3));
                        defaultArgument.ᜀ(FormulaNodeType.Literal);
                        node.ᜁ(defaultArgument);
                    }
                    if (node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 213, kind, options);
                case 199:
                    if (node.ᜃ() == null)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    if (node.ᜃ().Count == 1)
                    {
                        FormulaNode defaultArgument = new FormulaNode();
                        defaultArgument.ᜁ(RecordTableEnumerator.b("", 3));
                        defaultArgument.ᜀ(FormulaNodeType.Literal);
                        node.ᜁ(defaultArgument);
                    }
                    if (node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 212, kind, options);
                case 200:
                    if (node.ᜃ() != null && node.ᜃ().Count > 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 8, kind, options);
                case 201:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 76, kind, options);
                case 202:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 313, kind, options);
                case 203:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 2 && node.ᜃ().Count != 3))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 82, kind, options);
                case 204:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 2 && node.ᜃ().Count != 3))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 206, kind, options);
                case 205:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 73, kind, options);
                case 206:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 26, kind, options);
                case 207:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 15, kind, options);
                case 208:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 229, kind, options);
                case 209:
                    if (node.ᜃ() == null)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 323, kind, options);
                case 210:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 142, kind, options);
                case 211:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 326, kind, options);
                case 212:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 20, kind, options);
                case 213:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 297, kind, options);
                // Three table indexes map to the same number and rule, so three names share one
                // encoding. Cases 218 to 220 do the same with 193.
                case 214:
                case 215:
                case 216:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 12, kind, options);
                case 217:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 366, kind, options);
                case 218:
                case 219:
                case 220:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 193, kind, options);
                case 221:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 364, kind, options);
                case 222:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 314, kind, options);
                case 223:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 3 && node.ᜃ().Count != 4))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 120, kind, options);
                case 224:
                    // At least two items with no upper bound; cases 102 and 168 share this rule.
                    if (node.ᜃ() == null || node.ᜃ().Count < 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 344, kind, options);
                case 225:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    // Case 225 uses WriteTokenMarker, which takes only the node and the kind;
                    // options are not passed on.
                    return WriteTokenMarker(node, kind);
                case 226:
                    if (node.ᜃ() == null || node.ᜃ().Count == 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 228, kind, options);
                case 227:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 2 && node.ᜃ().Count != 3))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 345, kind, options);
                case 228:
                    // A null list and up to 30 items pass; 31 or more throw.
                    if (node.ᜃ() != null && node.ᜃ().Count > 30)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 321, kind, options);
                case 229:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 304, kind, options);
                case 230:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 305, kind, options);
                case 231:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 303, kind, options);
                case 232:
                    if (node.ᜃ() == null || node.ᜃ().Count != 4)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 143, kind, options);
                case 233:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 130, kind, options);
                case 234:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 17, kind, options);
                case 235:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 231, kind, options);
                case 236:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 301, kind, options);
                case 237:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 48, kind, options);
                case 238:
                    if (node.ᜃ() == null || node.ᜃ().Count != 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 66, kind, options);
                case 239:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 141, kind, options);
                case 240:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 332, kind, options);
                case 241:
                    if (node.ᜃ() != null && node.ᜃ().Count != 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 221, kind, options);
                case 242:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 83, kind, options);
                case 243:
                    if (node.ᜃ() == null || node.ᜃ().Count < 1 || node.ᜃ().Count > 4)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 50, kind, options);
                case 244:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 118, kind, options);
                case 245:
                    if (node.ᜃ() == null || node.ᜃ().Count != 2)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 331, kind, options);
                case 246:
                    if (node.ᜃ() != null && node.ᜃ().Count != 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 34, kind, options);
                case 247:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 1 && node.ᜃ().Count != 2))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 197, kind, options);
                case 248:
                    if (node.ᜃ() == null || node.ᜃ().Count != 4)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 316, kind, options);
                case 249:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 86, kind, options);
                case 250:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 113, kind, options);
                case 251:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 33, kind, options);
                case 252:
                    // Count <= 0 rejects an empty list, as the Count == 0 tests elsewhere do.
                    // Cases 252 to 256 all require at least one item.
                    if (node.ᜃ() == null || node.ᜃ().Count <= 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 46, kind, options);
                case 253:
                    if (node.ᜃ() == null || node.ᜃ().Count <= 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 367, kind, options);
                case 254:
                    if (node.ᜃ() == null || node.ᜃ().Count <= 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 194, kind, options);
                case 255:
                    if (node.ᜃ() == null || node.ᜃ().Count <= 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 365, kind, options);
                case 256:
                    if (node.ᜃ() == null || node.ᜃ().Count <= 0)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 222, kind, options);
                case 257:
                    if (node.ᜃ() == null || node.ᜃ().Count < 3 || node.ᜃ().Count > 4)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 102, kind, options);
                case 258:
                    if (node.ᜃ() == null || (node.ᜃ().Count != 1 && node.ᜃ().Count != 2))
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 70, kind, options);
                case 259:
                    // Case 259 requires exactly four items yet calls WriteShortRef.
                    if (node.ᜃ() == null || node.ᜃ().Count != 4)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteShortRef(node, 302, kind, options);
                case 260:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 215, kind, options);
                case 261:
                    if (node.ᜃ() == null || node.ᜃ().Count != 1)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    return WriteIndexRef(node, 69, kind, options);
                case 262:
                    if (node.ᜃ() == null || node.ᜃ().Count < 2 || node.ᜃ().Count > 3)
                        throw new FormulaException(ErrorCode2.ᜅ, Label);
                    // Case 262 is the last index the table holds, and each index from 0 to 262 has
                    // a case in this switch.
                    return WriteShortRef(node, 324, kind, options);
            }
        }

        // Expression nodes whose name is not in the function table are handed to ParseTokens with
        // the same kind and options.
        if (node.ᜄ() == FormulaNodeType.Expression || node.ᜄ() == FormulaNodeType.CustomFunction)
        {
            return ParseTokens(node, kind, options);
        }
        // Identifier nodes whose name is found in neither table end here, after EncodeCell, with
        // sprᷛ.ᜇ.
        EncodeCell(node, kind);
        return sprᷛ.ᜇ;
    }
}
