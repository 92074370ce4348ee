/*
 * Decodes fields at fixed offsets of the afls bytes into format, bounds, text-format and series
 * objects, and walks nested record blocks by their ids. ParseRecords loops over ids for one
 * CellValue2 and hands each to the readers here, counting nesting through ids 4147 and 4148;
 * BindStyleToEntry runs its own loop the same way. Each 4165 header appends a kind-0
 * BlockDescriptor to blockDescriptors. ReadEntry either links a series to an earlier descriptor at
 * once or, when the parent index is not yet in the list, appends a kind-1 or kind-2 descriptor
 * holding its bytes and that index. ApplyAllEntries runs those deferred descriptors against kind-0
 * parents, so it needs the list filled first.
 */
using System;
using System.Drawing;
using System.IO;

internal partial class RecordParser2
{
    #region methods

    /// <summary>
    /// Converts the stored position of a format into page offsets
    /// </summary>
    /// <param name="format"></param>
    private void ApplyOffsets(CellFormat5 format)
    {
        ReadRecord();
        // When afls[2] is 2 the format is marked enabled and the method returns at once, so no
        // offsets are computed in that case.
        format.SetEnabledState(afls[2] == 2);
        if (format.GetEnabledState())
            return;

        if (!context.ViewState().fry())
        {
            // The stored bottom is divided by 4000, scaled by horizontalScale and 72, divided by
            // stq(), and the Int32 at offset 12 is subtracted, with the cast truncating. Example:
            // bottom 2000, horizontalScale 1, stq() 72 and offset value 0 give 2000/4000*72/72 =
            // 0.5, truncated to 0.
            format.aafu((int)(format.GetBottom() / 4000f * horizontalScale * 72f / cellContext.stq() - BitConverter.ToInt32(afls, 12)));
            // Same formula for the right edge, using bufferOffset, sru() and the Int32 at offset
            // 16.
            format.aafv((int)(format.GetRight() / 4000f * bufferOffset * 72f / cellContext.sru() - BitConverter.ToInt32(afls, 16)));
        }
        else
        {
            // When fry() holds, the raw values are used instead, and the 4000 factor is folded
            // into the divisor together with stq().
            format.aafu((int)(format.GetBottomRaw() * horizontalScale * 72f / (cellContext.stq() * 4000) - BitConverter.ToInt32(afls, 12)));
            format.aafv((int)(format.GetRightRaw() * bufferOffset * 72f / (cellContext.stq() * 4000) - BitConverter.ToInt32(afls, 16)));
        }
    }

    /// <summary>
    /// Reads the bounds of an element or skips them
    /// </summary>
    /// <param name="state"></param>
    /// <param name="read"></param>
    private void ReadBounds(ElementState state, bool read)
    {
        // With read false nothing is taken from afls and the only step is reader.baao(22).
        if (read)
        {
            ReadRecord();
            // Each value is the Int16 at offset 4, 8, 12 and 16, so the four reads sit four bytes
            // apart.
            state.SetLeftRaw(BitConverter.ToInt16(afls, 4));
            state.SetTopRaw(BitConverter.ToInt16(afls, 8));
            state.SetBottomRaw(BitConverter.ToInt16(afls, 12));
            state.SetRightRaw(BitConverter.ToInt16(afls, 16));
            return;
        }
        reader.baao(22);
    }

