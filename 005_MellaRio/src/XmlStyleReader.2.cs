/*
 * Reads spreadsheet-package XML elements into the object model reached through an
 * ElementReadState, whose afxn member is the object currently being filled. LoadRelatedPart
 * resolves the state's binding to a package path, creates or reuses a SheetContext, points afxn at
 * it and parses that part with a StreamParser. ReadRelationships then follows a relationship id on
 * the context to a second part and converts it with a nested XmlStyleReader. ReadStyleElements and
 * ReadPartContent set up afxn before their other readers run, because those readers write through
 * it. The methods share the package in atks, theme, Bindings and Context.
 */
using Spire.License;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Xml.Xsl;

internal partial class XmlStyleReader
{
    /// <summary>
    /// Only direct element children are examined; text, comment and other node types are skipped.
    /// Work happens only for an IconSet child whose Type attribute is "Value" while the state's
    /// kind is 6.
    /// </summary>
    private void ReadDocumentProperty(XmlElement A_0, ElementReadState A_1)
    {
        XmlNodeList childNodes_ = A_0.ChildNodes;
        for (int i = 0; i < childNodes_.Count; i++)
        {
            if (!(childNodes_[i] is XmlElement))
            {
                continue;
            }
            XmlElement element = (XmlElement)childNodes_[i];
            string text = element.LocalName;
            if (text != "IconSet")
            {
                continue;
            }
            string text2 = XmlHelper.alnw(element, "Type");
            if (text2 != "Value")
            {
                continue;
            }
            if (A_1.afxo() != (ItemKind2)6)
            {
                continue;
            }
            _ = (ShapeObject)A_1.afxn;
        }
    }

    private void ReadSheetData(XmlElement A_0, ElementReadState A_1)
    {
        FormattedText val = A_1.afxn.fnl();
        // Attributes of a conditionalFormatting child are applied through ReadAttributes before
        // any cfRule content is parsed.
        XmlElement val4 = XmlHelper.alnv(A_0, "conditionalFormatting");
        if (val4 != null)
        {
            ReadAttributes(val4, A_1);
        }
        // This is true only for the first cfRule and is cleared after each rule, so
        // StreamParser.aqib sees true once and false for every later rule.
        bool flag = true;
        XmlNodeList childNodes_ = A_0.ChildNodes;
        for (int i = 0; i < childNodes_.Count; i++)
        {
            if (!(childNodes_[i] is XmlElement))
            {
                continue;
            }
            XmlElement val3 = (XmlElement)childNodes_[i];
            if (val3.LocalName != "cfRule")
            {
                continue;
            }
            RichTextCellWriter writer = new RichTextCellWriter();
            XmlTextReader val6 = CreateElementReader(val3);
            // WhitespaceHandling.All makes the reader report whitespace nodes, so spaces inside
            // text runs reach the writer.
            val6.WhitespaceHandling = WhitespaceHandling.All;
            StreamParser.aqib(val6, writer, flag);
            if (writer.runs != null)
            {
                StyleSheet styles = theme;
                for (int j = 0; j < writer.runs.Count; j++)
                {
                    DrawingEntry entry = (DrawingEntry)writer.runs[j];
                    // A run is processed only if it has hlc, hlc.xih() is null or empty, xic() is
                    // false and the state kind is 6.
                    if (entry.hlc == null || !string.IsNullOrEmpty(entry.hlc.xih()) || entry.hlc.xic() || A_1.afxo() != (ItemKind2)6)
                    {
                        continue;
                    }
                    bool isMatch = false;
                    if (entry.hlc.xie() != null && entry.hlc.xie() == RecordTableEnumerator.b("", 12))
                    {
                        isMatch = true;
                    }
                    // The replacement comes from the theme's adyo.azmu.azmq lookup, keyed by xik()
                    // and the match flag; a null result falls back to the fixed string.
                    string value = styles.adyo.azmu.azmq(entry.hlc.xik(), isMatch);
                    if (value == null)
                    {
                        value = RecordTableEnumerator.b("", 12);
                    }
                    entry.hlc.xii(value);
                }
            }
            // Runs are appended to the FormattedText taken from afxn.fnl(), once per cfRule.
            writer.WriteTextElements(val, theme.adzh());
            flag = false;
        }
    }

