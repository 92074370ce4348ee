/*
 * Reads worksheet XML from an XmlTextReader and writes what it finds into the shared
 * WorkbookContext2 (workbook2). ReadWorksheet walks the child elements by local name: it hands
 * records to ReadSheetRecord, bracketed lists to ReadBracketedValue and numeric styles to
 * ApplyColorStyle, and it stores some elements as raw outer XML. Once the loop ends, CommitRows
 * remaps cell pointers through parsedElements and numbers the entries' items in order. Each loop
 * runs until an EndElement, so each branch must move the reader past the element it handles, or
 * the loop stops advancing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
	#region Fields

    private ReaderContext	context = null;
	private KeyProvider	workbook = null;

    private Hashtable				attributeCache = new Hashtable();
    private ArrayList				entries = new ArrayList();
    private SheetCollection2				formatter = null;
    private WorkbookContext2	workbook2 = null;
    /// <summary>
    /// Looked up by CommitRows, using the indexes that the CellPointer objects carry, so it must
    /// line up with the entries of workbook2.pud().
    /// </summary>
    private ArrayList				parsedElements = new ArrayList();
    private Hashtable				bindings = null;
    private bool hasSheetData;
    private string namespaceUri;
    private bool isSkippingCells;
    private string prefix;

	#endregion

    /// <summary>
    /// formatter comes from the key provider's avtd.aday() and is later passed to
    /// ValueConverter.akpo when brush values are converted.
    /// </summary>
    internal SheetXmlReader(KeyProvider keyProvider, ReaderContext readerContext, WorkbookContext2 workbookContext, Hashtable bindingTable)
	{
		workbook = keyProvider;
		context = readerContext;
		workbook2 = workbookContext;
		formatter = workbook.avtd.aday();
		bindings = bindingTable;
	}

    /// <summary>
    /// Runs in two passes: it first redirects pointers to their parsed elements, then gives
    /// sequential row numbers to the items of every entry whose arok() is not null, across all
    /// entries.
    /// </summary>
    private void CommitRows()
    {
        int rowIndex = 0;
        int count = workbook2.pud().Count;
        ItemList pointers = workbook2.pup().yug();
        if (pointers != null)
        {
            foreach (CellPointer pointer in pointers)
            {
                int index = pointer.rxi();
                // An index outside 0..count-1 leaves that pointer unchanged. The bound is the
                // pud() count, so parsedElements must hold at least that many items or the lookup
                // throws.
                if (index < 0 || index >= count)
                {
                    continue;
                }
                IndexedEntry entry = (IndexedEntry)parsedElements[index];
                pointer.rxm(entry.arqn());
            }
        }
        // Numbering carries on across entries: entries with 2 and then 3 items get 0,1 and then
        // 2,3,4, and pss ends at 5. Entries whose arok() is null are skipped, and their items get
        // no number.
        for (int i = 0; i < count; i++)
        {
            IndexedEntry entry = workbook2.pud().aicn(i);
            if (entry.arok() == null)
            {
                continue;
            }
            int num4 = 0;
            while (num4 < entry.aroj().Count)
            {
                entry.aroj().fsm(num4).arld(rowIndex++);
                num4++;
            }
        }
        workbook2.pss = rowIndex;
    }

    /// <summary>
    /// Handles a single kind of child element, through ReadBrush, and skips every other child. An
    /// empty element returns straight after its attributes are read.
    /// </summary>
    internal void ReadNodeContent(XmlTextReader reader)
	{
		ReadNamespaceAttributes(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == RecordTableEnumerator.b("", 6))
			{
				Brush2 brush = ReadBrush(reader);
				// A brush without amwx changes nothing. Otherwise the converted value goes to
				// pui() and the raw value is kept in pqt.nlo.
				if (brush.amwx != null)
				{
					workbook2.pui().__n4a44dc15364204a80fe80e90(ValueConverter.akpo(brush.amwx, formatter));
					workbook2.pqt.nlo = brush.amwx;
				}
			}
			else
			{
				reader.Skip();
			}
		}
	}

    internal void ReadWorksheet(XmlTextReader reader)
    {
        // The kind is set before anything is read, so even an empty element marks the context as a
        // worksheet. An empty element then returns before CommitRows runs.
        workbook2.psz(ValueKind.Worksheet);
        ReadNamespaceAttributes(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", 8))
            {
                if (reader.IsEmptyElement)
                {
                    // This element must have content, so an empty form is rejected as an invalid
                    // format rather than skipped.
                    throw new SpreadsheetException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", 8));
                }
                ReadSheetRecord(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 8))
            {
                string str = ReadStringValue(reader);
                if (str != null && str == RecordTableEnumerator.b("", 8))
                {
                    workbook2.puy(false);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 8) && !reader.IsEmptyElement)
            {
                ReadSheetProperties(reader, workbook2.pui().pqe());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 8))
            {
                // GetAttribute does not move the reader, so Skip is needed to get past the
                // element.
                workbook2.pqt.nlh = reader.GetAttribute(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 8))
            {
                string str = ReadStringValue(reader);
                if (str != null)
                {
                    int count = ValueConverter.akrf(str);
                    // Values outside 1..48 are ignored, and no style is applied.
                    if (count >= 1 && count <= 48)
                    {
                        ApplyColorStyle(count);
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 8) && !reader.IsEmptyElement)
            {
                ReadBracketedValue(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 8))
            {
                // ReadOuterXml both captures the element and moves the outer reader past it. A
                // second reader then re-parses the copy to look for a style value at a fixed path
                // of nested elements.
                workbook2.pqt.nlk = reader.ReadOuterXml();
                XmlTextReader inner = XmlReaderFactory.aoga(new StringReader(workbook2.pqt.nlk));
                inner.Read();
                inner.MoveToContent();
                if (inner.NodeType == XmlNodeType.Element && inner.LocalName == RecordTableEnumerator.b("", 8))
                {
                    inner.Read();
                    inner.MoveToContent();
                    if (inner.NodeType == XmlNodeType.Element && inner.LocalName == RecordTableEnumerator.b("", 8))
                    {
                        inner.Read();
                        inner.MoveToContent();
                        if (inner.NodeType == XmlNodeType.Element && inner.LocalName == RecordTableEnumerator.b("", 8))
                        {
                            // Skips the element at the third level and then checks the node after
                            // it for the next step of the path.
                            inner.Skip();
                            inner.Read();
                            inner.MoveToContent();
                            if (inner.NodeType == XmlNodeType.Element && inner.LocalName == RecordTableEnumerator.b("", 8))
                            {
                                inner.Read();
                                inner.MoveToContent();
                                if (inner.NodeType == XmlNodeType.Element && inner.LocalName == RecordTableEnumerator.b("", 8))
                                {
                                    string str = ReadStringValue(inner);
                                    if (str != null)
                                    {
                                        int style = ValueConverter.akrf(str);
                                        if (style >= 1 && style <= 48)
                                        {
                                            ApplyColorStyle(style);
                                            // Once a valid style has been applied from the nested
                                            // path, the raw XML is dropped. If no valid style is
                                            // found there, nlk keeps the whole element.
                                            workbook2.pqt.nlk = null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Closes only the reader made for the copied string. The outer reader is
                // unaffected.
                inner.Close();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 8))
            {
                workbook2.pqt.nll = reader.ReadOuterXml();
            }
            else
            {
                reader.Skip();
            }
        }
        // Runs only after every child has been read, so that all pointers and entries exist before
        // they are remapped and numbered.
        CommitRows();
    }

    /// <summary>
    /// psw records every style. Styles 41 through 48 also set White on the pui() value and set
    /// Solid and Black through ppc(). For example, 45 gets all three, while 12 gets only psw.
    /// </summary>
    private void ApplyColorStyle(int style)
    {
        workbook2.psw(style);
        switch (style)
        {
            case 41:
            case 42:
            case 43:
            case 44:
            case 45:
            case 46:
            case 47:
            case 48:
                workbook2.pui().__n4a44dc15364204a80fe80e90().vit(Color.White);
                workbook2.pui().ppc().mxc(CellState.Solid);
                workbook2.pui().ppc().mxc(Color.Black);
                break;
        }
    }

    /// <summary>
    /// Collects each matching child's text and passes it to psz after stripping a leading bracketed
    /// prefix. The caller has already checked that the element is not empty.
    /// </summary>
    private void ReadBracketedValue(XmlTextReader reader)
    {
        string str = null;
        int index = -1;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName != RecordTableEnumerator.b("", 10))
            {
                reader.Skip();
                continue;
            }
            // ReadElementString moves past the element, so continuing on empty text still advances
            // the loop.
            str = reader.ReadElementString();
            if (str == null || str.Length <= 0)
            {
                continue;
            }
            str = str.Trim();
            // Text is trimmed before the bracket check. "[1]Sales" becomes "Sales", "[1]" becomes
            // null and is dropped, and "[1Sales", which has no closing bracket, is kept as it is.
            if (str.Length > 0 && str[0] == '[')
            {
                index = str.IndexOf(']');
                if (index != -1)
                {
                    if (str.Length > index + 1)
                    {
                        str = str.Substring(index + 1);
                    }
                    else
                    {
                        str = null;
                    }
                }
            }
            if (str != null && str.Length > 0)
            {
                workbook2.psz(str);
            }
        }
        // Consumes the closing tag, so the caller's loop continues at the next sibling.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads one record's children into workbook2. Two flags track what was seen and decide the
    /// defaults applied after the closing tag: flag stays true unless a ReadWorkbookPart element
    /// appears, and flag2 becomes true once a series element is met.
    /// </summary>
    internal void ReadSheetRecord(XmlTextReader reader)
	{
		bool flag = false;
		bool flag2 = false;

		string s = "";
        string ss = "";
        string str = "";
        // Resets ptp before reading children. A matching child may later set it from its text.
        workbook2.ptp(false);
        flag = true;
        reader.Read();
        flag2 = false;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // The reference comparison works only when namespaceUri holds the atomized string from
            // this reader's NameTable. An equal but separate string instance fails the test, so
            // the element is skipped.
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 0))
            {
                flag2 = true;
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                }
                else
                {
                    this.ReadSeries(reader, workbook2.pue(), true);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 0))
            {
                s = ReadStringValue(reader);
                PropertyBag3 properties = workbook2.pue();
                // The flag is true for any text that differs from the compared value, including a
                // null result from ReadStringValue.
                properties.abjp(s != RecordTableEnumerator.b("", 0));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
            {
                ReadSheetData(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
            {
                ReadSheetAttributes(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
            {
                this.ReadChildren(reader, workbook2.pvf().mxp());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
            {
                this.ReadChildren(reader, workbook2.pvk().mxp());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
            {
                this.ReadChildren(reader, workbook2.pvm().mxp());
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
            {
                flag = false;
                ReadWorkbookPart(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 0))
            {
                ss = ReadStringValue(reader);
                if (ss == null)
                {
                    // A null value, from an element that gives no text, sets the flag to true
                    // rather than leaving it false.
                    workbook2.ptp(true);
                }
                else
                {
                    workbook2.ptp(ValueConverter.akti(ss));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 0))
            {
                str = ReadStringValue(reader);
                if (str != null)
                {
                    workbook2.psz(ValueConverter.aktk(str));
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // puw(false) is applied only when no ReadWorkbookPart element was read in this record.
        if (flag)
        {
            workbook2.puw(false);
        }
        // The puw(0) reset happens only if hasSheetData is false and pub() is Style45 or Style48.
        if (!this.hasSheetData && (workbook2.pub() == ObjectFlag.Style45 || workbook2.pub() == ObjectFlag.Style48))
        {
            workbook2.puw(0);
        }
        // With no series element in the record, the properties flag defaults to true.
        if (!flag2)
        {
            workbook2.pue().abjp(true);
        }
    }

}
