internal partial class RecordParser2
{
    /// <summary>
    /// Builds a CellRecord from the records that follow and returns it when a 4164 inner record
    /// brings the 4147/4164 depth back to zero, or when a type outside this switch appears. If aflr
    /// already holds 2135 on entry, ApplyCellAlignment fills A_0 first. Otherwise the pending
    /// length is read into aflt and passed to reader.baao, the pattern this file uses for records
    /// it does not interpret. A_1 is handed to record.acxq before the loop starts.
    /// </summary>
    private CellRecord ReadCell(ShapeProperties A_0, bool A_1)
    {
        if (aflr == 2135)
        {
            ApplyCellAlignment(A_0);
        }
        else
        {
            aflt = reader.baap(aflp);
            reader.baao((int)aflt);
        }

        int length = 0;
        CellRecord record = new CellRecord(cellContext, context);
        record.acxq(A_1);
        // Only 4147 and 4164 records inside 2129 wrappers change depth. The method returns only
        // when a 4164 makes it exactly zero, so a 4164 seen before any 4147 drives it to -1 and
        // reading continues.
        int depth = 0;
        while (true)
        {
            aflr = reader.baap(aflp);
            ushort wrapperType = aflr;
            switch (wrapperType)
            {
                case 2129:
                    length = reader.baap(aflp);
                    // The inner handlers below compute length - 6 and length - 8, so a wrapper
                    // length under 6 is rejected with an IOException before that arithmetic can go
                    // negative.
                    if (length < 6)
                    {
                        throw new System.IO.IOException("");
                    }

                    reader.baao(4);
                    aflr = reader.baap(aflp);
                    ushort innerType = aflr;
                    switch (innerType)
                    {
                        // Inner types 10 and 574 inside a wrapper end the read with an
                        // IOException.
                        case 10:
                        case 574:
                            throw new System.IO.IOException("");

                        case 4103:
                            ReadFontFormat(record.EnsureBinding());
                            break;

                        case 4106:
                            ApplyStyleRecord(record.EnsureLink());
                            break;

                        case 4109:
                            record.acwn(ReadText());
                            break;

                        case 4133:
                            ReadCellFormat(record);
                            break;

                        case 4134:
                            record.SetResourceIndex(ReadIndexValue());
                            record.acxj = FindItem(record.GetResourceIndex());
                            // After ReadIndexValue, any part of the wrapper length beyond 8 + aflt
                            // is passed to baao. For example, length 20 with aflt 4 passes 8, and
                            // nothing is passed when 8 + aflt already reaches length.
                            if (aflt + 8 < length)
                            {
                                reader.baao(length - 8 - aflt);
                            }

                            break;

                        case 4135:
                            ApplyOffsets(record.acxt());
                            // Only targets whose hav is 4 and whose record reports acxp() as false
                            // are collected. cellList is created on first use, so it stays null if
                            // no cell qualifies.
                            if (record.acxt().hav == 4 && !record.acxp())
                            {
                                if (cellList == null)
                                {
                                    cellList = new System.Collections.ArrayList();
                                }

                                cellList.Add(record.acxt());
                            }

                            break;

                        case 4146:
                            ReadOptions(record);
                            break;

                        case 4147:
                            // The opening of a nested block only raises depth. Its body is the
                            // length - 6 passed to baao.
                            reader.baao(length - 6);
                            depth++;
                            break;

                        case 4164:
                            reader.baao(length - 6);
                            depth--;
                            // Returning here leaves the reader just after the closing wrapper, so
                            // the caller continues with whatever follows the cell.
                            if (depth == 0)
                            {
                                return record;
                            }

                            break;

                        case 4175:
                            ReadBounds(record, true);
                            break;

                        case 4177:
                            ReadObjectName(record);
                            break;

                        case 4198:
                            WriteStringList(record.EnsureLink());
                            break;

                        // Unhandled inner types pass length - 6 to baao, which is the same amount
                        // used for the nesting markers above.
                        default:
                            reader.baao(length - 6);
                            break;
                    }

                    break;

                // Types 2130 to 2133 are read as a length into aflt plus a body handed to baao,
                // with no effect on the record.
                case 2130:
                case 2131:
                case 2132:
                case 2133:
                    aflt = reader.baap(aflp);
                    reader.baao((int)aflt);
                    break;

                case 2155:
                    ReadCellProperties(record.acxu());
                    break;

                // Any other type ends the cell. baao(-2) lets the type just read be read again by
                // the caller, the same step used at the end of WriteLabelList and
                // ReadShapeProperties.
                default:
                    reader.baao(-2);
                    return record;
            }
        }
    }