    private void ReadAttributes(XmlElement A_0, ElementReadState A_1)
    {
        FormattedText val = A_1.afxn.fnl();
        PropertyBuilder val2 = A_1.afxn.fjj();
        XmlAttributeCollection attributes_ = A_0.Attributes;
        // Attributes are matched by local name, so a namespace prefix does not affect the match.
        // Each of the four flag attributes parsed with alpm is stored on the PropertyBuilder and
        // followed by auxt(false).
        for (int i = 0; i < attributes_.Count; i++)
        {
            XmlAttribute attribute = attributes_[i];
            string name = attribute.LocalName;
            if (name == "veryHidden")
            {
                val2.auxv(XmlHelper.alpm(attribute.Value));
                val2.auxt(false);
            }
            else if (name == "Hidden")
            {
                val2.auxx(XmlHelper.alpm(attribute.Value));
                val2.auxt(false);
            }
            else if (name == "Active")
            {
                val2.auxt(XmlHelper.alpm(attribute.Value));
                val2.auxt(false);
            }
            else if (name == "Selected")
            {
                val2.auxs(XmlHelper.alpm(attribute.Value));
                val2.auxt(false);
            }
            else if (name == RecordTableEnumerator.b("", 9))
            {
                A_1.afxn.fiv(XmlHelper.alou(attribute.Value));
            }
            else if (name == RecordTableEnumerator.b("", 9))
            {
                A_1.afxn.fis(XmlHelper.alou(attribute.Value));
            }
            else if (name == RecordTableEnumerator.b("", 9))
            {
                val.Length(XmlHelper.alps(attribute.Value));
            }
            else if (name == RecordTableEnumerator.b("", 9))
            {
                val.Alignment(XmlHelper.alrn(attribute.Value));
            }
            else if (name == "falsePositive")
            {
                // Enabled becomes false only for the exact value "1"; "true", "0" or an empty
                // value all leave it true.
                val.Enabled = attribute.Value != "1";
            }
            else if (name == RecordTableEnumerator.b("", 9))
            {
                val.upc(XmlHelper.alpm(attribute.Value));
            }
        }
        // Presence of this child alone sets auxs(true). Because it runs after the attribute loop,
        // it overrides a Selected attribute of false.
        XmlElement val4 = XmlHelper.alnv(A_0, RecordTableEnumerator.b("", 9));
        if (val4 != null)
        {
            val2.auxs(true);
        }
    }

