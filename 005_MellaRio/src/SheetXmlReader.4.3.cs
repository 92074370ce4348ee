internal partial class SheetXmlReader {

    /// <summary>
    /// Reads one series-text element into a new ChartObject. It walks the element's direct
    /// children, applies each recognised child to the object, joins any text pieces, and pairs
    /// every non-empty defPPr child with a CellFormat5 in workbook2.pud(). The reader must sit on
    /// the element's start tag, and it ends just past the matching end tag.
    /// </summary>
    private void ReadSeriesText(System.Xml.XmlTextReader reader) {
        // The object is built from workbook2.puc() and handed to its kri method before any child
        // is read, so every later call below works on that same instance.
        ChartObject chartObject = new ChartObject(workbook2.puc());
        workbook2.puc().kri(chartObject);
        // This flag is set first. After the children are read, either acSeriesTextDefault or
        // acVertAlignCenter is applied on top of it.
        chartObject.aieo(ObjectFlag.acVertAlignCenter);
        // The capacity of 20 is only a starting size. The builder grows as text pieces are
        // appended.
        System.Text.StringBuilder textBuilder = new System.Text.StringBuilder(20);
        // Read moves from the start tag onto the first child. The loop then runs until it reaches
        // this element's own end tag, because each branch consumes its whole child element.
        reader.Read();
        while ((reader.NodeType != System.Xml.XmlNodeType.EndElement)) {
            // MoveToContent skips whitespace, comments and processing instructions, so the checks
            // below see an element or an end tag.
            reader.MoveToContent();
            if ((reader.NodeType != System.Xml.XmlNodeType.Element)) {
                // Any other node, such as text directly under the element, is skipped so the loop
                // keeps moving forward.
                reader.Skip();
            }
            else {
                if ((reader.LocalName == "rich")) {
                    // A null result leaves the object unchanged. Otherwise the string goes through
                    // ValueConverter.akrf before it is applied.
                    string richValue = this.ReadStringValue(reader);
                    if ((richValue != null)) {
                        chartObject.aieo(ValueConverter.akrf(richValue));
                    }
                }
                else {
                    if ((reader.LocalName == "")) {
                        string flagValue = this.ReadStringValue(reader);
                        if ((flagValue != null)) {
                            // The value is passed to aiey as a bool computed by comparing it with
                            // the literal.
                            chartObject.aiey((flagValue != ""));
                        }
                    }
                    else {
                        if ((reader.LocalName == "textProperties")) {
                            // ParseElement consumes the whole textProperties subtree and writes
                            // into the same chart object.
                            this.ParseElement(reader, chartObject);
                        }
                        else {
                            if ((reader.LocalName == "")) {
                                string switchValue = this.ReadStringValue(reader);
                                chartObject.aifj((switchValue != ""));
                            }
                            else {
                                if ((reader.LocalName == "title")) {
                                    string titleValue = this.ReadStringValue(reader);
                                    // Only this one literal value sets acBoolDefTrue. Any other
                                    // title value is read and then dropped.
                                    if ((titleValue == "")) {
                                        chartObject.aieh(FillMode3.acBoolDefTrue);
                                    }
                                }
                                else {
                                    if ((reader.LocalName == "")) {
                                        string textValue = this.ReadStringValue(reader);
                                        if ((textValue != null)) {
                                            // The separator is added only between pieces and never
                                            // before the first, so the pieces keep their document
                                            // order.
                                            if ((textBuilder.Length > 0)) {
                                                textBuilder.Append("");
                                            }
                                            textBuilder.Append(textValue);
                                        }
                                    }
                                    else {
                                        // An empty defPPr fails this test and falls through to
                                        // Skip, so no format entry is created for it.
                                        if (((reader.LocalName == "defPPr") 
                                                    && !reader.IsEmptyElement)) {
                                            // A fresh format is filled from the element's
                                            // children. ReadSheetProperties receives the type's
                                            // default IndexedEntry, not an existing entry, and the
                                            // result is then paired with chartObject in the pud()
                                            // collection.
                                            CellFormat5 format = new CellFormat5(workbook2, workbook2);
                                            this.ReadSheetProperties(reader, format, default(IndexedEntry));
                                            workbook2.pud().aicn(chartObject, format);
                                        }
                                        else {
                                            // An unrecognised element is skipped along with its
                                            // whole subtree.
                                            reader.Skip();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // This consumes the element's end tag, which leaves the reader on whatever follows this
        // element.
        reader.ReadEndElement();
        // The flag stays true unless some entry points at this exact object and its aron() is
        // false. Reference equality is used, so an equal but different object does not count.
        bool noOwnEntry = true;
        EntryCollection entries = workbook2.pud();
        for (int index = 0; (index < entries.Count); index++) {
            IndexedEntry entry = entries.aicn(index);
            // The defPPr branch above is where this method adds entries pointing at chartObject.
            // For example, one non-empty defPPr child gives a matching entry, as long as its
            // aron() is false.
            if ((object.ReferenceEquals(entry.arov(), chartObject) 
                        && !entry.aron())) {
                noOwnEntry = false;
                break;
            }
        }
        // With no matching entry, the object gets acSeriesTextDefault. Otherwise acVertAlignCenter
        // is applied again.
        if (noOwnEntry) {
            chartObject.aieo(ObjectFlag.acSeriesTextDefault);
        }
        else {
            chartObject.aieo(ObjectFlag.acVertAlignCenter);
        }
        // The joined text is stored under the chart object in attributeCache. If no text child was
        // read, the stored value is ToString of an empty builder.
        attributeCache.Add(chartObject, textBuilder.ToString());
        // The value from chartObject.aien() is passed on to workbook2.ptk as the final step, after
        // all flags are set.
        workbook2.ptk(chartObject.aien());
    }

    /// <summary>
    /// Reads a category-text element with the same child loop as ReadSeriesText. It differs in
    /// three ways: it handles txPr, delete and rot children, it never stores its joined text in
    /// attributeCache, and it picks its last flag from a scan of the entire pud() collection.
    /// </summary>
    private void ReadCategoryText(System.Xml.XmlTextReader reader) {
        ChartObject chartObject = new ChartObject(workbook2.puc());
        workbook2.puc().kri(chartObject);
        chartObject.aieo(ObjectFlag.acCategoryText);
        System.Text.StringBuilder textBuilder = new System.Text.StringBuilder(20);
        reader.Read();
        while ((reader.NodeType != System.Xml.XmlNodeType.EndElement)) {
            reader.MoveToContent();
            if ((reader.NodeType != System.Xml.XmlNodeType.Element)) {
                reader.Skip();
            }
            else {
                if ((reader.LocalName == "")) {
                    string flagValue = this.ReadStringValue(reader);
                    if ((flagValue != null)) {
                        chartObject.aiey((flagValue != ""));
                    }
                }
                else {
                    // The txPr subtree is handed whole to ParseElement together with the object.
                    if ((reader.LocalName == "txPr")) {
                        this.ParseElement(reader, chartObject);
                    }
                    else {
                        if ((reader.LocalName == "delete")) {
                            string deleteValue = this.ReadStringValue(reader);
                            if ((deleteValue != null)) {
                                // The delete value is converted with akrf and then passed to aieh.
                                chartObject.aieh(ValueConverter.akrf(deleteValue));
                            }
                        }
                        else {
                            if ((reader.LocalName == "rot")) {
                                string rotationValue = this.ReadStringValue(reader);
                                if ((rotationValue != null)) {
                                    // The rot value is converted with akrf and then passed to
                                    // aifc.
                                    chartObject.aifc(ValueConverter.akrf(rotationValue));
                                }
                            }
                            else {
                                if ((reader.LocalName == "")) {
                                    string textValue = this.ReadStringValue(reader);
                                    if ((textValue != null)) {
                                        if ((textBuilder.Length > 0)) {
                                            textBuilder.Append("");
                                        }
                                        textBuilder.Append(textValue);
                                    }
                                }
                                else {
                                    // Only a defRPr with children creates a format entry. An empty
                                    // defRPr is skipped.
                                    if (((reader.LocalName == "defRPr") 
                                                && !reader.IsEmptyElement)) {
                                        CellFormat5 format = new CellFormat5(workbook2, workbook2);
                                        this.ReadSheetProperties(reader, format, default(IndexedEntry));
                                        workbook2.pud().aicn(chartObject, format);
                                    }
                                    else {
                                        reader.Skip();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        reader.ReadEndElement();
        // Unlike the series scan, this loop checks every entry in the collection, including
        // entries not tied to this object. It stops at the first one whose arqd() is above zero.
        bool hasFormattedEntry = false;
        EntryCollection entries = workbook2.pud();
        for (int index = 0; (index < entries.Count); index++) {
            IndexedEntry entry = entries.aicn(index);
            if ((entry.arqd() > 0)) {
                hasFormattedEntry = true;
                break;
            }
        }
        // For example, a single entry with arqd() equal to 1 anywhere in pud() selects
        // acCategoryTextFormatted. An empty collection selects acCategoryTextPlain.
        if (hasFormattedEntry) {
            chartObject.aieo(ObjectFlag.acCategoryTextFormatted);
        }
        else {
            chartObject.aieo(ObjectFlag.acCategoryTextPlain);
        }
        workbook2.ptk(chartObject.aien());
    }

    /// <summary>
    /// Reads a data-label element into a new ChartObject flagged acDLbl. It takes its index from an
    /// idx child, sends spPr to ParseElement, pairs a non-empty layout child with a format entry,
    /// and stores the joined text in attributeCache.
    /// </summary>
    private void ReadValueText(System.Xml.XmlTextReader reader) {
        ChartObject chartObject = new ChartObject(workbook2.puc());
        workbook2.puc().kri(chartObject);
        chartObject.aieo(ObjectFlag.acDLbl);
        // "c:idx" is the starting value. When no idx child is present, this string is what reaches
        // akry after the loop.
        string indexValue = "c:idx";
        System.Text.StringBuilder textBuilder = new System.Text.StringBuilder(20);
        reader.Read();
        while ((reader.NodeType != System.Xml.XmlNodeType.EndElement)) {
            reader.MoveToContent();
            if ((reader.NodeType != System.Xml.XmlNodeType.Element)) {
                reader.Skip();
            }
            else {
                if ((reader.LocalName == "idx")) {
                    indexValue = this.ReadStringValue(reader);
                    if ((indexValue != null)) {
                        // The index is applied as soon as it is read, and the last value read is
                        // applied once more after the loop.
                        chartObject.aieo(ValueConverter.akry(indexValue));
                    }
                }
                else {
                    if ((reader.LocalName == "")) {
                        string flagValue = this.ReadStringValue(reader);
                        if ((flagValue != null)) {
                            chartObject.aiey((flagValue != ""));
                        }
                    }
                    else {
                        if ((reader.LocalName == "spPr")) {
                            this.ParseElement(reader, chartObject);
                        }
                        else {
                            if ((reader.LocalName == "")) {
                                string textValue = this.ReadStringValue(reader);
                                if ((textValue != null)) {
                                    if ((textBuilder.Length > 0)) {
                                        textBuilder.Append("");
                                    }
                                    textBuilder.Append(textValue);
                                }
                            }
                            else {
                                // A layout child with content is read into a new CellFormat5 and
                                // paired with the object. An empty layout is skipped.
                                if (((reader.LocalName == "layout") 
                                            && !reader.IsEmptyElement)) {
                                    CellFormat5 format = new CellFormat5(workbook2, workbook2);
                                    this.ReadSheetProperties(reader, format, default(IndexedEntry));
                                    workbook2.pud().aicn(chartObject, format);
                                }
                                else {
                                    reader.Skip();
                                }
                            }
                        }
                    }
                }
            }
        }
        reader.ReadEndElement();
        // This runs whether or not an idx child was found, so the object always receives an akry
        // result.
        chartObject.aieo(ValueConverter.akry(indexValue));
        // The joined text is cached under the object before ptk is called, as in ReadSeriesText.
        attributeCache.Add(chartObject, textBuilder.ToString());
        workbook2.ptk(chartObject.aien());
    }

    /// <summary>
    /// Reads a data-labels element into a new ChartObject flagged acDLbls. It hands txPr to
    /// ParseElement, reads some children through ReadChildren, pairs each non-empty dLbl child with
    /// a CellFormat5, and finally caches the joined text and calls ptk.
    /// </summary>
    private void ReadLabelText(System.Xml.XmlTextReader reader) {
        ChartObject chartObject = new ChartObject(workbook2.puc());
        workbook2.puc().kri(chartObject);
        chartObject.aieo(ObjectFlag.acDLbls);
        System.Text.StringBuilder textBuilder = new System.Text.StringBuilder(20);
        reader.Read();
        while ((reader.NodeType != System.Xml.XmlNodeType.EndElement)) {
            reader.MoveToContent();
            if ((reader.NodeType != System.Xml.XmlNodeType.Element)) {
                reader.Skip();
            }
            else {
                if ((reader.LocalName == "txPr")) {
                    this.ParseElement(reader, chartObject);
                }
                else {
                    if ((reader.LocalName == "")) {
                        // aieu(true) is called first. The children are then read into the object
                        // returned by chartObject.aifz(), not into chartObject itself.
                        chartObject.aieu(true);
                        this.ReadChildren(reader, chartObject.aifz());
                    }
                    else {
                        if ((reader.LocalName == "")) {
                            // In this branch aifc(true) is called first, and the children are read
                            // into chartObject directly.
                            chartObject.aifc(true);
                            this.ReadChildren(reader, chartObject);
                        }
                        else {
                            if ((reader.LocalName == "")) {
                                string textValue = this.ReadStringValue(reader);
                                if ((textValue != null)) {
                                    if ((textBuilder.Length > 0)) {
                                        textBuilder.Append("");
                                    }
                                    textBuilder.Append(textValue);
                                }
                            }
                            else {
                                // Each dLbl with content adds its own format entry paired with
                                // this object, so several dLbl children give several entries.
                                if (((reader.LocalName == "dLbl") 
                                            && !reader.IsEmptyElement)) {
                                    CellFormat5 format = new CellFormat5(workbook2, workbook2);
                                    this.ReadSheetProperties(reader, format, default(IndexedEntry));
                                    workbook2.pud().aicn(chartObject, format);
                                }
                                else {
                                    reader.Skip();
                                }
                            }
                        }
                    }
                }
            }
        }
        // The end tag is consumed before the text is cached, so the reader is already past this
        // element when attributeCache and ptk are used.
        reader.ReadEndElement();
        attributeCache.Add(chartObject, textBuilder.ToString());
        workbook2.ptk(chartObject.aien());
    }
}
