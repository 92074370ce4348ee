/*
 * Compiles a parsed formula node held in a ByteWriter3 into encoded bytes and returns the result
 * formats as a CellFormat8 array. CompileTokens dispatches on the node kind. Array constants are
 * laid out as a header followed by each element's bytes, identifiers are looked up in a lazily
 * built constant table, user functions get a fixed four-byte record, and every other kind goes to
 * CompileFunction. CompileFunction looks the name up in a lazily built function table, checks the
 * argument count for that index and passes the node to EncodeCellReference or EncodeCellIndex with
 * a per-function number. Names missing from either table fall back to WriteValue or
 * EncodeArguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellReferenceParser
{
    /// <summary>
    /// Passed as the second argument to every RecordTableEnumerator.b call in this class part, so a
    /// change here reaches all of them at once: both lookup tables and the argument text built in
    /// AddDefaultArgument.
    /// </summary>
    private const int StringKey = 9;

    /// <summary>
    /// Entry point for one node. A node with no text gets TokenCodes.asvg and ParsedToken.ajkt
    /// without its kind being looked at. Otherwise the kind from qqt() picks one of four compilers,
    /// and that compiler's result is returned unchanged. The format argument is forwarded to every
    /// compiler, but flags reach only CompileFunction.
    /// </summary>
    private CellFormat8[] CompileTokens(ByteWriter3 token, CellFormat8 format, CalcFlags flags)
    {
        // The text read here is what CompileNamedConstant and CompileFunction later use as their
        // lookup key.
        string text = token.qqp();
        // The null check comes before the switch, so a null text never reaches ToUpper or
        // Dictionary.TryGetValue, which would both throw on null.
        if (text == null)
        {
            // A node without text gets the fixed TokenCodes.asvg array and is not dispatched by
            // kind.
            token.qqp(TokenCodes.asvg);
            return ParsedToken.ajkt;
        }

        // ArrayConstant, Identifier and UserFunction are routed explicitly; every other kind,
        // Expression included, is treated as a named function call.
        switch (token.qqt())
        {
            case NodeKind.ArrayConstant:
                return CompileArrayConstant(token, format);
            case NodeKind.Identifier:
                return CompileNamedConstant(token, text, format);
            case NodeKind.UserFunction:
                return CompileUserFunction(token, format);
            default:
                return CompileFunction(token, text, format, flags);
        }
    }

    /// <summary>
    /// Requires at least one entry in the argument list, and the first entry is the payload. A null
    /// payload yields a 15-byte token with first byte 96 plus an 8-byte all-zero block. A
    /// ByteWriter3[][] payload yields a 15-byte token whose first byte depends on format, plus a
    /// block of 8 header bytes followed by all element bytes. Any other payload type returns
    /// ParsedToken.ajku without writing anything.
    /// </summary>
    private CellFormat8[] CompileArrayConstant(ByteWriter3 token, CellFormat8 format)
    {
        // A null list and an empty list both throw the argument-count exception; the null test
        // runs first so Count is never read on null.
        if (token.qqs() == null || token.qqs().Count == 0)
            throw CreateArgumentCountException();

        // Only the first argument entry is used; any further entries are ignored here.
        object data = token.qqs()[0];
        // With no payload the token still gets its 15 bytes and an 8-byte block is queued, so lsm
        // and lsn change in the same way as in the array path below.
        if (data == null)
        {
            token.qqp(new byte[15]);
            token.qqq()[0] = 96;
            // lsm is raised by exactly the length of the block added to lsn on the next line; both
            // paths in this method keep that pairing.
            lsm += 8;
            lsn.Add(new byte[8]);
            return ParsedToken.ajku;
        }

        // The as cast gives null for any other type instead of throwing, which sends such payloads
        // to the early return with the token untouched.
        ByteWriter3[][] rows = data as ByteWriter3[][];
        if (rows == null)
            return ParsedToken.ajku;

        // The array path writes the token's 15 bytes before building the block; only byte 0 is set
        // in this method, so the other 14 stay zero here.
        token.qqp(new byte[15]);
        // Only CellFormat8.Value gets 64; Reference, Array and any other format get 96, the same
        // byte as the null-payload path.
        if (format != CellFormat8.Value)
            token.qqq()[0] = 96;
        else
            token.qqq()[0] = 64;

        // Element byte arrays are gathered first so the total size is known before the block is
        // allocated. The nested loops visit rows in order and each row left to right, which fixes
        // the element order in the block.
        ArrayList chunks = new ArrayList();
        // Starts at 8 for the two four-byte counts written at the front of the block.
        int size = 8;
        for (int row = 0; row < rows.Length; row++)
        {
            for (int column = 0; column < rows[row].Length; column++)
            {
                ByteWriter3 item = rows[row][column];
                // lsv runs on each element before its bytes are read, so the length counted and
                // the array stored are those present after that call.
                lsv(item);
                chunks.Add(item.qqq());
                // Example: two rows of three elements whose byte arrays are each 9 long give size
                // 8 + 6 × 9 = 62.
                size += item.qqq().Length;
            }
        }

        // The block is registered in lsn and counted into lsm before it is filled; since arrays
        // are references, the copies below still land in the registered block.
        byte[] buffer = new byte[size];
        lsn.Add(buffer);
        lsm += size;
        // Bytes 0 to 3 hold the element count of the first row and bytes 4 to 7 the number of
        // rows, each a 32-bit int in the platform's byte order from BitConverter. In the
        // two-by-three example they hold 3 and 2. Only the first row's length is written.
        Array.Copy(BitConverter.GetBytes(rows[0].Length), 0, buffer, 0, 4);
        Array.Copy(BitConverter.GetBytes(rows.Length), 0, buffer, 4, 4);
        // Element bytes follow the header back to back with no separators or per-element lengths;
        // in the example they occupy offsets 8 to 61.
        int offset = 8;
        for (int index = 0; index < chunks.Count; index++)
        {
            byte[] chunk = (byte[])chunks[index];
            // Each chunk is copied whole at the running offset, which equals size once the loop
            // ends.
            Array.Copy(chunk, 0, buffer, offset, chunk.Length);
            offset += chunk.Length;
        }
        // The array path, the null path and the unrecognised-payload path all return the same
        // ParsedToken.ajku value.
        return ParsedToken.ajku;
    }

    /// <summary>
    /// Upper-cases the identifier text and matches it against the constant table. Unknown names are
    /// written as a plain value through WriteValue. Known ids 0 to 11 each write a short fixed byte
    /// array into the token. Ids 0 to 8 return ParsedToken.ajks, ids 9 and 10 return
    /// ParsedToken.ajkt, and id 11 returns a one-element array holding the caller's format.
    /// </summary>
    private CellFormat8[] CompileNamedConstant(ByteWriter3 token, string text, CellFormat8 format)
    {
        // Lookup uses the upper-cased text, so the same name in any letter case finds the same
        // entry; ToUpper without arguments follows the current culture's casing rules.
        string upper = text.ToUpper();
        // The table is built on the first identifier lookup, stored in LookupTables.bart and
        // reused by later calls.
        if (LookupTables.bart == null)
            LookupTables.bart = CreateConstantTable();

        int id;
        // A name absent from the table is not an error: it falls through to WriteValue with the
        // caller's format.
        if (!LookupTables.bart.TryGetValue(upper, out id))
        {
            WriteValue(token, format);
            return ParsedToken.ajkt;
        }

        switch (id)
        {
            // Ids 0 and 1 share one encoding, a three-byte array starting with 23 whose other two
            // bytes stay zero.
            case 0:
            case 1:
                token.qqp(new byte[3]);
                token.qqq()[0] = 23;
                return ParsedToken.ajks;
            // Ids 2 to 8 each pass a distinct code byte to WriteErrorConstant, which builds a
            // two-byte array; all of them return ParsedToken.ajks.
            case 2:
                return WriteErrorConstant(token, 0);
            case 3:
                return WriteErrorConstant(token, 7);
            case 4:
                return WriteErrorConstant(token, 15);
            case 5:
                return WriteErrorConstant(token, 23);
            case 6:
                return WriteErrorConstant(token, 29);
            case 7:
                return WriteErrorConstant(token, 36);
            case 8:
                return WriteErrorConstant(token, 42);
            // Ids 9 and 10 produce the same two-byte shape starting with 29 and differ only in the
            // second byte, 0 for id 9 and 1 for id 10.
            case 9:
                token.qqp(new byte[2]);
                token.qqq()[0] = 29;
                return ParsedToken.ajkt;
            case 10:
                token.qqp(new byte[2]);
                token.qqq()[0] = 29;
                token.qqq()[1] = 1;
                return ParsedToken.ajkt;
            // Id 11 is the only case whose result follows the caller: it returns a new one-element
            // array holding format rather than a shared ParsedToken value.
            case 11:
                token.qqp(new byte[1]);
                token.qqq()[0] = 21;
                return new CellFormat8[] { format };
            // The constant table built in this class holds only ids 0 to 11; any other id would be
            // written like an unknown name.
            default:
                WriteValue(token, format);
                return ParsedToken.ajkt;
        }
    }

    /// <summary>
    /// Writes a two-byte array of 28 followed by the given code, so code 7 gives the bytes 28, 7.
    /// Being static, it touches only the token and none of the parser's fields.
    /// </summary>
    private static CellFormat8[] WriteErrorConstant(ByteWriter3 token, byte code)
    {
        token.qqp(new byte[2]);
        token.qqq()[0] = 28;
        token.qqq()[1] = code;
        return ParsedToken.ajks;
    }

    /// <summary>
    /// Encodes a user-function call as a four-byte array: byte 0 chosen by format, byte 1 the
    /// argument count plus one, byte 2 set to 255 and byte 3 left zero. A missing argument list
    /// counts as zero arguments.
    /// </summary>
    private CellFormat8[] CompileUserFunction(ByteWriter3 token, CellFormat8 format)
    {
        int argumentCount = token.qqs() == null ? 0 : token.qqs().Count;
        // 254 is the highest count that still fits once one is added: 254 gives byte 1 = 255,
        // while 255 would give 256, which the byte cast would turn into 0.
        if (argumentCount > 254)
            throw CreateArgumentCountException();

        token.qqp(new byte[4]);
        // Reference gives 34, Value 66 and Array 98; any other format matches no case and leaves
        // byte 0 at zero from the fresh array.
        switch (format)
        {
            case CellFormat8.Reference:
                token.qqq()[0] = 34;
                break;
            case CellFormat8.Value:
                token.qqq()[0] = 66;
                break;
            case CellFormat8.Array:
                token.qqq()[0] = 98;
                break;
        }
        // With no argument list this byte is 1; with three arguments it is 4.
        token.qqq()[1] = (byte)(argumentCount + 1);
        token.qqq()[2] = 255;
        return ParsedToken.ajkt;
    }

    /// <summary>
    /// Fallback for names the function table does not know and for indexes the switch does not
    /// list. Expression and UserFunction nodes have their arguments encoded through
    /// EncodeArguments, and its result is returned. Any other kind is written as a plain value and
    /// returns ParsedToken.ajks.
    /// </summary>
    private CellFormat8[] CompileUnknownFunction(ByteWriter3 token, CellFormat8 format, CalcFlags flags)
    {
        // Expression nodes are tested first, so they reach EncodeArguments before the kind test
        // below could send them to WriteValue.
        if (token.qqt() == NodeKind.Expression)
            return EncodeArguments(token, format, flags);
        if (token.qqt() != NodeKind.UserFunction)
        {
            WriteValue(token, format);
            return ParsedToken.ajks;
        }
        return EncodeArguments(token, format, flags);
    }

    /// <summary>
    /// Every arity failure in this class part goes through here, so all of them raise
    /// FormulaException with ErrorCode3.InvalidArgumentCount and the same ErrorMessage.
    /// </summary>
    private FormulaException CreateArgumentCountException()
    {
        return new FormulaException(ErrorCode3.InvalidArgumentCount, ErrorMessage);
    }

    /// <summary>
    /// Checks that the node has an argument list and that its size lies in min to max inclusive. A
    /// null list throws even when min is 0, so callers using 0 as the lower bound still need the
    /// list to exist and only allow it to be empty.
    /// </summary>
    private void RequireArguments(ByteWriter3 token, int min, int max)
    {
        if (token.qqs() == null)
            throw CreateArgumentCountException();
        int count = token.qqs().Count;
        if (count < min || count > max)
            throw CreateArgumentCountException();
    }

    /// <summary>
    /// Same bounds check as RequireArguments, except that a null list passes; only a list that
    /// exists is held to min and max. With bounds 0, 0 it accepts a null or empty list and rejects
    /// any argument; with 1, 1 it accepts null or exactly one argument but not an empty list.
    /// </summary>
    private void RequireOptionalArguments(ByteWriter3 token, int min, int max)
    {
        if (token.qqs() == null)
            return;
        int count = token.qqs().Count;
        if (count < min || count > max)
            throw CreateArgumentCountException();
    }

    /// <summary>
    /// Supplies a missing second argument. A one-argument call gets an extra identifier node
    /// appended, with text from RecordTableEnumerator.b, and then the call must have exactly two
    /// arguments. Traced: one argument becomes two and passes, two pass unchanged, zero or three or
    /// more throw, and a null list throws before anything is added.
    /// </summary>
    private void AddDefaultArgument(ByteWriter3 token)
    {
        if (token.qqs() == null)
            throw CreateArgumentCountException();
        if (token.qqs().Count == 1)
        {
            // The new node is marked NodeKind.Identifier through qqp, the kind that CompileTokens
            // sends to CompileNamedConstant.
            ByteWriter3 argument = new ByteWriter3();
            argument.qqq(RecordTableEnumerator.b("", StringKey));
            argument.qqp(NodeKind.Identifier);
            token.qqq(argument);
        }
        // Runs after the append, so a one-argument call is checked in its two-argument form.
        RequireArguments(token, 2, 2);
    }

    /// <summary>
    /// Looks the name up exactly as given, without the upper-casing that CompileNamedConstant
    /// applies, and switches on its table index. Most cases first check the argument count and then
    /// either write a fixed TokenCodes array and return a ParsedToken value, or pass the node to
    /// EncodeCellReference or EncodeCellIndex with a per-function number and return its result.
    /// Unlisted indexes and names the table lacks both go to CompileUnknownFunction.
    /// </summary>
    private CellFormat8[] CompileFunction(ByteWriter3 token, string text, CellFormat8 format, CalcFlags flags)
    {
        // Built once on first call and reused; this table and the constant table are each built
        // independently on their own first use.
        if (LookupTables.baru == null)
            LookupTables.baru = CreateFunctionTable();

        int index;
        // The default Dictionary comparer is ordinal and case-sensitive, so a name that differs
        // from a table entry only in letter case is not found here and goes to
        // CompileUnknownFunction.
        if (!LookupTables.baru.TryGetValue(text, out index))
            return CompileUnknownFunction(token, format, flags);

        // Upper bound for calls taking any number of arguments from the given minimum; no list
        // holds more than int.MaxValue entries, so count > Many is never true.
        const int Many = int.MaxValue;
        switch (index)
        {
            // Case 0 accepts exactly two arguments and writes the fixed TokenCodes.asvt array.
            case 0:
                RequireArguments(token, 2, 2);
                token.qqp(TokenCodes.asvt);
                return ParsedToken.ajkt;
            // Cases 1 and 2 choose between two encodings by argument count; RequireArguments has
            // already limited the count to one or two, so exactly one of the two writes runs.
            case 1:
                RequireArguments(token, 1, 2);
                // One argument selects TokenCodes.asvc and two select TokenCodes.asvh; case 2 does
                // the same with asvd and asvi.
                if (token.qqs().Count == 1)
                    token.qqp(TokenCodes.asvc);
                if (token.qqs().Count == 2)
                    token.qqp(TokenCodes.asvh);
                return ParsedToken.ajks;
            case 2:
                RequireArguments(token, 1, 2);
                if (token.qqs().Count == 1)
                    token.qqp(TokenCodes.asvd);
                if (token.qqs().Count == 2)
                    token.qqp(TokenCodes.asvi);
                return ParsedToken.ajks;
            // Cases 3 to 6 differ only in the TokenCodes array written; each needs exactly two
            // arguments and returns ParsedToken.ajks.
            case 3:
                RequireArguments(token, 2, 2);
                token.qqp(TokenCodes.asvj);
                return ParsedToken.ajks;
            case 4:
                RequireArguments(token, 2, 2);
                token.qqp(TokenCodes.asvk);
                return ParsedToken.ajks;
            case 5:
                RequireArguments(token, 2, 2);
                token.qqp(TokenCodes.asvl);
                return ParsedToken.ajks;
            case 6:
                RequireArguments(token, 2, 2);
                token.qqp(TokenCodes.asvm);
                return ParsedToken.ajks;
            // Case 7, and cases 9 to 16 below, write their arrays with no argument-count check, so
            // any number of arguments, or none, is accepted.
            case 7:
                token.qqp(TokenCodes.asvu);
                return ParsedToken.ajkt;
            // Case 8 checks for two arguments like cases 3 to 6 but returns ParsedToken.ajkt
            // instead of ParsedToken.ajks.
            case 8:
                RequireArguments(token, 2, 2);
                token.qqp(TokenCodes.asvv);
                return ParsedToken.ajkt;
            case 9:
                token.qqp(TokenCodes.asve);
                return ParsedToken.ajks;
            // Case 10 is the one fixed-array case whose result carries the caller's format in a
            // new one-element array.
            case 10:
                token.qqp(TokenCodes.asvf);
                return new CellFormat8[] { format };
            case 11:
                token.qqp(TokenCodes.asvn);
                return ParsedToken.ajks;
            case 12:
                token.qqp(TokenCodes.asvp);
                return ParsedToken.ajks;
            case 13:
                token.qqp(TokenCodes.asvo);
                return ParsedToken.ajks;
            case 14:
                token.qqp(TokenCodes.asvq);
                return ParsedToken.ajks;
            case 15:
                token.qqp(TokenCodes.asvr);
                return ParsedToken.ajks;
            case 16:
                token.qqp(TokenCodes.asvs);
                return ParsedToken.ajks;
            // From here on each case pairs an arity rule with a number for EncodeCellReference or
            // EncodeCellIndex. Cases using EncodeCellReference mostly have a fixed arity where min
            // equals max, while most ranges and open upper bounds use EncodeCellIndex; the pairing
            // is set case by case and is not enforced here.
            case 17: RequireArguments(token, 1, 1); return EncodeCellReference(token, 24, format, flags);
            case 18: RequireArguments(token, 1, 1); return EncodeCellReference(token, 99, format, flags);
            case 19: RequireArguments(token, 1, 1); return EncodeCellReference(token, 233, format, flags);
            // Case 20 calls EncodeCellIndex without any argument-count check, unlike its
            // neighbours.
            case 20: return EncodeCellIndex(token, 219, format, flags);
            case 21: RequireArguments(token, 1, 1); return EncodeCellReference(token, 214, format, flags);
            case 22: RequireArguments(token, 1, 1); return EncodeCellReference(token, 98, format, flags);
            case 23: RequireArguments(token, 1, 1); return EncodeCellReference(token, 232, format, flags);
            // Case 24 needs at least one argument and has no upper limit; every case with Many as
            // its maximum reads the same way.
            case 24: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 36, format, flags);
            // Cases 25 and 26 pass the same number, 18, to different encoders, so the number alone
            // does not identify the function: index 25 uses EncodeCellIndex and index 26
            // EncodeCellReference.
            case 25: RequireArguments(token, 1, 1); return EncodeCellIndex(token, 18, format, flags);
            case 26: RequireArguments(token, 1, 1); return EncodeCellReference(token, 18, format, flags);
            case 27: RequireArguments(token, 2, 2); return EncodeCellReference(token, 97, format, flags);
            case 28: RequireArguments(token, 1, 1); return EncodeCellReference(token, 234, format, flags);
            case 29: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 269, format, flags);
            case 30: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 5, format, flags);
            case 31: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 361, format, flags);
            case 32: RequireArguments(token, 3, 5); return EncodeCellIndex(token, 270, format, flags);
            case 33: RequireArguments(token, 3, 5); return EncodeCellIndex(token, 272, format, flags);
            case 34: RequireArguments(token, 4, 4); return EncodeCellReference(token, 273, format, flags);
            case 35: RequireArguments(token, 1, 2); return EncodeCellIndex(token, 125, format, flags);
            case 36: RequireArguments(token, 2, 2); return EncodeCellReference(token, 288, format, flags);
            case 37: RequireArguments(token, 1, 1); return EncodeCellReference(token, 111, format, flags);
            case 38: RequireArguments(token, 2, 2); return EncodeCellReference(token, 274, format, flags);
            case 39: RequireArguments(token, 2, 2); return EncodeCellReference(token, 275, format, flags);
            case 40: RequireArguments(token, 2, 2); return EncodeCellReference(token, 306, format, flags);
            case 41: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 100, format, flags);
            case 42: RequireArguments(token, 1, 1); return EncodeCellReference(token, 162, format, flags);
            case 43: RequireArguments(token, 1, 1); return EncodeCellReference(token, 121, format, flags);
            // Cases 44 and 200 use RequireOptionalArguments with bounds 0 and 1, so a missing list
            // or a list with at most one argument is accepted.
            case 44: RequireOptionalArguments(token, 0, 1); return EncodeCellIndex(token, 9, format, flags);
            case 45: RequireArguments(token, 1, 1); return EncodeCellReference(token, 77, format, flags);
            case 46: RequireArguments(token, 2, 2); return EncodeCellReference(token, 276, format, flags);
            case 47: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 336, format, flags);
            case 48: RequireArguments(token, 3, 3); return EncodeCellReference(token, 277, format, flags);
            case 49: RequireArguments(token, 2, 2); return EncodeCellReference(token, 307, format, flags);
            case 50: RequireArguments(token, 1, 1); return EncodeCellReference(token, 16, format, flags);
            case 51: RequireArguments(token, 1, 1); return EncodeCellReference(token, 230, format, flags);
            case 52: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 0, format, flags);
            case 53: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 169, format, flags);
            case 54: RequireArguments(token, 1, 1); return EncodeCellReference(token, 347, format, flags);
            case 55: RequireArguments(token, 2, 2); return EncodeCellReference(token, 346, format, flags);
            case 56: RequireArguments(token, 2, 2); return EncodeCellReference(token, 308, format, flags);
            case 57: RequireArguments(token, 3, 3); return EncodeCellReference(token, 278, format, flags);
            case 58: RequireArguments(token, 3, 3); return EncodeCellReference(token, 65, format, flags);
            case 59: RequireArguments(token, 3, 3); return EncodeCellReference(token, 351, format, flags);
            case 60: RequireArguments(token, 1, 1); return EncodeCellReference(token, 352, format, flags);
            case 61: RequireArguments(token, 1, 1); return EncodeCellReference(token, 140, format, flags);
            case 62: RequireArguments(token, 3, 3); return EncodeCellReference(token, 42, format, flags);
            case 63: RequireArguments(token, 2, 3); return EncodeCellIndex(token, 220, format, flags);
            case 64: RequireArguments(token, 3, 3); return EncodeCellReference(token, 40, format, flags);
            case 65: RequireArguments(token, 3, 3); return EncodeCellReference(token, 199, format, flags);
            case 66: RequireArguments(token, 1, 1); return EncodeCellReference(token, 67, format, flags);
            case 67: RequireArguments(token, 4, 5); return EncodeCellIndex(token, 247, format, flags);
            case 68: RequireArguments(token, 4, 5); return EncodeCellIndex(token, 144, format, flags);
            case 69: RequireArguments(token, 3, 3); return EncodeCellReference(token, 235, format, flags);
            case 70: RequireArguments(token, 1, 1); return EncodeCellReference(token, 343, format, flags);
            // Case 71 takes zero or more arguments but, through RequireArguments, still throws
            // when the list itself is null; cases 101, 103, 126, 156 and 209 behave the same way.
            case 71: RequireArguments(token, 0, Many); return EncodeCellIndex(token, 318, format, flags);
            case 72: RequireArguments(token, 3, 3); return EncodeCellReference(token, 44, format, flags);
            case 73: RequireArguments(token, 3, 3); return EncodeCellReference(token, 43, format, flags);
            case 74: RequireArguments(token, 1, 2); return EncodeCellIndex(token, 204, format, flags);
            case 75: RequireArguments(token, 3, 3); return EncodeCellReference(token, 189, format, flags);
            case 76: RequireArguments(token, 3, 3); return EncodeCellReference(token, 45, format, flags);
            case 77: RequireArguments(token, 3, 3); return EncodeCellReference(token, 195, format, flags);
            case 78: RequireArguments(token, 3, 3); return EncodeCellReference(token, 41, format, flags);
            case 79: RequireArguments(token, 3, 3); return EncodeCellReference(token, 47, format, flags);
            case 80: RequireArguments(token, 3, 3); return EncodeCellReference(token, 196, format, flags);
            case 81: RequireArguments(token, 1, 1); return EncodeCellReference(token, 261, format, flags);
            case 82: RequireArguments(token, 1, 1); return EncodeCellReference(token, 279, format, flags);
            case 83: RequireArguments(token, 2, 2); return EncodeCellReference(token, 117, format, flags);
            case 84: RequireArguments(token, 1, 1); return EncodeCellReference(token, 21, format, flags);
            case 85: RequireArguments(token, 3, 3); return EncodeCellReference(token, 280, format, flags);
            case 86: RequireArguments(token, 1, 1); return EncodeCellReference(token, 184, format, flags);
            // RequireOptionalArguments with 0, 0 accepts only a null or empty list; cases 165,
            // 177, 188, 241 and 246 use the same rule.
            case 87: RequireOptionalArguments(token, 0, 0); return EncodeCellReference(token, 35, format, flags);
            case 88: RequireArguments(token, 3, 3); return EncodeCellReference(token, 281, format, flags);
            case 89: RequireArguments(token, 3, 3); return EncodeCellReference(token, 282, format, flags);
            case 90: RequireArguments(token, 2, 3); return EncodeCellIndex(token, 124, format, flags);
            case 91: RequireArguments(token, 2, 3); return EncodeCellIndex(token, 205, format, flags);
            case 92: RequireArguments(token, 1, 3); return EncodeCellIndex(token, 14, format, flags);
            case 93: RequireArguments(token, 2, 2); return EncodeCellReference(token, 285, format, flags);
            case 94: RequireArguments(token, 3, 3); return EncodeCellReference(token, 309, format, flags);
            case 95: RequireArguments(token, 2, 2); return EncodeCellReference(token, 252, format, flags);
            case 96: RequireArguments(token, 2, 2); return EncodeCellReference(token, 310, format, flags);
            case 97: RequireArguments(token, 3, 5); return EncodeCellIndex(token, 57, format, flags);
            case 98: RequireArguments(token, 4, 4); return EncodeCellReference(token, 286, format, flags);
            case 99: RequireArguments(token, 3, 3); return EncodeCellReference(token, 287, format, flags);
            case 100: RequireArguments(token, 1, 1); return EncodeCellReference(token, 271, format, flags);
            case 101: RequireArguments(token, 0, Many); return EncodeCellIndex(token, 319, format, flags);
            case 102: RequireArguments(token, 2, Many); return EncodeCellIndex(token, 358, format, flags);
            case 103: RequireArguments(token, 0, Many); return EncodeCellIndex(token, 320, format, flags);
            case 104: RequireArguments(token, 3, 4); return EncodeCellIndex(token, 101, format, flags);
            case 105: RequireArguments(token, 1, 1); return EncodeCellReference(token, 71, format, flags);
            case 106: RequireArguments(token, 1, 2); return EncodeCellIndex(token, 359, format, flags);
            case 107: RequireArguments(token, 4, 4); return EncodeCellReference(token, 289, format, flags);
            case 108: RequireArguments(token, 2, 3); return EncodeCellIndex(token, 1, format, flags);
            case 109: RequireArguments(token, 2, 4); return EncodeCellIndex(token, 29, format, flags);
            // Cases 110 and 170 also set isExternal, and only after EncodeCellIndex has returned,
            // so if encoding throws the flag keeps its earlier value.
            case 110:
            {
                RequireArguments(token, 1, 2);
                CellFormat8[] result = EncodeCellIndex(token, 148, format, flags);
                isExternal = true;
                return result;
            }
            case 111: RequireArguments(token, 1, 1); return EncodeCellIndex(token, 244, format, flags);
            case 112: RequireArguments(token, 1, 1); return EncodeCellReference(token, 25, format, flags);
            case 113: RequireArguments(token, 2, 2); return EncodeCellReference(token, 311, format, flags);
            case 114: RequireArguments(token, 4, 6); return EncodeCellIndex(token, 167, format, flags);
            case 115: RequireArguments(token, 1, 2); return EncodeCellIndex(token, 62, format, flags);
            case 116: RequireArguments(token, 1, 1); return EncodeCellReference(token, 129, format, flags);
            case 117: RequireArguments(token, 1, 1); return EncodeCellReference(token, 126, format, flags);
            case 118: RequireArguments(token, 1, 1); return EncodeCellReference(token, 198, format, flags);
            case 119: RequireArguments(token, 1, 1); return EncodeCellReference(token, 3, format, flags);
            case 120: RequireArguments(token, 1, 1); return EncodeCellReference(token, 2, format, flags);
            case 121: RequireArguments(token, 1, 1); return EncodeCellReference(token, 190, format, flags);
            case 122: RequireArguments(token, 1, 1); return EncodeCellReference(token, 128, format, flags);
            case 123: RequireArguments(token, 4, 4); return EncodeCellReference(token, 350, format, flags);
            case 124: RequireArguments(token, 1, 1); return EncodeCellReference(token, 105, format, flags);
            case 125: RequireArguments(token, 1, 1); return EncodeCellReference(token, 127, format, flags);
            case 126: RequireArguments(token, 0, Many); return EncodeCellIndex(token, 322, format, flags);
            case 127: RequireArguments(token, 2, 2); return EncodeCellReference(token, 325, format, flags);
            case 128: RequireArguments(token, 1, 2); return EncodeCellIndex(token, 115, format, flags);
            case 129: RequireArguments(token, 1, 2); return EncodeCellIndex(token, 208, format, flags);
            case 130: RequireArguments(token, 1, 1); return EncodeCellReference(token, 32, format, flags);
            case 131: RequireArguments(token, 1, 1); return EncodeCellReference(token, 211, format, flags);
            case 132: RequireArguments(token, 1, 4); return EncodeCellIndex(token, 49, format, flags);
            // Cases 133, 158 and 159 encode with no argument-count check.
            case 133: return EncodeCellReference(token, 22, format, flags);
            case 134: RequireArguments(token, 1, 2); return EncodeCellIndex(token, 109, format, flags);
            case 135: RequireArguments(token, 1, 1); return EncodeCellReference(token, 23, format, flags);
            case 136: RequireArguments(token, 3, 3); return EncodeCellReference(token, 290, format, flags);
            case 137: RequireArguments(token, 3, 3); return EncodeCellReference(token, 291, format, flags);
            case 138: RequireArguments(token, 1, 4); return EncodeCellIndex(token, 51, format, flags);
            case 139: RequireArguments(token, 3, 3); return EncodeCellReference(token, 292, format, flags);
            case 140: RequireArguments(token, 2, 3); return EncodeCellIndex(token, 28, format, flags);
            case 141: RequireArguments(token, 1, 1); return EncodeCellReference(token, 112, format, flags);
            case 142: RequireArguments(token, 2, 3); return EncodeCellIndex(token, 64, format, flags);
            case 143: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 7, format, flags);
            case 144: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 362, format, flags);
            case 145: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 227, format, flags);
            case 146: RequireArguments(token, 1, 1); return EncodeCellIndex(token, 163, format, flags);
            case 147: RequireArguments(token, 1, 1); return EncodeCellIndex(token, 164, format, flags);
            case 148: RequireArguments(token, 3, 3); return EncodeCellReference(token, 31, format, flags);
            case 149: RequireArguments(token, 3, 3); return EncodeCellReference(token, 210, format, flags);
            case 150: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 6, format, flags);
            case 151: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 363, format, flags);
            case 152: RequireArguments(token, 1, 1); return EncodeCellReference(token, 72, format, flags);
            case 153: RequireArguments(token, 3, 3); return EncodeCellReference(token, 61, format, flags);
            case 154: RequireArguments(token, 2, 2); return EncodeCellReference(token, 165, format, flags);
            case 155: RequireArguments(token, 2, 2); return EncodeCellReference(token, 39, format, flags);
            case 156: RequireArguments(token, 0, Many); return EncodeCellIndex(token, 330, format, flags);
            case 157: RequireArguments(token, 1, 1); return EncodeCellReference(token, 68, format, flags);
            case 158: return EncodeCellReference(token, 131, format, flags);
            case 159: return EncodeCellReference(token, 10, format, flags);
            case 160: RequireArguments(token, 4, 4); return EncodeCellReference(token, 293, format, flags);
            case 161: RequireArguments(token, 1, 1); return EncodeCellReference(token, 294, format, flags);
            case 162: RequireArguments(token, 3, 3); return EncodeCellReference(token, 295, format, flags);
            case 163: RequireArguments(token, 1, 1); return EncodeCellReference(token, 296, format, flags);
            case 164: RequireArguments(token, 1, 1); return EncodeCellReference(token, 38, format, flags);
            case 165: RequireOptionalArguments(token, 0, 0); return EncodeCellReference(token, 74, format, flags);
            case 166: RequireArguments(token, 2, 2); return EncodeCellReference(token, 353, format, flags);
            case 167: RequireArguments(token, 3, 5); return EncodeCellIndex(token, 58, format, flags);
            case 168: RequireArguments(token, 2, Many); return EncodeCellIndex(token, 11, format, flags);
            case 169: RequireArguments(token, 1, 1); return EncodeCellReference(token, 298, format, flags);
            case 170:
            {
                RequireArguments(token, 3, 5);
                CellFormat8[] result = EncodeCellIndex(token, 78, format, flags);
                isExternal = true;
                return result;
            }
            case 171: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 37, format, flags);
            case 172: RequireArguments(token, 2, 2); return EncodeCellReference(token, 312, format, flags);
            case 173: RequireArguments(token, 2, 2); return EncodeCellReference(token, 328, format, flags);
            case 174: RequireArguments(token, 2, 3); return EncodeCellReference(token, 329, format, flags);
            case 175: RequireArguments(token, 2, 2); return EncodeCellReference(token, 299, format, flags);
            case 176: RequireArguments(token, 1, 1); return EncodeCellReference(token, 360, format, flags);
            case 177: RequireOptionalArguments(token, 0, 0); return EncodeCellReference(token, 19, format, flags);
            case 178: RequireArguments(token, 3, 5); return EncodeCellIndex(token, 59, format, flags);
            case 179: RequireArguments(token, 3, 3); return EncodeCellReference(token, 300, format, flags);
            case 180: RequireArguments(token, 2, 2); return EncodeCellReference(token, 337, format, flags);
            case 181: RequireArguments(token, 4, 6); return EncodeCellIndex(token, 168, format, flags);
            case 182: RequireArguments(token, 3, 4); return EncodeCellIndex(token, 317, format, flags);
            case 183: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 183, format, flags);
            // Case 184 accepts a null list or exactly one argument; an empty list fails because 0
            // is below the minimum.
            case 184: RequireOptionalArguments(token, 1, 1); return EncodeCellReference(token, 114, format, flags);
            case 185: RequireArguments(token, 3, 5); return EncodeCellIndex(token, 56, format, flags);
            case 186: RequireArguments(token, 2, 2); return EncodeCellReference(token, 327, format, flags);
            case 187: RequireArguments(token, 1, 1); return EncodeCellReference(token, 342, format, flags);
            case 188: RequireOptionalArguments(token, 0, 0); return EncodeCellReference(token, 63, format, flags);
            case 189: RequireArguments(token, 2, 3); return EncodeCellIndex(token, 216, format, flags);
            case 190: RequireArguments(token, 3, 6); return EncodeCellIndex(token, 60, format, flags);
            case 191: RequireArguments(token, 4, 4); return EncodeCellReference(token, 119, format, flags);
            case 192: RequireArguments(token, 4, 4); return EncodeCellReference(token, 207, format, flags);
            case 193: RequireArguments(token, 2, 2); return EncodeCellReference(token, 30, format, flags);
            case 194: RequireArguments(token, 1, 2); return EncodeCellIndex(token, 116, format, flags);
            case 195: RequireArguments(token, 1, 2); return EncodeCellIndex(token, 209, format, flags);
            case 196: RequireArguments(token, 1, 2); return EncodeCellIndex(token, 354, format, flags);
            // Cases 197 to 199 go through AddDefaultArgument, so a one-argument call reaches
            // EncodeCellReference with an appended second argument and the encoder always sees
            // exactly two.
            case 197: AddDefaultArgument(token); return EncodeCellReference(token, 27, format, flags);
            case 198: AddDefaultArgument(token); return EncodeCellReference(token, 213, format, flags);
            case 199: AddDefaultArgument(token); return EncodeCellReference(token, 212, format, flags);
            case 200: RequireOptionalArguments(token, 0, 1); return EncodeCellIndex(token, 8, format, flags);
            case 201: RequireArguments(token, 1, 1); return EncodeCellReference(token, 76, format, flags);
            case 202: RequireArguments(token, 2, 2); return EncodeCellReference(token, 313, format, flags);
            case 203: RequireArguments(token, 2, 3); return EncodeCellIndex(token, 82, format, flags);
            case 204: RequireArguments(token, 2, 3); return EncodeCellIndex(token, 206, format, flags);
            case 205: RequireArguments(token, 1, 1); return EncodeCellReference(token, 73, format, flags);
            case 206: RequireArguments(token, 1, 1); return EncodeCellReference(token, 26, format, flags);
            case 207: RequireArguments(token, 1, 1); return EncodeCellReference(token, 15, format, flags);
            case 208: RequireArguments(token, 1, 1); return EncodeCellReference(token, 229, format, flags);
            case 209: RequireArguments(token, 0, Many); return EncodeCellIndex(token, 323, format, flags);
            case 210: RequireArguments(token, 3, 3); return EncodeCellReference(token, 142, format, flags);
            case 211: RequireArguments(token, 2, 2); return EncodeCellReference(token, 326, format, flags);
            case 212: RequireArguments(token, 1, 1); return EncodeCellReference(token, 20, format, flags);
            case 213: RequireArguments(token, 3, 3); return EncodeCellReference(token, 297, format, flags);
            // Indexes 214, 215 and 216 share one encoding, as do 218, 219 and 220, so each group
            // produces identical output for the same arguments even though each index comes from
            // its own table entry.
            case 214:
            case 215:
            case 216:
                RequireArguments(token, 1, Many);
                return EncodeCellIndex(token, 12, format, flags);
            case 217: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 366, format, flags);
            case 218:
            case 219:
            case 220:
                RequireArguments(token, 1, Many);
                return EncodeCellIndex(token, 193, format, flags);
            case 221: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 364, format, flags);
            case 222: RequireArguments(token, 2, 2); return EncodeCellReference(token, 314, format, flags);
            case 223: RequireArguments(token, 3, 4); return EncodeCellIndex(token, 120, format, flags);
            case 224: RequireArguments(token, 2, Many); return EncodeCellIndex(token, 344, format, flags);
            // Case 225 is the only one passed to PrepareFormat, which gets neither flags nor a
            // per-function number.
            case 225: RequireArguments(token, 1, Many); return PrepareFormat(token, format);
            case 226: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 228, format, flags);
            case 227: RequireArguments(token, 2, 3); return EncodeCellIndex(token, 345, format, flags);
            // Case 228 allows a missing list or up to 30 arguments.
            case 228: RequireOptionalArguments(token, 0, 30); return EncodeCellIndex(token, 321, format, flags);
            case 229: RequireArguments(token, 2, 2); return EncodeCellReference(token, 304, format, flags);
            case 230: RequireArguments(token, 2, 2); return EncodeCellReference(token, 305, format, flags);
            case 231: RequireArguments(token, 2, 2); return EncodeCellReference(token, 303, format, flags);
            case 232: RequireArguments(token, 4, 4); return EncodeCellReference(token, 143, format, flags);
            case 233: RequireArguments(token, 1, 1); return EncodeCellReference(token, 130, format, flags);
            case 234: RequireArguments(token, 1, 1); return EncodeCellReference(token, 17, format, flags);
            case 235: RequireArguments(token, 1, 1); return EncodeCellReference(token, 231, format, flags);
            case 236: RequireArguments(token, 3, 3); return EncodeCellReference(token, 301, format, flags);
            case 237: RequireArguments(token, 2, 2); return EncodeCellReference(token, 48, format, flags);
            case 238: RequireArguments(token, 3, 3); return EncodeCellReference(token, 66, format, flags);
            case 239: RequireArguments(token, 1, 1); return EncodeCellReference(token, 141, format, flags);
            case 240: RequireArguments(token, 2, 2); return EncodeCellReference(token, 332, format, flags);
            case 241: RequireOptionalArguments(token, 0, 0); return EncodeCellReference(token, 221, format, flags);
            case 242: RequireArguments(token, 1, 1); return EncodeCellReference(token, 83, format, flags);
            case 243: RequireArguments(token, 1, 4); return EncodeCellIndex(token, 50, format, flags);
            case 244: RequireArguments(token, 1, 1); return EncodeCellReference(token, 118, format, flags);
            case 245: RequireArguments(token, 2, 2); return EncodeCellReference(token, 331, format, flags);
            case 246: RequireOptionalArguments(token, 0, 0); return EncodeCellReference(token, 34, format, flags);
            case 247: RequireArguments(token, 1, 2); return EncodeCellIndex(token, 197, format, flags);
            case 248: RequireArguments(token, 4, 4); return EncodeCellReference(token, 316, format, flags);
            case 249: RequireArguments(token, 1, 1); return EncodeCellReference(token, 86, format, flags);
            case 250: RequireArguments(token, 1, 1); return EncodeCellReference(token, 113, format, flags);
            case 251: RequireArguments(token, 1, 1); return EncodeCellReference(token, 33, format, flags);
            case 252: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 46, format, flags);
            case 253: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 367, format, flags);
            case 254: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 194, format, flags);
            case 255: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 365, format, flags);
            case 256: RequireArguments(token, 1, Many); return EncodeCellIndex(token, 222, format, flags);
            case 257: RequireArguments(token, 3, 4); return EncodeCellIndex(token, 102, format, flags);
            case 258: RequireArguments(token, 1, 2); return EncodeCellIndex(token, 70, format, flags);
            case 259: RequireArguments(token, 4, 4); return EncodeCellIndex(token, 302, format, flags);
            case 260: RequireArguments(token, 1, 1); return EncodeCellReference(token, 215, format, flags);
            case 261: RequireArguments(token, 1, 1); return EncodeCellReference(token, 69, format, flags);
            case 262: RequireArguments(token, 2, 3); return EncodeCellIndex(token, 324, format, flags);
            // Indexes the switch does not list take the same path as names the table lacks.
            default:
                return CompileUnknownFunction(token, format, flags);
        }
    }

    /// <summary>
    /// Builds the identifier table with ids 0 to 11 in insertion order. Dictionary.Add throws on a
    /// repeated key, so all twelve keys must differ for the table to be built at all.
    /// </summary>
    private static Dictionary<string, int> CreateConstantTable()
    {
        // Capacity 12 equals the number of Add calls below.
        Dictionary<string, int> table = new Dictionary<string, int>(12);
        table.Add("", 0);
        table.Add(RecordTableEnumerator.b("", StringKey), 1);
        table.Add(RecordTableEnumerator.b("", StringKey), 2);
        table.Add(RecordTableEnumerator.b("", StringKey), 3);
        table.Add(RecordTableEnumerator.b("", StringKey), 4);
        table.Add(RecordTableEnumerator.b("", StringKey), 5);
        table.Add(RecordTableEnumerator.b("", StringKey), 6);
        table.Add(RecordTableEnumerator.b("", StringKey), 7);
        table.Add(RecordTableEnumerator.b("", StringKey), 8);
        table.Add(RecordTableEnumerator.b("", StringKey), 9);
        table.Add(RecordTableEnumerator.b("", StringKey), 10);
        table.Add(RecordTableEnumerator.b("", StringKey), 11);
        return table;
    }

    /// <summary>
    /// Names are listed in index order: a name's position in the array becomes its value, which is
    /// the case number CompileFunction switches on, so inserting or removing a name shifts every
    /// later case.
    /// </summary>
    private static Dictionary<string, int> CreateFunctionTable()
    {
        string[] names = new string[]
        {
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey),
            RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey)
        };

        // Capacity 263 covers indexes 0 to 262, the range of cases in CompileFunction.
        Dictionary<string, int> table = new Dictionary<string, int>(263);
        for (int index = 0; index < names.Length; index++)
            table.Add(names[index], index);
        return table;
    }
}