    private void LoadRelatedPart(ElementReadState A_0)
    {
        // The cast assumes the Bindings entry for afxc is a FormatEntry.
        FormatEntry entry = (FormatEntry)Bindings[A_0.afxc];
        XmlTextReader reader = null;
        string paptPath = null;
        // An absolute target such as "/xl/a.xml" becomes "xl/a.xml". A relative target keeps only
        // its file name behind a fixed prefix, so any directories in it are dropped.
        if (entry.aaix.StartsWith("/"))
        {
            paptPath = entry.aaix.Substring(1);
        }
        else
        {
            paptPath = RecordTableEnumerator.b("", 4) + Path.GetFileName(entry.aaix);
        }
        reader = PackageIO.awsm(atks, paptPath);
        SheetContext val = null;
        RecordContext hmb = Context.Context;
        // In record mode a new context tied to Source.qtf() is created. Otherwise, when kun() is
        // 2, the first context in kve() is reused; in every other case a new one is created and
        // added to kve().
        if (IsRecordMode)
        {
            val = new SheetContext(hmb, Source.qtf());
            Source.qtf().uqf((CellObject)val.qsj());
        }
        else
        {
            if (hmb.kun() == (LineStyle3)2)
            {
                val = hmb.kve().akuv(0);
            }
            else
            {
                val = new SheetContext(hmb);
                hmb.kve().akuw(val);
            }
            hmb.kwp().uqf((CellObject)val.qsj());
        }
        val.qtn().qoj();
        // The descriptor records the part path. ReadRelationships later uses it to resolve the
        // part's related targets.
        val.qqd = new PartDescriptor();
        val.qqd.oko = paptPath;
        // From here on, afxn is the context's qsj object, which every later reader of this state
        // fills.
        A_0.afxn = val.qsj();
        A_0.afxn.fhr = new SheetEntry(true);
        A_0.afxp();
        Hashtable hashtable = null;
        string paptRelsPath = RecordTableEnumerator.b("", 4) + Path.GetFileName(paptPath) + RecordTableEnumerator.b("", 4);
        // A result of -1 skips the relationship part, and the parser then receives a null table.
        if (atks.gdr(paptRelsPath, true) != -1)
        {
            XmlTextReader relsReader = PackageIO.awsm(atks, paptRelsPath);
            hashtable = RecordStrings.mhh(relsReader);
            relsReader.Close();
        }
        StreamParser parser = new StreamParser(Context.Owner, Context, val, hashtable);
        // The part is read in two passes, aqhz and then aqia. XmlTextReader is forward-only, so
        // each pass opens and closes its own reader.
        reader = PackageIO.awsm(atks, paptPath);
        parser.aqhz(reader);
        reader.Close();
        reader = PackageIO.awsm(atks, paptPath);
        parser.aqia(reader);
        reader.Close();
        theme.adyk.hlv(paptPath);
        // ReadRelationships runs only when the descriptor's okn is non-null after both passes.
        if (val.qqd.okn != null)
        {
            ReadRelationships(val, paptPath);
        }
    }

    private void ReadRelationships(SheetContext A_0, string A_1)
    {
        string text = Path.GetFileName(A_1);
        string text2 = A_1.Substring(0, A_1.Length - text.Length);
        // For "xl/worksheets/sheet1.xml", text is "sheet1.xml", text2 is "xl/worksheets/" and
        // text3 is "xl/worksheets/_rels/sheet1.xml.rels".
        string text3 = text2 + "_rels/" + text + ".rels";
        XmlTextReader reader = PackageIO.awsm(atks, text3);
        Hashtable hashtable = RecordStrings.mhh(reader);
        reader.Close();
        string key = A_0.qqd.okn;
        // A missing or empty relationship table throws a FormulaException with code 6, as does a
        // table without the key. In the second case the key is appended to the message.
        if (hashtable == null || hashtable.Count == 0)
        {
            throw new FormulaException((ErrorCode2)6, text3 + RecordTableEnumerator.b("", 5));
        }
        if (!hashtable.ContainsKey((object)key))
        {
            throw new FormulaException((ErrorCode2)6, text3 + RecordTableEnumerator.b("", 5) + key);
        }
        FormatEntry val = (FormatEntry)hashtable[(object)key];
        // The relationship target aaix is combined with the source part's path to give the target
        // part's path.
        string paptPath = XmlHelper.alnv(A_1, val.aaix);
        string fileName = Path.GetFileName(paptPath);
        text2 = paptPath.Substring(0, paptPath.Length - fileName.Length);
        string paptRelsPath = text2 + "_rels/" + Path.GetFileName(paptPath) + ".rels";
        // okp keeps the resolved target path on the context's descriptor.
        A_0.qqd.okp = paptPath;
        Hashtable relations = null;
        if (atks.gdr(paptRelsPath, true) != -1)
        {
            reader = PackageIO.awsm(atks, paptRelsPath);
            relations = RecordStrings.mhh(reader);
            reader.Close();
        }
        ImageEntry part = atks.geb(paptPath);
        Stream stream = atks.gdr(part);
        XmlDocument paptPartDocument = NodeChecks.ayyp(stream);
        stream.Close();
        // A nested reader converts the target document with the same Context and package but its
        // own relationship table.
        XmlStyleReader partReader = new XmlStyleReader(Context, A_0, paptPartDocument, relations, atks);
        partReader.ConvertRootElements();
        // Items left pending by the nested reader are handed to the context's qtg() collection,
        // but only when there are any.
        if (partReader.PendingItems.Count > 0)
        {
            A_0.qtg().uqc(partReader.PendingItems);
        }
        theme.adyk.hlv(paptPath);
    }

