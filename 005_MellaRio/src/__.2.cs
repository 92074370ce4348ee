/*
 * Holds a group of sprᮦ handlers that each take a wt node and an abs context and return a boxed
 * double, bool, bfg value or a value passed straight through. Most of them hand items of node.ᜃ()
 * with the context to ឫ and then test the type of what comes back. The numeric paths convert each
 * result with bbc.ᜁ under mpo.ᜧ().mcx() and return the converted value as soon as it is not a
 * double, so later items are never read. The only shared state is the name-to-kind table that mqj
 * caches in byi.ᡍ.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮦ
{
    /// <summary>
    /// Uses bbc.ᜂ on the single item's result, where the other numeric handlers here use bbc.ᜁ.
    /// </summary>
    private object ᝨ(wt node, abs context)
    {
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);
        return bbc.ᜂ(value, mpo.ᜧ().mcx());
    }

    /// <summary>
    /// Needs at least four items in node.ᜃ(); a fifth and sixth are optional and are read only when
    /// count exceeds 4 and 5.
    /// </summary>
    private object ᝧ(wt node, abs context)
    {
        int count = node.ᜃ().Count;
        object value = bbc.ᜁ(ឫ((wt)node.ᜃ()[0], context), mpo.ᜧ().mcx());
        if (!(value is double))
        {
            return value;
        }
        double first = (double)value;

        value = bbc.ᜁ(ឫ((wt)node.ᜃ()[1], context), mpo.ᜧ().mcx());
        if (!(value is double))
        {
            return value;
        }
        double second = (double)value;

        value = bbc.ᜁ(ឫ((wt)node.ᜃ()[2], context), mpo.ᜧ().mcx());
        if (!(value is double))
        {
            return value;
        }
        double third = (double)value;

        // The range check runs before the fourth item is read, so with second = 0, or second = 5
        // and third = 3, bfg.ᜅ is returned even if the fourth item would not convert.
        if (second < 1d || second > third)
        {
            return bfg.ᜅ;
        }

        value = bbc.ᜁ(ឫ((wt)node.ᜃ()[3], context), mpo.ᜧ().mcx());
        if (!(value is double))
        {
            return value;
        }
        double fourth = (double)value;

        // Missing fifth and sixth items default to 0, which also passes the sixth < 0 check.
        double fifth = 0d;
        double sixth = 0d;
        if (count > 4)
        {
            value = bbc.ᜁ(ឫ((wt)node.ᜃ()[4], context), mpo.ᜧ().mcx());
            if (!(value is double))
            {
                return value;
            }
            fifth = (double)value;

            if (count > 5)
            {
                value = bbc.ᜁ(ឫ((wt)node.ᜃ()[5], context), mpo.ᜧ().mcx());
                if (!(value is double))
                {
                    return value;
                }
                sixth = (double)value;
            }
        }

        if (sixth < 0d)
        {
            return bfg.ᜅ;
        }
        return sprᦘ.ᜃ(first, second, third, fourth, fifth, sixth);
    }

    private object ᝦ(wt node, abs context)
    {
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);

        // A scalar first item never reaches the aga calculation; this branch only picks which
        // value to return.
        if (!(value is Array))
        {
            if (value is bfg)
            {
                return value;
            }
            if (!(value is double))
            {
                return bfg.ᜈ;
            }
            // A lone double with no second item gives bfg.ᜅ.
            if (node.ᜃ().Count <= 1)
            {
                return bfg.ᜅ;
            }
            argument = (wt)node.ᜃ()[1];
            value = ឫ(argument, context);
            if (value is double)
            {
                // True when the second value is at most about -1: for -1, 0 <= Epsilon gives
                // bfg.ᜈ, while for 0.5 the result is bfg.ᜅ.
                if ((double)value + 1d <= double.Epsilon)
                {
                    return bfg.ᜈ;
                }
                return bfg.ᜅ;
            }
            if (value is bfg)
            {
                return value;
            }
            return bfg.ᜈ;
        }

        // The first element of the outer array must itself be an array; its element 0 becomes the
        // target and is skipped when collecting values.
        Array rows = (Array)value;
        object item = rows.GetValue(0);
        double target = 0d;
        if (!(item is Array))
        {
            return bfg.ᜅ;
        }
        object firstValue = bbc.ᜁ(((Array)item).GetValue(0), mpo.ᜧ().mcx());
        if (!(firstValue is double))
        {
            return firstValue;
        }
        target = (double)firstValue;

        ArrayList values = new ArrayList();
        // One row: numbers come from columns 1 onward of that row, nulls are skipped and the first
        // non-double after conversion is returned.
        if (rows.Length <= 1)
        {
            rows = (Array)rows.GetValue(0);
            for (int column = 1; column < rows.Length; column++)
            {
                item = rows.GetValue(column);
                if (item == null)
                {
                    continue;
                }
                item = bbc.ᜁ(item, mpo.ᜧ().mcx());
                if (!(item is double))
                {
                    return item;
                }
                values.Add(item);
            }
        }
        else
        {
            // Several rows: numbers come from column 0 of rows 1 onward; non-array rows and null
            // cells are skipped, and a bfg cell is returned at once.
            for (int row = 1; row < rows.Length; row++)
            {
                item = rows.GetValue(row);
                if (!(item is Array))
                {
                    continue;
                }
                object cell = ((Array)item).GetValue(0);
                if (cell == null)
                {
                    continue;
                }
                if (cell is bfg)
                {
                    return cell;
                }
                // Only Double and DateTime cells are kept, DateTime through bpo.ᜀ; cells of any
                // other type are dropped without failing the call.
                switch (Type.GetTypeCode(cell.GetType()))
                {
                    case TypeCode.Double:
                        values.Add(cell);
                        break;
                    case TypeCode.DateTime:
                        values.Add(bpo.ᜀ((DateTime)cell, mpo.ᜧ().mcx()));
                        break;
                }
            }
        }

        // No usable numbers after the target gives bfg.ᜅ.
        if (values.Count < 1)
        {
            return bfg.ᜅ;
        }

        double[] numbers = (double[])values.ToArray(typeof(double));
        // Defaults to 0.1 and is replaced only when the second item yields a double; any other
        // second value keeps the default.
        double precision = 0.1;
        if (node.ᜃ().Count > 1)
        {
            argument = (wt)node.ᜃ()[1];
            value = ឫ(argument, context);
            if (value is double)
            {
                precision = (double)value;
            }
        }

        aga calculator = new aga();
        return calculator.ᜀ(target, numbers, precision);
    }

    private object ᝥ(wt node, abs context)
    {
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);
        // A bfg value and an object[][] go to different ako.ᜀ overloads; anything else yields
        // false.
        if (value is bfg)
        {
            return ako.ᜀ((bfg)value);
        }
        if (value is object[][])
        {
            return ako.ᜀ((object[][])value);
        }
        return false;
    }

    private object ᝤ(wt node, abs context)
    {
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);
        // Non-bfg results pass through unchanged without the second item being read.
        if (!(value is bfg))
        {
            return value;
        }
        // For these seven bfg values the second item is evaluated and returned instead; any other
        // bfg value is returned as is.
        switch ((bfg)value)
        {
            case bfg.ᜀ:
            case bfg.ᜂ:
            case bfg.ᜃ:
            case bfg.ᜄ:
            case bfg.ᜅ:
            case bfg.ᜆ:
            case bfg.ᜈ:
                argument = (wt)node.ᜃ()[1];
                return ឫ(argument, context);
            default:
                return value;
        }
    }

    private object ᝣ(wt node, abs context)
    {
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);
        // Any array counts as true before the bfg test.
        if (value is Array)
        {
            return true;
        }
        if (!(value is bfg))
        {
            return false;
        }
        // Unlike the list in ᝤ, bfg.ᜂ is absent here, so it yields false.
        switch ((bfg)value)
        {
            case bfg.ᜀ:
            case bfg.ᜃ:
            case bfg.ᜄ:
            case bfg.ᜅ:
            case bfg.ᜆ:
            case bfg.ᜈ:
                return true;
            default:
                return false;
        }
    }

    private object ᝢ(wt node, abs context)
    {
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);
        if (value is bfg)
        {
            // True only for bfg.ᜂ; every other value, including null, gives false.
            return (bfg)value == bfg.ᜂ;
        }
        return false;
    }

    private object ᝡ(wt node, abs context)
    {
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);
        if (value == null)
        {
            return false;
        }
        // Arrays are decided by sprᩚ.ᜃ; among scalars only Double and DateTime give true.
        if (value is Array)
        {
            return sprᩚ.ᜃ(value);
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Double:
            case TypeCode.DateTime:
                return true;
            default:
                return false;
        }
    }

    private object ᝠ(wt node, abs context)
    {
        wt argument = (wt)node.ᜃ()[0];
        // Decided from the first byte of argument.ᜁ(); only token 17 calls ឫ.
        byte token = argument.ᜁ()[0];
        if (token == 17)
        {
            return ឫ(argument, context);
        }
        if (token == 21)
        {
            // Returns a boxed int here, where the other branches return doubles.
            return argument.ᜃ().Count;
        }
        return 1d;
    }

    private object mqj(wt node, abs context)
    {
        int stringKey = 3;
        wt argument = (wt)node.ᜃ()[0];
        // ឫ runs before the name check, so the argument is evaluated even when null is returned.
        object value = ឫ(argument, context);

        string functionName = node.ᜀ();
        if (functionName == null)
        {
            return null;
        }

        // Built once and kept in byi.ᡍ, so later calls skip the eight inserts.
        if (byi.ᡍ == null)
        {
            Dictionary<string, int> lookup = new Dictionary<string, int>(8);
            lookup.Add(RecordTableEnumerator.b("", stringKey), 0);
            lookup.Add(RecordTableEnumerator.b("", stringKey), 1);
            lookup.Add(RecordTableEnumerator.b("", stringKey), 2);
            lookup.Add(RecordTableEnumerator.b("", stringKey), 3);
            lookup.Add(RecordTableEnumerator.b("", stringKey), 4);
            lookup.Add(RecordTableEnumerator.b("", stringKey), 5);
            lookup.Add(RecordTableEnumerator.b("", stringKey), 6);
            lookup.Add(RecordTableEnumerator.b("", stringKey), 7);
            byi.ᡍ = lookup;
        }

        int kind;
        // A name not in the table gives null rather than false.
        if (!byi.ᡍ.TryGetValue(functionName, out kind))
        {
            return null;
        }

        switch (kind)
        {
            case 0:
                // Kind 0 passes a bfg value through, maps null to false, and otherwise tests for
                // bool.
                if (value is bfg)
                {
                    return value;
                }
                if (value == null)
                {
                    return false;
                }
                return value is bool;
            case 1:
                return sprἺ.ᜀ(value);
            case 2:
                return sprἺ.ᜁ(value);
            // Kinds 3, 4 and 6 call the sprἺ overloads that also take mpo.ᜧ().mcx().
            case 3:
                return sprἺ.ᜀ(value, mpo.ᜧ().mcx());
            case 4:
                return sprἺ.ᜁ(value, mpo.ᜧ().mcx());
            case 5:
                return sprἺ.ᜂ(value);
            case 6:
                return sprἺ.ᜂ(value, mpo.ᜧ().mcx());
            case 7:
                return sprἺ.ᜃ(value);
            default:
                return null;
        }
    }

    private object mqk(wt node, abs context)
    {
        int stringKey = 5;
        wt argument = (wt)node.ᜃ()[0];

        // With no token bytes the choice rests on the ឫ result: null is false, aqd is true, and
        // any other value depends on comparing argument.ᜀ() with the decoded string.
        if (argument.ᜁ() == null || argument.ᜁ().Length == 0)
        {
            object value = ឫ(argument, context);
            if (value == null)
            {
                return false;
            }
            if (value is string)
            {
                return argument.ᜀ() == RecordTableEnumerator.b("", stringKey);
            }
            if (value is aqd)
            {
                return true;
            }
            return argument.ᜀ() == RecordTableEnumerator.b("", stringKey);
        }

        byte token = argument.ᜁ()[0];
        // The first byte alone settles the listed tokens without calling ឫ; unlisted tokens fall
        // through to the aqd test below.
        switch (token)
        {
            case 36:
            case 37:
            case 44:
            case 45:
            case 58:
            case 59:
            case 68:
            case 69:
            case 76:
            case 77:
            case 90:
            case 91:
            case 100:
            case 101:
            case 108:
            case 109:
            case 122:
            case 123:
                return true;
            case 22:
            case 23:
            case 28:
            case 29:
            case 30:
            case 31:
            case 32:
            case 64:
            case 96:
                return false;
            case 35:
            case 67:
            case 99:
                // An empty collection from mpo.oku().ᜇ() gives false before any bytes are read.
                if (mpo.oku().ᜇ().Count == 0)
                {
                    return false;
                }
                // Reads two bytes after the token in the machine's byte order and treats the value
                // as 1-based, so a stored 2 selects the item at index 1.
                ushort nameIndex = BitConverter.ToUInt16(argument.ᜁ(), 1);
                ajv name = mpo.oku().ᜇ().ᜁ(nameIndex - 1);
                return name.ᜀ(0, 0, false) != null;
        }

        // Fallback for unlisted tokens: only an aqd result gives true.
        object result = ឫ(argument, context);
        if (result == null)
        {
            return false;
        }
        return result is aqd;
    }

    private object mql(wt node, abs context)
    {
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);
        // True only when ឫ returns null; every other value, bfg values included, gives false.
        if (value == null)
        {
            return true;
        }
        return false;
    }
}
