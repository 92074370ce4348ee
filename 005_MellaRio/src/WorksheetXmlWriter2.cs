/*
 * Builds the workbook-level XML part on a caller-supplied XmlTextWriter as one root element whose
 * children are produced by a fixed sequence of private section writers. The section writers read
 * settings, workbook state and optional extension data through the shared context, and read the
 * sheet list, bindings and sheet-name map through the owning workbook writer. WriteWorksheet is
 * the entry point and fixes the order of the sections; some sections return without output when
 * their source data is absent, while calculation, sheets, window settings and named ranges always
 * open an element. Sheet positions are written as a PackageWriter2's SheetIndex minus one, found
 * by matching against the workbook sheet's own index.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter2 {
    /// <summary>
    /// Taken from the workbook writer at construction; every section reads settings, the workbook
    /// and the optional Extension data through it.
    /// </summary>
    private WorkbookContext3 context;
    /// <summary>
    /// Supplies the Sheets list, Bindings, sheetNames and HasVisibleSheets that the sheet, window,
    /// link, entry and name sections depend on.
    /// </summary>
    private WorkbookWriter2 workbookWriter;

    /// <summary>
    /// Both fields come from the same writer, so the context always belongs to the workbook writer
    /// whose sheets are enumerated.
    /// </summary>
    internal WorksheetXmlWriter2(WorkbookWriter2 writer) {
        workbookWriter = writer;
        context = writer.Context;
    }

    /// <summary>
    /// The call order below fixes the order of the root's child elements, so reordering the calls
    /// reorders the XML; WriteStartDocument(true) also writes a standalone declaration and requires
    /// that nothing has been written to the writer yet.
    /// </summary>
    internal void WriteWorksheet(System.Xml.XmlTextWriter writer) {
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.Decode("ð\u0007", 12));
        // Exactly one default-namespace attribute is written, chosen by a static flag on
        // CodeTranslator.
        if (CodeTranslator.UseLegacyNamespace)
        {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\t", 12), CodeTranslator.LegacyNamespace);
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ð\u0002", 12), CodeTranslator.DefaultNamespace);
        }
        // This overload takes prefix, local name, namespace and value, here with a null namespace
        // URI.
        writer.WriteAttributeString(RecordTableEnumerator.Decode("ð\u0002", 12), RecordTableEnumerator.Decode("", 12), null, RecordTableEnumerator.Decode("", 12));
        WriteDocumentProperties(writer);
        WriteDefaultFont(writer);
        WriteSheetOptions(writer);
        WriteColorSettings(writer);
        WriteWindowSettings(writer);
        WriteSheets(writer);
        WriteEntries(writer);
        WriteNamedRanges(writer);
        WriteCalculation(writer);
        WriteRawXml(writer);
        WriteLinks(writer);
        WriteCustomXml(writer);
        // Closes the root; WriteEndDocument then closes anything still open, and Flush pushes
        // buffered output to the underlying stream.
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Writes nothing unless the settings report a default font; the optional override flag becomes
    /// an attribute before the name and size.
    /// </summary>
    private void WriteDefaultFont(System.Xml.XmlTextWriter writer) {
        if (context.GetSettings().HasDefaultFont())
        {
            writer.WriteStartElement(RecordTableEnumerator.Decode("ð\u0007", 2));
            if (context.GetSettings().IsDefaultFontOverridden())
            {
                writer.WriteAttributeString(RecordTableEnumerator.Decode("ð\u0007", 2), RecordTableEnumerator.Decode("ð\u0007", 2));
            }
            string text = context.GetWorkbook().GetDefaultFontName();
            // A null font name from the workbook is replaced by a fixed name so the attribute is
            // never omitted.
            if (text == null)
            {
                text = RecordTableEnumerator.Decode("ð\u0007", 2);
            }
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ð\u0007", 2), text);
            // The size is cast to int before formatting, so a fractional floating size such as
            // 10.5 would be written as 10.
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ð\u0007", 2), NumberFormatter2.FormatSize((int)context.GetSettings().GetDefaultFontSize()));
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Parses the extension's extra XML, rewrites matching id attributes from source part ids to
    /// target part ids, then emits the whole root unescaped.
    /// </summary>
    private void WriteCustomXml(System.Xml.XmlTextWriter writer) {
        // Any missing link in the Extension, Data, ExtraXml chain skips the section entirely.
        if (context.Extension == null || context.Extension.Data == null || context.Extension.Data.ExtraXml == null) {
            return;
        }
        System.Xml.XmlDocument document = XmlHelper2.LoadXml(context.Extension.Data.ExtraXml);
        System.Xml.XmlNodeList elementsByTagName = document.GetElementsByTagName(RecordTableEnumerator.Decode("ð\u000b", 0), RecordTableEnumerator.Decode("ð\u000b", 0));
        foreach (System.Xml.XmlNode node in elementsByTagName) {
            System.Xml.XmlElement element = (System.Xml.XmlElement)node;
            System.Xml.XmlAttribute attribute = XmlHelper2.GetAttributeNode(element, RecordTableEnumerator.Decode("ðÿ", 0), CodeTranslator.NamespaceUri);
            // Elements without the id attribute in CodeTranslator.NamespaceUri keep their content
            // untouched.
            if (attribute == null) {
                continue;
            }
            // The first part whose SourceId equals the value wins, compared ordinally and
            // case-sensitively; a value with no matching part is left as it was.
            foreach (PartInfo part in context.Extension.Data.Parts) {
                if (part.SourceId == attribute.Value) {
                    attribute.Value = part.TargetId;
                    break;
                }
            }
        }
        // Attribute values were changed in place in the parsed document, so the written OuterXml
        // carries the remapped ids.
        writer.WriteRaw(XmlHelper2.GetRoot(document).OuterXml);
    }

    /// <summary>
    /// Unlike WriteCustomXml, the raw text is neither parsed nor remapped and goes out exactly as
    /// stored.
    /// </summary>
    private void WriteRawXml(System.Xml.XmlTextWriter writer) {
        if (context.Extension != null && context.Extension.Data != null) {
            if (context.Extension.Data.RawXml != null) {
                writer.WriteRaw(context.Extension.Data.RawXml);
            }
        }
    }

    /// <summary>
    /// The element is always written; each attribute appears only when its setting departs from the
    /// case the condition checks.
    /// </summary>
    private void WriteCalculation(System.Xml.XmlTextWriter writer) {
        writer.WriteStartElement(RecordTableEnumerator.Decode("ð\u000b", 10));
        if (!context.GetSettings().IsCalculationDefault())
        {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ð\u000b", 10), context.GetSettings().GetCalculationText());
        }
        // When the mode is None, the fixed attribute is written only if the calculation is also
        // default, so a None mode with non-default calculation text adds nothing here.
        if (context.GetSettings().GetCalculationMode() != FlagState.None)
        {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ð\u000b", 10), CodeTranslator.FormatState(context.GetSettings().GetCalculationMode()));
        }
        else if (context.GetSettings().IsCalculationDefault())
        {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("", 10), RecordTableEnumerator.Decode("", 10));
        }
        if (context.GetSettings().IsPrecisionAsDisplayed())
        {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ð\u000b", 10), RecordTableEnumerator.Decode("", 10));
        }
        // Two attributes are added together only for a Partial mode whose workbook is not
        // recalculated before saving.
        if (context.GetSettings().GetCalculationMode() == FlagState.Partial && !context.GetSettings().IsRecalculatedBeforeSave())
        {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ð\u000b", 10), RecordTableEnumerator.Decode("", 10));
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ð\u000b", 10), RecordTableEnumerator.Decode("", 10));
        }
        // Iteration writes a flag, the maximum iteration count and the maximum change as three
        // attributes.
        if (context.GetSettings().IsIterationEnabled())
        {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("", 10), RecordTableEnumerator.Decode("", 10));
            string text = RecordTableEnumerator.Decode("ð\u000b", 10);
            int num = context.GetSettings().GetMaxIterations();
            writer.WriteAttributeString(text, num.ToString());
            string text2 = RecordTableEnumerator.Decode("ð\u000b", 10);
            double num2 = context.GetSettings().GetMaxChange();
            // The invariant culture keeps a period as the decimal separator, so 0.001 is written
            // as 0.001 and not 0,001 under a comma culture.
            writer.WriteAttributeString(text2, num2.ToString(CultureInfo.InvariantCulture));
        }
        if (context.GetSettings().IsDate1904())
        {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ð\u000b", 10), RecordTableEnumerator.Decode("", 10));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one child per entry of workbookWriter.Sheets in list order, with name, code name,
    /// optional visibility and DefaultName.
    /// </summary>
    private void WriteSheets(System.Xml.XmlTextWriter writer) {
        writer.WriteStartElement(RecordTableEnumerator.Decode("ð\u000b", 13));
        // Shared by reference across iterations so generated code names keep increasing and are
        // not handed out twice.
        int codeNameIndex = 0;
        for (int i = 0; i < workbookWriter.Sheets.Count; i++) {
            PackageWriter2 sheet = (PackageWriter2)workbookWriter.Sheets[i];
            writer.WriteStartElement(RecordTableEnumerator.Decode("ÿ\u000b", 13));
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ÿ\u000b", 13), sheet.Workbook.GetName());
            string codeName = GetCodeName(ref codeNameIndex, sheet.Workbook);
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ð\u000b", 13), codeName);
            // Visible sheets get no visibility attribute; a very hidden sheet overrides the plain
            // hidden value.
            if (!sheet.Workbook.IsVisible()) {
                string visibility = RecordTableEnumerator.Decode("", 13);
                if (sheet.Workbook.IsVeryHidden()) {
                    visibility = RecordTableEnumerator.Decode("", 13);
                }
                writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\u000b", 13), visibility);
            }
            // Written with a null namespace, like the root attribute set in WriteWorksheet.
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ÿ\u000b", 13), (string)null, sheet.DefaultName);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// A sheet whose Vba has module lines or an explicit CodeName keeps that CodeName; every other
    /// sheet gets the next free generated number.
    /// </summary>
    private string GetCodeName(ref int index, Worksheet2 sheet) {
        string result;
        if (sheet.Vba != null) {
            if (sheet.Vba.Module.Lines.Count > 0 || sheet.Vba.CodeName != null) {
                result = sheet.Vba.CodeName;
                return result;
            }
        }
        // The ref parameter is advanced, so the caller's counter records the number just used.
        index = this.FindFreeIndex(index);
        result = CodeTranslator.FormatInt(index);
        return result;
    }

    /// <summary>
    /// Begins one past the last number used and skips any number already taken; from 0 with 1 and 2
    /// taken, it tries 1, then 2, and returns 3.
    /// </summary>
    private int FindFreeIndex(int index) {
        index++;
        while (this.IsCodeNameUsed(index)) {
            index++;
        }
        return index;
    }

    /// <summary>
    /// Returns false without looking at any sheet when context.Extension is null.
    /// </summary>
    private bool IsCodeNameUsed(int index) {
        if (context.Extension == null) {
            return false;
        }
        foreach (Worksheet2 current in context.GetWorkbook()) {
            if (current.Vba == null) {
                continue;
            }
            // Uses the same rule as GetCodeName, so only sheets that keep their own code name can
            // block a generated number.
            if (current.Vba.Module.Lines.Count <= 0 && current.Vba.CodeName == null) {
                continue;
            }
            // The candidate is compared as text produced by FormatInt, so a match depends on that
            // function's formatting.
            if (current.Vba.CodeName == CodeTranslator.FormatInt(index)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Opens two nested elements that are both closed at the end; the protection, scroll and tab
    /// flags are written only in their non-default state.
    /// </summary>
    private void WriteWindowSettings(System.Xml.XmlTextWriter writer) {
        writer.WriteStartElement(RecordTableEnumerator.Decode("ý\f", 10));
        writer.WriteStartElement(RecordTableEnumerator.Decode("ý\f", 10));
        if (context.GetSettings().IsStructureProtected()) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 10), RecordTableEnumerator.Decode("", 10));
        }
        if (context.GetSettings().IsWindowProtected()) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 10), RecordTableEnumerator.Decode("", 10));
        }
        if (!context.GetSettings().IsHorizontalScrollVisible()) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 10), RecordTableEnumerator.Decode("", 10));
        }
        if (!context.GetSettings().IsVerticalScrollVisible()) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 10), RecordTableEnumerator.Decode("", 10));
        }
        if (!context.GetSettings().AreTabsVisible()) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 10), RecordTableEnumerator.Decode("", 10));
        }
        // Height, width, left and top are always written.
        writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 10), CodeTranslator.FormatInt(context.GetSettings().GetWindowHeight()));
        writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 10), CodeTranslator.FormatInt(context.GetSettings().GetWindowWidth()));
        writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 10), CodeTranslator.FormatInt(context.GetSettings().GetWindowLeft()));
        writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 10), CodeTranslator.FormatInt(context.GetSettings().GetWindowTop()));
        // A tab ratio of 600 is left out and any other value is written.
        if (context.GetSettings().GetTabRatio() != 600) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 10), CodeTranslator.FormatInt(context.GetSettings().GetTabRatio()));
        }
        // Zero means no attribute; otherwise the sheet whose workbook index matches is written as
        // its SheetIndex minus one, so a SheetIndex of 3 becomes 2.
        if (context.GetWorkbook().GetFirstVisibleSheetIndex() != 0) {
            for (int num = 0; num < workbookWriter.Sheets.Count; num++) {
                PackageWriter2 sheet = (PackageWriter2)workbookWriter.Sheets[num];
                if (sheet.Workbook.GetIndex() == context.GetWorkbook().GetFirstVisibleSheetIndex()) {
                    writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\u000b", 10), CodeTranslator.FormatInt(sheet.SheetIndex - 1));
                    break;
                }
            }
        }
        // Unlike the first-visible check, an index of 0 still qualifies here; only negative values
        // skip the attribute, and no attribute is written if no sheet matches.
        if (context.GetWorkbook().GetActiveSheetIndex() >= 0) {
            for (int num2 = 0; num2 < workbookWriter.Sheets.Count; num2++) {
                PackageWriter2 sheet = (PackageWriter2)workbookWriter.Sheets[num2];
                if (sheet.Workbook.GetIndex() == context.GetWorkbook().GetActiveSheetIndex()) {
                    writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\u000b", 10), CodeTranslator.FormatInt(sheet.SheetIndex - 1));
                }
            }
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Emits one element carrying the source and target as two attributes.
    /// </summary>
    private void WriteLink(System.Xml.XmlTextWriter writer, string source, string target) {
        writer.WriteStartElement(RecordTableEnumerator.Decode("ýÿ", 2));
        writer.WriteAttributeString(RecordTableEnumerator.Decode("ýÿ", 2), source);
        writer.WriteAttributeString(RecordTableEnumerator.Decode("ýÿ", 2), target);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Skips the section when the extension has no links and there are no bindings; if an extension
    /// exists with zero links but bindings are present, the element is still written.
    /// </summary>
    private void WriteLinks(System.Xml.XmlTextWriter writer) {
        bool hasLinks = context.Extension != null && context.Extension.Data.Links.Count != 0;
        if (!hasLinks && workbookWriter.Bindings == null) {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.Decode("ý\n", 15));
        if (context.Extension != null) {
            // Extension links come first and are written in list order.
            ArrayList list = context.Extension.Data.Links;
            for (int i = 0; i < list.Count; i++) {
                CellLink link = (CellLink)list[i];
                this.WriteLink(writer, link.Source, link.Target);
            }
        }
        Hashtable bindings = workbookWriter.Bindings;
        if (bindings != null) {
            // Hashtable key enumeration has no defined order, so binding links can come out in any
            // order; internal bindings are skipped, so the element may end up empty.
            foreach (BindingContext binding in bindings.Keys) {
                if (binding.IsInternal) {
                    continue;
                }
                CellLink link2 = (CellLink)bindings[binding];
                this.WriteLink(writer, link2.Source, link2.Target);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// With no document properties, a fixed raw string is written in place of the element.
    /// </summary>
    private void WriteDocumentProperties(System.Xml.XmlTextWriter writer) {
        CaptionSet properties = context.GetSettings().GetDocumentProperties();
        if (properties == null) {
            writer.WriteRaw(RecordTableEnumerator.Decode("", 3));
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.Decode("ý\f", 3));
        // Each property is written as an attribute only when it is non-null.
        if (properties.Caption != null) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 3), properties.Caption);
        }
        if (properties.Subtitle != null) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 3), properties.Subtitle);
        }
        if (properties.Footer != null) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 3), properties.Footer);
        }
        if (properties.Header != null) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 3), properties.Header);
        }
        if (properties.Note != null) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 3), properties.Note);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing unless the workbook has the custom color flag or is protected.
    /// </summary>
    private void WriteColorSettings(System.Xml.XmlTextWriter writer) {
        if (!context.GetWorkbook().HasCustomColor() && !context.GetWorkbook().IsProtected()) {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.Decode("ý\u000b", 3));
        // The color value depends only on being non-zero, separately from the HasCustomColor flag
        // tested below.
        if (context.GetWorkbook().GetCustomColor() != 0) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\u000b", 3), NumberFormatter2.FormatColor((int)context.GetWorkbook().GetCustomColor()));
        }
        if (context.GetWorkbook().HasCustomColor()) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\u000b", 3), RecordTableEnumerator.Decode("", 3));
        }
        if (context.GetWorkbook().IsProtected()) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\u000b", 3), RecordTableEnumerator.Decode("", 3));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one name element with the value as escaped text; a sheetIndex of -1 omits the sheet
    /// attribute, and each null string omits its attribute.
    /// </summary>
    private void WriteNameElement(System.Xml.XmlTextWriter writer, string name, int sheetIndex, string value, bool hidden, string suffix, string prefix, string comment) {
        writer.WriteStartElement(RecordTableEnumerator.Decode("ýÿ", 3));
        writer.WriteAttributeString(RecordTableEnumerator.Decode("ýÿ", 3), name);
        if (sheetIndex != -1) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\u000b", 3), CodeTranslator.FormatInt(sheetIndex));
        }
        if (hidden) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 3), RecordTableEnumerator.Decode("", 3));
        }
        if (suffix != null) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 3), suffix);
        }
        if (prefix != null) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 3), prefix);
        }
        if (comment != null) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("ý\f", 3), comment);
        }
        writer.WriteString(value);
        writer.WriteEndElement();
    }

    private void WriteSheetOptions(System.Xml.XmlTextWriter writer) {
        // The header and footer texts stay null when there is no extension, which removes their
        // attributes below.
        string leftText = null;
        string title = context.GetWorkbook().GetTitle();
        string centerText = null;
        string rightText = null;
        string extraText = null;
        if (context.Extension != null) {
            HeaderFooter item = context.Extension.Data;
            leftText = item.LeftText;
            centerText = item.CenterText;
            rightText = item.RightText;
            extraText = item.ExtraText;
        }
        writer.WriteStartElement(RecordTableEnumerator.Decode("û\f", 14));
        if (context.GetSettings().IsReadOnlyRecommended()) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("û\f", 14), RecordTableEnumerator.Decode("", 14));
        }
        if (rightText != null) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("û\f", 14), rightText);
        }
        if (title != null) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("û\f", 14), title);
        }
        if (centerText != null) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("û\f", 14), centerText);
        }
        if (context.GetWorkbook().IsReadOnly()) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("û\f", 14), RecordTableEnumerator.Decode("", 14));
        }
        if (context.GetWorkbook().IsShared()) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("û\f", 14), RecordTableEnumerator.Decode("", 14));
        }
        if (extraText != null) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("û\f", 14), extraText);
        }
        // The left text is written only while the context reports no custom properties.
        if (leftText != null && !context.HasCustomProperties()) {
            writer.WriteAttributeString(RecordTableEnumerator.Decode("û\f", 14), leftText);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one child per entry with a non-blank prefix and a Local, None or Global mode, each
    /// carrying the sheet name mapped to that entry.
    /// </summary>
    private void WriteEntries(System.Xml.XmlTextWriter writer) {
        EntryCollection3 list = context.GetWorkbook().GetEntries();
        // The entry list is fetched first, but with no visible sheets the element is not written
        // at all.
        if (!workbookWriter.HasVisibleSheets()) {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.Decode("ü\u000b", 5));
        for (int num = 0; num < list.Count; num++) {
            FilePath entry = list.GetEntry(num);
            string prefix = entry.Prefix();
            // Null, empty and whitespace-only prefixes skip the entry.
            if (prefix == null || prefix.Trim().Length == 0) {
                continue;
            }
            if (entry.Mode() == ValueKind6.Local || entry.Mode() == ValueKind6.None || entry.Mode() == ValueKind6.Global) {
                writer.WriteStartElement(RecordTableEnumerator.Decode("ü\u000b", 5));
                // The sheet name is looked up by the entry object itself in the workbook writer's
                // map.
                string sheetName = (string)workbookWriter.sheetNames[entry];
                writer.WriteAttributeString(RecordTableEnumerator.Decode("ü\u000b", 5), null, sheetName);
                writer.WriteEndElement();
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the named ranges followed by the extension labels, both inside one element.
    /// </summary>
    private void WriteNamedRanges(System.Xml.XmlTextWriter writer) {
        writer.WriteStartElement(RecordTableEnumerator.Decode("", 0));
        foreach (CellReference4 reference in context.GetWorkbook().GetNamedRanges()) {
            // Descending references are skipped before their formula is read.
            if (reference.GetSortOrder() == SortOrder2.Descending) {
                continue;
            }
            string formula = reference.GetFormula();
            // A formula must be longer than one character because its first character is dropped;
            // a five-character formula keeps its last four, and a one-character formula is
            // skipped.
            if (formula == null || formula.Length <= 1) {
                continue;
            }
            formula = formula.Substring(1);
            if (formula.Equals(RecordTableEnumerator.Decode("", 0))) {
                formula = RecordTableEnumerator.Decode("", 0);
            }
            // Ascending references are also skipped when the trimmed formula starts with a fixed
            // prefix.
            if (reference.GetSortOrder() == SortOrder2.Ascending && formula.StartsWith(RecordTableEnumerator.Decode("ý\f", 0))) {
                continue;
            }
            int sheetIndex = -1;
            // A reference sheet index of 0 leaves -1, which omits the sheet attribute; otherwise
            // it is one above a workbook sheet index, so 2 matches the sheet with index 1, and
            // that sheet's SheetIndex minus one is written.
            if (reference.GetSheetIndex() != 0) {
                for (int i = 0; i < workbookWriter.Sheets.Count; i++) {
                    PackageWriter2 sheet = (PackageWriter2)workbookWriter.Sheets[i];
                    if (reference.GetSheetIndex() - 1 == sheet.Workbook.GetIndex()) {
                        sheetIndex = sheet.SheetIndex - 1;
                        break;
                    }
                }
            }
            string name = reference.GetName();
            // Case-insensitive comparisons under the current culture map certain names onto fixed
            // replacement spellings; other names pass through unchanged.
            if (string.Compare(name, RecordTableEnumerator.Decode("", 0), true) == 0) {
                name = RecordTableEnumerator.Decode("", 0);
            } else if (string.Compare(name, RecordTableEnumerator.Decode("", 0), true) == 0) {
                name = RecordTableEnumerator.Decode("", 0);
            } else if (string.Compare(name, RecordTableEnumerator.Decode("", 0), true) == 0) {
                name = RecordTableEnumerator.Decode("", 0);
            }
            // Suffix and prefix text come from Details only when Details is present; otherwise
            // both attributes are omitted.
            if (reference.Details != null) {
                this.WriteNameElement(writer, name, sheetIndex, formula, reference.IsHidden(), reference.Details.SuffixText, reference.Details.PrefixText, reference.GetComment());
            } else {
                this.WriteNameElement(writer, name, sheetIndex, formula, reference.IsHidden(), null, null, reference.GetComment());
            }
        }
        this.WriteLabels(writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Adds each extension label as a name element that is never hidden and has no comment, with
    /// its Description as the element text.
    /// </summary>
    private void WriteLabels(System.Xml.XmlTextWriter writer) {
        if (context.Extension == null) {
            return;
        }
        if (context.Extension.Data.Labels.Count == 0) {
            return;
        }
        ArrayList list = context.Extension.Data.Labels;
        for (int i = 0; i < list.Count; i++) {
            int sheetIndex = -1;
            LabelSet label = (LabelSet)list[i];
            // A label's sheet is found by reference equality between its Options and a sheet's
            // workbook object; a null Options or no match keeps -1, leaving the sheet attribute
            // out.
            if (label.Options != null) {
                for (int num = 0; num < workbookWriter.Sheets.Count; num++) {
                    PackageWriter2 sheet = (PackageWriter2)workbookWriter.Sheets[num];
                    if ((object)label.Options == (object)sheet.Workbook) {
                        sheetIndex = sheet.SheetIndex - 1;
                        break;
                    }
                }
            }
            this.WriteNameElement(writer, label.Label, sheetIndex, label.Description, false, label.Suffix, label.Prefix, null);
        }
    }
}
