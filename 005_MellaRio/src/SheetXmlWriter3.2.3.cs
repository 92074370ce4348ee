/*
 * Writes the style definitions of a sheet as XML elements through xmlWriter. These cover a text
 * element, the default sheet data style, the fill, each cell with its rich-text runs, the
 * hyperlink font and a secondary font. Each writer opens an element, pre-increments the shared
 * idCounter to build its id attribute, and lets WriteStyleElements (plus WriteCellInfo or
 * WriteFillPattern) write the nested content. It then closes the element and stores Constants.apvd
 * plus idCounter in attributeValues under a lookup key. Ids therefore rise in call order, and a
 * writer that returns early uses no id and stores no key.
 */
using System;
using System.Drawing;

internal partial class SheetXmlWriter3
{
    // Methods
    private void WriteTextStyle(TextElement2 textElement, string key)
    {
        // Returns before anything is written, so a text element without a style uses no id and
        // leaves no entry under key.
        if (!this.HasTextStyle(textElement))
        {
            return;
        }
        CellInfo3 a1 = textElement.GetCellInfo();
        ItemBase a2 = textElement.GetStyleItem();
        Color a3 = textElement.GetFont().GetColor();
        this.xmlWriter.WriteStartElement(spr0077.apvb(0x3f8e));
        // The pre-increment both advances the shared counter and uses the new value, so with
        // idCounter at 4 this writes Constants.apvd followed by 5.
        this.xmlWriter.WriteAttributeString(spr0077.apvb(0x3f8e), spr0077.apvb(0x3f8e), null, Constants.apvd + ++this.idCounter);
        this.xmlWriter.WriteAttributeString(spr0077.apvb(0x3f8e), spr0077.apvb(0x3f8e), null, spr0077.apvb(0x3f8e));
        // Nested style output must come after both attributes, because XmlWriter rejects
        // attributes once element content has started.
        this.WriteStyleElements(a3, a2, textElement.GetFont().GetEffects());
        this.WriteCellInfo(a1);
        this.xmlWriter.WriteEndElement();
        // Stores the id written above for this key; it matches only as long as the nested writers
        // called in between leave idCounter unchanged.
        this.attributeValues.Add(key, Constants.apvd + this.idCounter);
    }

    private void WriteSheetDataStyle()
    {
        BinaryWriter2 a1 = default(BinaryWriter2);
        Color a2 = default(Color);
        ItemBase a3 = default(ItemBase);
        CellInfo3 a4 = default(CellInfo3);
        // Without a default style nothing is written and sheetDataKey gets no entry.
        if (!this.nodeSource.HasDefaultStyle())
        {
            return;
        }
        a1 = this.nodeSource.GetDefaultStyle();
        a2 = a1.GetFont().GetColor();
        a3 = a1.GetStyleItem();
        a4 = a1.GetCellInfo();
        this.xmlWriter.WriteStartElement(spr0077.apvb(0x3f91));
        this.xmlWriter.WriteAttributeString(spr0077.apvb(0x3f91), spr0077.apvb(0x3f91), null, Constants.apvd + ++this.idCounter);
        this.xmlWriter.WriteAttributeString(spr0077.apvb(0x3f91), spr0077.apvb(0x3f91), null, spr0077.apvb(0x3f91));
        // An empty default style gets one extra child element, written ahead of the regular style
        // content.
        if (this.nodeSource.GetDefaultStyle().IsEmpty())
        {
            this.xmlWriter.WriteStartElement(spr0077.apvb(0x3f91));
            this.xmlWriter.WriteAttributeString(spr0077.apvb(0x3f91), spr0077.apvb(0x3f91), null, spr0077.apvb(0x3f91));
            this.xmlWriter.WriteEndElement();
        }
        this.WriteStyleElements(a2, a3, a1.GetFont().GetEffects());
        this.WriteCellInfo(a4);
        this.xmlWriter.WriteEndElement();
        this.attributeValues.Add(this.sheetDataKey, Constants.apvd + this.idCounter);
    }

