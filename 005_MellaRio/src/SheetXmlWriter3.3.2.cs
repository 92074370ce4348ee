/*
 * Writes a range editor's cells into XML through an XmlTextWriter. WriteDataField opens a
 * dataField element named by the range's address and writes one uct element per cell through
 * WriteCellItem. It then hands a non-empty agrk container to WriteContainer before closing the
 * element. WriteCellItem branches on the cell's element kind and casts the object from ariq() to
 * the type matching that kind. WriteSubtotal is an instance method that reads Host and Sheet and
 * writes a subTotal element only when at least one of its parts would appear. Each element these
 * methods open themselves is closed before they return.
 */
using System.Xml;

internal partial class SheetXmlWriter3 {
    /// <summary>
    /// The children appear in a fixed order: the uct elements in list index order, then the
    /// optional container.
    /// </summary>
    internal static void WriteDataField(XmlTextWriter writer, RangeEditor field) {
        CellCollection2 list;
        Cell4 item;

        writer.WriteStartElement(@"dataField");
        writer.WriteAttributeString(@"name", field.Address());
        // Runs before CellList so the list read next comes after the rebuild; swapping the two
        // calls would read the list from before it.
        field.RebuildCellIndex();
        list = field.CellList();
        // A null or empty list writes no uct children. The dataField element still gets its name
        // attribute and may still hold the container.
        if ((list != null) && (list.Count > 0)) {
            for (int i = 0; i < list.Count; i++) {
                item = list.arid(i);
                WriteCellItem(writer, item);
            }
        }

        // Needs both a non-null agrk and a non-empty advn() result, so an empty container leaves
        // no element behind.
        if ((field.agrk != null) && (field.agrk.advn().Count > 0)) {
            WriteContainer(writer, field.agrk);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// The type attribute always comes from aris(). An empty content attribute is added when arin()
    /// is true, and an empty arrange attribute when arip() is false. At most one child element
    /// follows, chosen by arir(). Each case casts ariq() to the type for that kind, so an object of
    /// another type throws InvalidCastException.
    /// </summary>
    private static void WriteCellItem(XmlTextWriter writer, Cell4 cell) {
        writer.WriteStartElement(@"uct");
        writer.WriteAttributeString(@"type", ValueFormatter.anhq(cell.aris()));
        if (cell.arin()) {
            writer.WriteAttributeString(@"content", @"");
        }

        if (!cell.arip()) {
            writer.WriteAttributeString(@"arrange", @"");
        }

        // Cells of kind None get attributes only. The early return closes uct itself, so the
        // closing call at the end of the method is not reached.
        if (cell.arir() == ElementKind5.None) {
            writer.WriteEndElement();
            return;
        }

        // A kind with no case here adds no child, and uct is closed by the call after the switch.
        switch (cell.arir()) {
        case ElementKind5.Formula:
            ArrayFormula pane = (ArrayFormula) cell.ariq();
            writer.WriteStartElement(@"pane");
            writer.WriteAttributeString(@"name", ValueFormatter.anhq(pane.xxo()));
            writer.WriteAttributeString(@"boolean", pane.xxn() ? @"true" : @"false");
            writer.WriteEndElement();
            break;
        case ElementKind5.Criteria:
            CriteriaCollection criteria = (CriteriaCollection) cell.ariq();
            writer.WriteStartElement(@"calculatedCellCollection");
            // The flag needs MatchAll together with at least two criteria. For example, MatchAll
            // with a Count of 1 writes no flag.
            if (criteria.MatchAll() && (criteria.Count > 1)) {
                writer.WriteAttributeString(@"arrange3StringBold", @"");
            }

            // One cellpair per criterion in index order. A Count of 0 leaves an empty
            // calculatedCellCollection element.
            for (int i = 0; i < criteria.Count; i++) {
                Slot slot = criteria.GetCriterion(i);
                writer.WriteStartElement(@"cellpair");
                writer.WriteAttributeString(@"content", ValueFormatter.angb(slot.Primary()));
                // The second attribute, whose name comes from b with 14, is written only when
                // Extra() is non-null.
                if (slot.Extra() != null) {
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), RangeEditor.FormatValue(slot.Extra()));
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            break;
        case ElementKind5.DateRange:
            DateRangeFilter dateRange = (DateRangeFilter) cell.ariq();
            writer.WriteStartElement(@"value");
            writer.WriteAttributeString(@"content", ValueFormatter.angb(dateRange.GetRange()));
            // Either date may be null and is then left out, so the value element can carry only
            // its content attribute.
            if (dateRange.GetStartDate() != null) {
                writer.WriteAttributeString(@"max", RangeEditor.FormatValue(dateRange.GetStartDate()));
            }

            if (dateRange.GetEndDate() != null) {
                writer.WriteAttributeString(@"min", RangeEditor.FormatValue(dateRange.GetEndDate()));
            }

            writer.WriteEndElement();
            break;
        case ElementKind5.Attributes:
            AttributeBag2 bag = (AttributeBag2) cell.ariq();
            writer.WriteStartElement(@"range");
            if (bag.ayah()) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
            }

            if (bag.ayaf != null) {
                writer.WriteAttributeString(@"content", bag.ayaf);
            }

            // Each bag entry becomes one child. CellStyle2 entries become f elements, and any
            // other object becomes a cell element whose content comes from FormatValue.
            for (int i = 0; i < bag.Count; i++) {
                object entry = bag.ayah(i);
                if (entry is CellStyle2) {
                    CellStyle2 font = (CellStyle2) entry;
                    writer.WriteStartElement(@"f");
                    writer.WriteAttributeString(@"content", ValueFormatter.angb(font.xxc()));
                    // The attribute set depends on xxc(). Justify writes only italic, Right writes
                    // italic and bold, General adds sz, Left adds color, Center adds colorType,
                    // and Fill adds fs for six in all. Any other value writes content only.
                    switch (font.xxc()) {
                    case AlignmentKind5.General:
                        writer.WriteAttributeString(@"italic", ValueFormatter.anhq(font.xxd()));
                        writer.WriteAttributeString(@"bold", ValueFormatter.anhq(font.xxf()));
                        writer.WriteAttributeString(@"sz", ValueFormatter.anhq(font.xxg()));
                        break;
                    case AlignmentKind5.Left:
                        writer.WriteAttributeString(@"italic", ValueFormatter.anhq(font.xxd()));
                        writer.WriteAttributeString(@"bold", ValueFormatter.anhq(font.xxf()));
                        writer.WriteAttributeString(@"sz", ValueFormatter.anhq(font.xxg()));
                        writer.WriteAttributeString(@"color", ValueFormatter.anhq(font.xxe()));
                        break;
                    case AlignmentKind5.Center:
                        writer.WriteAttributeString(@"italic", ValueFormatter.anhq(font.xxd()));
                        writer.WriteAttributeString(@"bold", ValueFormatter.anhq(font.xxf()));
                        writer.WriteAttributeString(@"sz", ValueFormatter.anhq(font.xxg()));
                        writer.WriteAttributeString(@"color", ValueFormatter.anhq(font.xxe()));
                        writer.WriteAttributeString(@"colorType", ValueFormatter.anhq(font.xxa()));
                        break;
                    case AlignmentKind5.Right:
                        writer.WriteAttributeString(@"italic", ValueFormatter.anhq(font.xxd()));
                        writer.WriteAttributeString(@"bold", ValueFormatter.anhq(font.xxf()));
                        break;
                    case AlignmentKind5.Fill:
                        writer.WriteAttributeString(@"italic", ValueFormatter.anhq(font.xxd()));
                        writer.WriteAttributeString(@"bold", ValueFormatter.anhq(font.xxf()));
                        writer.WriteAttributeString(@"sz", ValueFormatter.anhq(font.xxg()));
                        writer.WriteAttributeString(@"color", ValueFormatter.anhq(font.xxe()));
                        writer.WriteAttributeString(@"colorType", ValueFormatter.anhq(font.xxa()));
                        writer.WriteAttributeString(@"fs", ValueFormatter.anhq(font.xxh()));
                        break;
                    case AlignmentKind5.Justify:
                        writer.WriteAttributeString(@"italic", ValueFormatter.anhq(font.xxd()));
                        break;
                    }

                    writer.WriteEndElement();
                }
                else {
                    writer.WriteStartElement(@"cell");
                    writer.WriteAttributeString(@"content", RangeEditor.FormatValue(entry));
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
            break;
        case ElementKind5.Error:
            ErrorCell error = (ErrorCell) cell.ariq();
            writer.WriteStartElement(@"count");
            // An abel() of -1 skips this first content attribute, while the abem() attribute on
            // the next step is written in every case.
            if (error.abel() != -1) {
                writer.WriteAttributeString(@"content", ValueFormatter.anhq(error.abel()));
            }

            writer.WriteAttributeString(@"content", ValueFormatter.angc(error.abem()));
            writer.WriteEndElement();
            break;
        case ElementKind5.Style:
            CellStyleInfo size = (CellStyleInfo) cell.ariq();
            writer.WriteStartElement(@"size");
            // Written when hdu() is false. totalCell is written for every style cell, and range
            // only when hdv() is non-null.
            if (!size.hdu()) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
            }

            if (size.hdw()) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
            }

            writer.WriteAttributeString(@"totalCell", ValueFormatter.anhq(size.hdt()));
            if (size.hdv() != null) {
                writer.WriteAttributeString(@"range", RangeEditor.FormatValue(size.hdv()));
            }

            writer.WriteEndElement();
            break;
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Works out five optional parts first (func, showTotals, cellRef, rectangle, relation) so it
    /// can decide whether to write anything before opening the element.
    /// </summary>
    private void WriteSubtotal(XmlTextWriter writer) {
        bool showTotals;
        string cellRef, rectangle, relation;

        string func = null;
        // func is read from lqm() but is gated on lqn() being non-null and Host.afof() being true.
        if (Host.afof() && (Sheet.lqn() != null)) {
            func = Sheet.lqm();
        }

        // showTotals is false only when qpi and qph are both true. For example, qpi true and qph
        // false gives true, and the totals child then gets only the attribute gated on qph being
        // false.
        if (Sheet.lqc().qpi && Sheet.lqc().qph) {
            showTotals = false;
        }
        else {
            showTotals = true;
        }

        if (Sheet.lmi != null) {
            cellRef = Sheet.lmi.ayog;
        }
        else {
            cellRef = null;
        }

        if (Sheet.lpj()) {
            rectangle = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("rect", 7);
        }
        else {
            rectangle = null;
        }

        if (Sheet.lpl()) {
            relation = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        }
        else {
            relation = null;
        }

        // When all seven conditions hold, every later branch would be skipped, because gzn() true
        // blocks afaw and whd() true blocks the count child. Returning here avoids writing an
        // empty subTotal element.
        if (Sheet.lpe().whd()
                    && (func == null)
                    && Sheet.lmu.gzn()
                    && !showTotals
                    && (cellRef == null)
                    && (rectangle == null)
                    && (relation == null)) {
            return;
        }

        // All plain attributes are written before any child element, because XmlTextWriter throws
        // InvalidOperationException for an attribute written after element content.
        writer.WriteStartElement(@"subTotal");
        if (cellRef != null) {
            writer.WriteAttributeString(@"cellRef", cellRef);
        }

        if (func != null) {
            writer.WriteAttributeString(@"func", func);
        }

        if (rectangle != null) {
            writer.WriteAttributeString(@"cellRefStr", rectangle);
        }

        if (relation != null) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), relation);
        }

        if (!Sheet.lmu.gzn()) {
            // Only runs when lmu.gzn() is false. It passes lmu together with a name built from b
            // with 7.
            RecordWriter5.afaw(writer, Sheet.lmu, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("rel", 7));
        }

        // The totals child carries up to two attributes, one for each of qph and qpi that is
        // false.
        if (showTotals) {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            if (!Sheet.lqc().qph) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            }

            if (!Sheet.lqc().qpi) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            }

            writer.WriteEndElement();
        }

        // The count child marker is added only when whd() is false, after the totals child.
        if (!Sheet.lpe().whd()) {
            writer.WriteStartElement(@"count");
            writer.WriteAttributeString(@"v6/subtotal", @"");
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }
}
