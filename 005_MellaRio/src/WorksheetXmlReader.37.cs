/*
 * Reads worksheet and sheet-level XML into a workbook object graph, walking the reader's child
 * elements by local name and handing each recognised element to a helper that sets state on the
 * Workbook4 instance. ReadWorksheet and ReadSheet each call ReadHeader and then loop over child
 * elements until the parent's end tag, skipping unknown ones. ReadSheet ends by calling
 * FillRowCells, so row cells are linked and numbered only after every child element has been read.
 * Several children are kept as raw outer XML on workbook.rdv rather than being parsed.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System.Xml;

internal partial class WorksheetXmlReader
{
    #region fields

    private BookContext sheetOptions;
    /// <summary>
    /// Supplies, through its axir.aepe() call in the constructor, the Options value passed to
    /// ValueFormatter.amep.
    /// </summary>
    private WorkbookContext3 workbookContext;
    private WorkbookContext2 Options;
    private Workbook4 workbook;
    private Hashtable entryTexts = new Hashtable();
    private ArrayList entries = new ArrayList();
    /// <summary>
    /// Caller-supplied style map; the constructor keeps the reference it is given rather than a
    /// copy.
    /// </summary>
    private Hashtable cache;
    /// <summary>
    /// Indexed by each cursor's tlb() value in FillRowCells, so entries must be in the order those
    /// values refer to.
    /// </summary>
    private ArrayList createdSheets = new ArrayList();
    /// <summary>
    /// Compared by reference in ReadSheetOptions, so it must be the exact string instance the
    /// reader returns for that namespace, as from its NameTable; an equal but separate string
    /// matches nothing.
    /// </summary>
    private string NamespaceUri;
    private string NamespacePrefix;
    private bool isDirty;
    private bool isCompleted;

    #endregion

    #region constructor

    internal WorksheetXmlReader(
      WorkbookContext3 book,
      BookContext sheets,
      Workbook4 wbook,
      Hashtable styleMap)
    {
        this.workbookContext = book;
        this.sheetOptions = sheets;
        this.workbook = wbook;
        // Dereferences book.axir, so book must not be null.
        this.Options = this.workbookContext.axir.aepe();
        this.cache = styleMap;
    }

    #endregion

    /// <summary>
    /// Links each cursor to the entry its tlb() value selects, then numbers all atec() items across
    /// entries in one sequence. For example, entries with 2 and 3 items get 0–4, and rfu becomes 5.
    /// </summary>
    private void FillRowCells()
    {
        int index = 0;
        int count = this.workbook.rhf().Count;
        CellCollection cells = this.workbook.rhr().aaie();
        if (cells != null)
        {
            foreach (CellCursor2 cursor in cells)
            {
                // Cursors whose tlb() is negative or not below the rhf() count are left unlinked.
                if (cursor.tlb() >= 0 && cursor.tlb() < count)
                {
                    CellEntry entry = (CellEntry)this.createdSheets[cursor.tlb()];
                    cursor.tlf(entry.atgg());
                }
            }
        }
        for (int index1 = 0; index1 < count; ++index1)
        {
            CellEntry entry = this.workbook.rhf().ajrb(index1);
            // Entries whose ated() is null add nothing to the sequence and do not move the
            // counter.
            if (entry.ated() != null)
            {
                for (int index2 = 0; index2 < entry.atec().Count; ++index2)
                    entry.atec().hcj(index2).atau(index++);
            }
        }
        // Stores the total number of items that were numbered.
        this.workbook.rfu = index;
    }

    internal void ReadWorksheet(XmlTextReader xmlReader)
    {
        this.ReadHeader(xmlReader);
        // A self-closing element has no children, so only its header is read.
        if (xmlReader.IsEmptyElement)
            return;
        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            if (xmlReader.LocalName == "Name")
            {
                RichText format = this.ReadLineFormat(xmlReader);
                // A Name child without a current format changes nothing.
                if (format.CurrentFormat != null)
                {
                    this.workbook.rhk().__n4a44dc15364204a80fe80e90(ValueFormatter.amep(format.CurrentFormat, this.Options));
                    this.workbook.rdv.oyg = format.CurrentFormat;
                }
            }
            else
                xmlReader.Skip();
        }
    }

    internal void ReadSheet(XmlTextReader xmlReader)
    {
        // Sets the Sheet flag before anything else is read, so it is set even for an empty
        // element.
        this.workbook.rgc(ReadFlag.Sheet);
        this.ReadHeader(xmlReader);
        if (xmlReader.IsEmptyElement)
            return;
        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            if (xmlReader.LocalName == "Name")
            {
                if (xmlReader.IsEmptyElement)
                    throw new SpreadsheetException2(ErrorCode2.InvalidData, "Properties");
                this.ReadSheetOptions(xmlReader);
            }
            else if (xmlReader.LocalName == "ID")
            {
                string s = this.ReadStringValue(xmlReader);
                // Only the exact value FormulaValue calls ria(false); any other value, or none,
                // leaves it as it was.
                if (s != null && s == "FormulaValue")
                    this.workbook.ria(false);
            }
            else if (xmlReader.LocalName == "SheetIndex" && !xmlReader.IsEmptyElement)
            {
                this.ReadAlignment(xmlReader, this.workbook.rhk().rdg());
            }
            else if (xmlReader.LocalName == "ExternalRowNumber")
            {
                // Reads the attribute with local name SpeicificData in the namespace URI Index.
                this.workbook.rdv.oxz = xmlReader.GetAttribute("SpeicificData", "Index");
                xmlReader.Skip();
            }
            else if (xmlReader.LocalName == "SheetPosition")
            {
                string index = this.ReadStringValue(xmlReader);
                if (index != null)
                {
                    int result = ValueFormatter.amgg(index);
                    // Values outside 1–48 are ignored.
                    if (result >= 1 && result <= 48)
                        this.ApplyPatternCode(result);
                }
            }
            else if (xmlReader.LocalName == "Arguments" && !xmlReader.IsEmptyElement)
            {
                this.ReadBracketedText(xmlReader);
            }
            else if (xmlReader.LocalName == "Group")
            {
                // ReadOuterXml moves the main reader past the whole Group element, so no Skip is
                // needed. The copy is then parsed on its own.
                this.workbook.rdv.oyc = xmlReader.ReadOuterXml();
                XmlTextReader reader = XmlReaderFactory.apvj(new StringReader(this.workbook.rdv.oyc));
                reader.Read();
                reader.MoveToContent();
                // Follows a fixed chain Priority, IsTemplate, ShortFileName (skipped), Worksheet,
                // Defaults. If any step does not match, nothing is applied and the raw XML stays
                // in oyc.
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "Priority")
                {
                    reader.Read();
                    reader.MoveToContent();
                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "IsTemplate")
                    {
                        reader.Read();
                        reader.MoveToContent();
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "ShortFileName")
                        {
                            reader.Skip();
                            reader.Read();
                            reader.MoveToContent();
                            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "Worksheet")
                            {
                                reader.Read();
                                reader.MoveToContent();
                                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "Defaults")
                                {
                                    string str = this.ReadStringValue(reader);
                                    if (str != null)
                                    {
                                        int num = ValueFormatter.amgg(str);
                                        if (num >= 1 && num <= 48)
                                        {
                                            this.ApplyPatternCode(num);
                                            // A recognised pattern code is applied, and the raw
                                            // Group XML is dropped so it is not kept as well.
                                            this.workbook.rdv.oyc = null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                reader.Close();
            }
            else if (xmlReader.LocalName == "Names")
            {
                // Names is kept only as raw XML.
                this.workbook.rdv.oyd = xmlReader.ReadOuterXml();
            }
            else
                xmlReader.Skip();
        }
        // Runs last, after all children have set up the collections it walks.
        this.FillRowCells();
    }

    /// <summary>
    /// Always passes the code to rfy. Codes 41–48 also set white, a solid index and black on the
    /// objects shown. For example, 43 sets all three, while 12 calls only rfy.
    /// </summary>
    private void ApplyPatternCode(int rectype)
    {
        this.workbook.rfy(rectype);
        switch (rectype)
        {
            case 41:
            case 42:
            case 43:
            case 44:
            case 45:
            case 46:
            case 47:
            case 48:
                this.workbook.rhk().__n4a44dc15364204a80fe80e90().wwg(Color.White);
                this.workbook.rhk().rce().ojs(ColorIndex.Solid);
                this.workbook.rhk().rce().ojs(Color.Black);
                break;
        }
    }

    /// <summary>
    /// Takes the text of each inner Arguments child, trims it and strips a leading bracketed
    /// prefix. For example, "[x]Total" becomes "Total", "[x]" gives nothing, and "[x" with no
    /// closing bracket is kept whole. Each non-empty result is passed to rgc.
    /// </summary>
    private void ReadBracketedText(XmlTextReader xmlReader)
    {
        string str1 = (string)null;
        int result = -1;
        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            if (xmlReader.NodeType != XmlNodeType.Element)
            {
                xmlReader.Skip();
                continue;
            }
            if (xmlReader.LocalName != "Arguments")
            {
                xmlReader.Skip();
                continue;
            }
            // ReadElementString consumes the child's end tag, so the loop moves on to the next
            // sibling.
            str1 = xmlReader.ReadElementString();
            if (str1 != null && str1.Length > 0)
            {
                str1 = str1.Trim();
                if (str1.Length > 0 && str1[0] == '[')
                {
                    result = str1.IndexOf(']');
                    if (result != -1)
                    {
                        if (str1.Length > result + 1)
                            str1 = str1.Substring(result + 1);
                        else
                            str1 = (string)null;
                    }
                }
                if (str1 != null && str1.Length > 0)
                    this.workbook.rgc(str1);
            }
        }
        // Consumes the outer Arguments end tag that ended the loop.
        xmlReader.ReadEndElement();
    }

    internal void ReadSheetOptions(XmlTextReader xmlReader)
    {
        // Starts from false; only a Dump child changes it.
        this.workbook.rgs(false);
        // Cleared only by a Properties child; if it is still set after the loop, rhy(false) is
        // called.
        bool resetFlag = true;
        xmlReader.Read();
        bool hasShapeProperties = false;
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            // Elements in any other namespace are skipped.
            if (xmlReader.NodeType != XmlNodeType.Element || !object.ReferenceEquals((object)xmlReader.NamespaceURI, (object)this.NamespaceUri))
            {
                xmlReader.Skip();
                continue;
            }
            if (xmlReader.LocalName == "Name")
            {
                hasShapeProperties = true;
                if (xmlReader.IsEmptyElement)
                    xmlReader.Skip();
                else
                    this.ReadShapeProperties(xmlReader, this.workbook.rhg(), true);
            }
            else if (xmlReader.LocalName == "Group")
            {
                string value = this.ReadStringValue(xmlReader);
                ActorState state = this.workbook.rhg();
                // Any value other than Priority, including a missing value, passes true.
                state.acyo(value != "Priority");
            }
            else if (xmlReader.LocalName == "IsTemplate" && !xmlReader.IsEmptyElement)
            {
                this.ParseSheetElement(xmlReader);
            }
            else if (xmlReader.LocalName == "ShortFileName" && !xmlReader.IsEmptyElement)
            {
                this.ParseRecordElement(xmlReader);
            }
            else if (xmlReader.LocalName == "Worksheet" && !xmlReader.IsEmptyElement)
            {
                this.ReadOptionalChild(xmlReader, this.workbook.rih().okf());
            }
            else if (xmlReader.LocalName == "Defaults" && !xmlReader.IsEmptyElement)
            {
                this.ReadOptionalChild(xmlReader, this.workbook.rim().okf());
            }
            else if (xmlReader.LocalName == "Names" && !xmlReader.IsEmptyElement)
            {
                this.ReadOptionalChild(xmlReader, this.workbook.rio().okf());
            }
            else if (xmlReader.LocalName == "Properties" && !xmlReader.IsEmptyElement)
            {
                resetFlag = false;
                this.ParseRowElement(xmlReader);
            }
            else if (xmlReader.LocalName == "Dump")
            {
                string text = this.ReadStringValue(xmlReader);
                // A Dump element with no text counts as true.
                if (text == null)
                    this.workbook.rgs(true);
                else
                    this.workbook.rgs(ValueFormatter.amij(text));
            }
            else if (xmlReader.LocalName == "Autor")
            {
                string text = this.ReadStringValue(xmlReader);
                if (text != null)
                    this.workbook.rgc(ValueFormatter.amil(text));
            }
            else
                xmlReader.Skip();
        }
        xmlReader.ReadEndElement();
        if (resetFlag)
            this.workbook.rhy(false);
        // A workbook whose rhd() is Excel8 or Excel9 gets rhy(0) unless isDirty is set. This runs
        // after the possible rhy(false) above.
        if (!this.isDirty && (this.workbook.rhd() == RecordKind2.Excel8 || this.workbook.rhd() == RecordKind2.Excel9))
            this.workbook.rhy(0);
        // With no Name child, acyo(true) is applied here, replacing any value a Group child set
        // earlier.
        if (!hasShapeProperties)
            this.workbook.rhg().acyo(true);
    }
}