    /// <summary>
    /// Unlike the other writers this one has no guard, so it always consumes an id and always
    /// records fillKey.
    /// </summary>
    private void WriteFillStyle()
    {
        BorderStyle3 fillStyle = this.nodeSource.GetFillStyle();
        this.xmlWriter.WriteStartElement(spr0077.apvb(0x3f95));
        this.xmlWriter.WriteAttributeString(spr0077.apvb(0x3f95), spr0077.apvb(0x3f95), null, Constants.apvd + ++this.idCounter);
        this.xmlWriter.WriteAttributeString(spr0077.apvb(0x3f95), spr0077.apvb(0x3f95), null, spr0077.apvb(0x3f95));
        // The fill pattern is written as the first child, ahead of the color and style elements.
        this.WriteFillPattern();
        this.WriteStyleElements(this.nodeSource.GetFillStyle().GetFont().GetColor(), this.nodeSource.GetFillStyle().GetStyleItem(), fillStyle.GetFont().GetEffects());
        this.xmlWriter.WriteEndElement();
        this.attributeValues.Add(this.fillKey, Constants.apvd + this.idCounter);
    }

    private void WriteCellStyles()
    {
        // With no cellList no cell styles are written, including rich-text run styles.
        if (this.cellList != null)
        {
            // The count comes from cellList formats, while cells are read from nodeSource by the
            // same index, so both collections must hold at least count entries in matching order.
            int count = this.cellList.GetFormats().Count;
            for (int index = 0; index < count; index++)
            {
                // Each pass writes one outer element with one inner element, then any rich-text
                // run styles for the same cell.
                WorksheetCell cell = this.nodeSource.GetCells().GetCell(index);
                this.xmlWriter.WriteStartElement(spr0077.apvb(0x40cd));
                this.xmlWriter.WriteAttributeString(spr0077.apvb(0x40cd), spr0077.apvb(0x40cd), null, Constants.apvd + ++this.idCounter);
                this.xmlWriter.WriteAttributeString(spr0077.apvb(0x40cd), spr0077.apvb(0x40d2), null, spr0077.apvb(0x40d6));
                this.xmlWriter.WriteStartElement(spr0077.apvb(0x40d6));
                // Alignment and decimal places are written only when non-zero, so zero values rely
                // on whatever default the reader applies.
                if (cell.GetAlignment() != 0)
                {
                    this.xmlWriter.WriteAttributeString(spr0077.apvb(0x40d6), spr0077.apvb(0x40d6), null, cell.GetAlignment().ToString());
                }
                if (cell.DecimalPlaces() != 0)
                {
                    this.xmlWriter.WriteAttributeString(spr0077.apvb(0x40d6), spr0077.apvb(0x40d6), null, cell.DecimalPlaces().ToString());
                }
                // GetBorderStyleName returns null for None and for unlisted values, and in those
                // cases the attribute is left out.
                string formatName = this.GetBorderStyleName(cell.NumberFormat());
                if (formatName != null)
                {
                    this.xmlWriter.WriteAttributeString(spr0077.apvb(0x40d6), spr0077.apvb(0x40d6), null, formatName);
                }
                string patternName = ValueConverter.GetPatternName(cell.DisplayStyle().GetPattern(), cell.RowIndex());
                // The pattern attribute is skipped when ValueConverter.GetPatternName returns the
                // same value as this comparison string.
                if (patternName != spr0077.apvb(0x40d6))
                {
                    this.xmlWriter.WriteAttributeString(spr0077.apvb(0x40d6), spr0077.apvb(0x40d6), null, patternName);
                }
                // Patterns other than Justify and the zero value add three attributes; two of them
                // carry the indent passed through ValueConverter.ToPoints plus a suffix.
                if (cell.DisplayStyle().GetPattern() != PatternKind.Justify && cell.DisplayStyle().GetPattern() != 0)
                {
                    this.xmlWriter.WriteAttributeString(spr0077.apvb(0x40d6), spr0077.apvb(0x40d6), null, spr0077.apvb(0x40d6));
                    this.xmlWriter.WriteAttributeString(spr0077.apvb(0x40d6), spr0077.apvb(0x40d6), null, ValueConverter.ToPoints((double) cell.DisplayStyle().GetIndent()).ToString() + spr0077.apvb(0x40d6));
                    this.xmlWriter.WriteAttributeString(spr0077.apvb(0x40d6), spr0077.apvb(0x40d6), null, ValueConverter.ToPoints((double) cell.DisplayStyle().GetIndent()).ToString() + spr0077.apvb(0x40d6));
                }
                // The chain picks exactly one attribute value for visible with offset, visible
                // only or offset only, and writes none when both flags are false.
                if (cell.Hyperlinks().IsVisible() && cell.Hyperlinks().HasOffset())
                {
                    this.xmlWriter.WriteAttributeString(spr0077.apvb(0x40d6), spr0077.apvb(0x40d6), null, spr0077.apvb(0x40d6));
                }
                else if (cell.Hyperlinks().IsVisible())
                {
                    this.xmlWriter.WriteAttributeString(spr0077.apvb(0x40d6), spr0077.apvb(0x40d6), null, spr0077.apvb(0x40d6));
                }
                else if (cell.Hyperlinks().HasOffset())
                {
                    this.xmlWriter.WriteAttributeString(spr0077.apvb(0x40d6), spr0077.apvb(0x40d6), null, spr0077.apvb(0x40d6));
                }
                // Border text is written only for a non-hidden setting with a set border kind, and
                // only when ValueFormatter.Format returns non-null.
                if (!cell.Hyperlinks().IsHidden && cell.Hyperlinks().GetBorderKind() != BorderStyleKind.NotSet)
                {
                    string borderText = ValueFormatter.Format(cell.Hyperlinks().GetBorderKind(), cell.GetBorder().GetWidth());
                    if (borderText != null)
                    {
                        this.xmlWriter.WriteAttributeString(spr0077.apvb(0x40d6), spr0077.apvb(0x40d6), null, borderText);
                    }
                }
                // Rotation is written as text inside two nested child elements, after all
                // attributes of the inner element, and only when locked with a non-zero rotation.
                if (cell.Hyperlinks().IsLocked() && cell.Hyperlinks().GetRotation() != 0)
                {
                    string str2 = ValueFormatter.Format(cell.Hyperlinks().GetRotation());
                    this.xmlWriter.WriteStartElement(spr0077.apvb(0x40d6));
                    this.xmlWriter.WriteStartElement(spr0077.apvb(0x40d6));
                    this.xmlWriter.WriteString(str2);
                    this.xmlWriter.WriteEndElement();
                    this.xmlWriter.WriteEndElement();
                }
                // Closes the inner element opened for this cell.
                this.xmlWriter.WriteEndElement();
                FormatToken format = null;
                // The font color comes from the cell's format token only when the cell has a
                // formula value and GetFormat returns non-null; the style item and effects always
                // come from the cell.
                if (cell.HasFormulaValue())
                {
                    format = this.cellList.GetFormats().GetFormat(index);
                }
                if (format != null)
                {
                    this.WriteStyleElements(format.GetFontFormat().GetColor(), cell.StyleInfo2(), cell.GetFont().GetEffects());
                }
                else
                {
                    this.WriteStyleElements(cell.GetFont().GetColor(), cell.StyleInfo2(), cell.GetFont().GetEffects());
                }
                this.xmlWriter.WriteEndElement();
                // The cell style key is prefixIndex combined with the loop index.
                this.attributeValues.Add(this.prefixIndex + index, Constants.apvd + this.idCounter);
                // Run styles are written after the cell element closes, so they are siblings with
                // higher ids, not children.
                this.WriteRichTextStyles(cell, index);
            }
        }
    }

