/*
 * Writes grouped series data from `workbook` as nested XML elements through an `XmlTextWriter`.
 * `WriteRecordTree` opens an outer element and may first clear the target's layout options. It
 * writes the anchor, then walks the groups, sending each one to a writer chosen by its object
 * type, and records every group in a `RangeState`. That state then decides which axis element
 * pairs follow, before the axes and the frame format are written. Each per-kind writer opens one
 * element, writes kind attributes and the series the group owns, adds extra formatting and
 * connection ids, and closes its element before returning.
 */
using System.Xml;

internal partial class SheetXmlWriter
{
    private void WriteRecordTree(XmlTextWriter writer)
    {
        writer.WriteStartElement("", null);
        if (workbook.GetTarget().NeedsReset())
        {
            workbook.SetOptions(false, false);
            workbook.GetTarget().SetAutoX(false);
            workbook.GetTarget().SetAutoY(false);
            workbook.GetTarget().SetAutoSize(false);
            workbook.GetTarget().SetAutoPosition(false);
            workbook.GetTarget().SetOption(false);
        }

        // `autoLayout` needs the flags not to have both bits 8 and 16 set, and the target's X, Y
        // and size auto flags to hold. For example, flags 24 or 31 give false at once, while flags
        // 8 leave the outcome to the three target checks. The auto-position flag is not part of
        // this test.
        bool autoLayout = (workbook.GetFlags() & 24) != 24
            && workbook.GetTarget().IsAutoX()
            && workbook.GetTarget().IsAutoY()
            && workbook.GetTarget().IsAutoSize();
        WriteShapeAnchor(writer, workbook.GetTarget(), "", false, autoLayout, workbook.GetTarget().GetOption());

        // `state` is updated once per group after that group's element is written, and afterwards
        // it alone decides which axis elements appear.
        RangeState state = new RangeState();
        RowCollection groups = workbook.GetGroups();
        for (int index = 0; index < groups.Count; index++)
        {
            DataLabelFormat group = groups.GetItem(index);
            TokenKind2 kind = group.ObjectType();
            // The tests run in order and the first match wins. A kind matching none of them writes
            // no element but is still added to `state` below.
            if (ChartTypeRules.IsNamed(kind) || ChartTypeRules.IsNamed3D(kind))
            {
                WriteNameToken(writer, group);
            }
            else if (ChartTypeRules.IsArea(kind))
            {
                WriteAreaToken(writer, group);
            }
            else if (kind == TokenKind2.UnaryPlain || kind == TokenKind2.UnaryStacked
                || kind == TokenKind2.UnaryExploded || kind == TokenKind2.UnaryExplodedStacked)
            {
                WriteUnaryToken(writer, group);
            }
            else if (kind == TokenKind2.ReferenceStacked || kind == TokenKind2.ReferencePlain)
            {
                WriteReferenceToken(writer, group);
            }
            else if (ChartTypeRules.IsValue(kind))
            {
                WriteValueItems(writer, group);
            }
            else if (ChartTypeRules.IsString(kind))
            {
                WriteStringItems(writer, group);
            }
            else if (ChartTypeRules.IsNumeric(kind))
            {
                WriteNumericToken(writer, group);
            }
            else if (XmlHelper.IsText(kind))
            {
                WriteTextItems(writer, group);
            }
            else if (ChartTypeRules.IsTyped(kind))
            {
                WriteTypedItems(writer, group);
            }
            else if (ChartTypeRules.IsRange(kind))
            {
                WriteItemRange(writer, group);
            }
            else if (ChartTypeRules.IsFlag(kind))
            {
                WriteFlagItems(writer, group);
            }
            // The group is added whether or not any branch above wrote it.
            state.Add(group);
        }

        // Nothing is written for either axis set unless `state` reports that it was used.
        if (state.Used)
        {
            // When the primary set is paired, two formula cells are written with true, category
            // before value. When it is only visible, an item pair and then one formula cell with
            // false are written instead. If it is neither, no primary output appears.
            if (state.PrimaryPaired)
            {
                WriteFormulaCell(writer, workbook.PrimaryCategoryAxis(), workbook.PrimaryValueAxis(), state.PrimaryOption, state.PrimaryFlag, true);
                WriteFormulaCell(writer, workbook.PrimaryValueAxis(), workbook.PrimaryCategoryAxis(), state.PrimaryOption, state.PrimaryFlag, true);
            }
            else if (state.PrimaryVisible)
            {
                WriteItemPair(writer, workbook.PrimaryCategoryAxis(), workbook.PrimaryValueAxis(), state.PrimaryOption, state.PrimaryFlag);
                WriteFormulaCell(writer, workbook.PrimaryValueAxis(), workbook.PrimaryCategoryAxis(), state.PrimaryOption, state.PrimaryFlag, false);
            }

            // The secondary set checks visibility before pairing, whereas the primary set lets
            // pairing alone suffice. Its value axis also comes before its category axis, the
            // reverse of the primary order.
            if (state.SecondaryVisible)
            {
                if (state.SecondaryPaired)
                {
                    WriteFormulaCell(writer, workbook.SecondaryValueAxis(), workbook.SecondaryCategoryAxis(), state.SecondaryOption, state.SecondaryFlag, true);
                    WriteFormulaCell(writer, workbook.SecondaryCategoryAxis(), workbook.SecondaryValueAxis(), state.SecondaryOption, state.SecondaryFlag, true);
                }
                else
                {
                    WriteItemPair(writer, workbook.SecondaryValueAxis(), workbook.SecondaryCategoryAxis(), state.SecondaryOption, state.SecondaryFlag);
                    WriteFormulaCell(writer, workbook.SecondaryCategoryAxis(), workbook.SecondaryValueAxis(), state.SecondaryOption, state.SecondaryFlag, false);
                }
            }

            if (state.HasSummary)
            {
                WriteSummary(writer);
            }
        }

        if (workbook.HasAxes())
        {
            WriteChartAxes(writer);
        }

        // The frame format is written last, after the axes, just before the outer element closes.
        WriteSheet(writer, workbook.GetTarget().GetFrameFormat());
        writer.WriteEndElement();
    }