    /// <summary>
    /// Reads the text format of a label
    /// </summary>
    /// <param name="record"></param>
    private void ReadCellFormat(CellRecord record)
    {
        ReadRecord();
        CellFormat9 frame = record.acxr();
        frame.atee = BitConverter.ToInt32(afls, 8);
        frame.atef = BitConverter.ToInt32(afls, 12);
        frame.ateg = BitConverter.ToInt32(afls, 16);
        frame.ateh = BitConverter.ToInt32(afls, 20);
        // acxi takes bytes 24 and 25 whole, while the flag tests below read single bits of byte
        // 24.
        record.acxi = BitConverter.ToUInt16(afls, 24);

        // Bit 128 of byte 24 takes priority: when set, afls[2] is never examined, and any afls[2]
        // value other than 1 or 2 leaves the container unchanged.
        bool autoMode = (afls[24] & 128) != 0;
        if (autoMode)
        {
            record.SetContainer(ContainerScope.Automatic);
        }
        else
        {
            switch (afls[2])
            {
                case 1:
                    record.SetContainer(ContainerScope.Transparent);
                    break;
                case 2:
                    record.SetContainer(ContainerScope.Opaque);
                    break;
            }
        }

        ushort rotation = BitConverter.ToUInt16(afls, 30);
        // 255 is passed through as is and 254 sets acxh without calling acwi. Values up to 90 are
        // used directly and larger ones become 90 minus the value, e.g. 135 gives -45.
        if (rotation == 255)
            record.acwi(255);
        else if (rotation == 254)
            record.acxh = true;
        else if (rotation <= 90)
            record.acwi(rotation);
        else
            record.acwi(90 - rotation);

        // Byte 0 picks the horizontal alignment; values 0, 5, 6 and above 7 leave it unchanged.
        // Byte 1 below follows the same mapping for the vertical one.
        switch (afls[0])
        {
            case 1:
                record.acwe(ValueKind3.Left);
                break;
            case 2:
                record.acwe(ValueKind3.Center);
                break;
            case 3:
                record.acwe(ValueKind3.Right);
                break;
            case 4:
                record.acwe(ValueKind3.Justify);
                break;
            case 7:
                record.acwe(ValueKind3.Distributed);
                break;
        }

        switch (afls[1])
        {
            case 1:
                record.acwg(ValueKind3.Top);
                break;
            case 2:
                record.acwg(ValueKind3.Center);
                break;
            case 3:
                record.acwg(ValueKind3.Bottom);
                break;
            case 4:
                record.acwg(ValueKind3.Justify);
                break;
            case 7:
                record.acwg(ValueKind3.Distributed);
                break;
        }

        // Bit 64 is tested first, so a byte with both 64 and 128 set yields LeftToRight; with
        // neither set, the direction is left alone.
        if ((afls[29] & 64) != 0)
            record.acwe(ColorMode.LeftToRight);
        else if ((afls[29] & 128) != 0)
            record.acwe(ColorMode.RightToLeft);

        // Only the low four bits of byte 28 count. Value 10 also sets acxk before Custom is
        // chosen, and 0 or 11 to 15 leave the value unchanged.
        switch (afls[28] & 15)
        {
            case 1:
                record.acxq(FormatCode.OutsideEnd);
                break;
            case 2:
                record.acxq(FormatCode.InsideEnd);
                break;
            case 3:
                record.acxq(FormatCode.Center);
                break;
            case 4:
                record.acxq(FormatCode.InsideBase);
                break;
            case 5:
                record.acxq(FormatCode.Above);
                break;
            case 6:
                record.acxq(FormatCode.Below);
                break;
            case 7:
                record.acxq(FormatCode.Left);
                break;
            case 8:
                record.acxq(FormatCode.Right);
                break;
            case 9:
                record.acxq(FormatCode.BestFit);
                break;
            case 10:
                record.acxk = true;
                record.acxq(FormatCode.Custom);
                break;
        }

        // Bit 1 of byte 24 gives Color.Empty; otherwise the color comes from ReadPaletteColor at
        // offset 26.
        if ((afls[24] & 1) != 0)
            record.acxq(Color.Empty);
        else
            record.acxq(ReadPaletteColor(afls, 26));

        record.acxf = (afls[24] & 2) != 0;
    }

