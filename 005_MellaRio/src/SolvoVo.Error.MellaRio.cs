/*
 * Builds an XML document rooted at "dataValidations" from one archive's sheet model and its side
 * lists. The constructor takes the workbook and sheet from the archive, sizes a lookup table from
 * the sheet and reads the active flag from the settings once. WriteDocument then calls a fixed
 * sequence of section writers on one shared XmlTextWriter, adds a few optional single-attribute
 * elements, hands the writer and this instance to a ChildWriter, and finally closes the root and
 * flushes. The collection-based writers shown here leave out their wrapper element when the source
 * is null or empty.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using System.Xml.XPath; 
using System.Runtime.CompilerServices; 


internal partial class SheetWriter2 {
    private Workbook3 workbook;

    private SheetModel sheet;

    private Archive archive;

    private SharedStringTable sharedStrings;

    /// <summary>
    /// Given a capacity hint in the constructor when the sheet reports a positive count.
    /// </summary>
    private System.Collections.Hashtable cache;

    /// <summary>
    /// Read once from the settings at construction, so later changes to the settings do not reach
    /// this writer.
    /// </summary>
    private bool isActive;

    private System.Collections.ArrayList items;

    private ScopedSetting settings;

    private string prefix = "";

    internal StyleSheetWriter styleSheetWriter;

    private int position;

    internal SheetWriter2(Archive archive, SharedStringTable sharedStrings, ScopedSetting settings) {
        this.archive = archive;
        this.workbook = archive.agnp;
        this.sheet = archive.agno;
        this.sharedStrings = sharedStrings;
        // Only a positive hint is passed on, because a negative capacity makes the Hashtable
        // constructor throw; zero or less falls back to the default capacity.
        if ((this.sheet.lhr().afrl(0) > 0)) {
            this.cache = new System.Collections.Hashtable(this.sheet.lhr().afrl(0));
        }
        else {
            this.cache = new System.Collections.Hashtable();
        }
        this.settings = settings;
        this.isActive = settings.Active();
        this.items = new System.Collections.ArrayList();
    }

    internal void WriteDocument(System.Xml.XmlTextWriter writer) {
        // Passing true writes standalone="yes" into the XML declaration.
        writer.WriteStartDocument(true);
        writer.WriteStartElement("dataValidations");
        // Attributes must be written straight after the root start tag: once any child element has
        // been written, XmlTextWriter refuses further attributes on the root, so this call has to
        // stay first.
        this.WriteAttributeList(writer);
        this.WriteProperties(writer);
        this.WriteCellElement(writer);
        this.WriteRowElement(writer);
        this.WriteSheetFormatProperties(writer);
        this.WriteSheetData2(writer);
        this.WriteCell(writer);
        this.WriteOptionAttributes(writer);
        this.WriteEntries(writer);
        // The group section is written only when the sheet reports a positive count; its content
        // comes from ljj().
        if ((this.sheet.ljk() > 0)) {
            this.WriteGroup(writer, this.sheet.ljj());
        }
        this.WriteRawContent(writer);
        this.WriteItemList(writer);
        this.WriteBlocks(writer);
        this.WriteRows(writer);
        this.WriteSheetData(writer);
        this.WriteNamedItems(writer);
        this.WriteExtensions(writer);
        this.WriteSheetFormat(writer);
        this.WriteMergedCells(writer);
        // Each of these four optional strings becomes its own empty element only when it is
        // non-null, so the root can hold up to two "expression" and two "lbl" elements.
        if ((this.archive.agob.agpm != null)) {
            writer.WriteStartElement("expression");
            writer.WriteAttributeString("expression", this.archive.agob.agpm);
            writer.WriteEndElement();
        }
        if ((this.archive.agog != null)) {
            writer.WriteStartElement("expression");
            writer.WriteAttributeString("expression", this.archive.agog);
            writer.WriteEndElement();
        }
        if ((this.archive.agoa.kkc != null)) {
            writer.WriteStartElement("lbl");
            writer.WriteAttributeString("f", this.archive.agoa.kkc);
            writer.WriteEndElement();
        }
        if ((this.archive.agoc.kkc != null)) {
            writer.WriteStartElement("lbl");
            writer.WriteAttributeString("f", this.archive.agoc.kkc);
            writer.WriteEndElement();
        }
        this.WriteColumns(writer);
        this.WriteDataRanges(writer);
        this.WriteRecordLists(writer);
        this.WriteSharedNames(writer);
        // Runs before the root is closed, so whatever the child writer emits ends up inside the
        // root; it gets this instance as well as the writer.
        this.WriteNestedSheet(writer, this);
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    private void WriteSheetFormat(System.Xml.XmlTextWriter writer) {
        // Makes two passes: the first only checks whether any entry has a non-empty aztu list, so
        // that an empty conditionalFormatting wrapper is never written; the second writes one
        // cfRule for each such entry. For example, with three entries where only the second has
        // cells, the output is one wrapper holding one cfRule.
        CellRange4 ranges = this.sheet.lgt;
        if (((ranges != null) && (ranges.Count != 0))) {
            bool hasRanges = false;
            int index = 0;
            for (; (index < ranges.Count); index = (index + 1)) {
                RowInfo info = ranges.tkc(index);
                if (((info.aztu != null) && (info.aztu.Count != 0))) {
                    hasRanges = true;
                    break;
                }
            }
            if (hasRanges) {
                writer.WriteStartElement("conditionalFormatting");
                for (index = 0; (index < ranges.Count); index = (index + 1)) {
                    RowInfo rule = ranges.tkc(index);
                    if (((rule.aztu == null) || (rule.aztu.Count == 0))) {
                        continue;
                    }
                    writer.WriteStartElement("cfRule");
                    // The sqref text is built by ValueFormatter.amep over the entry's whole aztu
                    // list, from index 0 through its count.
                    writer.WriteAttributeString("sqref", ValueFormatter.amep(rule.aztu, 0, rule.aztu.Count));
                    // These attributes are inverted: a flag that is set produces no attribute, and
                    // each flag that is missing is written as "0". A rule with only Top10 set gets
                    // the other seven attributes.
                    if (!rule.aztw(ViewFlags.Top10)) {
                        writer.WriteAttributeString("top10", "0");
                    }
                    if (!rule.aztw(ViewFlags.CellIs)) {
                        writer.WriteAttributeString("cellIs", "0");
                    }
                    if (!rule.aztw(ViewFlags.DuplicateValues)) {
                        writer.WriteAttributeString("duplicateValues", "0");
                    }
                    if (!rule.aztw(ViewFlags.Expression)) {
                        writer.WriteAttributeString("expression", "0");
                    }
                    if (!rule.aztw(ViewFlags.IconSet)) {
                        writer.WriteAttributeString("iconSet", "0");
                    }
                    if (!rule.aztw(ViewFlags.ColorScale)) {
                        writer.WriteAttributeString("colorScale", "0");
                    }
                    if (!rule.aztw(ViewFlags.DataBar)) {
                        writer.WriteAttributeString("dataBar", "0");
                    }
                    if (!rule.aztw(ViewFlags.ContainsBlanks)) {
                        writer.WriteAttributeString("containsBlanks", "0");
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }

    private void WriteAttributeList(System.Xml.XmlTextWriter writer) {
        // The disablePrompts value is chosen by the static ValueFormatter.amei switch, between
        // amek and amel.
        if (ValueFormatter.amei) {
            writer.WriteAttributeString("disablePrompts", ValueFormatter.amek);
        }
        else {
            writer.WriteAttributeString("disablePrompts", ValueFormatter.amel);
        }
        writer.WriteAttributeString("xmlns", "disablePrompts", null, "0");
        if (((this.sheet.lgo != null) 
                    && (this.sheet.lgo.axhs.Count > 0))) {
            // Works like a foreach: the enumerator is disposed in finally if it implements
            // IDisposable. Each entry is cast to ExtensionAttribute, so an entry of any other type
            // throws, and attributes come out in enumeration order as name ozc with value ozd.
            System.Collections.IEnumerator enumerator = this.sheet.lgo.axhs.GetEnumerator();
            try {
                for (; enumerator.MoveNext(); ) {
                    object current = enumerator.Current;
                    ExtensionAttribute attribute = ((ExtensionAttribute) (current));
                    writer.WriteAttributeString(attribute.ozc, attribute.ozd);
                }
            }
            finally {
                System.IDisposable disposable = enumerator as System.IDisposable;
                if ((disposable != null)) {
                    disposable.Dispose();
                }
            }
        }
    }

    private void WriteNestedSheet(System.Xml.XmlTextWriter writer, SheetWriter2 sheetWriter) {
        // A new ChildWriter is created on every call and is bound to the same archive.
        ChildWriter childWriter = new ChildWriter(this.archive);
        childWriter.hyw(writer, sheetWriter);
    }

    private void WriteRawContent(System.Xml.XmlTextWriter writer) {
        if (((this.sheet.lgo != null) 
                    && (this.sheet.lgo.axhq != null))) {
            // WriteRaw copies the text unescaped, so axhq has to be well-formed XML already or the
            // resulting document will be malformed.
            writer.WriteRaw(this.sheet.lgo.axhq);
        }
    }

    private void WriteMergedCells(System.Xml.XmlTextWriter writer) {
        int index;
        // Writes one "ext" element per agoj entry inside a single extLst wrapper; each entry must
        // be a MergeRange or the cast throws.
        if ((this.archive.agoj.Count > 0)) {
            writer.WriteStartElement("extLst");
            index = 0;
            for (; (index < this.archive.agoj.Count); index = (index + 1)) {
                MergeRange range = ((MergeRange) (this.archive.agoj[index]));
                writer.WriteStartElement("ext");
                writer.WriteAttributeString("uri", range.uib);
                writer.WriteAttributeString("xmlns:mx", range.uic);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    private void WriteSharedNames(System.Xml.XmlTextWriter writer) {
        if ((this.archive.agok.Count > 0)) {
            writer.WriteStartElement("cacheLabels");
            // Only the values of agok are written, in that collection's enumeration order; each
            // value must be a string and becomes the val attribute of a cacheLabel.
            System.Collections.IEnumerator enumerator = this.archive.agok.Values.GetEnumerator();
            for (; enumerator.MoveNext(); ) {
                string label = ((string) (enumerator.Current));
                writer.WriteStartElement("cacheLabel");
                writer.WriteAttributeString("val", label);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    private void WriteColumns(System.Xml.XmlTextWriter writer) {
        System.Collections.ArrayList columns = this.archive.agod;
        // The count is read once before the loop, and WriteColumn writes each entry in list order.
        int count = columns.Count;
        if ((count > 0)) {
            writer.WriteStartElement("legacyDataValidationList");
            int index = 0;
            for (; (index < count); index = (index + 1)) {
                ColumnInfo2 column = ((ColumnInfo2) (columns[index]));
                this.WriteColumn(writer, column);
            }
            writer.WriteEndElement();
        }
    }

    private void WriteColumn(System.Xml.XmlTextWriter writer, ColumnInfo2 column) {
        writer.WriteStartElement("legacyDataValidation");
        // An attribute is written only when its source is set, and showDropDown is nested under
        // the aiyz check. When aiyz() is false and aizu() is true, neither counterStyle nor
        // showDropDown is written.
        if ((column.agpg.aiyv() != null)) {
            writer.WriteAttributeString("type", column.agpg.aiyv());
        }
        if (column.agpg.aiza()) {
            writer.WriteAttributeString("allowBlank", "1");
        }
        if (column.agpg.aiyz()) {
            writer.WriteAttributeString("counterStyle", column.agpg.aizp());
            if (column.agpg.aizu()) {
                writer.WriteAttributeString("showDropDown", "1");
            }
        }
        if ((column.agph != null)) {
            writer.WriteAttributeString("ref", column.agph);
        }
        if ((column.agpi != null)) {
            writer.WriteAttributeString("lbl", column.agpi);
        }
        writer.WriteEndElement();
    }

    private void WriteDataRanges(System.Xml.XmlTextWriter writer) {
        System.Collections.ArrayList ranges;
        int count;
        // Both conditions are needed: the sheet's lgo must exist and its axhv list must be
        // non-empty. Otherwise the x14 wrapper is left out.
        if ((this.sheet.lgo != null)) {
            if ((this.sheet.lgo.axhv.Count > 0)) {
                writer.WriteStartElement("x14:dataValidations");
                ranges = this.sheet.lgo.axhv;
                count = ranges.Count;
                int index = 0;
                for (; (index < count); index = (index + 1)) {
                    DataRange range = ((DataRange) (ranges[index]));
                    writer.WriteStartElement("x14:dataValidation");
                    // Unlike WriteColumn, all three attributes are written for every DataRange
                    // with no null checks.
                    writer.WriteAttributeString("xmlns:xm", range.axij);
                    writer.WriteAttributeString("sqref", range.axim);
                    writer.WriteAttributeString("type", range.axik);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }
}
