/*
 * Writes page settings and two entry lists as XML through one shared XmlTextWriter.
 * WritePageSettings reads an EntryHash from agso.lji() and writes a flag element, a
 * fixed-attribute element and a "connection" element. It then calls WriteHeaderFooter and
 * WritePageBreaks, so their elements follow as siblings in that order. WriteHeaderFooter builds
 * six strings with AddSectionCode and writes them as text children through WriteTextElement.
 * WritePageBreaks writes the agso.liz() and agso.ljb() entries. Each method closes every element
 * it opens, so the writer ends at the same depth it started.
 */
using System;
using System.Xml;

internal partial class SheetWriter2 {

    private void WritePageSettings(System.Xml.XmlTextWriter writer) {
        // Filled from agsp.agoh before the "connection" element closes; it is written as the "id"
        // attribute only when it is not null.
        string relationId = default(string);

        EntryHash settings = this.agso.lji();
        writer.WriteStartElement(@"props");
        // Each true flag becomes an attribute with no value to read; a false flag leaves the
        // attribute out entirely.
        if (settings.vnh()) {
            writer.WriteAttributeString(@"upperBound", "");
        }
        if (settings.vns()) {
            writer.WriteAttributeString(@"setCellDownStatus", "");
        }
        if (settings.vnd()) {
            writer.WriteAttributeString(@"lowerBound", "");
        }
        if (settings.vne()) {
            writer.WriteAttributeString("", "");
        }
        writer.WriteEndElement();
        writer.WriteStartElement("");
        // This element always gets all of its attributes, whatever the values, each formatted with
        // ValueFormatter.amep.
        writer.WriteAttributeString(@"findTargetEntirePage", ValueFormatter.amep(settings.vnq()));
        writer.WriteAttributeString("", ValueFormatter.amep(settings.vnt()));
        writer.WriteAttributeString(@"totalRows", ValueFormatter.amep(settings.vnl()));
        writer.WriteAttributeString(@"linkGroupIndex", ValueFormatter.amep(settings.vnw()));
        writer.WriteAttributeString(@"totalColumns", ValueFormatter.amep(settings.vnm()));
        writer.WriteAttributeString(@"warnOnMultipleTargets", ValueFormatter.amep(settings.vnk()));
        writer.WriteEndElement();
        writer.WriteStartElement(@"connection");
        if (settings.vnb()) {
            writer.WriteAttributeString(@"targetBindingID", "");
        }
        // From here on, most attributes are written only when their value differs from a compared
        // constant. For example, vny() returning 1 leaves out "locked", while 2 writes locked="2".
        if ((settings.vof() != PrintScaling2.Default)) {
            writer.WriteAttributeString("", ValueFormatter.amep(settings.vof()));
        }
        if (settings.vng()) {
            writer.WriteAttributeString("", "");
        }
        if ((settings.vnn() != PaperSizeKind.Keyed)) {
            writer.WriteAttributeString(@"linkType", ValueFormatter.amep(settings.vnn()));
        }
        // designMetaData and the attribute after it are written as a pair, and only when voi() is
        // false.
        if (!settings.voi()) {
            writer.WriteAttributeString(@"designMetaData", ValueFormatter.amge(settings.vnx()));
            writer.WriteAttributeString("", "");
        }
        if ((settings.vny() != 1)) {
            writer.WriteAttributeString(@"locked", ValueFormatter.amge(settings.vny()));
        }
        if ((settings.vnz() != 1)) {
            writer.WriteAttributeString(@"groupRole", ValueFormatter.amge(settings.vnz()));
        }
        // Both attributes need vom() to be greater than zero and the vmb field to be false. A
        // value of 0 or less writes neither.
        if ((settings.vom() > 0) && !settings.vmb) {
            writer.WriteAttributeString("", ValueFormatter.amge(settings.vom()));
            writer.WriteAttributeString("", ValueFormatter.amge(settings.vom()));
        }
        // Written unconditionally, unlike its neighbours.
        writer.WriteAttributeString(@"updateOnOwnerEventsDisabled", ValueFormatter.amep(settings.voe()));
        if ((settings.voa() != 0)) {
            writer.WriteAttributeString("", ValueFormatter.amep(settings.voa()));
        }
        if ((settings.vmu() != PageOrientation.Default)) {
            writer.WriteAttributeString(@"ownerPanel", ValueFormatter.amge(((int)(settings.vmu()))));
        }
        if ((settings.vog() != 100)) {
            writer.WriteAttributeString(@"linkID", ValueFormatter.amge(settings.vog()));
        }
        relationId = this.agsp.agoh;
        if ((relationId != null)) {
            writer.WriteAttributeString(@"id", relationId);
        }
        writer.WriteEndElement();
        // The calls come after the "connection" element is closed, so their output sits beside it
        // rather than inside it.
        this.WriteHeaderFooter(writer);
        this.WritePageBreaks(writer);
    }