    /// <summary>
    /// Reads the records of a series
    /// </summary>
    /// <param name="value"></param>
    private void ParseRecords(CellValue2 value)
    {
        ReadCount(value);
        // level starts at 0 and the loop ends only when a 4148 brings it back to 0. A 4148 before
        // any 4147 drives it to -1, so parsing goes on until a later 4148 returns it to 0.
        int level = 0;
        while (true)
        {
            aflr = reader.baap(aflp);
            ushort id = aflr;
            switch (id)
            {
                // Reaching id 10 or 574 before the closing 4148 ends parsing with an IOException.
                case 10:
                case 574:
                    throw new IOException("");
                case 4102:
                    DispatchRecord(value);
                    break;
                case 4109:
                    string text = ReadText();
                    // The text goes to the text field when atbi() is non-null and is otherwise
                    // passed to atat as an object.
                    if (value.atbi() != null)
                        value.text = text;
                    else
                        value.atat((object)text);
                    break;
                case 4147:
                    level++;
                    WriteSeparator();
                    break;
                case 4148:
                    WriteDefaultRecord();
                    level--;
                    if (level == 0)
                        return;
                    break;
                case 4163:
                    // The style binds to the descriptor most recently appended, normally the one a
                    // 4165 in this block added.
                    BindStyleToEntry(blockDescriptors.Count - 1);
                    break;
                case 4165:
                    ReadHeader(value);
                    context.Cells().ajos(value);
                    // Kind 0 marks a descriptor as a possible parent; ReadEntry and
                    // ApplyAllEntries only link children to kind-0 entries.
                    blockDescriptors.Add(new BlockDescriptor(value, 0));
                    break;
                case 4170:
                    ReadEntry(value);
                    break;
                case 4177:
                    ReadCell(value);
                    break;
                default:
                    // Any other id has the value read into aflt passed to baao, the same call
                    // ReadBounds uses for bounds it does not read.
                    aflt = reader.baap(aflp);
                    reader.baao(aflt);
                    break;
            }
        }
    }

    /// <summary>
    /// Binds a legend entry to its style
    /// </summary>
    /// <param name="descriptorIndex"></param>
    private void BindStyleToEntry(int descriptorIndex)
    {
        ReadRecord();
        int entryIndex = BitConverter.ToUInt16(afls, 0);
        // 65535 means no explicit entry, so the descriptor's own index is used in its place.
        if (entryIndex == 65535)
            entryIndex = descriptorIndex;

        CellInfo info = context.Tags().aafw().qwl(entryIndex);
        BlockDescriptor descriptor = (BlockDescriptor)blockDescriptors[descriptorIndex];
        descriptor.apxe = info;

        // With bit 1 of byte 2 set, the info gets tiv(true) and the method returns without
        // entering the nested block, so the CellRecord below is never built.
        if ((afls[2] & 1) != 0)
        {
            info.tiv(true);
            return;
        }

        CellRecord record = new CellRecord(cellContext, context);
        int level = 0;
        // This loop owns its own 4147/4148 pair, so ParseRecords resumes after that block closes.
        // The record is handed to info only on the 4148 that returns level to 0.
        while (true)
        {
            aflr = reader.baap(aflp);
            ushort id = aflr;
            switch (id)
            {
                case 10:
                case 574:
                    throw new IOException("");
                case 4133:
                    ReadObjectBody(record, false);
                    break;
                case 4147:
                    level++;
                    WriteSeparator();
                    break;
                case 4148:
                    WriteDefaultRecord();
                    level--;
                    if (level == 0)
                    {
                        record.acxq(info);
                        return;
                    }
                    break;
                default:
                    aflt = reader.baap(aflp);
                    reader.baao(aflt);
                    break;
            }
        }
    }

    /// <summary>
    /// Links a series to its parent entry
    /// </summary>
    /// <param name="value"></param>
    private void ReadEntry(CellValue2 value)
    {
        ReadRecord();
        // The stored index is one-based; subtracting 1 makes it an index into blockDescriptors.
        int index = BitConverter.ToUInt16(afls, 0) - 1;
        BlockDescriptor descriptor;

        // A parent already in the list is used at once and must be kind 0, or a FormulaException
        // is thrown.
        if (index < blockDescriptors.Count)
        {
            descriptor = (BlockDescriptor)blockDescriptors[index];
            if (descriptor.apwz != 0)
                throw new FormulaException(ErrorCode3.InvalidData, "");

            CellValue2 parent = (CellValue2)descriptor.apwy;
            aflr = reader.baap(aflp);
            ushort id = aflr;
            if (id == 4171)
            {
                DecodeEntry(parent, value, null);
                // depth is raised only on this immediate 4171 path; the deferred path leaves it
                // unchanged.
                depth++;
                return;
            }
            if (id == 4187)
            {
                ApplyCellValue(parent, value, null);
                return;
            }
            // Neither 4171 nor 4187 follows, so the reader is moved by -2 and no link is made.
            reader.baao(-2);
            return;
        }

        // The parent is not read yet, so the record bytes and parent index are stored in a new
        // descriptor for ApplyAllEntries to resolve later.
        aflr = reader.baap(aflp);
        ushort nextId = aflr;
        if (nextId == 4171)
        {
            descriptor = new BlockDescriptor(value, 1);
            ReadRecord();
            descriptor.apxb = afls;
            descriptor.apxc = index;
            blockDescriptors.Add(descriptor);
            return;
        }
        if (nextId == 4187)
        {
            descriptor = new BlockDescriptor(value, 2);
            ReadRecord();
            descriptor.apxb = afls;
            descriptor.apxc = index;
            blockDescriptors.Add(descriptor);
            return;
        }
        reader.baao(-2);
    }

