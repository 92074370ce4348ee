/*
 * Reads chart settings from a binary record stream into a ChartGroup, the chart's legend and the
 * shared Context. Each record starts with a 16-bit type. The single-record methods call ReadRecord
 * and then decode fixed byte offsets and bit flags from recordData. The looping readers handle the
 * types they know, and skip any other record by reading its 16-bit length and jumping over it.
 * Types 4147 and 4148 open and close nested blocks, and a depth counter tracks when the outer
 * block ends. WriteCellAttributes turns an existing 2D chart type into a 3D one, so it needs the
 * group's type to have been set before it runs.
 */
using System;
using System.IO;

internal partial class SheetRecordReader2 {
    /// <summary>
    /// Marks the group as having drop bars and sends fill (4106), gradient (4198) and border (4103)
    /// records to the drop bars' formats until the nesting closes. For example, the sequence 4147,
    /// 4106, 4148 goes to depth 1, applies the fill, and drops back to depth 0. The code then
    /// checks whether a 4157 record follows.
    /// </summary>
    private void ParseCellRecord(ChartGroup group) {
        ReadRecord();
        group.SetHasDropBars(true);
        CellFormat2 dropBars = group.GetDropBars();
        int depth = 0;
        while (true) {
            // The type is read inside the loop, so each handler below starts just after the type
            // field.
            recordType = reader.ReadUInt16(buffer);
            ushort type = recordType;
            if (type > 4103) {
                if (type == 4106) {
                    ApplyFillFormat(dropBars.FillFormat());
                    continue;
                }
                if (type == 4147) {
                    // Depth counts open 4147 blocks, so blocks nested inside blocks are skipped
                    // until the outermost one closes.
                    depth++;
                    WriteTwoBytes();
                    continue;
                }
                if (type == 4148) {
                    ReadEndMarker();
                    depth--;
                    if (depth != 0) {
                        continue;
                    }
                    // At depth 0 the code peeks at one more type, because a 4157 record may follow
                    // the block and belongs to it.
                    recordType = reader.ReadUInt16(buffer);
                    if (recordType != 4157) {
                        // Moves back over the two type bytes just read, so the caller sees the
                        // next record's type unread.
                        reader.Skip(-2);
                        return;
                    }
                    ReadRecord();
                    continue;
                }
                if (type == 4198) {
                    ApplyGradientFill(dropBars.FillFormat());
                    continue;
                }
            } else {
                // Reaching type 10 or 574 inside the loop raises an IOException, with its message
                // taken from RecordTableEnumerator.GetString.
                if (type == 10 || type == 574) {
                    throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5));
                }
                if (type == 4103) {
                    ApplyBorderFormat(dropBars.LineFormat());
                    continue;
                }
            }
            // Any type not handled above is skipped whole, using its 16-bit length.
            recordLength = reader.ReadUInt16(buffer);
            reader.Skip(recordLength);
        }
    }

    /// <summary>
    /// Bit 0 of the first byte picks the surface style: clear gives SurfaceWireframe3D and set
    /// gives Surface3D. Bit 1 sets the shadow.
    /// </summary>
    private void WriteStatusFlags(ChartGroup group) {
        ReadRecord();
        if ((recordData[0] & 1) == 0) {
            group.SetChartType(TokenKind3.SurfaceWireframe3D);
        } else {
            group.SetChartType(TokenKind3.Surface3D);
        }
        group.SetHasShadow((recordData[0] & 2) != 0);
    }

    /// <summary>
    /// Always sets RadarFilled; only bit 0 is read, for axis labels.
    /// </summary>
    private void WriteVisibilityFlags(ChartGroup group) {
        ReadRecord();
        group.SetShowAxisLabels((recordData[0] & 1) != 0);
        group.SetChartType(TokenKind3.RadarFilled);
    }

    /// <summary>
    /// Sets plain Radar, with bit 0 for axis labels and bit 1 for the shadow.
    /// </summary>
    private void WriteProtectionFlags(ChartGroup group) {
        ReadRecord();
        group.SetShowAxisLabels((recordData[0] & 1) != 0);
        group.SetHasShadow((recordData[0] & 2) != 0);
        group.SetChartType(TokenKind3.Radar);
    }

    /// <summary>
    /// Percent counts only when stacked is set. Flags 0x03 give AreaStacked100, while 0x02 gives
    /// plain Area.
    /// </summary>
    private void WriteBorderStyle(ChartGroup group) {
        ReadRecord();
        bool stacked = (recordData[0] & 1) != 0;
        bool percent = (recordData[0] & 2) != 0;
        group.SetHasShadow((recordData[0] & 4) != 0);
        if (!stacked) {
            group.SetChartType(TokenKind3.Area);
        } else if (!percent) {
            group.SetChartType(TokenKind3.AreaStacked);
        } else {
            group.SetChartType(TokenKind3.AreaStacked100);
        }
    }

    /// <summary>
    /// Byte 0 selects which line set to enable and format: 0 is drop lines, 1 is high-low lines, 2
    /// is series lines and 3 is leader lines. Leader lines get no Set call. Any other value returns
    /// with nothing read beyond this record.
    /// </summary>
    private void WriteFormulaRecord(ChartGroup group) {
        ReadRecord();
        CellFormat6 lineFormat = null;
        switch (recordData[0]) {
            case 0:
                group.SetHasDropLines(true);
                lineFormat = group.GetDropLines();
                break;
            case 1:
                group.SetHasHighLowLines(true);
                lineFormat = group.GetHighLowLines();
                break;
            case 2:
                group.SetHasSeriesLines(true);
                lineFormat = group.GetSeriesLines();
                break;
            case 3:
                lineFormat = group.GetLeaderLines();
                break;
        }
        if (lineFormat == null) {
            return;
        }
        // The next record must be a border format (4103), otherwise an IOException is raised. Its
        // type is consumed here before ApplyBorderFormat runs, just as in the loop above.
        recordType = reader.ReadUInt16(buffer);
        if (recordType != 4103) {
            throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5));
        }
        ApplyBorderFormat(lineFormat);
    }

    /// <summary>
    /// Bit 0 of byte 4 chooses between a scatter chart and a bubble chart. Scatter returns at once,
    /// so the bubble settings are left untouched.
    /// </summary>
    private void WriteFontRecord(ChartGroup group) {
        ReadRecord();
        bool bubbles = (recordData[4] & 1) != 0;
        if (!bubbles) {
            group.SetChartType(TokenKind3.ScatterMarkers);
            return;
        }
        group.SetHasShadow((recordData[4] & 4) != 0);
        group.SetShowNegativeBubbles((recordData[4] & 2) != 0);
        group.SetChartType(TokenKind3.Bubble);
        // The bubble scale is the unsigned 16-bit value at offset 0. Byte 2 sets the size type: 1
        // is area and 2 is width. Other values keep the current size type.
        group.SetBubbleScale(BitConverter.ToUInt16(recordData, 0));
        switch (recordData[2]) {
            case 1:
                group.SetBubbleSizeType(BubbleSizeType.Area);
                break;
            case 2:
                group.SetBubbleSizeType(BubbleSizeType.Width);
                break;
        }
    }

    /// <summary>
    /// Byte 0 of 0 returns with no changes. Values 1 and 2 set PieOfPie and PieBar. Any other value
    /// keeps the current type but still reads the split and size fields below.
    /// </summary>
    private void WriteNumericCell(ChartGroup group) {
        ReadRecord();
        switch (recordData[0]) {
            case 0:
                return;
            case 1:
                group.SetChartType(TokenKind3.PieOfPie);
                break;
            case 2:
                group.SetChartType(TokenKind3.PieBar);
                break;
        }
        // The split fields are read only when byte 1 is not 1. Byte 2 picks the field: a 16-bit
        // position at offset 4, a 16-bit percent at offset 6, or a double at offset 12. Custom
        // instead turns auto split off.
        if (recordData[1] != 1) {
            switch (recordData[2]) {
                case 0:
                    group.SetSplitType(NumberKind.Position);
                    group.SetSplitValue(BitConverter.ToInt16(recordData, 4));
                    break;
                case 1:
                    group.SetSplitType(NumberKind.Percent);
                    group.SetSplitValue(BitConverter.ToInt16(recordData, 6));
                    break;
                case 2:
                    group.SetSplitType(NumberKind.Value);
                    group.SetSplitValue(BitConverter.ToDouble(recordData, 12));
                    break;
                case 3:
                    group.SetSplitType(NumberKind.Custom);
                    group.SetAutoSplit(false);
                    break;
            }
        }
        // These reads go up to byte 20, so the record must be at least 21 bytes long.
        group.SetSecondPlotSize(BitConverter.ToUInt16(recordData, 8));
        group.SetGapWidth(BitConverter.ToUInt16(recordData, 10));
        group.SetHasShadow((recordData[20] & 1) != 0);
    }

    /// <summary>
    /// The hole size decides the type: 0 gives Pie, and any nonzero value, such as 50, gives
    /// Doughnut.
    /// </summary>
    private void WriteDimensions(ChartGroup group) {
        ReadRecord();
        group.SetFirstSliceAngle(BitConverter.ToUInt16(recordData, 0));
        group.SetDoughnutHoleSize(BitConverter.ToUInt16(recordData, 2));
        group.SetHasShadow((recordData[4] & 1) != 0);
        group.SetShowLeaderLines((recordData[4] & 2) != 0);
        if (group.GetDoughnutHoleSize() != 0) {
            group.SetChartType(TokenKind3.Doughnut);
        } else {
            group.SetChartType(TokenKind3.Pie);
        }
    }

    /// <summary>
    /// With stacked set, flags 0x03 give LineMarkersStacked100. Without stacked, the percent bit is
    /// ignored and the type stays LineMarkers.
    /// </summary>
    private void WriteHorizontalAlign(ChartGroup group) {
        ReadRecord();
        bool stacked = (recordData[0] & 1) != 0;
        bool percent = (recordData[0] & 2) != 0;
        group.SetHasShadow((recordData[0] & 4) != 0);
        TokenKind3 type = TokenKind3.LineMarkers;
        if (stacked) {
            type = percent ? TokenKind3.LineMarkersStacked100 : TokenKind3.LineMarkersStacked;
        }
        group.SetChartType(type);
    }

    /// <summary>
    /// Skips 12 bytes directly, without ReadRecord, and leaves the group untouched.
    /// </summary>
    private void WriteRecordEnd(ChartGroup group) {
        reader.Skip(12);
    }

    /// <summary>
    /// Stores the 3D view values, each a signed 16-bit field at offsets 0 to 10, in Context. It
    /// then reads flags from byte 12 and maps the group's current 2D type to its 3D form.
    /// </summary>
    private void WriteCellAttributes(ChartGroup group) {
        ReadRecord();
        Context.SetRotation(BitConverter.ToInt16(recordData, 0));
        Context.SetElevation(BitConverter.ToInt16(recordData, 2));
        Context.SetPerspective(BitConverter.ToInt16(recordData, 4));
        Context.SetHeightPercent(BitConverter.ToInt16(recordData, 6));
        Context.SetDepthPercent(BitConverter.ToInt16(recordData, 8));
        Context.SetGapDepth(BitConverter.ToInt16(recordData, 10));
        Context.SetAutoScaling((recordData[12] & 4) != 0);
        Context.SetWallsAndGridlines2D((recordData[12] & 32) != 0);
        // Right-angle axes are set when bit 0 is clear, so this flag has the opposite sense to the
        // others.
        Context.SetRightAngleAxes((recordData[12] & 1) == 0);
        bool clustered = (recordData[12] & 2) != 0;
        switch (group.GetChartType()) {
            case TokenKind3.Area:
                group.SetChartType(TokenKind3.Area3D);
                break;
            case TokenKind3.AreaStacked:
                group.SetChartType(TokenKind3.AreaStacked3D);
                break;
            case TokenKind3.AreaStacked100:
                group.SetChartType(TokenKind3.AreaStacked100_3D);
                break;
            case TokenKind3.BarClustered:
                group.SetChartType(TokenKind3.BarClustered3D);
                break;
            case TokenKind3.BarStacked:
                group.SetChartType(TokenKind3.BarStacked3D);
                break;
            case TokenKind3.BarStacked100:
                group.SetChartType(TokenKind3.BarStacked100_3D);
                break;
            case TokenKind3.ColumnClustered:
                // A clustered column becomes ColumnClustered3D only when bit 1 is set; otherwise
                // it becomes Column3D.
                group.SetChartType(clustered ? TokenKind3.ColumnClustered3D : TokenKind3.Column3D);
                break;
            case TokenKind3.ColumnStacked:
                group.SetChartType(TokenKind3.ColumnStacked3D);
                break;
            case TokenKind3.ColumnStacked100:
                group.SetChartType(TokenKind3.ColumnStacked100_3D);
                break;
            case TokenKind3.Line:
            case TokenKind3.LineStacked:
            case TokenKind3.LineStacked100:
            case TokenKind3.LineMarkers:
            case TokenKind3.LineMarkersStacked:
            case TokenKind3.LineMarkersStacked100:
                // Every line variant, stacked or with markers, becomes the one Line3D type.
                group.SetChartType(TokenKind3.Line3D);
                break;
            case TokenKind3.Pie:
                group.SetChartType(TokenKind3.Pie3D);
                break;
            case TokenKind3.PieExploded:
                group.SetChartType(TokenKind3.PieExploded3D);
                break;
            case TokenKind3.Surface3D:
                // A surface seen from straight above (elevation 90, rotation 0) becomes a contour
                // chart. Types not listed in this switch keep their current value.
                if (Context.GetElevation() == 90 && Context.GetRotation() == 0) {
                    group.SetChartType(TokenKind3.SurfaceContour);
                }
                break;
            case TokenKind3.SurfaceWireframe3D:
                if (Context.GetElevation() == 90 && Context.GetRotation() == 0) {
                    group.SetChartType(TokenKind3.SurfaceContourWireframe);
                }
                break;
        }
    }

    private void WriteIndentation(ChartGroup group) {
        ReadRecord();
        // The stored value is negated, so a stored 100 becomes an overlap of -100.
        group.SetOverlap(-BitConverter.ToInt16(recordData, 0));
        group.SetGapWidth(BitConverter.ToInt16(recordData, 2));
        bool horizontal = (recordData[4] & 1) != 0;
        bool stacked = (recordData[4] & 2) != 0;
        bool percent = (recordData[4] & 4) != 0;
        group.SetHasShadow((recordData[4] & 8) != 0);
        TokenKind3 type;
        // Bit 0 chooses bars over columns. Percent only counts when stacked is set, as in the area
        // and line readers.
        if (!horizontal) {
            type = TokenKind3.ColumnClustered;
            if (stacked) {
                type = percent ? TokenKind3.ColumnStacked100 : TokenKind3.ColumnStacked;
            }
        } else {
            type = TokenKind3.BarClustered;
            if (stacked) {
                type = percent ? TokenKind3.BarStacked100 : TokenKind3.BarStacked;
            }
        }
        group.SetChartType(type);
    }

    /// <summary>
    /// Turns on the legend and sets its placement through WriteDataRecord. It then collects the
    /// legend's text records into a ChartTextRecord until the outermost block closes. At that point
    /// the text is written to the legend and the method returns, with no look-ahead at the next
    /// record.
    /// </summary>
    private void ReadTableRecord() {
        Context.SetHasLegend(true);
        AnchorRecord legend = Context.GetLegend();
        WriteDataRecord(legend);
        int depth = 0;
        ChartTextRecord text = new ChartTextRecord(formatTable, Context);
        while (true) {
            recordType = reader.ReadUInt16(buffer);
            ushort type = recordType;
            if (type > 2205) {
                if (type > 4133) {
                    switch (type) {
                        case 4146:
                            ReadCellRecords(text);
                            continue;
                        case 4147:
                            depth++;
                            WriteTwoBytes();
                            continue;
                        case 4148:
                            ReadEndMarker();
                            depth--;
                            if (depth != 0) {
                                continue;
                            }
                            text.WriteEncoded(legend, true);
                            return;
                    }
                    if (type == 4175) {
                        ReadAnchorPosition(legend);
                        continue;
                    }
                } else if (type == 2213) {
                    // Copies exactly recordLength bytes into NameBytes, so the array matches this
                    // record even if recordData is larger.
                    ReadRecord();
                    text.NameBytes = new byte[recordLength];
                    Array.Copy(recordData, 0, text.NameBytes, 0, recordLength);
                    continue;
                } else if (type == 4133) {
                    // Record 4133 goes to ReadCellAttributes with false as its second argument.
                    ReadCellAttributes(text, false);
                    continue;
                }
            } else {
                if (type == 10 || type == 574) {
                    throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 19));
                }
                if (type == 2205) {
                    // Stores this record's bytes as the text's payload, sized by recordLength as
                    // with NameBytes.
                    ReadRecord();
                    text.PayloadBytes = new byte[recordLength];
                    Array.Copy(recordData, 0, text.PayloadBytes, 0, recordLength);
                    continue;
                }
            }
            recordLength = reader.ReadUInt16(buffer);
            reader.Skip(recordLength);
        }
    }

    /// <summary>
    /// Decodes the legend record: position and size as 32-bit values at offsets 0 to 12, a dock
    /// code at byte 16 and flags at byte 18.
    /// </summary>
    private void WriteDataRecord(AnchorRecord legend) {
        ReadRecord();
        legend.SetVertical((recordData[18] & 16) != 0);
        int left = BitConverter.ToInt32(recordData, 0);
        int top = BitConverter.ToInt32(recordData, 4);
        // The coordinates, size and auto flags are applied only when both left and top are
        // non-negative.
        if (left >= 0 && top >= 0) {
            legend.SetLeft(left);
            legend.SetTop(top);
            int size = BitConverter.ToInt32(recordData, 8);
            // A width or height of zero is ignored and leaves the legend's current size.
            if (size != 0) {
                legend.SetWidth(size);
            }
            size = BitConverter.ToInt32(recordData, 12);
            if (size != 0) {
                legend.SetHeight(size);
            }
            legend.SetAutoLeft((recordData[18] & 4) != 0);
            legend.SetAutoTop((recordData[18] & 8) != 0);
        }
        switch (recordData[16]) {
            case 0:
                legend.SetPosition(LegendPosition.Bottom);
                break;
            case 1:
                legend.SetPosition(LegendPosition.Corner);
                break;
            case 2:
                legend.SetPosition(LegendPosition.Top);
                break;
            case 3:
                legend.SetPosition(LegendPosition.Right);
                break;
            case 4:
                legend.SetPosition(LegendPosition.Left);
                break;
            // Code 7 gives NotDocked unless the legend reports auto position, in which case it
            // falls back to Right. Codes not listed leave the position unchanged.
            case 7:
                if (!legend.IsAutoPosition()) {
                    legend.SetPosition(LegendPosition.NotDocked);
                } else {
                    legend.SetPosition(LegendPosition.Right);
                }
                break;
        }
    }

    /// <summary>
    /// Sets hasPendingRows, skips two bytes, and requires the next type to be 4146. Anything else
    /// raises an IOException. If the check passes, the records that follow are read into the frame
    /// from Context.
    /// </summary>
    private void ReadBeginRecord() {
        hasPendingRows = true;
        reader.Skip(2);
        ushort type = reader.ReadUInt16(buffer);
        if (type != 4146) {
            throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8));
        }
        ReadCellRecords(Context.GetFrame());
    }
}