    private void WriteHeaderFooter(System.Xml.XmlTextWriter writer) {
        EntryHash settings = this.agso.lji();
        // Each string joins the values for sections 0, 1 and 2. A null section adds nothing, so
        // vms(0)=null, vms(1)="A" and vms(2)=null give "A".
        string ownerIds = this.AddSectionCode(settings.vms(0), 0) + this.AddSectionCode(settings.vms(1), 1) + this.AddSectionCode(settings.vms(2), 2);
        string upperBounds = this.AddSectionCode(settings.vnh(0), 0) + this.AddSectionCode(settings.vnh(1), 1) + this.AddSectionCode(settings.vnh(2), 2);
        string lowerBounds = this.AddSectionCode(settings.vnl(0), 0) + this.AddSectionCode(settings.vnl(1), 1) + this.AddSectionCode(settings.vnl(2), 2);
        string aliases = this.AddSectionCode(settings.vmu(0), 0) + this.AddSectionCode(settings.vmu(1), 1) + this.AddSectionCode(settings.vmu(2), 2);
        string targetIds = this.AddSectionCode(settings.vnb(0), 0) + this.AddSectionCode(settings.vnb(1), 1) + this.AddSectionCode(settings.vnb(2), 2);
        string linkNames = this.AddSectionCode(settings.vnc(0), 0) + this.AddSectionCode(settings.vnc(1), 1) + this.AddSectionCode(settings.vnc(2), 2);
        // When all six strings are empty, nothing is written, not even the flag attributes below.
        if ((ownerIds.Length == 0) && (upperBounds.Length == 0) && (lowerBounds.Length == 0)
                    && (aliases.Length == 0) && (targetIds.Length == 0) && (linkNames.Length == 0)) {
            return;
        }
        writer.WriteStartElement("");
        // The first two attributes appear when their flag is true, and the next two when their
        // flag is false.
        if (settings.voq()) {
            writer.WriteAttributeString(@"setDefaultConnectionOnError", "");
        }
        if (settings.vor()) {
            writer.WriteAttributeString(@"wasDebugWhenAcquired", "");
        }
        if (!settings.vos()) {
            writer.WriteAttributeString("", "");
        }
        if (!settings.vna()) {
            writer.WriteAttributeString("", "");
        }
        // Child elements are written in this fixed order, which differs from the order in which
        // the strings were built. Each one is written only when its string is non-empty.
        if ((targetIds.Length > 0)) {
            this.WriteTextElement(writer, @"targetBindingID", targetIds);
        }
        if ((linkNames.Length > 0)) {
            this.WriteTextElement(writer, @"linkName", linkNames);
        }
        if ((lowerBounds.Length > 0)) {
            this.WriteTextElement(writer, @"lowerBound", lowerBounds);
        }
        if ((aliases.Length > 0)) {
            this.WriteTextElement(writer, @"ownerBindingAlias", aliases);
        }
        if ((ownerIds.Length > 0)) {
            this.WriteTextElement(writer, @"ownerBindingID", ownerIds);
        }
        if ((upperBounds.Length > 0)) {
            this.WriteTextElement(writer, @"upperBound", upperBounds);
        }
        writer.WriteEndElement();
    }

    private static string TruncateText(string text) {
        if ((text != null) && (text.Length > 255)) {
            text = text.Substring(0, 255);
        }
        return text;
    }

