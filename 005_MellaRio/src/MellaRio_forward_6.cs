/*
 * Groups a pivot field's values over a date range into buckets, and adds one extra grouping field
 * for each grouping level after the first. It also ungroups fields and writes the pivot table's
 * records to a writer in a fixed order. GroupField and UngroupField change the field's group and
 * range objects, and Serialize later reads that state back when it writes field and item records.
 * A small numeric criterion compares values against a threshold, and an offset counter returns a
 * stored offset, lowered by one on request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class PivotTableRecords
{
    /// <summary>
    /// Validates the field, checks that the date range is in order, and drops aao.ᜀ from groupBy
    /// before sorting it. If aao.ᜄ is the only grouping left, days becomes the bucket interval.
    /// Otherwise the first sorted grouping goes on this field and each later one gets a new field.
    /// The caller's groupBy list is changed in place. days is only read in the single aao.ᜄ case.
    /// </summary>
    public void GroupField(vs field, DateTime startDate, DateTime endDate, ArrayList groupBy, int days)
    {
        if (field == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 8));
        }

        if (field.irh != sprᤔ.ᜁ && field.irh != sprᤔ.ᜂ)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 8));
        }

        if (groupBy == null)
        {
            return;
        }

        spr⃭ fieldGroup = field.irc;
        fieldGroup.ᜆ(true);
        fieldGroup.tcx = new SxRng(fieldGroup);
        SxRng range = fieldGroup.tcx;
        range.ᜁ = false;
        range.ᜀ = false;
        range.ᜊ = field.iro;
        string start = startDate.ToString(RecordTableEnumerator.b("", 8), CultureInfo.InvariantCulture);
        string end = endDate.ToString(RecordTableEnumerator.b("", 8), CultureInfo.InvariantCulture);

        // The order check compares the two formatted strings, not the DateTime values, so it
        // depends on the format producing text that sorts in date order.
        if (end.CompareTo(start) < 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 8));
        }

        // Parse failures are swallowed, so the range's start and end keep whatever values SxRng's
        // constructor gave them.
        try
        {
            field.irc.tcx.ᜅ = DateTime.Parse(start);
            field.irc.tcx.ᜆ = DateTime.Parse(end);
        }
        catch (Exception)
        {
        }

        if (groupBy.Contains(aao.ᜀ))
        {
            groupBy.Remove(aao.ᜀ);
        }

        // Boxed enum values sort by their underlying value, so the original field always gets the
        // lowest-ordered grouping and the new fields take the rest in order.
        groupBy.Sort();

        if (groupBy.Count == 1 && (aao)groupBy[0] == aao.ᜄ)
        {
            // Accepts 1 through 32767: 7 passes, while 0 and 32768 throw.
            if (days <= 0 || days >= 32768)
            {
                throw new ArgumentException(RecordTableEnumerator.b("", 8));
            }

            field.irc.tcx.ᜉ = days;
            range.ᜂ = aao.ᜄ;
            range.ᜃ = new ArrayList();
            field.iqz = new spr᫇(field);
            // Bucket items are built from the formatted start and end strings, with days as the
            // step, and each item is wrapped before it is added to the range.
            object[] dayItems = fieldGroup.ᜀ(start, end, groupBy, (double)days, aao.ᜄ);
            for (int i = 0; i < dayItems.Length; i++)
            {
                lu item = new lu();
                item.ᜀ = dayItems[i];
                range.ᜃ.Add(item);
            }

            field.ᜇ();
            field.ᜋ();
            return;
        }

        aao grouping = (aao)groupBy[0];
        range.ᜂ = grouping;
        range.ᜃ = new ArrayList();
        field.iqz = new spr᫇(field);
        object[] items = fieldGroup.ᜀ(start, end, groupBy, 0d, grouping);
        for (int i = 0; i < items.Length; i++)
        {
            lu item = new lu();
            item.ᜀ = items[i];
            range.ᜃ.Add(item);
        }

        field.ᜇ();
        field.ᜋ();

        // With groupBy sorted to [A, B, C], A stays on the original field and B and C each get a
        // newly appended field.
        for (int index = 1; index < groupBy.Count; index++)
        {
            vs extraField = new vs(ᝐ());
            ᝐ().ᜄ(extraField);
            // The field count is read after the add, so this value is taken with the new field
            // already counted.
            extraField.iro = ᝐ().ᜀ() - 1;
            extraField.ᜇ(true);
            extraField.ᜎ(true);
            extraField.ᜃ(true);

            // Which collection receives the new field at position 0 depends on the original
            // field's irh value.
            if (field.irh != sprᤔ.ᜁ)
            {
                ᜈ().ᜁ(extraField, 0);
            }
            else
            {
                esp().ᜁ(extraField, 0);
            }

            extraField.ᜐ(false);
            extraField.irh = field.irh;
            spr⃭ extraGroup = new spr⃭(eqd);
            extraGroup.ᜆ(true);
            extraField.irc = extraGroup;
            aao extraGrouping = (aao)groupBy[index];
            SxRng extraRange = new SxRng(extraGroup);
            extraGroup.tcx = extraRange;
            extraRange.ᜂ = extraGrouping;
            // Like the original range, the extra range points back to the original field through
            // iro.
            extraRange.ᜊ = field.iro;

            try
            {
                extraRange.ᜅ = DateTime.Parse(start);
                extraRange.ᜆ = DateTime.Parse(end);
            }
            catch (Exception)
            {
            }

            // Extra levels always use an interval of 1, whatever days was.
            extraRange.ᜉ = 1d;
            string caption = sprៜ.ᜁ(extraGrouping);
            // Replace swaps every occurrence of the first character, not just the first one, for
            // the character 32 code points lower. For an ASCII lowercase letter that is its
            // capital, so "mom" would become "MoM".
            extraGroup.tco = caption.Replace(caption[0], (char)(caption[0] - 32));
            extraGroup.tcz = true;
            extraRange.ᜃ = new ArrayList();
            object[] extraItems = extraGroup.ᜀ(start, end, groupBy, 0d, extraGrouping);
            for (int i = 0; i < extraItems.Length; i++)
            {
                lu item = new lu();
                item.ᜀ = extraItems[i];
                extraRange.ᜃ.Add(item);
            }

            extraGroup.tcq = null;
            extraField.ᜋ();
            eqd.ᜍ.Add(extraGroup);
        }
    }

    /// <summary>
    /// Looks the field up by index and runs the same type checks as the other overload before
    /// delegating to it.
    /// </summary>
    public void UngroupField(int index)
    {
        vs field = ᝐ().ᜂ(index);
        if (field == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 10));
        }

        if (field.irh != sprᤔ.ᜁ && field.irh != sprᤔ.ᜂ)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 10));
        }

        UngroupField(field);
    }

    public void UngroupField(vs field)
    {
        if (field == null || (field.irh != sprᤔ.ᜁ && field.irh != sprᤔ.ᜂ))
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 15));
        }

        // The range is dropped first and the grouped flag cleared, then the field is refreshed
        // through its two calls.
        field.irc.tcx = null;
        field.irc.ᜆ(false);
        field.ᜇ();
        field.ᜟ();
    }

    private void WriteRawRecords(ArrayList records, amk writer)
    {
        // Every element must be a byte array, or the foreach cast throws InvalidCastException.
        foreach (byte[] record in records)
        {
            writer.ᜀ(record);
        }
    }

    internal void Serialize(amk writer)
    {
        // When ers holds stored records, they are written unchanged and nothing else is generated.
        if (ers != null)
        {
            WriteRawRecords(ers, writer);
            return;
        }

        bw viewRecord = new bw(eqb);
        viewRecord.ᜀ(writer);
        WriteFieldRecords(writer);
        WriteItemRecords(writer);
        asi indexRecord = new asi();
        indexRecord.ᜀ(eqh);
        indexRecord.ᜀ(writer);
        indexRecord.ᜀ(eqi);
        indexRecord.ᜀ(writer);
        // The format count is narrowed to short before the record that carries it is written.
        eqc.rna = (short)erz.Count;
        rq formatRecord = new rq(eqc);
        formatRecord.ᜀ(writer);

        for (int index = 0; index < erz.Count; index++)
        {
            asg format = erz.ᜀ(index);
            // Formats with ᜁ equal to 1 and ᜂ equal to -1 are left out of the output.
            if (format.ᜁ == 1 && format.ᜂ == -1)
            {
                continue;
            }

            vq formatWriter = new vq(format);
            bff area = format.ᜀ();
            bz areaWriter = new bz(area);
            // The area writer's result goes into the format record first, and the area record
            // itself is written only after the selection and its rules.
            formatWriter.ᜀ(areaWriter.ᜋ());
            formatWriter.ᜀ(writer);
            bep selection = format.ᜃ;
            sprⳝ selectionWriter = new sprⳝ(selection);
            selectionWriter.ᜀ(writer);

            for (int i = 0; i < selection.sjz.Count; i++)
            {
                hc rule = (hc)selection.sjz[i];
                aoi ruleWriter = new aoi(rule);
                ruleWriter.ᜀ(writer);
                // A rule's item list is written only when it has entries.
                if (rule.gen.Count > 0)
                {
                    sprᢔ ruleItemsWriter = new sprᢔ(rule.gen);
                    ruleItemsWriter.ᜀ(writer);
                }
            }

            areaWriter.ᜀ(writer);
        }

        if (eqc.ᜋ != null)
        {
            WriteRawRecords(eqc.ᜋ, writer);
        }

        // Errors while writing the extension record are swallowed, so the style records and
        // everything after them are still written.
        try
        {
            aer extension = new aer();
            extension.ᜀ(ert);
            extension.ᜀ(writer);
        }
        catch (Exception)
        {
        }

        sprᝀ styleWriter = new sprᝀ(eqf);
        styleWriter.ᜀ(writer);

        // With no stored erv records, axd.ᜁ writes the closing output from this table instead.
        if (erv.Count <= 0)
        {
            axd.ᜁ(writer, this);
            return;
        }

        // namedField carries over between iterations, so it is set by an earlier (23, 0) name
        // record and used by later (23, 25) records. It stays null if no name record came first.
        vs namedField = null;
        for (int index = 0; index < erv.Count; index++)
        {
            byte[] record = erv.ᜀ(index);
            // Dispatches on the first two bytes. The pairs (0, 30) and (0, 2) are regenerated from
            // this table, (23, 25) is regenerated with namedField, and any other record is copied
            // through.
            if (record[0] == 0)
            {
                if (record[1] == 30)
                {
                    axd.ᜀ(writer, 0, 30, this, (sprᨷ)null, (vs)null);
                }
                else if (record[1] == 2)
                {
                    axd.ᜀ(writer, 0, 2, this, (sprᨷ)null, (vs)null);
                }
                else
                {
                    axd.ᜀ(writer, erv.ᜀ(index));
                }
            }
            else if (record[0] == 23)
            {
                if (record[1] == 0)
                {
                    // The name length is an Int16 at byte 8, and the name text starts at byte 10.
                    // When the length is zero or negative, namedField keeps its earlier value.
                    int offset = 8;
                    int nameLength = BitConverter.ToInt16(record, offset);
                    if (nameLength > 0)
                    {
                        offset += 2;
                        string name = sprៜ.ᜀ(ref offset, nameLength, record);
                        namedField = ᝐ().ᜀ(name);
                    }

                    axd.ᜀ(writer, erv.ᜀ(index));
                }
                else if (record[1] == 25)
                {
                    axd.ᜀ(writer, 23, 25, this, (sprᨷ)null, namedField);
                }
                else
                {
                    axd.ᜀ(writer, erv.ᜀ(index));
                }
            }
            else
            {
                axd.ᜀ(writer, erv.ᜀ(index));
            }
        }
    }

    internal void WriteFieldRecords(amk writer)
    {
        // Writes up to three records per field, in field order, and the middle one only when iqz
        // is set and ᜁ() is nonzero.
        foreach (vs field in ᝐ().tet)
        {
            spr᩠ fieldWriter = new spr᩠();
            fieldWriter.ᜀ(field.iqx);
            fieldWriter.ᜀ(writer);

            if (field.iqz != null && field.iqz.ᜁ() != 0)
            {
                field.iqz.ᜀ(writer);
            }

            sprᝑ extensionWriter = new sprᝑ();
            extensionWriter.ᜀ(field.iqy);
            extensionWriter.ᜀ(writer);
        }
    }

    internal void WriteItemRecords(amk writer)
    {
        bir rowItems = eqb.ᜃ;
        bir columnItems = eqb.ᜄ;
        bir pageItems = eqb.ᜅ;
        bir dataItems = eqb.ᜂ;
        int rowCount = rowItems.ᜀ();
        int columnCount = columnItems.ᜀ();
        // One writer instance serves both row and column lists, each loaded with ᜀ just before it
        // is written. An empty list writes nothing.
        sprᷝ itemsWriter = new sprᷝ();

        if (rowCount != 0)
        {
            itemsWriter.ᜀ(rowItems);
            itemsWriter.ᜀ(writer);
        }

        if (columnCount != 0)
        {
            itemsWriter.ᜀ(columnItems);
            itemsWriter.ᜀ(writer);
        }

        if (pageItems.ᜀ() != 0)
        {
            ro pageWriter = new ro();
            pageWriter.ᜀ(pageItems);
            pageWriter.ᜀ(writer);
        }

        if (dataItems.ᜀ() == 0)
        {
            return;
        }

        lv dataWriter = new lv();
        // Writes one record per data item, reusing the same writer for each.
        for (int i = 0; i < dataItems.ᜀ(); i++)
        {
            dataWriter.ᜀ(dataItems.ᜂ(i).ird);
            dataWriter.ᜀ(writer);
        }
    }
}

/// <summary>
/// Tests a number against a stored threshold with the stored comparison operator.
/// </summary>
internal class NumberCriterion
{
    private CellKind comparison;

    private double threshold;

    internal NumberCriterion(CellKind comparison, double threshold)
    {
        this.comparison = comparison;
        this.threshold = threshold;
    }

    internal CellKind Operator()
    {
        return comparison;
    }

    internal double Value()
    {
        return threshold;
    }

    internal bool Matches(double value)
    {
        switch (comparison)
        {
            case CellKind.ᜁ:
                // Uses exact double equality, so values that differ only by rounding do not match.
                return value == threshold;
            case CellKind.ᜂ:
                return value > threshold;
            case CellKind.ᜃ:
                return value >= threshold;
            case CellKind.ᜄ:
                return value < threshold;
            case CellKind.ᜅ:
                return value <= threshold;
            case CellKind.ᜈ:
                return value != threshold;
            // Any operator not listed never matches.
            default:
                return false;
        }
    }

    /// <summary>
    /// Booleans and strings always match, ints are widened to double, and DateTimes are converted
    /// to a number with the date-system flag. Every other type code fails. The int and double casts
    /// unbox, so value must already be exactly that type.
    /// </summary>
    internal bool MatchesTyped(TypeCode typeCode, object value, bool useAlternateDateSystem)
    {
        switch (typeCode)
        {
            case TypeCode.Boolean:
                return true;
            case TypeCode.Int32:
                return Matches((int)value);
            case TypeCode.Double:
                return Matches((double)value);
            case TypeCode.DateTime:
                return Matches(DateConverter2.ᜀ((DateTime)value, useAlternateDateSystem));
            case TypeCode.String:
                return true;
            default:
                return false;
        }
    }

    internal bool MatchesValue(object value, bool useAlternateDateSystem)
    {
        // A null value throws NullReferenceException from GetType.
        return MatchesTyped(Type.GetTypeCode(value.GetType()), value, useAlternateDateSystem);
    }
}

internal class OffsetCounter : IndexBase
{
    private int offset;

    private bool decrementOnRequest;

    internal OffsetCounter(int offset, bool decrementOnRequest)
    {
        this.offset = offset;
        this.decrementOnRequest = decrementOnRequest;
    }

    /// <summary>
    /// name is not used. With offset 5, only both flags true gives 4, and every other combination
    /// gives 5.
    /// </summary>
    public int ComputeOffset(string name, bool decrement)
    {
        if (decrementOnRequest && decrement)
        {
            return offset - 1;
        }

        return offset;
    }
}
