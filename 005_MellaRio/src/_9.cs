/*
 * Evaluates two formula functions over the children of a parsed node, each child evaluated through
 * ឫ with the shared context. mqi shifts and optionally resizes a cell area by row and column
 * offsets, then returns either the area itself or the value of the cells it covers. mqj scans its
 * arguments for any true boolean or nonzero number. Both throw xf when the child count is out of
 * range, and both return a bfh value as the result when an argument evaluates to one.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮧ
{
    private object mqi(wn node, abl context)
    {
        const int stringKey = 18;

        // Three to five children are accepted: reference, row offset and column offset, then
        // optional height and width.
        if (node.ᜃ() == null || node.ᜃ().Count < 3 || node.ᜃ().Count > 5)
        {
            throw new xf(bsc.ᜅ, RecordTableEnumerator.b("", stringKey) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", stringKey) + context.ᝀ());
        }

        // The reference is evaluated and its error returned before any offset is looked at.
        object reference = ឫ((wn)node.ᜃ()[0], context);
        if (reference is bfh)
        {
            return reference;
        }

        node.ᜁ("");
        object rowsValue = ឫ((wn)node.ᜃ()[1], context);
        if (rowsValue is bfh)
        {
            return rowsValue;
        }

        // The column argument is evaluated before the reference type is checked, but its error is
        // only acted on further down.
        object colsValue = ឫ((wn)node.ᜃ()[2], context);
        // A reference that is not an sprᵚ area gives null rather than an error value.
        if (!(reference is sprᵚ))
        {
            node.ᜁ(RecordTableEnumerator.b("", stringKey));
            return null;
        }

        sprᵚ area = (sprᵚ)reference;
        apx bounds = area.ᜃ;

        int rowOffset;
        // A null offset means no shift along that axis.
        if (rowsValue == null)
        {
            rowOffset = 0;
        }
        else
        {
            switch (Type.GetTypeCode(rowsValue.GetType()))
            {
                case TypeCode.Double:
                    rowOffset = (int)hp.ᜃ(rowsValue);
                    break;
                case TypeCode.DateTime:
                    rowOffset = (int)bpk.ᜀ((DateTime)rowsValue, mpu.ᜧ().mdd());
                    break;
                case TypeCode.String:
                    string rowsText = (string)rowsValue;
                    // Text must pass bxf.ᜈ first; a parse failure is caught and turned into bfh.ᜈ
                    // like any rejected text.
                    if (!bxf.ᜈ(rowsText))
                    {
                        node.ᜁ(RecordTableEnumerator.b("", stringKey));
                        return bfh.ᜈ;
                    }
                    try
                    {
                        // The cast drops the fraction toward zero, so "2.9" gives 2 and "-1.5"
                        // gives -1.
                        rowOffset = (int)double.Parse(rowsText);
                    }
                    catch
                    {
                        node.ᜁ(RecordTableEnumerator.b("", stringKey));
                        return bfh.ᜈ;
                    }
                    break;
                // Any other type, such as a boolean, gives bfh.ᜈ.
                default:
                    node.ᜁ(RecordTableEnumerator.b("", stringKey));
                    return bfh.ᜈ;
            }
        }

        int colOffset;
        if (colsValue == null)
        {
            colOffset = 0;
        }
        else
        {
            if (colsValue is bfh)
            {
                node.ᜁ(RecordTableEnumerator.b("", stringKey));
                return colsValue;
            }
            switch (Type.GetTypeCode(colsValue.GetType()))
            {
                case TypeCode.Double:
                    colOffset = (int)hp.ᜃ(colsValue);
                    break;
                case TypeCode.DateTime:
                    colOffset = (int)bpk.ᜀ((DateTime)colsValue, mpu.ᜧ().mdd());
                    break;
                case TypeCode.String:
                    string colsText = (string)colsValue;
                    // The column text is checked with bxf.ᜇ, not the bxf.ᜈ used for rows.
                    if (!bxf.ᜇ(colsText))
                    {
                        node.ᜁ(RecordTableEnumerator.b("", stringKey));
                        return bfh.ᜈ;
                    }
                    try
                    {
                        colOffset = (int)double.Parse(colsText);
                    }
                    catch
                    {
                        node.ᜁ(RecordTableEnumerator.b("", stringKey));
                        return bfh.ᜈ;
                    }
                    break;
                default:
                    node.ᜁ(RecordTableEnumerator.b("", stringKey));
                    return bfh.ᜈ;
            }
        }

        // Both edges move by the same offset, so the size is kept: rows 2..4 with offset 3 become
        // 5..7.
        bounds.nwh = bounds.nwh + rowOffset;
        bounds.ᜁ = bounds.ᜁ + rowOffset;
        bounds.ᜃ = bounds.ᜃ + colOffset;
        bounds.ᜂ = bounds.ᜂ + colOffset;

        if (node.ᜃ().Count > 3)
        {
            // bbc.ᜁ converts the height, and any result that is not a double is returned as it is.
            object heightValue = bbc.ᜁ(ឫ((wn)node.ᜃ()[3], context), mpu.ᜧ().mdd());
            if (!(heightValue is double))
            {
                node.ᜁ(RecordTableEnumerator.b("", stringKey));
                return heightValue;
            }
            int height = (int)hp.ᜃ(heightValue);
            // A zero height gives bfh.ᜆ.
            if (height == 0)
            {
                node.ᜁ(RecordTableEnumerator.b("", stringKey));
                return bfh.ᜆ;
            }
            // A positive height sets the last row from the first: first row 5 with height 3 gives
            // last row 7. A negative height moves only the first row, so -3 takes it from 5 to 3.
            if (height > 0)
            {
                bounds.ᜁ = bounds.nwh + height - 1;
            }
            else
            {
                bounds.nwh = bounds.nwh + (height + 1);
            }
        }

        // Width works like height, but on the first and last columns.
        if (node.ᜃ().Count > 4)
        {
            object widthValue = bbc.ᜁ(ឫ((wn)node.ᜃ()[4], context), mpu.ᜧ().mdd());
            if (!(widthValue is double))
            {
                node.ᜁ(RecordTableEnumerator.b("", stringKey));
                return widthValue;
            }
            int width = (int)hp.ᜃ(widthValue);
            if (width == 0)
            {
                node.ᜁ(RecordTableEnumerator.b("", stringKey));
                return bfh.ᜆ;
            }
            if (width > 0)
            {
                bounds.ᜃ = bounds.ᜂ + width - 1;
            }
            else
            {
                bounds.ᜂ = bounds.ᜂ + (width + 1);
            }
        }

        // The limits are checked after every shift and resize but before the edges are ordered.
        // They allow columns 0..255 and rows 0..65535, which also keeps the ushort cast further
        // down in range.
        if (bounds.ᜂ < 0 || bounds.ᜂ > 255 || bounds.ᜃ < 0 || bounds.ᜃ > 255
            || bounds.nwh < 0 || bounds.nwh > 65535 || bounds.ᜁ < 0 || bounds.ᜁ > 65535)
        {
            node.ᜁ(RecordTableEnumerator.b("", stringKey));
            return bfh.ᜆ;
        }

        // After a negative size the first edge can lie past the last, so each pair is swapped to
        // keep first <= last.
        if (bounds.nwh > bounds.ᜁ)
        {
            int firstRow = bounds.nwh;
            bounds.nwh = bounds.ᜁ;
            bounds.ᜁ = firstRow;
        }

        if (bounds.ᜂ > bounds.ᜃ)
        {
            int firstColumn = bounds.ᜂ;
            bounds.ᜂ = bounds.ᜃ;
            bounds.ᜃ = firstColumn;
        }

        // In three cases the area is returned as a reference instead of cell values: ᜅ() is null
        // and there is no context, ᜅ() names one of four matched functions, or ᜅ().ᜁ() starts with
        // 17.
        if (node.ᜅ() == null)
        {
            if (context == null)
            {
                area.ᜃ = bounds;
                return area;
            }
        }
        else if (node.ᜅ().ᜄ() == spr᫁.ᜃ)
        {
            string functionName = node.ᜅ().ᜀ();
            if (functionName != null
                && (functionName == RecordTableEnumerator.b("", stringKey)
                    || functionName == RecordTableEnumerator.b("", stringKey)
                    || functionName == RecordTableEnumerator.b("", stringKey)
                    || functionName == RecordTableEnumerator.b("", stringKey)))
            {
                area.ᜃ = bounds;
                return area;
            }
        }
        else if (node.ᜅ().ᜁ() != null && node.ᜅ().ᜁ()[0] == 17)
        {
            // A first element of 17 in ᜅ().ᜁ() also keeps the area as a reference.
            area.ᜃ = bounds;
            return area;
        }

        object result;
        // A single cell is read through ᜀ with its row and column. The sheet comes from
        // mpu.ola().ᜊ(area.ᜁ).
        if (bounds.nwh == bounds.ᜁ && bounds.ᜂ == bounds.ᜃ)
        {
            if (node.ᜅ() != null && node.ᜅ().ᜁ() != null && node.ᜁ().Length > 0 && node.ᜅ().ᜁ()[0] == 17)
            {
                node.ᜁ(RecordTableEnumerator.b("", stringKey));
                area.ᜃ = bounds;
                return area;
            }
            result = ᜀ(node, mpu.ola().ᜊ(area.ᜁ), context, (ushort)bounds.nwh, bounds.ᜂ);
            node.ᜁ(RecordTableEnumerator.b("", stringKey));
            return result;
        }

        // A range of more than one cell is read through ᜃ with both row bounds and both column
        // bounds.
        result = ᜃ(node, mpu.ola().ᜊ(area.ᜁ), context, bounds.nwh, bounds.ᜁ, bounds.ᜂ, bounds.ᜃ);
        node.ᜁ(RecordTableEnumerator.b("", stringKey));
        return result;
    }

    /// <summary>
    /// Arguments are checked in order, so a true value returns before any error in a later argument
    /// is seen, and an error returns before any later true value.
    /// </summary>
    private object mqj(wn node, abl context)
    {
        const int stringKey = 3;

        // One to thirty children are accepted.
        if (node.ᜃ() == null || node.ᜃ().Count == 0 || node.ᜃ().Count > 30)
        {
            throw new xf(bsc.ᜅ, RecordTableEnumerator.b("", stringKey) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", stringKey) + context.ᝀ());
        }

        bool noValues = true;
        for (int index = 0; index < node.ᜃ().Count; index++)
        {
            object value = ឫ((wn)node.ᜃ()[index], context);
            // Null arguments are skipped and do not count as a value.
            if (value == null)
            {
                continue;
            }
            if (value is bfh)
            {
                return value;
            }

            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == TypeCode.Boolean)
            {
                if ((bool)value)
                {
                    return true;
                }
                noValues = false;
            }
            else if (typeCode == TypeCode.Double)
            {
                // Any nonzero double counts as true, however small. Zero only marks that a value
                // was seen.
                if (Math.Abs((double)value) >= double.Epsilon)
                {
                    return true;
                }
                noValues = false;
            }
            else if (typeCode == TypeCode.String)
            {
                // A direct string argument gives bfh.ᜈ at once.
                return bfh.ᜈ;
            }
            else if (value is Array)
            {
                // Inside an array only bool elements count, with one level of nesting. Numbers and
                // text there are ignored, so an array holding only 1.0 leaves noValues set.
                Array values = (Array)value;
                for (int i = 0; i < values.Length; i++)
                {
                    object item = values.GetValue(i);
                    if (item == null)
                    {
                        continue;
                    }
                    if (item is Array)
                    {
                        Array innerValues = (Array)item;
                        for (int j = 0; j < innerValues.Length; j++)
                        {
                            object innerItem = innerValues.GetValue(j);
                            if (innerItem is bool)
                            {
                                if ((bool)innerItem)
                                {
                                    return true;
                                }
                                noValues = false;
                            }
                        }
                    }
                    else if (item is bool)
                    {
                        if ((bool)item)
                        {
                            return true;
                        }
                        noValues = false;
                    }
                }
            }
        }

        // When no boolean or number was found, the result is bfh.ᜈ rather than false.
        if (noValues)
        {
            return bfh.ᜈ;
        }
        return false;
    }
}