    /// <summary>
    /// A null text becomes an empty string, which is what lets the empty-length checks in
    /// WriteHeaderFooter detect a missing section. For sections 0 to 2, a text that already
    /// contains that section's marker word, matched case-insensitively through ToUpper, is returned
    /// as it is. Any other section number returns the text unchanged.
    /// </summary>
    private string AddSectionCode(string text, int section) {
        string result = text;
        if ((text == null)) {
            result = "";
            return result;
        }
        switch (section) {
            case 0:
                if ((text.ToUpper().IndexOf("USERTABLE") == -1)) {
                    result = ("" + text);
                }
                break;
            case 1:
                if ((text.ToUpper().IndexOf("UPPERBOUND") == -1)) {
                    result = ("" + text);
                }
                break;
            case 2:
                if ((text.ToUpper().IndexOf("LOWERBOUND") == -1)) {
                    result = ("" + text);
                }
                break;
        }
        return result;
    }

    private void WriteTextElement(System.Xml.XmlTextWriter writer, string name, string text) {
        writer.WriteStartElement(name);
        // Text that starts or ends with CRLF gets xml:space="preserve", so readers keep those
        // outer line breaks. The text must not be null, and WriteHeaderFooter passes only
        // non-empty strings.
        if ((text.StartsWith("\r\n") || text.EndsWith("\r\n"))) {
            writer.WriteAttributeString("xml", "space", null, "preserve");
        }
        writer.WriteString(text);
        writer.WriteEndElement();
    }

    private void WritePageBreaks(System.Xml.XmlTextWriter writer) {
        int itemCount = 0;
        int itemIndex = 0;
        ItemStyle item = null;
        int recordCount = 0;
        int recordIndex = 0;
        ItemRecord record = null;
        // liz() is called again at each use. A null or empty list writes no "parameters" element
        // at all.
        if ((this.agso.liz() != null) && (this.agso.liz().Count > 0)) {
            writer.WriteStartElement("parameters");
            itemCount = this.agso.liz().Count;
            // Both count attributes use the full list count, including null entries that the loop
            // skips. Three entries with one null give a count of 3 but only two "param" children.
            writer.WriteAttributeString("param", ValueFormatter.amge(itemCount));
            writer.WriteAttributeString("parameter", ValueFormatter.amge(itemCount));
            for (itemIndex = 0; (itemIndex < itemCount); itemIndex++) {
                item = this.agso.liz().qhf(itemIndex);
                if ((item == null)) {
                    continue;
                }
                writer.WriteStartElement("param");
                writer.WriteAttributeString("type", ValueFormatter.amge(item.zjo()));
                // The unnamed attribute appears only when zjm() is nonzero. The type and name
                // attributes are always written.
                if ((item.zjm() != 0)) {
                    writer.WriteAttributeString("", ValueFormatter.amge(item.zjm()));
                }
                writer.WriteAttributeString("name", ValueFormatter.amge(item.zjn()));
                writer.WriteAttributeString("xfr", "-1");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        // Follows the same pattern as the liz() block, using ljb() records and aldg for indexed
        // access.
        if ((this.agso.ljb() != null) && (this.agso.ljb().Count > 0)) {
            writer.WriteStartElement("parameter_sets");
            recordCount = this.agso.ljb().Count;
            // As above, the counts include null records that the loop skips.
            writer.WriteAttributeString("params", ValueFormatter.amge(recordCount));
            writer.WriteAttributeString("param_count", ValueFormatter.amge(recordCount));
            for (recordIndex = 0; (recordIndex < recordCount); recordIndex++) {
                record = this.agso.ljb().aldg(recordIndex);
                if ((record == null)) {
                    continue;
                }
                writer.WriteStartElement("params");
                writer.WriteAttributeString("iparam", ValueFormatter.amge(record.aldo()));
                // hasvalue is written only for a nonzero aldm(). iparam and param are always
                // written, and param_name is always written empty.
                if ((record.aldm() != 0)) {
                    writer.WriteAttributeString("hasvalue", ValueFormatter.amge(record.aldm()));
                }
                writer.WriteAttributeString("param", ValueFormatter.amge(record.aldn()));
                writer.WriteAttributeString("param_name", "");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
