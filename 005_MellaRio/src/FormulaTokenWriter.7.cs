/*
 * Encodes one parsed formula node, held in a FormulaBuffer, into its token bytes and returns
 * ReferenceKind arrays that describe the result. EncodeFunctionToken routes on the buffer's kind
 * and name. Custom functions, array constants, nodes without a name and literals each get their
 * own writer. Other names are looked up in a name-to-index table that is built on first use, then
 * passed to WriteFunction, which checks the argument count for that index and hands off to
 * WriteRowRef, WriteColumnRef, WriteReferenceHeader or a one-byte token. Array constants append
 * their payload to the shared extraData list and extraDataLength counter, and one function index
 * sets hasVolatileFunction, so these writers carry state across calls in the order the tokens are
 * encoded. Argument-count failures are raised as a FormulaException built from lastError.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaTokenWriter
{
    /// <summary>
    /// Key passed on every call to DecodeText, so both lookup tables and the default argument in
    /// WriteRoundFunction are decoded with this one value. Changing it changes every decoded key
    /// together.
    /// </summary>
    private const int TextKey = 15;
    /// <summary>
    /// Upper bound that turns off the maximum in CheckArgumentCount and CheckOptionalArgumentCount,
    /// because no list count can exceed int.MaxValue. Cases that pass it enforce only their
    /// minimum.
    /// </summary>
    private const int Unlimited = int.MaxValue;

    /// <summary>
    /// Replaces the buffer's data with the token for this node and returns the reference kinds of
    /// its result. The order of tests matters. Custom functions and array constants are handled
    /// before the name is read, so they need none. A null name is handled before either dictionary
    /// lookup, because Dictionary.TryGetValue throws ArgumentNullException on a null key.
    /// </summary>
    private ReferenceKind[] EncodeFunctionToken(FormulaBuffer buffer, ReferenceKind kind, ParseSettings settings)
    {
        // A custom function is encoded from its argument count alone. Its name is never read.
        if (buffer.GetKind() == BiffVersion.CustomFunction)
        {
            return WriteCustomFunction(buffer, kind);
        }
        if (buffer.GetKind() == BiffVersion.ArrayConstant)
        {
            return WriteArrayConstant(buffer, kind);
        }

        string name = buffer.GetName();
        // A node with no name becomes a one-byte token with value 22 and reports DefaultKinds,
        // whatever its kind or arguments.
        if (name == null)
        {
            buffer.SetData(new byte[1]);
            buffer.GetData()[0] = 22;
            return EmptyReferences.DefaultKinds;
        }

        // Literal names are matched against the constant table in WriteLiteral and never reach the
        // function table below.
        if (buffer.GetKind() == BiffVersion.Literal)
        {
            return WriteLiteral(buffer, name, kind);
        }

        // The function table is built once and kept in ErrorLiteralTable.FunctionNames, so later
        // calls reuse it without decoding the names again. The lookup is case-sensitive and uses
        // the name exactly as the buffer holds it.
        if (ErrorLiteralTable.FunctionNames == null)
        {
            ErrorLiteralTable.FunctionNames = CreateFunctionNames();
        }
        int functionIndex;
        // WriteFunction returns null only for an index it has no case for. A null result falls
        // through to the generic handling below, just like a name that is not in the table.
        if (ErrorLiteralTable.FunctionNames.TryGetValue(name, out functionIndex))
        {
            ReferenceKind[] result = WriteFunction(buffer, functionIndex, kind, settings);
            if (result != null)
            {
                return result;
            }
        }

        // Unmatched Formula-kind buffers go to WriteFormulaTokens with the parse settings. Every
        // other unmatched name is written as an operand token and reported as ValueKinds.
        if (buffer.GetKind() == BiffVersion.Formula)
        {
            return WriteFormulaTokens(buffer, kind, settings);
        }
        WriteOperandToken(buffer, kind);
        return EmptyReferences.ValueKinds;
    }

    /// <summary>
    /// Writes a four-byte token whose first byte depends on the reference kind, followed by the
    /// argument count plus one, then 255. The last byte is left 0 as allocated. A null argument
    /// list counts as zero arguments, giving a count byte of 1. Two arguments give 3.
    /// </summary>
    private ReferenceKind[] WriteCustomFunction(FormulaBuffer buffer, ReferenceKind kind)
    {
        int argumentCount = buffer.GetArguments() == null ? 0 : buffer.GetArguments().Count;
        // The limit of 254 keeps argumentCount + 1 within a byte. At 254 arguments the count byte
        // is 255, and 255 arguments would wrap to 0 in the cast, so they are rejected here before
        // any data is allocated.
        if (argumentCount > 254)
        {
            throw ArgumentCountError();
        }
        buffer.SetData(new byte[4]);
        // Reference, Value and Array each select a distinct first byte. A kind not listed leaves
        // the first byte at 0 from the fresh array.
        switch (kind)
        {
            case ReferenceKind.Reference:
                buffer.GetData()[0] = 34;
                break;
            case ReferenceKind.Value:
                buffer.GetData()[0] = 66;
                break;
            case ReferenceKind.Array:
                buffer.GetData()[0] = 98;
                break;
        }
        buffer.GetData()[1] = (byte)(argumentCount + 1);
        buffer.GetData()[2] = 255;
        return EmptyReferences.DefaultKinds;
    }

    /// <summary>
    /// Writes an eight-byte array token into the buffer and appends the array's contents as a
    /// separate block to extraData. The block size is added to extraDataLength, so these two fields
    /// must always change together. The result is always ArrayKinds.
    /// </summary>
    private ReferenceKind[] WriteArrayConstant(FormulaBuffer buffer, ReferenceKind kind)
    {
        // A minimum of one means a null or empty argument list throws here, which makes the [0]
        // index below valid. Arguments after the first are not read.
        CheckArgumentCount(buffer, 1, Unlimited);
        object first = buffer.GetArguments()[0];
        // A null first argument yields the array token with first byte 96 whatever the kind. Its
        // extra data is three zero bytes, the same three-byte header used below but with zero in
        // both size fields and no items.
        if (first == null)
        {
            buffer.SetData(new byte[8]);
            buffer.GetData()[0] = 96;
            extraDataLength += 3;
            extraData.Add(new byte[3]);
            return EmptyReferences.ArrayKinds;
        }

        // A first argument that is not a jagged FormulaBuffer array returns ArrayKinds without
        // writing any data, so the buffer keeps whatever data it already held and nothing is added
        // to extraData.
        FormulaBuffer[][] rows = first as FormulaBuffer[][];
        if (rows == null)
        {
            return EmptyReferences.ArrayKinds;
        }

        buffer.SetData(new byte[8]);
        // Only the Value kind gets first byte 64. Reference, Array and any other kind get 96, the
        // same byte used for the null case above.
        if (kind != ReferenceKind.Value)
        {
            buffer.GetData()[0] = 96;
        }
        else
        {
            buffer.GetData()[0] = 64;
        }

        // Every item is encoded first so the total block size is known before the block is
        // allocated. The count starts at 3 to reserve the header.
        ArrayList items = new ArrayList();
        int size = 3;
        for (int row = 0; row < rows.Length; row++)
        {
            for (int column = 0; column < rows[row].Length; column++)
            {
                FormulaBuffer item = rows[row][column];
                // WriteConstantToken fills the item's own data. Its length, whatever it turns out
                // to be, is added to the running size, so items of different lengths are packed
                // without padding.
                WriteConstantToken(item);
                items.Add(item.GetData());
                size += item.GetData().Length;
            }
        }

        // The block is added to extraData before it is filled. The list holds a reference to this
        // same array, so the bytes written below appear in the stored entry.
        byte[] data = new byte[size];
        extraData.Add(data);
        extraDataLength += size;
        // Header byte 0 is the column count of the first row minus one, and bytes 1 and 2 are the
        // row count minus one. For 2 rows of 3 columns, byte 0 is 2 and the row field is 1. Only
        // rows[0] sets the column value, yet items from every row are copied, so rows of other
        // lengths change the payload but not the header.
        data[0] = (byte)(rows[0].Length - 1);
        // BitConverter uses the machine's byte order. On a little-endian machine a row field of 1
        // is written as 01 followed by 00.
        Array.Copy(BitConverter.GetBytes((ushort)(rows.Length - 1)), 0, data, 1, 2);
        int offset = 3;
        // Items are copied in the order they were encoded, row by row and left to right within
        // each row, directly after the header. When the loop ends, offset equals size.
        for (int index = 0; index < items.Count; index++)
        {
            byte[] part = (byte[])items[index];
            Array.Copy(part, 0, data, offset, part.Length);
            offset += part.Length;
        }
        return EmptyReferences.ArrayKinds;
    }

    /// <summary>
    /// Upper-cases the name and looks it up in the constant table. It writes the matching fixed
    /// token, or falls back to an operand token with DefaultKinds for a name that is not in the
    /// table.
    /// </summary>
    private ReferenceKind[] WriteLiteral(FormulaBuffer buffer, string name, ReferenceKind kind)
    {
        // ToUpper uses the current culture, so the upper-cased form that is matched against the
        // table can depend on the culture the process runs under.
        string upperName = name.ToUpper();
        // The constant table is built once on first use and kept in
        // ErrorLiteralTable.ConstantNames, like the function table in EncodeFunctionToken.
        if (ErrorLiteralTable.ConstantNames == null)
        {
            ErrorLiteralTable.ConstantNames = CreateConstantNames();
        }
        int constantIndex;
        if (ErrorLiteralTable.ConstantNames.TryGetValue(upperName, out constantIndex))
        {
            switch (constantIndex)
            {
                // Indices 0 and 1 share one token: three bytes with first byte 23 and two zero
                // bytes after it. Both report ValueKinds.
                case 0:
                case 1:
                    buffer.SetData(new byte[3]);
                    buffer.GetData()[0] = 23;
                    return EmptyReferences.ValueKinds;
                // Indices 2 to 8 each become a two-byte error token that differs only in the code
                // byte passed to WriteErrorToken.
                case 2:
                    return WriteErrorToken(buffer, 0);
                case 3:
                    return WriteErrorToken(buffer, 7);
                case 4:
                    return WriteErrorToken(buffer, 15);
                case 5:
                    return WriteErrorToken(buffer, 23);
                case 6:
                    return WriteErrorToken(buffer, 29);
                case 7:
                    return WriteErrorToken(buffer, 36);
                case 8:
                    return WriteErrorToken(buffer, 42);
                // Indices 9 and 10 share first byte 29 and differ only in the second byte, 0 for
                // index 9 and 1 for index 10. Both report DefaultKinds.
                case 9:
                    buffer.SetData(new byte[2]);
                    buffer.GetData()[0] = 29;
                    return EmptyReferences.DefaultKinds;
                case 10:
                    buffer.SetData(new byte[2]);
                    buffer.GetData()[0] = 29;
                    buffer.GetData()[1] = 1;
                    return EmptyReferences.DefaultKinds;
                // Index 11 writes a lone byte 21 and reports the caller's own kind instead of a
                // shared array. WriteFunction's index 10 does exactly the same.
                case 11:
                    buffer.SetData(new byte[1]);
                    buffer.GetData()[0] = 21;
                    return new ReferenceKind[] { kind };
            }
        }
        // Reached both for names not in the table and for any index outside 0 to 11. The result
        // here is DefaultKinds, while EncodeFunctionToken's own operand fallback reports
        // ValueKinds.
        WriteOperandToken(buffer, kind);
        return EmptyReferences.DefaultKinds;
    }

    /// <summary>
    /// Writes a two-byte token whose first byte is 28 and whose second byte is the given code.
    /// Every error constant reports ValueKinds.
    /// </summary>
    private static ReferenceKind[] WriteErrorToken(FormulaBuffer buffer, byte errorCode)
    {
        buffer.SetData(new byte[2]);
        buffer.GetData()[0] = 28;
        buffer.GetData()[1] = errorCode;
        return EmptyReferences.ValueKinds;
    }

    /// <summary>
    /// Replaces the buffer's data with a one-byte array holding code. It returns the array passed
    /// in as the same reference, so callers share the EmptyReferences arrays instead of getting
    /// copies.
    /// </summary>
    private static ReferenceKind[] WriteSingleToken(FormulaBuffer buffer, byte code, ReferenceKind[] result)
    {
        buffer.SetData(new byte[1]);
        buffer.GetData()[0] = code;
        return result;
    }

    /// <summary>
    /// Only builds the exception. Each caller throws it, and lastError is passed along as the
    /// exception's context.
    /// </summary>
    private FormulaException ArgumentCountError()
    {
        return new FormulaException(ErrorCode.WrongArgumentCount, lastError);
    }

    /// <summary>
    /// A null argument list throws whatever min is, so even a minimum of 0 would still reject null.
    /// For bounds 1 to 2, a count of 3 throws and a count of 2 is returned. Callers such as
    /// WriteFunction's index 1 then branch on the returned count.
    /// </summary>
    private int CheckArgumentCount(FormulaBuffer buffer, int min, int max)
    {
        if (buffer.GetArguments() == null)
        {
            throw ArgumentCountError();
        }
        int count = buffer.GetArguments().Count;
        if (count < min || count > max)
        {
            throw ArgumentCountError();
        }
        return count;
    }

    /// <summary>
    /// Unlike CheckArgumentCount, a null list passes: it is treated as having no argument list at
    /// all, and the bounds apply only when a list exists. With bounds 0 to 0 a one-item list
    /// throws. With bounds 1 to 1 a null list still passes.
    /// </summary>
    private void CheckOptionalArgumentCount(FormulaBuffer buffer, int min, int max)
    {
        if (buffer.GetArguments() == null)
        {
            return;
        }
        int count = buffer.GetArguments().Count;
        if (count < min || count > max)
        {
            throw ArgumentCountError();
        }
    }

    /// <summary>
    /// Checks presence only. An empty list passes, so callers of this check accept any count,
    /// including zero.
    /// </summary>
    private void CheckArgumentsPresent(FormulaBuffer buffer)
    {
        if (buffer.GetArguments() == null)
        {
            throw ArgumentCountError();
        }
    }

    /// <summary>
    /// Accepts one or two arguments. With one, it appends a second literal argument before checking
    /// that there are exactly two, and then encodes through WriteRowRef with the given function id.
    /// </summary>
    private ReferenceKind[] WriteRoundFunction(FormulaBuffer buffer, ushort functionId, ReferenceKind kind, ParseSettings settings)
    {
        // A null argument list throws here, before the Count read on the next line.
        CheckArgumentsPresent(buffer);
        if (buffer.GetArguments().Count == 1)
        {
            // The appended argument is marked Literal, the kind EncodeFunctionToken sends to
            // WriteLiteral, and its name comes from DecodeText like the table keys.
            FormulaBuffer digits = new FormulaBuffer();
            digits.SetName(DecodeText(""));
            digits.SetKind(BiffVersion.Literal);
            buffer.AddArgument(digits);
        }
        // After any padding, only exactly two arguments pass. Zero or three or more throw here. A
        // one-argument buffer has already been changed by AddArgument, so it keeps the extra
        // argument after this call.
        CheckArgumentCount(buffer, 2, 2);
        return WriteRowRef(buffer, functionId, kind, settings);
    }

    /// <summary>
    /// Maps a function index from the name table to its encoding. Each case checks the argument
    /// count in its own way, then writes a one-byte token or hands off with a numeric id and the
    /// caller's kind and settings. Any index without a case returns null so EncodeFunctionToken can
    /// fall back.
    /// </summary>
    private ReferenceKind[] WriteFunction(FormulaBuffer buffer, int functionIndex, ReferenceKind kind, ParseSettings settings)
    {
        switch (functionIndex)
        {
            // Indices 0 to 16 write one-byte tokens with no function id. Only some of them check
            // the argument count. Indices 7, 9 and 11 to 16 accept any argument list, including
            // null.
            case 0:
                CheckArgumentCount(buffer, 2, 2);
                return WriteSingleToken(buffer, 15, EmptyReferences.DefaultKinds);
            case 1:
            {
                // The count picks the byte: one argument gives 18 and two give 3. The check
                // restricts the count to 1 or 2, so exactly one branch writes into the freshly
                // allocated byte.
                int count = CheckArgumentCount(buffer, 1, 2);
                buffer.SetData(new byte[1]);
                if (count == 1)
                {
                    buffer.GetData()[0] = 18;
                }
                if (count == 2)
                {
                    buffer.GetData()[0] = 3;
                }
                return EmptyReferences.ValueKinds;
            }
            case 2:
            {
                // Same pattern as index 1 with different bytes. One argument gives 19 and two give
                // 4.
                int count = CheckArgumentCount(buffer, 1, 2);
                buffer.SetData(new byte[1]);
                if (count == 1)
                {
                    buffer.GetData()[0] = 19;
                }
                if (count == 2)
                {
                    buffer.GetData()[0] = 4;
                }
                return EmptyReferences.ValueKinds;
            }
            // Indices 3 to 6 each require exactly two arguments and write distinct single bytes,
            // all reporting ValueKinds.
            case 3:
                CheckArgumentCount(buffer, 2, 2);
                return WriteSingleToken(buffer, 5, EmptyReferences.ValueKinds);
            case 4:
                CheckArgumentCount(buffer, 2, 2);
                return WriteSingleToken(buffer, 6, EmptyReferences.ValueKinds);
            case 5:
                CheckArgumentCount(buffer, 2, 2);
                return WriteSingleToken(buffer, 7, EmptyReferences.ValueKinds);
            case 6:
                CheckArgumentCount(buffer, 2, 2);
                return WriteSingleToken(buffer, 8, EmptyReferences.ValueKinds);
            // Index 7 checks no count and index 8 requires two. Both report DefaultKinds instead
            // of ValueKinds.
            case 7:
                return WriteSingleToken(buffer, 16, EmptyReferences.DefaultKinds);
            case 8:
                CheckArgumentCount(buffer, 2, 2);
                return WriteSingleToken(buffer, 17, EmptyReferences.DefaultKinds);
            case 9:
                return WriteSingleToken(buffer, 20, EmptyReferences.ValueKinds);
            // Reports the caller's kind back, matching WriteLiteral's index 11, which writes the
            // same byte 21.
            case 10:
                buffer.SetData(new byte[1]);
                buffer.GetData()[0] = 21;
                return new ReferenceKind[] { kind };
            case 11:
                // Indices 11 to 16 write single bytes 9 to 14 in a shuffled order without checking
                // the arguments. The pairing of index and byte must match the table exactly.
                return WriteSingleToken(buffer, 9, EmptyReferences.ValueKinds);
            case 12:
                return WriteSingleToken(buffer, 11, EmptyReferences.ValueKinds);
            case 13:
                return WriteSingleToken(buffer, 10, EmptyReferences.ValueKinds);
            case 14:
                return WriteSingleToken(buffer, 12, EmptyReferences.ValueKinds);
            case 15:
                return WriteSingleToken(buffer, 13, EmptyReferences.ValueKinds);
            case 16:
                return WriteSingleToken(buffer, 14, EmptyReferences.ValueKinds);
            // From here on each case checks the count and passes a numeric id to WriteRowRef or
            // WriteColumnRef. The WriteRowRef cases that check a count use equal bounds. Most
            // WriteColumnRef cases allow a range or no upper limit, though a few fixed-count cases
            // such as 25, 111, 137, 146, 147 and 255 also use WriteColumnRef.
            case 17: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 24, kind, settings);
            case 18: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 99, kind, settings);
            case 19: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 233, kind, settings);
            // Index 20 goes to WriteColumnRef without any argument check, so a null or empty list
            // reaches it unchanged.
            case 20: return WriteColumnRef(buffer, 219, kind, settings);
            case 21: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 214, kind, settings);
            case 22: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 98, kind, settings);
            case 23: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 232, kind, settings);
            // An upper bound of Unlimited enforces only the minimum. Here one or more arguments
            // pass, and an empty or null list throws.
            case 24: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 36, kind, settings);
            case 25: CheckArgumentCount(buffer, 1, 1); return WriteColumnRef(buffer, 18, kind, settings);
            case 26: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 18, kind, settings);
            case 27: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 97, kind, settings);
            case 28: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 234, kind, settings);
            case 29: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 269, kind, settings);
            case 30: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 5, kind, settings);
            case 31: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 361, kind, settings);
            // Bounds of 3 to 5 mean a call with 2 or 6 arguments throws before any token bytes are
            // written, so the buffer's data is left untouched on failure.
            case 32: CheckArgumentCount(buffer, 3, 5); return WriteColumnRef(buffer, 270, kind, settings);
            case 33: CheckArgumentCount(buffer, 3, 5); return WriteColumnRef(buffer, 272, kind, settings);
            case 34: CheckArgumentCount(buffer, 4, 4); return WriteRowRef(buffer, 273, kind, settings);
            case 35: CheckArgumentCount(buffer, 1, 2); return WriteColumnRef(buffer, 125, kind, settings);
            case 36: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 288, kind, settings);
            case 37: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 111, kind, settings);
            case 38: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 274, kind, settings);
            case 39: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 275, kind, settings);
            case 40: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 306, kind, settings);
            case 41: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 100, kind, settings);
            case 42: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 162, kind, settings);
            case 43: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 121, kind, settings);
            // An optional check with bounds 0 to 1 accepts a null list, an empty list or one
            // argument. Two arguments throw.
            case 44: CheckOptionalArgumentCount(buffer, 0, 1); return WriteColumnRef(buffer, 9, kind, settings);
            case 45: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 77, kind, settings);
            case 46: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 276, kind, settings);
            case 47: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 336, kind, settings);
            case 48: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 277, kind, settings);
            case 49: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 307, kind, settings);
            case 50: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 16, kind, settings);
            case 51: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 230, kind, settings);
            case 52: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 0, kind, settings);
            case 53: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 169, kind, settings);
            case 54: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 347, kind, settings);
            case 55: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 346, kind, settings);
            case 56: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 308, kind, settings);
            case 57: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 278, kind, settings);
            case 58: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 65, kind, settings);
            case 59: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 351, kind, settings);
            case 60: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 352, kind, settings);
            case 61: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 140, kind, settings);
            case 62: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 42, kind, settings);
            case 63: CheckArgumentCount(buffer, 2, 3); return WriteColumnRef(buffer, 220, kind, settings);
            case 64: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 40, kind, settings);
            case 65: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 199, kind, settings);
            case 66: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 67, kind, settings);
            case 67: CheckArgumentCount(buffer, 4, 5); return WriteColumnRef(buffer, 247, kind, settings);
            case 68: CheckArgumentCount(buffer, 4, 5); return WriteColumnRef(buffer, 144, kind, settings);
            case 69: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 235, kind, settings);
            case 70: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 343, kind, settings);
            // Only requires a non-null list. Any count, including zero, goes through to
            // WriteColumnRef.
            case 71: CheckArgumentsPresent(buffer); return WriteColumnRef(buffer, 318, kind, settings);
            case 72: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 44, kind, settings);
            case 73: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 43, kind, settings);
            case 74: CheckArgumentCount(buffer, 1, 2); return WriteColumnRef(buffer, 204, kind, settings);
            case 75: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 189, kind, settings);
            case 76: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 45, kind, settings);
            case 77: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 195, kind, settings);
            case 78: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 41, kind, settings);
            case 79: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 47, kind, settings);
            case 80: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 196, kind, settings);
            case 81: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 261, kind, settings);
            case 82: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 279, kind, settings);
            case 83: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 117, kind, settings);
            case 84: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 21, kind, settings);
            case 85: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 280, kind, settings);
            case 86: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 184, kind, settings);
            // An optional check with bounds 0 to 0 lets through only a null or empty list. Any
            // argument makes it throw.
            case 87: CheckOptionalArgumentCount(buffer, 0, 0); return WriteRowRef(buffer, 35, kind, settings);
            case 88: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 281, kind, settings);
            case 89: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 282, kind, settings);
            case 90: CheckArgumentCount(buffer, 2, 3); return WriteColumnRef(buffer, 124, kind, settings);
            case 91: CheckArgumentCount(buffer, 2, 3); return WriteColumnRef(buffer, 205, kind, settings);
            case 92: CheckArgumentCount(buffer, 1, 3); return WriteColumnRef(buffer, 14, kind, settings);
            case 93: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 285, kind, settings);
            case 94: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 309, kind, settings);
            case 95: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 252, kind, settings);
            case 96:
                // Requires exactly two arguments and writes the same one-byte token 15 as index 0,
                // so two table names produce identical bytes.
                if (buffer.GetArguments().Count != 2)
                {
                    throw ArgumentCountError();
                }
                return WriteSingleToken(buffer, 15, EmptyReferences.DefaultKinds);
            case 97: CheckArgumentCount(buffer, 3, 5); return WriteColumnRef(buffer, 57, kind, settings);
            case 98: CheckArgumentCount(buffer, 4, 4); return WriteRowRef(buffer, 286, kind, settings);
            case 99: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 287, kind, settings);
            case 100: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 271, kind, settings);
            case 101: CheckArgumentsPresent(buffer); return WriteColumnRef(buffer, 319, kind, settings);
            case 102: CheckArgumentCount(buffer, 2, Unlimited); return WriteColumnRef(buffer, 358, kind, settings);
            case 103: CheckArgumentsPresent(buffer); return WriteColumnRef(buffer, 320, kind, settings);
            case 104: CheckArgumentCount(buffer, 3, 4); return WriteColumnRef(buffer, 101, kind, settings);
            case 105: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 71, kind, settings);
            case 106: CheckArgumentCount(buffer, 1, 2); return WriteColumnRef(buffer, 359, kind, settings);
            case 107: CheckArgumentCount(buffer, 4, 4); return WriteRowRef(buffer, 289, kind, settings);
            case 108: CheckArgumentCount(buffer, 2, 3); return WriteColumnRef(buffer, 1, kind, settings);
            case 109: CheckArgumentCount(buffer, 2, 4); return WriteColumnRef(buffer, 29, kind, settings);
            // The volatile flag is set only after WriteColumnRef returns. An exception from the
            // count check or from that call leaves it unchanged, and nothing here ever resets it
            // to false.
            case 110:
            {
                CheckArgumentCount(buffer, 1, 2);
                ReferenceKind[] result = WriteColumnRef(buffer, 148, kind, settings);
                hasVolatileFunction = true;
                return result;
            }
            case 111: CheckArgumentCount(buffer, 1, 1); return WriteColumnRef(buffer, 244, kind, settings);
            case 112: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 25, kind, settings);
            case 113: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 311, kind, settings);
            case 114: CheckArgumentCount(buffer, 4, 6); return WriteColumnRef(buffer, 167, kind, settings);
            case 115: CheckArgumentCount(buffer, 1, 2); return WriteColumnRef(buffer, 62, kind, settings);
            case 116: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 129, kind, settings);
            case 117: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 126, kind, settings);
            case 118: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 198, kind, settings);
            case 119: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 3, kind, settings);
            case 120: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 2, kind, settings);
            case 121: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 190, kind, settings);
            case 122: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 128, kind, settings);
            case 123: CheckArgumentCount(buffer, 4, 4); return WriteRowRef(buffer, 350, kind, settings);
            case 124: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 105, kind, settings);
            case 125: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 127, kind, settings);
            case 126: CheckArgumentsPresent(buffer); return WriteColumnRef(buffer, 322, kind, settings);
            case 127: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 325, kind, settings);
            case 128: CheckArgumentCount(buffer, 1, 2); return WriteColumnRef(buffer, 115, kind, settings);
            case 129: CheckArgumentCount(buffer, 1, 2); return WriteColumnRef(buffer, 208, kind, settings);
            case 130: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 32, kind, settings);
            case 131: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 211, kind, settings);
            case 132: CheckArgumentCount(buffer, 1, 4); return WriteColumnRef(buffer, 49, kind, settings);
            // Indices 133, 158 and 159 go to WriteRowRef without a count check, so the argument
            // list reaches it exactly as the parser built it.
            case 133: return WriteRowRef(buffer, 22, kind, settings);
            case 134: CheckArgumentCount(buffer, 1, 2); return WriteColumnRef(buffer, 109, kind, settings);
            case 135: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 23, kind, settings);
            case 136: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 290, kind, settings);
            case 137: CheckArgumentCount(buffer, 3, 3); return WriteColumnRef(buffer, 64, kind, settings);
            case 138: CheckArgumentCount(buffer, 1, 4); return WriteColumnRef(buffer, 51, kind, settings);
            case 139: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 292, kind, settings);
            case 140: CheckArgumentCount(buffer, 2, 3); return WriteColumnRef(buffer, 28, kind, settings);
            case 141: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 112, kind, settings);
            // Id 64 is also used by index 137 with exactly three arguments. Here two or three are
            // allowed, so two table names share one id with different count rules.
            case 142: CheckArgumentCount(buffer, 2, 3); return WriteColumnRef(buffer, 64, kind, settings);
            case 143: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 7, kind, settings);
            case 144: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 362, kind, settings);
            case 145: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 227, kind, settings);
            case 146: CheckArgumentCount(buffer, 1, 1); return WriteColumnRef(buffer, 163, kind, settings);
            case 147: CheckArgumentCount(buffer, 1, 1); return WriteColumnRef(buffer, 164, kind, settings);
            case 148: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 31, kind, settings);
            case 149: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 210, kind, settings);
            case 150: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 6, kind, settings);
            case 151: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 363, kind, settings);
            case 152: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 72, kind, settings);
            case 153: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 61, kind, settings);
            case 154: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 165, kind, settings);
            case 155: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 39, kind, settings);
            case 156: CheckArgumentsPresent(buffer); return WriteColumnRef(buffer, 330, kind, settings);
            case 157: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 68, kind, settings);
            case 158: return WriteRowRef(buffer, 131, kind, settings);
            case 159: return WriteRowRef(buffer, 10, kind, settings);
            case 160: CheckArgumentCount(buffer, 4, 4); return WriteRowRef(buffer, 293, kind, settings);
            case 161: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 294, kind, settings);
            case 162: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 295, kind, settings);
            case 163: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 296, kind, settings);
            case 164: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 38, kind, settings);
            case 165: CheckOptionalArgumentCount(buffer, 0, 0); return WriteRowRef(buffer, 74, kind, settings);
            case 166: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 353, kind, settings);
            case 167: CheckArgumentCount(buffer, 3, 5); return WriteColumnRef(buffer, 58, kind, settings);
            case 168: CheckArgumentCount(buffer, 2, Unlimited); return WriteColumnRef(buffer, 11, kind, settings);
            case 169: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 298, kind, settings);
            case 170: CheckArgumentCount(buffer, 3, 5); return WriteColumnRef(buffer, 78, kind, settings);
            case 171: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 37, kind, settings);
            case 172: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 312, kind, settings);
            case 173: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 328, kind, settings);
            case 174: CheckArgumentCount(buffer, 2, 3); return WriteColumnRef(buffer, 329, kind, settings);
            case 175: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 299, kind, settings);
            case 176: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 360, kind, settings);
            case 177: CheckOptionalArgumentCount(buffer, 0, 0); return WriteRowRef(buffer, 19, kind, settings);
            case 178: CheckArgumentCount(buffer, 3, 5); return WriteColumnRef(buffer, 59, kind, settings);
            case 179: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 300, kind, settings);
            case 180: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 337, kind, settings);
            case 181: CheckArgumentCount(buffer, 4, 6); return WriteColumnRef(buffer, 168, kind, settings);
            case 182: CheckArgumentCount(buffer, 3, 4); return WriteColumnRef(buffer, 317, kind, settings);
            case 183: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 183, kind, settings);
            // An optional check with bounds 1 to 1 lets a null list pass, but a list that exists
            // must hold exactly one argument. An empty list therefore throws while a null list
            // does not.
            case 184: CheckOptionalArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 114, kind, settings);
            case 185: CheckArgumentCount(buffer, 3, 5); return WriteColumnRef(buffer, 56, kind, settings);
            case 186: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 327, kind, settings);
            case 187: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 342, kind, settings);
            case 188: CheckOptionalArgumentCount(buffer, 0, 0); return WriteRowRef(buffer, 63, kind, settings);
            case 189: CheckArgumentCount(buffer, 2, 3); return WriteColumnRef(buffer, 216, kind, settings);
            case 190: CheckArgumentCount(buffer, 3, 6); return WriteColumnRef(buffer, 60, kind, settings);
            case 191: CheckArgumentCount(buffer, 4, 4); return WriteRowRef(buffer, 119, kind, settings);
            case 192: CheckArgumentCount(buffer, 4, 4); return WriteRowRef(buffer, 207, kind, settings);
            case 193: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 30, kind, settings);
            case 194: CheckArgumentCount(buffer, 1, 2); return WriteColumnRef(buffer, 116, kind, settings);
            case 195: CheckArgumentCount(buffer, 1, 2); return WriteColumnRef(buffer, 209, kind, settings);
            case 196: CheckArgumentCount(buffer, 1, 2); return WriteColumnRef(buffer, 354, kind, settings);
            // Indices 197 to 199 share the padding rule in WriteRoundFunction and differ only in
            // the id they pass.
            case 197: return WriteRoundFunction(buffer, 27, kind, settings);
            case 198: return WriteRoundFunction(buffer, 213, kind, settings);
            case 199: return WriteRoundFunction(buffer, 212, kind, settings);
            case 200: CheckOptionalArgumentCount(buffer, 0, 1); return WriteColumnRef(buffer, 8, kind, settings);
            case 201: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 76, kind, settings);
            case 202: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 313, kind, settings);
            case 203: CheckArgumentCount(buffer, 2, 3); return WriteColumnRef(buffer, 82, kind, settings);
            case 204: CheckArgumentCount(buffer, 2, 3); return WriteColumnRef(buffer, 206, kind, settings);
            case 205: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 73, kind, settings);
            case 206: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 26, kind, settings);
            case 207: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 15, kind, settings);
            case 208: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 229, kind, settings);
            case 209: CheckArgumentsPresent(buffer); return WriteColumnRef(buffer, 323, kind, settings);
            case 210: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 142, kind, settings);
            case 211: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 326, kind, settings);
            case 212: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 20, kind, settings);
            case 213: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 297, kind, settings);
            case 214: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 12, kind, settings);
            case 215: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 366, kind, settings);
            case 216: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 193, kind, settings);
            case 217: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 364, kind, settings);
            case 218: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 314, kind, settings);
            case 219: CheckArgumentCount(buffer, 3, 4); return WriteColumnRef(buffer, 120, kind, settings);
            case 220: CheckArgumentCount(buffer, 2, Unlimited); return WriteColumnRef(buffer, 344, kind, settings);
            // Index 221 writes through WriteReferenceHeader, which receives only the buffer and
            // kind and no function id or settings.
            case 221: CheckArgumentCount(buffer, 1, Unlimited); return WriteReferenceHeader(buffer, kind);
            case 222: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 228, kind, settings);
            case 223: CheckArgumentCount(buffer, 2, 3); return WriteColumnRef(buffer, 345, kind, settings);
            // Accepts a null list or up to thirty arguments. A list of 31 throws.
            case 224: CheckOptionalArgumentCount(buffer, 0, 30); return WriteColumnRef(buffer, 321, kind, settings);
            case 225: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 304, kind, settings);
            case 226: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 305, kind, settings);
            case 227: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 303, kind, settings);
            case 228: CheckArgumentCount(buffer, 4, 4); return WriteRowRef(buffer, 143, kind, settings);
            case 229: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 130, kind, settings);
            case 230: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 17, kind, settings);
            case 231: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 231, kind, settings);
            case 232: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 301, kind, settings);
            case 233: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 48, kind, settings);
            case 234: CheckArgumentCount(buffer, 3, 3); return WriteRowRef(buffer, 66, kind, settings);
            case 235: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 141, kind, settings);
            case 236: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 332, kind, settings);
            case 237: CheckOptionalArgumentCount(buffer, 0, 0); return WriteRowRef(buffer, 221, kind, settings);
            case 238: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 83, kind, settings);
            case 239: CheckArgumentCount(buffer, 1, 4); return WriteColumnRef(buffer, 50, kind, settings);
            case 240: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 118, kind, settings);
            case 241: CheckArgumentCount(buffer, 2, 2); return WriteRowRef(buffer, 331, kind, settings);
            case 242: CheckOptionalArgumentCount(buffer, 0, 0); return WriteRowRef(buffer, 34, kind, settings);
            case 243: CheckArgumentCount(buffer, 1, 2); return WriteColumnRef(buffer, 197, kind, settings);
            case 244: CheckArgumentCount(buffer, 4, 4); return WriteRowRef(buffer, 316, kind, settings);
            case 245: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 86, kind, settings);
            case 246: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 113, kind, settings);
            case 247: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 33, kind, settings);
            case 248: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 46, kind, settings);
            case 249: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 367, kind, settings);
            case 250: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 194, kind, settings);
            case 251: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 365, kind, settings);
            case 252: CheckArgumentCount(buffer, 1, Unlimited); return WriteColumnRef(buffer, 222, kind, settings);
            case 253: CheckArgumentCount(buffer, 3, 4); return WriteColumnRef(buffer, 102, kind, settings);
            case 254: CheckArgumentCount(buffer, 1, 2); return WriteColumnRef(buffer, 70, kind, settings);
            case 255: CheckArgumentCount(buffer, 4, 4); return WriteColumnRef(buffer, 302, kind, settings);
            case 256: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 215, kind, settings);
            case 257: CheckArgumentCount(buffer, 1, 1); return WriteRowRef(buffer, 69, kind, settings);
            case 258: CheckArgumentCount(buffer, 2, 3); return WriteColumnRef(buffer, 324, kind, settings);
            // Only indices outside 0 to 258 reach here. The name table assigns exactly 0 to 258,
            // so a new table entry needs a matching case or it falls back in EncodeFunctionToken.
            default:
                return null;
        }
    }

    /// <summary>
    /// Delegates to RecordTableEnumerator.DecodeString with TextKey. Every table key and the
    /// default round argument pass through this one method.
    /// </summary>
    private static string DecodeText(string text)
    {
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString(text, TextKey);
    }

    /// <summary>
    /// Builds the constant table whose values 0 to 11 are the cases of WriteLiteral's switch. The
    /// capacity of 12 matches that count. Dictionary.Add throws ArgumentException on a duplicate
    /// key, so every decoded name must be distinct or the build fails on first use.
    /// </summary>
    private static Dictionary<string, int> CreateConstantNames()
    {
        Dictionary<string, int> names = new Dictionary<string, int>(12);
        // This first key is added as written, without DecodeText. The other entries go through
        // DecodeText.
        names.Add("", 0);
        names.Add(DecodeText(""), 1);
        names.Add(DecodeText(""), 2);
        names.Add(DecodeText(""), 3);
        names.Add(DecodeText(""), 4);
        names.Add(DecodeText(""), 5);
        names.Add(DecodeText(""), 6);
        names.Add(DecodeText(""), 7);
        names.Add(DecodeText(""), 8);
        names.Add(DecodeText(""), 9);
        names.Add(DecodeText(""), 10);
        names.Add(DecodeText(""), 11);
        return names;
    }

    /// <summary>
    /// Builds the function table whose values 0 to 258 are the case labels of WriteFunction, so an
    /// entry's value alone decides the count check and id a name gets. The capacity of 259 matches
    /// the number of entries. As in the constant table, a duplicate decoded key makes Add throw and
    /// the whole build fail.
    /// </summary>
    private static Dictionary<string, int> CreateFunctionNames()
    {
        Dictionary<string, int> names = new Dictionary<string, int>(259);
        // Index 0 selects WriteFunction's first case, a two-argument one-byte token.
        names.Add(DecodeText(""), 0);
        names.Add(DecodeText(""), 1);
        names.Add(DecodeText(""), 2);
        names.Add(DecodeText(""), 3);
        names.Add(DecodeText(""), 4);
        names.Add(DecodeText(""), 5);
        names.Add(DecodeText(""), 6);
        names.Add(DecodeText(""), 7);
        names.Add(DecodeText(""), 8);
        names.Add(DecodeText(""), 9);
        names.Add(DecodeText(""), 10);
        names.Add(DecodeText(""), 11);
        names.Add(DecodeText(""), 12);
        names.Add(DecodeText(""), 13);
        names.Add(DecodeText(""), 14);
        names.Add(DecodeText(""), 15);
        names.Add(DecodeText(""), 16);
        names.Add(DecodeText(""), 17);
        names.Add(DecodeText(""), 18);
        names.Add(DecodeText(""), 19);
        names.Add(DecodeText(""), 20);
        names.Add(DecodeText(""), 21);
        names.Add(DecodeText(""), 22);
        names.Add(DecodeText(""), 23);
        names.Add(DecodeText(""), 24);
        names.Add(DecodeText(""), 25);
        names.Add(DecodeText(""), 26);
        names.Add(DecodeText(""), 27);
        names.Add(DecodeText(""), 28);
        names.Add(DecodeText(""), 29);
        names.Add(DecodeText(""), 30);
        names.Add(DecodeText(""), 31);
        names.Add(DecodeText(""), 32);
        names.Add(DecodeText(""), 33);
        names.Add(DecodeText(""), 34);
        names.Add(DecodeText(""), 35);
        names.Add(DecodeText(""), 36);
        names.Add(DecodeText(""), 37);
        names.Add(DecodeText(""), 38);
        names.Add(DecodeText(""), 39);
        names.Add(DecodeText(""), 40);
        names.Add(DecodeText(""), 41);
        names.Add(DecodeText(""), 42);
        names.Add(DecodeText(""), 43);
        names.Add(DecodeText(""), 44);
        names.Add(DecodeText(""), 45);
        names.Add(DecodeText(""), 46);
        names.Add(DecodeText(""), 47);
        names.Add(DecodeText(""), 48);
        names.Add(DecodeText(""), 49);
        names.Add(DecodeText(""), 50);
        names.Add(DecodeText(""), 51);
        names.Add(DecodeText(""), 52);
        names.Add(DecodeText(""), 53);
        names.Add(DecodeText(""), 54);
        names.Add(DecodeText(""), 55);
        names.Add(DecodeText(""), 56);
        names.Add(DecodeText(""), 57);
        names.Add(DecodeText(""), 58);
        names.Add(DecodeText(""), 59);
        names.Add(DecodeText(""), 60);
        names.Add(DecodeText(""), 61);
        names.Add(DecodeText(""), 62);
        names.Add(DecodeText(""), 63);
        names.Add(DecodeText(""), 64);
        names.Add(DecodeText(""), 65);
        names.Add(DecodeText(""), 66);
        names.Add(DecodeText(""), 67);
        names.Add(DecodeText(""), 68);
        names.Add(DecodeText(""), 69);
        names.Add(DecodeText(""), 70);
        names.Add(DecodeText(""), 71);
        names.Add(DecodeText(""), 72);
        names.Add(DecodeText(""), 73);
        names.Add(DecodeText(""), 74);
        names.Add(DecodeText(""), 75);
        names.Add(DecodeText(""), 76);
        names.Add(DecodeText(""), 77);
        names.Add(DecodeText(""), 78);
        names.Add(DecodeText(""), 79);
        names.Add(DecodeText(""), 80);
        names.Add(DecodeText(""), 81);
        names.Add(DecodeText(""), 82);
        names.Add(DecodeText(""), 83);
        names.Add(DecodeText(""), 84);
        names.Add(DecodeText(""), 85);
        names.Add(DecodeText(""), 86);
        names.Add(DecodeText(""), 87);
        names.Add(DecodeText(""), 88);
        names.Add(DecodeText(""), 89);
        names.Add(DecodeText(""), 90);
        names.Add(DecodeText(""), 91);
        names.Add(DecodeText(""), 92);
        names.Add(DecodeText(""), 93);
        names.Add(DecodeText(""), 94);
        names.Add(DecodeText(""), 95);
        names.Add(DecodeText(""), 96);
        names.Add(DecodeText(""), 97);
        names.Add(DecodeText(""), 98);
        names.Add(DecodeText(""), 99);
        names.Add(DecodeText(""), 100);
        names.Add(DecodeText(""), 101);
        names.Add(DecodeText(""), 102);
        names.Add(DecodeText(""), 103);
        names.Add(DecodeText(""), 104);
        names.Add(DecodeText(""), 105);
        names.Add(DecodeText(""), 106);
        names.Add(DecodeText(""), 107);
        names.Add(DecodeText(""), 108);
        names.Add(DecodeText(""), 109);
        names.Add(DecodeText(""), 110);
        names.Add(DecodeText(""), 111);
        names.Add(DecodeText(""), 112);
        names.Add(DecodeText(""), 113);
        names.Add(DecodeText(""), 114);
        names.Add(DecodeText(""), 115);
        names.Add(DecodeText(""), 116);
        names.Add(DecodeText(""), 117);
        names.Add(DecodeText(""), 118);
        names.Add(DecodeText(""), 119);
        names.Add(DecodeText(""), 120);
        names.Add(DecodeText(""), 121);
        names.Add(DecodeText(""), 122);
        names.Add(DecodeText(""), 123);
        names.Add(DecodeText(""), 124);
        names.Add(DecodeText(""), 125);
        names.Add(DecodeText(""), 126);
        names.Add(DecodeText(""), 127);
        names.Add(DecodeText(""), 128);
        names.Add(DecodeText(""), 129);
        names.Add(DecodeText(""), 130);
        names.Add(DecodeText(""), 131);
        names.Add(DecodeText(""), 132);
        names.Add(DecodeText(""), 133);
        names.Add(DecodeText(""), 134);
        names.Add(DecodeText(""), 135);
        names.Add(DecodeText(""), 136);
        names.Add(DecodeText(""), 137);
        names.Add(DecodeText(""), 138);
        names.Add(DecodeText(""), 139);
        names.Add(DecodeText(""), 140);
        names.Add(DecodeText(""), 141);
        names.Add(DecodeText(""), 142);
        names.Add(DecodeText(""), 143);
        names.Add(DecodeText(""), 144);
        names.Add(DecodeText(""), 145);
        names.Add(DecodeText(""), 146);
        names.Add(DecodeText(""), 147);
        names.Add(DecodeText(""), 148);
        names.Add(DecodeText(""), 149);
        names.Add(DecodeText(""), 150);
        names.Add(DecodeText(""), 151);
        names.Add(DecodeText(""), 152);
        names.Add(DecodeText(""), 153);
        names.Add(DecodeText(""), 154);
        names.Add(DecodeText(""), 155);
        names.Add(DecodeText(""), 156);
        names.Add(DecodeText(""), 157);
        names.Add(DecodeText(""), 158);
        names.Add(DecodeText(""), 159);
        names.Add(DecodeText(""), 160);
        names.Add(DecodeText(""), 161);
        names.Add(DecodeText(""), 162);
        names.Add(DecodeText(""), 163);
        names.Add(DecodeText(""), 164);
        names.Add(DecodeText(""), 165);
        names.Add(DecodeText(""), 166);
        names.Add(DecodeText(""), 167);
        names.Add(DecodeText(""), 168);
        names.Add(DecodeText(""), 169);
        names.Add(DecodeText(""), 170);
        names.Add(DecodeText(""), 171);
        names.Add(DecodeText(""), 172);
        names.Add(DecodeText(""), 173);
        names.Add(DecodeText(""), 174);
        names.Add(DecodeText(""), 175);
        names.Add(DecodeText(""), 176);
        names.Add(DecodeText(""), 177);
        names.Add(DecodeText(""), 178);
        names.Add(DecodeText(""), 179);
        names.Add(DecodeText(""), 180);
        names.Add(DecodeText(""), 181);
        names.Add(DecodeText(""), 182);
        names.Add(DecodeText(""), 183);
        names.Add(DecodeText(""), 184);
        names.Add(DecodeText(""), 185);
        names.Add(DecodeText(""), 186);
        names.Add(DecodeText(""), 187);
        names.Add(DecodeText(""), 188);
        names.Add(DecodeText(""), 189);
        names.Add(DecodeText(""), 190);
        names.Add(DecodeText(""), 191);
        names.Add(DecodeText(""), 192);
        names.Add(DecodeText(""), 193);
        names.Add(DecodeText(""), 194);
        names.Add(DecodeText(""), 195);
        names.Add(DecodeText(""), 196);
        names.Add(DecodeText(""), 197);
        names.Add(DecodeText(""), 198);
        names.Add(DecodeText(""), 199);
        names.Add(DecodeText(""), 200);
        names.Add(DecodeText(""), 201);
        names.Add(DecodeText(""), 202);
        names.Add(DecodeText(""), 203);
        names.Add(DecodeText(""), 204);
        names.Add(DecodeText(""), 205);
        names.Add(DecodeText(""), 206);
        names.Add(DecodeText(""), 207);
        names.Add(DecodeText(""), 208);
        names.Add(DecodeText(""), 209);
        names.Add(DecodeText(""), 210);
        names.Add(DecodeText(""), 211);
        names.Add(DecodeText(""), 212);
        names.Add(DecodeText(""), 213);
        names.Add(DecodeText(""), 214);
        names.Add(DecodeText(""), 215);
        names.Add(DecodeText(""), 216);
        names.Add(DecodeText(""), 217);
        names.Add(DecodeText(""), 218);
        names.Add(DecodeText(""), 219);
        names.Add(DecodeText(""), 220);
        names.Add(DecodeText(""), 221);
        names.Add(DecodeText(""), 222);
        names.Add(DecodeText(""), 223);
        names.Add(DecodeText(""), 224);
        names.Add(DecodeText(""), 225);
        names.Add(DecodeText(""), 226);
        names.Add(DecodeText(""), 227);
        names.Add(DecodeText(""), 228);
        names.Add(DecodeText(""), 229);
        names.Add(DecodeText(""), 230);
        names.Add(DecodeText(""), 231);
        names.Add(DecodeText(""), 232);
        names.Add(DecodeText(""), 233);
        names.Add(DecodeText(""), 234);
        names.Add(DecodeText(""), 235);
        names.Add(DecodeText(""), 236);
        names.Add(DecodeText(""), 237);
        names.Add(DecodeText(""), 238);
        names.Add(DecodeText(""), 239);
        names.Add(DecodeText(""), 240);
        names.Add(DecodeText(""), 241);
        names.Add(DecodeText(""), 242);
        names.Add(DecodeText(""), 243);
        names.Add(DecodeText(""), 244);
        names.Add(DecodeText(""), 245);
        names.Add(DecodeText(""), 246);
        names.Add(DecodeText(""), 247);
        names.Add(DecodeText(""), 248);
        names.Add(DecodeText(""), 249);
        names.Add(DecodeText(""), 250);
        names.Add(DecodeText(""), 251);
        names.Add(DecodeText(""), 252);
        names.Add(DecodeText(""), 253);
        names.Add(DecodeText(""), 254);
        names.Add(DecodeText(""), 255);
        names.Add(DecodeText(""), 256);
        names.Add(DecodeText(""), 257);
        // The last index, 258, matches the last case label before WriteFunction's default branch.
        names.Add(DecodeText(""), 258);
        return names;
    }
}