    private void WriteItemRange(XmlTextWriter writer, DataLabelFormat item)
    {
        // Opens the element that wraps this group's series, the optional highlight and bubble
        // children, and its connection ids.
        writer.WriteStartElement("", null);
        ExpressionList seriesList = workbook.GetSeriesList();
        for (int index = 0; index < seriesList.Count; index++)
        {
            CellContainer series = seriesList.GetItem(index);
            // Ownership is tested by reference, so only series whose owner is this exact instance
            // are written. The index passed is the position in the whole series list, so a group
            // owning series 2 and 5 calls `WriteNode` with 2 and 5.
            if (object.ReferenceEquals(series.GetOwner(), item))
            {
                WriteNode(writer, series, index);
            }
        }

        if (item.IsHighlighted())
        {
            writer.WriteStartElement("", null);
            WriteSheet(writer, item.ValueStyle());
            writer.WriteEndElement();
        }

        if (item.IsBubble())
        {
            writer.WriteStartElement("", null);
            // The depth attribute is omitted when the depth is 150. A depth of 200, for example,
            // is written as its `XmlHelper.ToXmlString` form.
            if (item.Depth() != 150)
            {
                WriteSimpleAttribute(writer, "", XmlHelper.ToXmlString(item.Depth()));
            }

            writer.WriteStartElement("", null);
            FillFormat fill = item.Fill();
            WriteSheet(writer, fill.GetFormat());
            writer.WriteEndElement();
            writer.WriteStartElement("", null);
            fill = item.FillBackground();
            WriteSheet(writer, fill.GetFormat());
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // Connection ids come after all other children, just before this group's element closes.
        WriteConnectionIds(writer, item);
        writer.WriteEndElement();
    }

    private void WriteTypedItems(XmlTextWriter writer, DataLabelFormat item)
    {
        writer.WriteStartElement("", null);
        ExpressionList seriesList = workbook.GetSeriesList();
        for (int index = 0; index < seriesList.Count; index++)
        {
            CellContainer series = seriesList.GetItem(index);
            if (object.ReferenceEquals(series.GetOwner(), item))
            {
                WriteNode(writer, series, index);
            }
        }

        // The spacing attribute appears only when the spacing is not 100.
        if (item.Spacing() != 100)
        {
            WriteSimpleAttribute(writer, "", XmlHelper.ToXmlString(item.Spacing()));
        }

        // Whether each of these two attributes appears depends only on its condition: the item
        // being inverted, or its marker being automatic.
        if (item.IsInverted())
        {
            WriteSimpleAttribute(writer, "", "");
        }

        if (item.Marker() == MarkerStyle.Automatic)
        {
            WriteSimpleAttribute(writer, "", "");
        }

        WriteConnectionIds(writer, item);
        writer.WriteEndElement();
    }

    private void WriteFlagItems(XmlTextWriter writer, DataLabelFormat item)
    {
        if (item.ObjectType() == TokenKind2.FlagGrouped || item.ObjectType() == TokenKind2.FlagStacked)
        {
            writer.WriteStartElement("", null);
        }
        else
        {
            writer.WriteStartElement("", null);
        }

        // Percent and stacked kinds get this attribute, so `FlagStacked` gets both the first
        // element choice and this attribute. Unlike the other writers, here the attribute is
        // written before the series.
        if (item.ObjectType() == TokenKind2.FlagPercent || item.ObjectType() == TokenKind2.FlagStacked)
        {
            WriteSimpleAttribute(writer, "", "");
        }

        ExpressionList seriesList = workbook.GetSeriesList();
        for (int index = 0; index < seriesList.Count; index++)
        {
            CellContainer series = seriesList.GetItem(index);
            if (object.ReferenceEquals(series.GetOwner(), item))
            {
                WriteNode(writer, series, index);
            }
        }

        WriteConnectionIds(writer, item);
        writer.WriteEndElement();
    }

    private void WriteStringItems(XmlTextWriter writer, DataLabelFormat item)
    {
        writer.WriteStartElement("", null);
        // The kind attribute comes from the object type through `XmlHelper` and is written before
        // the exploded attribute and the series.
        string kindName = XmlHelper.GetStringItemsKind(item.ObjectType());
        WriteSimpleAttribute(writer, "", kindName);

        string explodedValue;
        // The exploded attribute is written in both cases, and the branch chosen by `IsExploded`
        // decides its value.
        if (item.IsExploded())
        {
            explodedValue = "";
        }
        else
        {
            explodedValue = "";
        }
        WriteSimpleAttribute(writer, "", explodedValue);

        ExpressionList seriesList = workbook.GetSeriesList();
        for (int index = 0; index < seriesList.Count; index++)
        {
            CellContainer series = seriesList.GetItem(index);
            if (object.ReferenceEquals(series.GetOwner(), item))
            {
                WriteNode(writer, series, index);
            }
        }

        WriteConnectionIds(writer, item);
        writer.WriteEndElement();
    }

    private void WriteTextItems(XmlTextWriter writer, DataLabelFormat item)
    {
        writer.WriteStartElement("", null);
        // The kind name is looked up through the text-specific helper, while the attribute and
        // series order matches `WriteStringItems`.
        string kindName = XmlHelper.GetTextItemsKind(item.ObjectType());
        WriteSimpleAttribute(writer, "", kindName);

        string explodedValue;
        if (item.IsExploded())
        {
            explodedValue = "";
        }
        else
        {
            explodedValue = "";
        }
        WriteSimpleAttribute(writer, "", explodedValue);

        ExpressionList seriesList = workbook.GetSeriesList();
        for (int index = 0; index < seriesList.Count; index++)
        {
            CellContainer series = seriesList.GetItem(index);
            if (object.ReferenceEquals(series.GetOwner(), item))
            {
                WriteNode(writer, series, index);
            }
        }

        WriteConnectionIds(writer, item);
        writer.WriteEndElement();
    }

    private void WriteValueItems(XmlTextWriter writer, DataLabelFormat item)
    {
        bool isSimple = ChartTypeRules.IsSimple(item.ObjectType());
        if (isSimple)
        {
            writer.WriteStartElement("", null);
        }
        else
        {
            writer.WriteStartElement("", null);
        }

        string kindName = XmlHelper.GetValueItemsKind(item.ObjectType());
        WriteSimpleAttribute(writer, "", kindName);

        string explodedValue;
        if (item.IsExploded())
        {
            explodedValue = "";
        }
        else
        {
            explodedValue = "";
        }
        WriteSimpleAttribute(writer, "", explodedValue);

        ExpressionList seriesList = workbook.GetSeriesList();
        for (int index = 0; index < seriesList.Count; index++)
        {
            CellContainer series = seriesList.GetItem(index);
            if (object.ReferenceEquals(series.GetOwner(), item))
            {
                WriteNode(writer, series, index);
            }
        }

        // The line style child is written only for smoothed items, after all of the group's
        // series.
        if (item.IsSmoothed())
        {
            writer.WriteStartElement("", null);
            WriteSheet(writer, item.LineStyle());
            writer.WriteEndElement();
        }

        // The value here is the workbook-level spacing, not the item's own. It is written only for
        // simple kinds and when it differs from 150.
        if (isSimple && workbook.GetDefaultSpacing() != 150)
        {
            WriteSimpleAttribute(writer, "", XmlHelper.ToXmlString(workbook.GetDefaultSpacing()));
        }

        WriteConnectionIds(writer, item);
        writer.WriteEndElement();
    }
}
