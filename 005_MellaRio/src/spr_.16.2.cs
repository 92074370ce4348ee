/*
 * Evaluates arguments of formula tokens and decodes reference tokens against the formula context
 * held in abp. ᜦ, ᜥ and ᜤ each evaluate argument tokens through ឫ with the same context and pass
 * any bfq value straight back. ᜀ walks a token's ancestors by name. ᜣ turns a reference token's
 * byte payload into a four-element array holding row, column, book index and sheet index.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮤ
{
    /// <summary>
    /// Joins the evaluated arguments into one string in order. Null results add nothing. A bfq
    /// result returns at once and drops the text built so far.
    /// </summary>
    private object ᜦ(wu token, abp context)
    {
        StringBuilder builder = new StringBuilder();
        for (int index = 0; index < token.ᜃ().Count; index++)
        {
            wu argument = (wu)token.ᜃ()[index];
            object value = ឫ(argument, context);
            if (value == null)
            {
                continue;
            }
            if (value is bfq)
            {
                return value;
            }
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == TypeCode.Boolean)
            {
                if ((bool)value)
                {
                    builder.Append(RecordTableEnumerator.b("", 18));
                }
                else
                {
                    builder.Append(RecordTableEnumerator.b("", 18));
                }
                continue;
            }
            if (typeCode == TypeCode.DateTime)
            {
                // A DateTime is turned into a number with bpr.ᜀ and the setting from
                // mrd.ᜧ().mem(). StringBuilder.Append(double) then formats that number with the
                // current culture.
                double serial = bpr.ᜀ((DateTime)value, mrd.ᜧ().mem());
                builder.Append(serial);
            }
            else
            {
                builder.Append(value.ToString());
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Starts at the parent, so the token itself is never tested. Returns true at the first
    /// ancestor whose name equals the decoded string, and false once ᜅ() yields null.
    /// </summary>
    private bool ᜀ(wu token)
    {
        wu parent = token.ᜅ();
        while (parent != null)
        {
            string name = parent.ᜀ();
            if (name != null && name == RecordTableEnumerator.b("", 13))
            {
                return true;
            }
            parent = parent.ᜅ();
        }
        return false;
    }

    /// <summary>
    /// Needs exactly one argument; zero or several throws xm with bsi.ᜅ.
    /// </summary>
    private object ᜥ(wu token, abp context)
    {
        if (token.ᜃ() == null || token.ᜃ().Count != 1)
        {
            throw new xm(bsi.ᜅ, RecordTableEnumerator.b("", 17) + context.kdx().owl().ᜮ() + RecordTableEnumerator.b("", 17) + context.ᝀ());
        }
        wu argument = (wu)token.ᜃ()[0];
        // An argument whose bytes begin with id 30 or 31 gives 1.0 without being evaluated. A
        // payload of a single byte is not tested here.
        if (argument.ᜁ() != null && argument.ᜁ().Length > 1)
        {
            byte tokenId = argument.ᜁ()[0];
            if (tokenId == 30 || tokenId == 31)
            {
                return 1d;
            }
        }
        object value = ឫ(argument, context);
        if (value is bfq)
        {
            return value;
        }
        // Array.Length counts every element, so a 2-by-3 array gives 6.0.
        if (value is Array)
        {
            Array array = (Array)value;
            return (double)array.Length;
        }
        // Any non-Double scalar, such as a string or bool, becomes bfq.ᜈ.
        if (Type.GetTypeCode(value.GetType()) != TypeCode.Double)
        {
            return bfq.ᜈ;
        }
        return value;
    }

    /// <summary>
    /// With no arguments, the result comes from the context and is one-based. If kdy() is 4 and the
    /// token's name matches the same string ᜀ looks for, the result is 5.0; otherwise it is ᜧ()+1.
    /// With no context, the result is 1.0.
    /// </summary>
    private object ᜤ(wu token, abp context)
    {
        if (token.ᜃ() == null || token.ᜃ().Count == 0)
        {
            if (context == null)
            {
                return 1d;
            }
            if (token.ᜀ() == RecordTableEnumerator.b("", 13))
            {
                return (double)(context.kdy() + 1);
            }
            return (double)(context.ᜧ() + 1);
        }
        if (token.ᜃ().Count > 1)
        {
            throw new xm(bsi.ᜅ, RecordTableEnumerator.b("", 13) + context.kdx().owl().ᜮ() + RecordTableEnumerator.b("", 13) + context.ᝀ());
        }
        wu argument = (wu)token.ᜃ()[0];
        if (argument.ᜁ() != null)
        {
            byte tokenId = argument.ᜁ()[0];
            // Arguments starting with ids 23, 29, 30 or 31 are rejected before evaluation, using
            // the same exception as too many arguments.
            if (tokenId == 23 || tokenId == 29 || tokenId == 30 || tokenId == 31)
            {
                throw new xm(bsi.ᜅ, RecordTableEnumerator.b("", 13) + context.kdx().owl().ᜮ() + RecordTableEnumerator.b("", 13) + context.ᝀ());
            }
        }
        object value = ឫ(argument, context);
        if (value is bfq)
        {
            return value;
        }
        if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
        {
            return value;
        }
        if (value is Array)
        {
            return value;
        }
        return bfq.ᜈ;
    }

    /// <summary>
    /// Returns null for any token id not listed, or when a name has no range. Each group lists
    /// three ids that differ by 32 and are handled the same way.
    /// </summary>
    private int[] ᜣ(wu token, abp context)
    {
        int[] result = null;
        int sheetIndex = 0;
        if (context != null)
        {
            sheetIndex = context.kdx().owl().gyc();
        }
        int externIndex = 0;
        // Book and sheet indices default to the current workbook and the context's sheet (0
        // without context). Only the extern cases replace them.
        int bookIndex = mrd.omn().jwe();
        int baseRow = 0;
        int baseColumn = 0;
        if (context != null)
        {
            baseRow = context.kdy();
            baseColumn = context.ᜧ();
        }
        byte tokenId = token.ᜁ()[0];
        switch (tokenId)
        {
            case 35:
            case 67:
            case 99:
                // The stored name index is one-based, so a stored 3 looks up name 2.
                int nameIndex = BitConverter.ToUInt16(token.ᜁ(), 1) - 1;
                ajr name = mrd.omn().ᜇ().ᜁ(nameIndex);
                lu range = name.mlk();
                if (range == null)
                {
                    return null;
                }
                result = new int[4];
                result[0] = range.ᜊ();
                result[1] = range.ᜉ();
                result[2] = bookIndex;
                result[3] = range.ᜇ().gyc();
                break;
            case 36:
            case 68:
            case 100:
                result = new int[4];
                result[0] = BitConverter.ToUInt16(token.ᜁ(), 1);
                result[1] = token.ᜁ()[3];
                result[2] = bookIndex;
                result[3] = sheetIndex;
                break;
            case 37:
            case 69:
            case 101:
                result = new int[4];
                result[0] = BitConverter.ToUInt16(token.ᜁ(), 1);
                // This id reads the column from byte 5 and skips bytes 3–4, while case 36 reads it
                // from byte 3.
                result[1] = token.ᜁ()[5];
                result[2] = bookIndex;
                result[3] = sheetIndex;
                break;
            case 44:
            case 76:
            case 108:
                result = new int[4];
                // bsh combines the stored value with the base row or column under the flag byte at
                // offset 4 (offset 6 in the next case).
                result[0] = bsh.ᜁ(token.ᜁ(), 1, baseRow, token.ᜁ()[4]);
                result[1] = bsh.ᜀ(token.ᜁ(), 3, baseColumn, token.ᜁ()[4]);
                result[2] = bookIndex;
                result[3] = sheetIndex;
                break;
            case 45:
            case 77:
            case 109:
                result = new int[4];
                result[0] = bsh.ᜁ(token.ᜁ(), 1, baseRow, token.ᜁ()[6]);
                result[1] = bsh.ᜀ(token.ᜁ(), 5, baseColumn, token.ᜁ()[6]);
                result[2] = bookIndex;
                result[3] = sheetIndex;
                break;
            case 58:
            case 90:
            case 122:
                result = new int[4];
                externIndex = BitConverter.ToUInt16(token.ᜁ(), 1);
                // The extern index, not the context, decides book and sheet here. The row and
                // column follow it at offsets 3 and 5 or 7.
                bookIndex = mrd.omn().ᜋ().ᜃ(externIndex);
                sheetIndex = mrd.omn().ᜋ().ᜂ(externIndex);
                result[0] = BitConverter.ToUInt16(token.ᜁ(), 3);
                result[1] = token.ᜁ()[5];
                result[2] = bookIndex;
                result[3] = sheetIndex;
                break;
            case 59:
            case 91:
            case 123:
                result = new int[4];
                externIndex = BitConverter.ToUInt16(token.ᜁ(), 1);
                bookIndex = mrd.omn().ᜋ().ᜃ(externIndex);
                sheetIndex = mrd.omn().ᜋ().ᜂ(externIndex);
                result[0] = BitConverter.ToUInt16(token.ᜁ(), 3);
                result[1] = token.ᜁ()[7];
                result[2] = bookIndex;
                result[3] = sheetIndex;
                break;
        }
        return result;
    }
}