    private void WriteRichTextStyles(WorksheetCell cell, int cellIndex)
    {
        CellRange3 runs = cell.RichText();
        // A null run collection or one with no runs writes nothing.
        if (runs == null || runs.GetCount() < 1)
        {
            return;
        }
        Cell3 previous = null;
        int count = runs.GetCount();
        for (int num2 = 0; num2 < count; num2++)
        {
            Cell3 current = runs.GetItem(num2);
            // On the first pass previous is null, so whether run 0 gets a style depends on how
            // AreFormatsEqual handles a null first argument; a run is written only when that call
            // returns true.
            if (this.AreFormatsEqual(previous, current))
            {
                this.xmlWriter.WriteStartElement(spr0077.apvb(0x3fe7));
                this.xmlWriter.WriteAttributeString(spr0077.apvb(0x3fe7), spr0077.apvb(0x3fe7), null, Constants.apvd + ++this.idCounter);
                this.xmlWriter.WriteAttributeString(spr0077.apvb(0x3fe7), spr0077.apvb(0x3fe7), null, spr0077.apvb(0x3fe7));
                // WriteRunPosition is called only for a non-zero position, so a zero position
                // produces no position element.
                if (current.GetPosition() != 0)
                {
                    this.WriteRunPosition(current);
                }
                this.WriteStyleElements(current.GetFont().GetColor(), current.GetRunStyle(), current.GetFont().GetEffects());
                this.xmlWriter.WriteEndElement();
                // Key example: with cellIndex 2 and run 3 the key is cellKeyPrefix, then 2, the
                // separator string, then 3.
                this.attributeValues.Add(this.cellKeyPrefix + cellIndex + spr0077.apvb(0x3fe7) + num2, Constants.apvd + this.idCounter);
            }
            previous = current;
        }
    }