    /// <summary>
    /// Reads one record, puts its afls bytes in a one-item list and hands it to A_0.ohq().azue. The
    /// result of that inner call is passed back to azue together with false.
    /// </summary>
    private void WriteStringList(AreaFill A_0)
    {
        System.Collections.ArrayList collectionValues = new System.Collections.ArrayList();
        ReadRecord();
        collectionValues.Add(afls);
        aflr = reader.baap(aflp);
        // If a 2129 wrapper follows, its inner type is left in aflr. The -10 passed to baao
        // matches the wrapper type, the 6 passed to baao and the inner type read, so the wrapper
        // is read again by the caller.
        if (aflr == 2129)
        {
            reader.baao(6);
            aflr = reader.baap(aflp);
            reader.baao(-10);
        }

        A_0.ohq().azue(A_0.ohq().azue(collectionValues), false);
    }

    /// <summary>
    /// Decodes afls into CellAttributes for the fill image from A_0.ohq().azuk(). Byte 0 picks the
    /// kind: 1 gives Indexed, 2 gives Rgb and 3 gives Theme, and any other value also gives
    /// Indexed. Bytes 2 and 3 go to hak and bytes 4 and 5 to ham. Only the Theme kind also reads a
    /// double starting at byte 6.
    /// </summary>
    private void WriteCellValue(AreaFill A_0)
    {
        ReadRecord();
        FillImageRef fillImage = A_0.ohq().azuk();
        // ReadRecord has already run, so the record is read even when there is no fill image to
        // update.
        if (fillImage == null)
        {
            return;
        }

        CellAttributes attributes = new CellAttributes();
        byte value = afls[0];
        switch (value)
        {
            case 1:
                attributes.ham(AlignmentKind3.Indexed);
                break;

            case 2:
                attributes.ham(AlignmentKind3.Rgb);
                break;

            case 3:
                attributes.ham(AlignmentKind3.Theme);
                break;

            default:
                attributes.ham(AlignmentKind3.Indexed);
                break;
        }

        attributes.hak = System.BitConverter.ToUInt16(afls, 2);
        attributes.ham(System.BitConverter.ToUInt16(afls, 4));
        if (attributes.han() == AlignmentKind3.Theme)
        {
            attributes.ham(System.BitConverter.ToDouble(afls, 6));
        }

        fillImage.afgi(attributes);
    }

    /// <summary>
    /// The first record is always read. More records are added while the next type is 4198 or 60,
    /// so the whole run becomes one list, and the type that ends the run is given back with
    /// baao(-2). The list then goes through the same nested azue calls as WriteStringList.
    /// </summary>
    private void WriteLabelList(AreaFill A_0)
    {
        System.Collections.ArrayList collectionValues = new System.Collections.ArrayList();
        do
        {
            ReadRecord();
            collectionValues.Add(afls);
            aflr = reader.baap(aflp);
        }
        while (aflr == 4198 || aflr == 60);

        reader.baao(-2);
        A_0.ohq().azue(A_0.ohq().azue(collectionValues), false);
    }

    /// <summary>
    /// IsVisible comes from mask 2 of byte 14. Byte 4 maps to Target: 1 gives Title, 2 ValueAxis, 5
    /// Legend, 8 DataTable and 9 DisplayUnit. Any other value leaves Target as it was.
    /// </summary>
    private void ApplyCellAlignment(ShapeProperties A_0)
    {
        ReadRecord();
        A_0.IsVisible = (afls[14] & 2) != 0;
        byte value = afls[4];
        switch (value)
        {
            case 1:
                A_0.Target = BorderKind3.Title;
                return;

            case 2:
                A_0.Target = BorderKind3.ValueAxis;
                return;

            case 5:
                A_0.Target = BorderKind3.Legend;
                return;

            case 8:
                A_0.Target = BorderKind3.DataTable;
                return;

            case 9:
                A_0.Target = BorderKind3.DisplayUnit;
                return;
        }
    }

    /// <summary>
    /// The record is read in every case, but A_0 changes only when Kind is 0. Bytes 4 and 5 then go
    /// to Children.ajoh, and IsStacked is set from mask 1 of byte 8 only when StartColumn is also
    /// 1.
    /// </summary>
    private void ApplyFontSetting(ShapeProperties A_0)
    {
        ReadRecord();
        if (A_0.Kind != 0)
        {
            return;
        }

        A_0.Children.ajoh(System.BitConverter.ToUInt16(afls, 4));
        if (A_0.StartColumn != 1)
        {
            return;
        }

        A_0.IsStacked = (afls[8] & 1) != 0;
    }