    private void ReadStyleElements(XmlElement A_0, ElementReadState A_1)
    {
        // The part must be loaded first so that afxn refers to the new context object before its
        // name and sheetId are set.
        LoadRelatedPart(A_1);
        XmlElement val = A_0;
        // When afxe is false, the name, id and definedNames come from the "sheet" child rather
        // than from A_0 itself.
        if (!A_1.afxe)
        {
            val = XmlHelper.alnv(A_0, "sheet");
        }
        A_1.afxn.fio(XmlHelper.alnw(val, "name"));
        A_1.afxn.fhr.alsk = XmlHelper.alnw(val, "sheetId");
        XmlNodeList childNodes_ = val.ChildNodes;
        for (int num = 0; num < childNodes_.Count; num++)
        {
            if (!(childNodes_[num] is XmlElement))
            {
                continue;
            }
            XmlElement val3 = (XmlElement)childNodes_[num];
            string text = val3.LocalName;
            if (text == "definedNames")
            {
                ReadColumnElements(val3, A_1);
            }
        }
        // workbookPr settings are read only when afxe is false. state and hoSheet are each parsed
        // with alrp only when present.
        if (A_1.afxe)
        {
            return;
        }
        XmlElement val2 = XmlHelper.alnv(A_0, "workbookPr");
        if (val2 == null)
        {
            return;
        }
        string state = XmlHelper.alnw(val2, "state");
        if (state != null)
        {
            A_1.afxn.fiy(XmlHelper.alrp(state));
        }
        string innerText_ = XmlHelper.alnw(val2, "hoSheet");
        if (innerText_ != null)
        {
            A_1.afxn.fkw(XmlHelper.alrp(innerText_));
        }
    }

    private void ReadColumnElements(XmlElement A_0, ElementReadState A_1)
    {
        XmlNodeList childNodes_ = A_0.ChildNodes;
        for (int num = 0; num < childNodes_.Count; num++)
        {
            if (!(childNodes_[num] is XmlElement))
            {
                continue;
            }
            XmlElement val = (XmlElement)childNodes_[num];
            string text = val.LocalName;
            if (text == "definedName")
            {
                // Each definedName child is passed on in document order.
                ReadAttributeValues2(val, A_1);
            }
        }
    }

    private void ReadPartContent(XmlElement A_0, ElementReadState A_1)
    {
        // Any exception from LoadImageData ends the method quietly. So does a null afxn, so
        // nothing below runs for that element.
        try
        {
            LoadImageData(A_1);
        }
        catch
        {
            return;
        }
        if (A_1.afxn == null)
        {
            return;
        }
        XmlElement val;
        if (A_1.afxe)
        {
            val = A_0;
        }
        else
        {
            val = XmlHelper.alnv(A_0, "dxfs");
        }
        // The same "count" attribute value is stored both through fio and in fhr.alsk.
        A_1.afxn.fio(XmlHelper.alnw(val, "count"));
        A_1.afxn.fhr.alsk = XmlHelper.alnw(val, "count");
        XmlNodeList childNodes_ = val.ChildNodes;
        for (int i = 0; i < childNodes_.Count; i++)
        {
            if (!(childNodes_[i] is XmlElement))
            {
                continue;
            }
            XmlElement val2 = (XmlElement)childNodes_[i];
            string name = val2.LocalName;
            // Child elements are dispatched by local name. Names that match no branch are ignored.
            if (name == RecordTableEnumerator.b("", 2))
            {
                ReadChildElements(val2, A_1);
            }
            else if (name == "dxf")
            {
                ParseElement(val2, A_1);
            }
            else if (name == RecordTableEnumerator.b("", 2))
            {
                ReadSheetFlags(val2, A_1);
            }
        }
    }
}