    private void WriteRunPosition(Cell3 run)
    {
        this.xmlWriter.WriteStartElement(spr0077.apvb(0x4007));
        this.xmlWriter.WriteAttributeString(spr0077.apvb(0x4007), spr0077.apvb(0x4007), null, ValueFormatter.FormatNumber(run.GetPosition()));
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Maps a border style to a name: None and unlisted values give null, Thin and Hair share one
    /// value, and Medium, Thick and Double all return the same lookup.
    /// </summary>
    private string GetBorderStyleName(BorderStyle4 style)
    {
        BorderStyle4 local1 = style;
        switch (local1)
        {
            case BorderStyle4.None:
                return null;

            case BorderStyle4.Thin:
            case BorderStyle4.Hair:
                return spr0077.apvb(0x400f);

            case BorderStyle4.Medium:
                return spr0077.apvb(0x4007);

            case BorderStyle4.Thick:
            case BorderStyle4.Double:
                return spr0077.apvb(0x4007);
        }
        return null;
    }

    private void WriteHyperlinkStyle()
    {
        // Without a hyperlink font no element is written and hyperlinksKey gets no entry.
        if (this.nodeSource.GetHyperlinkFont() != null)
        {
            this.xmlWriter.WriteStartElement(spr0077.apvb(0x4029));
            this.xmlWriter.WriteAttributeString(spr0077.apvb(0x4029), spr0077.apvb(0x4029), null, Constants.apvd + ++this.idCounter);
            this.xmlWriter.WriteAttributeString(spr0077.apvb(0x4029), spr0077.apvb(0x4029), null, spr0077.apvb(0x4029));
            this.WriteStyleElements(this.nodeSource.GetHyperlinkFont().GetColor(), this.nodeSource.GetHyperlinkFont().GetFontStyle(), this.nodeSource.GetHyperlinkFont().GetEffects());
            this.xmlWriter.WriteEndElement();
            this.attributeValues.Add(this.hyperlinksKey, Constants.apvd + this.idCounter);
        }
    }

    private void WriteSecondaryStyle()
    {
        // Same pattern as the hyperlink writer: a null secondary font writes nothing and leaves
        // keyTwo unrecorded.
        if (this.nodeSource.GetSecondaryFont() != null)
        {
            this.xmlWriter.WriteStartElement(spr0077.apvb(0x4031));
            this.xmlWriter.WriteAttributeString(spr0077.apvb(0x4031), spr0077.apvb(0x4031), null, Constants.apvd + ++this.idCounter);
            this.xmlWriter.WriteAttributeString(spr0077.apvb(0x4031), spr0077.apvb(0x4031), null, spr0077.apvb(0x4031));
            this.WriteStyleElements(this.nodeSource.GetSecondaryFont().GetColor(), this.nodeSource.GetSecondaryFont().GetFontStyle(), this.nodeSource.GetSecondaryFont().GetEffects());
            this.xmlWriter.WriteEndElement();
            this.attributeValues.Add(this.keyTwo, Constants.apvd + this.idCounter);
        }
    }
}