    /// <summary>
    /// Maps bytes 0, 1 and 2 to horizontal alignment, vertical alignment and orientation, and a
    /// value above 3 leaves that property unchanged. Flags in bytes 24 and 25 then set reading
    /// order, the value passed to ajog and the color mode. A_1 reports mask 1 of byte 24. When that
    /// bit is set, Color.Empty is returned instead of the color ReadColorAt reads from offset 4.
    /// </summary>
    private System.Drawing.Color ReadColor(ShapeProperties A_0, out bool A_1)
    {
        ReadRecord();
        byte horizontal = afls[0];
        switch (horizontal)
        {
            case 0:
                A_0.HorizontalAlign = Alignment4.Center;
                break;

            case 1:
                A_0.HorizontalAlign = Alignment4.Near;
                break;

            case 2:
                A_0.HorizontalAlign = Alignment4.Far;
                break;

            case 3:
                A_0.HorizontalAlign = Alignment4.Distributed;
                break;
        }

        byte vertical = afls[1];
        switch (vertical)
        {
            case 0:
                A_0.VerticalAlign = Alignment4.Center;
                break;

            case 1:
                A_0.VerticalAlign = Alignment4.Near;
                break;

            case 2:
                A_0.VerticalAlign = Alignment4.Far;
                break;

            case 3:
                A_0.VerticalAlign = Alignment4.Distributed;
                break;
        }

        byte orientation = afls[2];
        switch (orientation)
        {
            case 0:
                A_0.Orientation = BorderStyle6.Horizontal;
                break;

            case 1:
                A_0.Orientation = BorderStyle6.Stacked;
                break;

            case 2:
                A_0.Orientation = BorderStyle6.Upward;
                break;

            case 3:
                A_0.Orientation = BorderStyle6.Downward;
                break;
        }

        // Mask 2 of byte 24 selects Context and overrides byte 3. Otherwise a byte 3 value of 1 or
        // 2 picks left-to-right or right-to-left, and any other value sets nothing.
        if ((afls[24] & 2) != 0)
        {
            A_0.Children.ajoh(ContainerScope.Context);
        }
        else
        {
            byte readingOrder = afls[3];
            switch (readingOrder)
            {
                case 1:
                    A_0.Children.ajoh(ContainerScope.LeftToRight);
                    break;

                case 2:
                    A_0.Children.ajoh(ContainerScope.RightToLeft);
                    break;
            }
        }

        // Mask 32 of byte 24 skips this step. When it runs, byte 28 is passed unchanged for values
        // 0 to 90 and for 255, while values 91 to 254 become 90 minus the byte, so 135 gives -45.
        if ((afls[24] & 32) == 0)
        {
            if (afls[28] <= 90 || afls[28] == 255)
            {
                A_0.Children.ajog(afls[28]);
            }
            else
            {
                A_0.Children.ajog(90 - afls[28]);
            }
        }

        // Mask 64 of byte 25 takes precedence over mask 128. If neither is set, no color mode is
        // passed.
        if ((afls[25] & 64) != 0)
        {
            A_0.Children.ajoh(ColorMode.Primary);
        }
        else if ((afls[25] & 128) != 0)
        {
            A_0.Children.ajoh(ColorMode.Secondary);
        }

        A_1 = (afls[24] & 1) != 0;
        if (A_1)
        {
            return System.Drawing.Color.Empty;
        }

        return ReadColorAt(afls, 4);
    }

    /// <summary>
    /// Clears the ajok flag on A_0.Children, then looks up the sheet name for the index in bytes 0
    /// and 1. A null or empty name makes the method pass the raw index to ajok; otherwise the name
    /// goes to ajoh.
    /// </summary>
    private void ReadUnicodeString(ShapeProperties A_0)
    {
        ReadRecord();
        CellValueReader valueReader = A_0.Children;
        valueReader.ajok(false);
        int index = System.BitConverter.ToUInt16(afls, 0);
        string text = FindSheetName(index);
        if (text == null || text == string.Empty)
        {
            valueReader.ajok(index);
            return;
        }

        valueReader.ajoh(text);
    }

