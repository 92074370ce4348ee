/*
 * Reads one XML element describing a cell format source and its reference settings, and returns
 * the populated CellFormatSource. ReadSheetNode builds the source from the passed text and
 * registers a new ReferenceSettings bound to it in asem. It then walks the element's children,
 * matching each local name to update the source, its view state, shape format, records or text, or
 * the settings' name, prefix, suffix and alias. ReadElementContent handles one nested child whose
 * "t" and "r" children set a reference kind and a run. Both methods expect the reader on a start
 * tag and leave it just past that element.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader3
{
    #region Methods
    /// <summary>
    /// Unknown children are skipped whole, so only recognised names change the result; the text
    /// argument is used both to build the source and, for some children, to choose values.
    /// </summary>
    private CellFormatSource ReadSheetNode(XmlTextReader reader, string text)
    {
        // SourceName keeps the raw text the source was built from.
        CellFormatSource source = this.BuildRangeFromText(text);
        source.SourceName = text;
        // The settings are added to asem before any child is read, and later children fill in
        // their names, prefix, suffix and alias.
        ReferenceSettings settings = new ReferenceSettings();
        settings.PrimarySource = source;
        asem.Add(settings);
        // Moves off the start tag onto the first child node.
        reader.Read();

        // Loop through each node
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Skips whitespace, comments and processing instructions so the name tests below see
            // the next meaningful node.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Text or other non-element content is consumed so the loop keeps advancing.
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                settings.PrimaryName = this.ReadValueOrElement(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                this.ReadCellValue(reader, source);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string code = this.ReadValueOrElement(reader);
                // The value matters only when the kind from asek passes ShapeCollection2's table
                // or hidden test; either of two values then clears protection to None.
                if (ShapeCollection2.IsTableKind(asek.GetKind()) || ShapeCollection2.IsHiddenKind(asek.GetKind()))
                {
                    if (code == RecordTableEnumerator.b("", 13) || code == RecordTableEnumerator.b("", 13))
                    {
                        source.Apply(ProtectionMode.None);
                    }
                }
            }
            else if (reader.LocalName == "cm" && !reader.IsEmptyElement)
            {
                // Any non-empty "cm" child turns the shape format on; an empty one does not match
                // here and goes on down the chain.
                source.GetShapeFormat().SetEnabled(true);
                // For the Bar kind, rotation follows the sheet text: one value gives 90, another
                // gives 0, and any other text leaves rotation unchanged.
                if (asek.GetKind() == TokenKind5.Bar)
                {
                    if (text == RecordTableEnumerator.b("", 13))
                    {
                        source.GetShapeFormat().SetRotation(90);
                    }
                    else if (text == RecordTableEnumerator.b("", 13))
                    {
                        source.GetShapeFormat().SetRotation(0);
                    }
                }
                this.ReadShapeProperties(reader, source.GetShapeFormat(), false);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                // The record is fetched before its fields are read, so its value kind can be reset
                // to None when ReadRecordFields reports failure.
                AttributeRecord record = source.GetFirstRecord();
                if (!this.ReadRecordFields(reader, source.GetFirstRecordSource()))
                {
                    record.SetValueKind(ValueKind4.None);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                // Same as the first record, applied to the second record and its source.
                AttributeRecord record = source.GetSecondRecord();
                if (!this.ReadRecordFields(reader, source.GetSecondRecordSource()))
                {
                    record.SetValueKind(ValueKind4.None);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                // This element's data is in its attributes; an absent attribute leaves the view
                // state as it was.
                string label = reader.GetAttribute(RecordTableEnumerator.b("", 13));
                if (label != null)
                {
                    source.GetViewState().Label = label;
                }
                label = reader.GetAttribute(RecordTableEnumerator.b("", 13));
                if (label != null)
                {
                    ViewState view = source.GetViewState();
                    // IsLabelAuto is true for any attribute value except one specific value.
                    view.IsLabelAuto = label != RecordTableEnumerator.b("", 13);
                }
                // The element is skipped after its attributes are read, consuming any children it
                // has.
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string shown = this.ReadValueOrElement(reader);
                // Shown is true only on an exact match; any other value or null sets it false.
                source.SetShown(shown == RecordTableEnumerator.b("", 13));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string orientation = this.ReadValueOrElement(reader);
                if (orientation != null)
                {
                    source.Apply(CodeTranslator.ParseOrientation(orientation));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string orientation = this.ReadValueOrElement(reader);
                if (orientation != null)
                {
                    // Same parsing as the previous orientation, but stored through ApplySecondary.
                    source.ApplySecondary(CodeTranslator.ParseOrientation(orientation));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string style = this.ReadValueOrElement(reader);
                if (style != null)
                {
                    source.Apply(CodeTranslator.ParseStyle(style));
                    // For one style value, and only when asek's kind is a separator operator, the
                    // source state is 0 and asek has items, the first item is hidden; the count
                    // check keeps GetItem(0) off an empty list.
                    if (style == RecordTableEnumerator.b("", 13)
                        && CodeTranslator.IsSeparatorOperator(asek.GetKind())
                        && source.GetState() == 0
                        && asek.Items.Count > 0)
                    {
                        asek.Items.GetItem(0).SetVisible(false);
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13) && !reader.IsEmptyElement)
            {
                // Only non-empty elements are read as text; an empty one fails this test and
                // continues down the chain.
                this.ReadNodeText(reader, source.GetTextSource());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                RichTextSerializer serializer = this.ReadStyleSet(reader);
                // The style set read from the element is written into the view state together with
                // asek and asej.
                serializer.WriteRow(source.GetViewState(), asek, asej);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                settings.SecondaryName = this.ReadValueOrElement(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                settings.Prefix = this.ReadValueOrElement(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                settings.Suffix = this.ReadValueOrElement(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string alignment = this.ReadValueOrElement(reader);
                if (alignment != null)
                {
                    // A matching value gives Near; otherwise Far or Center is chosen, and
                    // HasAlignment is set whenever a value was present.
                    if (alignment == RecordTableEnumerator.b("", 13))
                    {
                        source.Apply(Alignment4.Near);
                    }
                    else if (text == RecordTableEnumerator.b("", 13))
                    {
                        source.Apply(Alignment4.Far);
                    }
                    else
                    {
                        source.Apply(Alignment4.Center);
                    }
                    source.HasAlignment = true;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string formatting = this.ReadValueOrElement(reader);
                if (formatting != null)
                {
                    source.GetViewState().Formatting = CodeTranslator.ParseFormatting(formatting);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string kind = this.ReadValueOrElement(reader);
                if (kind != null)
                {
                    source.ApplyMeasure(CodeTranslator.ParseTypeKind(kind));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string amountText = this.ReadValueOrElement(reader);
                if (amountText != null)
                {
                    double amount = CodeTranslator.ParseDouble(amountText);
                    // A value that parses to 0 is ignored, so for example "0" leaves the source
                    // unchanged while "2.5" applies 2.5.
                    if (amount != 0d)
                    {
                        source.ApplyValue(amount);
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string kind = this.ReadValueOrElement(reader);
                if (kind != null)
                {
                    // The parsed type kind goes through the same parser as the measure and value
                    // branches but is stored by ApplyKind.
                    source.ApplyKind(CodeTranslator.ParseTypeKind(kind));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string measure = this.ReadValueOrElement(reader);
                if (measure != null)
                {
                    // Unlike the amount branch, zero is applied here as well.
                    source.ApplyMeasure(CodeTranslator.ParseDouble(measure));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string kind = this.ReadValueOrElement(reader);
                if (kind != null)
                {
                    source.ApplyValue(CodeTranslator.ParseTypeKind(kind));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string zoom = this.ReadValueOrElement(reader);
                if (zoom != null)
                {
                    // The parsed integer is stored directly as the zoom percent.
                    source.GetViewState().ZoomPercent = CodeTranslator.ParseInteger(zoom);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string number = this.ReadValueOrElement(reader);
                if (number != null)
                {
                    source.Apply(CodeTranslator.ParseInteger(number));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                string number = this.ReadValueOrElement(reader);
                if (number != null)
                {
                    // Integer counterpart of the secondary orientation branch, stored through
                    // ApplySecondary.
                    source.ApplySecondary(CodeTranslator.ParseInteger(number));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                settings.Alias = this.ReadValueOrElement(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                // The flag is cleared first so it stays false unless ReadElementContent finds a
                // non-empty "r" child and sets it true.
                source.ApplyValue(false);
                this.ReadElementContent(reader, source);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                // Linked is true only when the value equals one specific string.
                source.SetLinked(this.ReadValueOrElement(reader) == RecordTableEnumerator.b("", 13));
            }
            else
            {
                // Unrecognised elements are skipped with all their descendants.
                reader.Skip();
            }
        }

        // Consumes the closing tag so the caller resumes after this element.
        reader.ReadEndElement();
        return source;
    }

    /// <summary>
    /// Reads the children of one nested element into the source: "t" sets a reference kind and a
    /// non-empty "r" fills the run source.
    /// </summary>
    private void ReadElementContent(XmlTextReader reader, CellFormatSource source)
    {
        // An empty element has no end tag, so it is skipped and the method returns before
        // ReadEndElement, which would otherwise fail on it.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "t")
            {
                string value = this.ReadValueOrElement(reader);
                // The value is parsed as a reference kind and applied; a later "t" overrides an
                // earlier one.
                source.Apply(CodeTranslator.ParseReferenceKind(value));
                continue;
            }
            if (reader.LocalName == "r" && !reader.IsEmptyElement)
            {
                this.ReadSpanElement(reader, source.GetRunSource());
                // Reading a run marks the source's value flag true, reversing the false set by
                // ReadSheetNode.
                source.ApplyValue(true);
                continue;
            }
            // Anything else, including an empty "r", is skipped.
            reader.Skip();
        }
        reader.ReadEndElement();
    }
    #endregion
}