    /// <summary>
    /// Reads an error bar of a series
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <param name="descriptor"></param>
    private void ApplyCellValue(CellValue2 source, CellValue2 target, BlockDescriptor descriptor)
    {
        ReadRecord();
        bool primary = true;
        CellKind2 kind = CellKind2.None;
        // Values 1 and 2 select the secondary record from atbk(), 3 and 4 the primary one from
        // atct(); any other value returns before any descriptor is touched. Example: 2 gives the
        // secondary record with kind Minus.
        switch (afls[0])
        {
            case 1:
                primary = false;
                kind = CellKind2.Plus;
                break;
            case 2:
                primary = false;
                kind = CellKind2.Minus;
                break;
            case 3:
                kind = CellKind2.Plus;
                break;
            case 4:
                kind = CellKind2.Minus;
                break;
            default:
                return;
        }

        CellFormatRecord record = primary ? source.atct() : source.atbk();

        // A deferred call reuses its descriptor and only swaps apwy from the series to the format
        // record; an immediate call appends a new kind-2 descriptor.
        if (descriptor != null)
        {
            descriptor.apwy = record;
        }
        else
        {
            descriptor = new BlockDescriptor(record, 2);
            blockDescriptors.Add(descriptor);
        }
        descriptor.apxa = kind == CellKind2.Plus;

        // The record is overwritten when it has no kind, has this same kind, or belongs to the
        // other side; otherwise, when a primary record already holds the opposite kind, it becomes
        // Both and keeps its settings.
        if (record.apzm() == CellKind2.None || record.apzm() == kind || record.apzp() != primary)
        {
            record.apzn(kind);
            // Byte 1 picks the kind of value; values 0 or above 5 keep the previous one.
            switch (afls[1])
            {
                case 1:
                    record.apzk(FlagKind.Percentage);
                    break;
                case 2:
                    record.apzk(FlagKind.FixedValue);
                    break;
                case 3:
                    record.apzk(FlagKind.StandardDeviation);
                    break;
                case 4:
                    record.apzk(FlagKind.Custom);
                    break;
                case 5:
                    record.apzk(FlagKind.StandardError);
                    break;
            }
            record.apzk(afls[2] == 1);
            record.apzn(BitConverter.ToDouble(afls, 4));
            record.apxn(target.atay());
        }
        else
        {
            record.apzn(CellKind2.Both);
        }

        // Only when apzl() is 0 is target.atbo() applied, through apzn for Minus and apzk for
        // Plus.
        if (record.apzl() != 0)
            return;

        switch (kind)
        {
            case CellKind2.Minus:
                record.apzn(target.atbo());
                break;
            case CellKind2.Plus:
                record.apzk(target.atbo());
                break;
        }
    }

    /// <summary>
    /// Applies the deferred entries to their parents
    /// </summary>
    private void ApplyAllEntries()
    {
        // Count is read on every pass, so descriptors appended during the loop are visited too.
        for (int i = 0; i < blockDescriptors.Count; i++)
        {
            BlockDescriptor descriptor = (BlockDescriptor)blockDescriptors[i];
            // Kind-0 descriptors and those without stored bytes, such as ones handled at once, are
            // skipped.
            if (descriptor.apwz == 0 || descriptor.apxb == null)
                continue;

            BlockDescriptor parent = (BlockDescriptor)blockDescriptors[descriptor.apxc];
            // A child whose stored index points at a non-parent descriptor is left unresolved.
            if (parent.apwz != 0)
                continue;

            switch (descriptor.apwz)
            {
                case 1:
                    DecodeEntry((CellValue2)parent.apwy, (CellValue2)descriptor.apwy, descriptor);
                    break;
                case 2:
                    ApplyCellValue((CellValue2)parent.apwy, (CellValue2)descriptor.apwy, descriptor);
                    break;
            }
        }
    }
    #endregion
}