    /// <summary>
    /// Takes a CellKey for the index at bytes 18 and 19 from context.RenderStateValue().mbu and
    /// sets A_0 and mask 1 of byte 16 on it. The following records are then sent to their handlers
    /// until a 4148 brings the 4147/4148 depth back to zero, and ReadOptions finishes the key at
    /// that point. Types 10 and 574 throw, and any unlisted type has its length read into aflt and
    /// passed to baao.
    /// </summary>
    private void ReadFormatRecord(bool A_0)
    {
        ReadRecord();
        int index = System.BitConverter.ToUInt16(afls, 18);
        CellKey cellKey = context.RenderStateValue().mbu(index);
        cellKey.ajqy(A_0);
        cellKey.ajre((afls[16] & 1) != 0);
        int depth = 0;
        while (true)
        {
            aflr = reader.baap(aflp);
            ushort recordType = aflr;
            switch (recordType)
            {
                case 10:
                case 574:
                    throw new System.IO.IOException("");

                // aflr is 2154 at this point, not 2135, so ReadCell takes its length branch and
                // never uses the null it receives for A_0.
                case 2154:
                    cellContext2 = ReadCell(null, true);
                    break;

                case 4102:
                    DispatchRecord(cellKey);
                    break;

                case 4117:
                    ReadCellRecord();
                    break;

                case 4119:
                    WriteDimensions(cellKey);
                    break;

                case 4120:
                    WriteFormulaFlags(cellKey);
                    break;

                case 4121:
                    WriteRowHeader(cellKey);
                    break;

                case 4122:
                    WriteTriFlags(cellKey);
                    break;

                case 4123:
                    WriteCellHeader(cellKey);
                    break;

                case 4124:
                    ProcessRecordStream(cellKey);
                    break;

                case 4130:
                    SkipPadding(cellKey);
                    break;

                case 4132:
                    ReadObjectBlock();
                    break;

                case 4147:
                    depth++;
                    WriteSeparator();
                    break;

                case 4148:
                    WriteDefaultRecord();
                    // depth is checked only after a 4148, so a 4148 seen before any 4147 drives it
                    // negative and reading goes on.
                    depth--;
                    if (depth == 0)
                    {
                        ReadOptions(cellKey);
                        return;
                    }

                    break;

                case 4154:
                    WriteFormatRecord(cellKey);
                    break;

                case 4157:
                    ReadShapeProperties(cellKey);
                    break;

                case 4158:
                    WriteFlagPair(cellKey);
                    break;

                case 4159:
                    WriteHeaderFlags(cellKey);
                    break;

                case 4160:
                    WriteSimpleFlags(cellKey);
                    break;

                case 4193:
                    WriteNumberCell(cellKey);
                    break;

                // The raw afls bytes are stored in ajpc, followed by ajrs(false).
                case 4199:
                    ReadRecord();
                    cellKey.ajpc = afls;
                    cellKey.ajrs(false);
                    break;

                default:
                    aflt = reader.baap(aflp);
                    reader.baao((int)aflt);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the current 4157 record, calls ajrj(true) on the key and fills the key's
    /// ShapeContainer from 4103, 4106 and 4198 records. When a 4148 closes the outermost 4147, the
    /// next type is checked. Another 4157 is read and the loop continues with the same container at
    /// depth zero, while any other type is given back with baao(-2) and ends the method.
    /// </summary>
    private void ReadShapeProperties(CellKey A_0)
    {
        ReadRecord();
        A_0.ajrj(true);
        ShapeContainer container = A_0.ajri();
        int depth = 0;
        while (true)
        {
            aflr = reader.baap(aflp);
            ushort recordType = aflr;
            switch (recordType)
            {
                case 10:
                case 574:
                    throw new System.IO.IOException("");

                case 4103:
                    ReadFontFormat(container.aagf());
                    break;

                case 4106:
                    ApplyStyleRecord(container.aagi());
                    break;

                case 4147:
                    depth++;
                    WriteSeparator();
                    break;

                case 4148:
                    WriteDefaultRecord();
                    depth--;
                    if (depth == 0)
                    {
                        aflr = reader.baap(aflp);
                        if (aflr != 4157)
                        {
                            reader.baao(-2);
                            return;
                        }

                        ReadRecord();
                    }

                    break;

                case 4198:
                    WriteLabelList(container.aagi());
                    break;

                default:
                    aflt = reader.baap(aflp);
                    reader.baao((int)aflt);
                    break;
            }
        }
    }
}
