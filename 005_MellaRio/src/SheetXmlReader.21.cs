internal partial class SheetXmlReader
{

    private BookBuilder readContext;
    private PivotCache workbookContext;
    private ReadContext stringTable;
    private Workbook5 workbook;
    private System.Collections.Hashtable lookupTable;
    private System.Collections.Hashtable entries = new System.Collections.Hashtable();
    private System.Collections.ArrayList pendingItems = new System.Collections.ArrayList();
    private System.Collections.ArrayList loadedParts = new System.Collections.ArrayList();
    private string defaultNamespace;
    private string defaultPrefix;
    private bool hasData;

    /// <summary>
    /// Keeps the pivot cache, builder, workbook and lookup table as given, and takes the string
    /// table from A_0.wkp.omn(), so A_0 and its wkp member must not be null.
    /// </summary>
    internal SheetXmlReader(PivotCache A_0, BookBuilder A_1, Workbook5 A_2, System.Collections.Hashtable A_3)
    {
        this.workbookContext = A_0;
        this.readContext = A_1;
        this.workbook = A_2;
        this.stringTable = A_0.wkp.omn();
        this.lookupTable = A_3;
    }

    /// <summary>
    /// Makes two passes once the worksheet's children have been read. The first gives each cell
    /// cursor whose ᜁ() index falls in [0, jfy().Count) the uvl() value of the loadedParts entry at
    /// that index. Cursors with negative or larger indices are left unchanged. The second pass
    /// numbers items across series, and the total goes to jfl.
    /// </summary>
    private void ReadRows()
    {
        int num1 = 0;
        int num2 = this.workbook.jfy().Count;
        CellCollection cells = this.workbook.ᜭ().ᜆ();
        if (cells != null)
        {
            foreach (CellCursor k2 in cells)
            {
                if ((k2.ᜁ() >= 0) && (k2.ᜁ() < num2))
                {
                    ChartSeriesNode i1 = (ChartSeriesNode) this.loadedParts[k2.ᜁ()];
                    k2.ᜀ(i1.uvl());
                }
            }
        }

        // Numbering runs across series, not per series. If series 0 has 2 items, series 1 has a
        // null uur() and series 2 has 3 items, the items get 0 and 1, then 2, 3 and 4, and jfl
        // becomes 5.
        for (int num5 = 0; num5 < num2; num5++)
        {
            ChartSeriesNode i2 = this.workbook.jfy().ᜀ(num5);
            if (i2.uur() != null)
            {
                for (int num6 = 0; num6 < i2.ᝃ().Count; num6++)
                {
                    i2.ᝃ().ᜀ(num6).ᜂ(num1++);
                }
            }
        }
        this.workbook.jfl = num1;
    }

    /// <summary>
    /// Header attributes are read before the empty check, so an empty element still contributes
    /// them.
    /// </summary>
    internal void ReadValueElement(System.Xml.XmlTextReader A_0)
    {
        this.ReadHeaderAttributes(A_0);
        if (A_0.IsEmptyElement)
        {
            return;
        }
        A_0.Read();
        // The loop stops on the parent's end tag without consuming it, so the caller must read
        // past it.
        while (A_0.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            A_0.MoveToContent();
            if (A_0.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
            {
                A_0.Skip();
                continue;
            }
            // ReadItem must leave the reader past the child element, because this loop only moves
            // forward through it.
            ParsedValue j1 = this.ReadItem(A_0);
            if (j1.ᜆ != null)
            {
                // Only items with a non-null ᜆ are converted and added. Each one also overwrites
                // jdo.ᜇ, so the last such item is the one kept there.
                this.workbook.ᜯ().ᜊ(ValueConverter2.ᜀ(j1.ᜆ, this.stringTable));
                this.workbook.jdo.ᜇ = j1.ᜆ;
            }
        }
    }

    internal void ReadWorksheet(System.Xml.XmlTextReader A_0)
    {
        // The default style is applied before any content is read, so it stays in force even for
        // an empty element.
        this.workbook.ᜀ(DefaultStyle.ᜁ);
        this.ReadHeaderAttributes(A_0);
        if (A_0.IsEmptyElement)
        {
            // An empty element returns here, before ReadRows, so no numbering pass runs for it.
            return;
        }
        A_0.Read();
        while (A_0.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            A_0.MoveToContent();
            if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
            {
                if (A_0.IsEmptyElement)
                {
                    // An empty element of this kind is treated as an error and raises
                    // FormulaException instead of being skipped. This also guarantees that
                    // ReadCellElement is only called on an element that has content.
                    throw new FormulaException(ErrorCode2.ᜆ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
                }
                this.ReadCellElement(A_0);
            }
            else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
            {
                string text1 = this.ReadAttributeValue(A_0);
                if ((text1 != null) && (text1 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
                {
                    // The workbook flag is cleared only when the attribute has exactly this value;
                    // a missing attribute changes nothing.
                    this.workbook.ᜇ(false);
                }
            }
            else if ((A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) && !A_0.IsEmptyElement)
            {
                this.ReadStyleRecord(A_0, this.workbook.ᜯ().jdh());
            }
            else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
            {
                // XmlReader.GetAttribute returns null for a missing attribute, so jdo.ifx can
                // become null. The element is then skipped.
                this.workbook.jdo.ifx = A_0.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
                A_0.Skip();
            }
            else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
            {
                string text2 = this.ReadAttributeValue(A_0);
                if (text2 != null)
                {
                    int num1 = ValueConverter2.ᝌ(text2);
                    // Only values from 1 to 48 are applied; anything outside that range is ignored
                    // without an error.
                    if ((num1 >= 1) && (num1 <= 48))
                    {
                        this.ApplyRowStyle(num1);
                    }
                }
            }
            else if ((A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) && !A_0.IsEmptyElement)
            {
                this.ReadFormulaText(A_0);
            }
            else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
            {
                // ReadOuterXml both captures the whole subtree as text and moves A_0 past it. The
                // copy is then re-parsed with a second reader so the subtree can be inspected
                // without disturbing A_0.
                this.workbook.jdo.ᜃ = A_0.ReadOuterXml();
                System.Xml.XmlTextReader reader1 = XmlFactory.ᜀ(new System.IO.StringReader(this.workbook.jdo.ᜃ));
                reader1.Read();
                reader1.MoveToContent();
                if ((reader1.NodeType == System.Xml.XmlNodeType.Element) && (reader1.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
                {
                    reader1.Read();
                    reader1.MoveToContent();
                    if ((reader1.NodeType == System.Xml.XmlNodeType.Element) && (reader1.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
                    {
                        reader1.Read();
                        reader1.MoveToContent();
                        if ((reader1.NodeType == System.Xml.XmlNodeType.Element) && (reader1.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
                        {
                            reader1.Skip();
                            reader1.Read();
                            reader1.MoveToContent();
                            if ((reader1.NodeType == System.Xml.XmlNodeType.Element) && (reader1.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
                            {
                                reader1.Read();
                                reader1.MoveToContent();
                                if ((reader1.NodeType == System.Xml.XmlNodeType.Element) && (reader1.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
                                {
                                    string text3 = this.ReadAttributeValue(reader1);
                                    if (text3 != null)
                                    {
                                        int num2 = ValueConverter2.ᝌ(text3);
                                        // The same 1 to 48 range check is used as for the direct
                                        // attribute.
                                        if ((num2 >= 1) && (num2 <= 48))
                                        {
                                            this.ApplyRowStyle(num2);
                                            // The captured XML is dropped only when a style number
                                            // was found and applied along this fixed chain of
                                            // nested elements; otherwise the raw text stays in
                                            // jdo.ᜃ.
                                            this.workbook.jdo.ᜃ = null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                reader1.Close();
            }
            else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
            {
                // This subtree is stored verbatim as XML text and is not interpreted here.
                this.workbook.jdo.ᜄ = A_0.ReadOuterXml();
            }
            else
            {
                A_0.Skip();
            }
        }
        // Numbering runs only after every child has been read, so it sees all series loaded above.
        this.ReadRows();
    }

    private void ApplyRowStyle(int A_0)
    {
        // Every value is passed to ᜄ. Only 41 to 48 also set colours: 45 sets white on ᜉ() and Run
        // plus black on ᝂ(), while 12 only reaches ᜄ.
        this.workbook.ᜄ(A_0);
        if ((A_0 < 41) || (A_0 > 48))
        {
            return;
        }
        this.workbook.ᜯ().ᜉ().ᜀ(System.Drawing.Color.White);
        this.workbook.ᜯ().ᝂ().ᜀ(sprⱭ.Run);
        this.workbook.ᜯ().ᝂ().ᜀ(System.Drawing.Color.Black);
    }

    private void ReadFormulaText(System.Xml.XmlTextReader A_0)
    {
        // The element is entered without an empty check, so callers must pass only non-empty
        // elements, as ReadWorksheet does.
        A_0.Read();
        while (A_0.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            A_0.MoveToContent();
            // Text nodes, comments and elements with other names are skipped, so only matching
            // child elements contribute text.
            if ((A_0.NodeType != System.Xml.XmlNodeType.Element) || (A_0.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
            {
                A_0.Skip();
                continue;
            }
            string text1 = A_0.ReadElementString();
            if ((text1 == null) || (text1.Length <= 0))
            {
                continue;
            }
            text1 = text1.Trim();
            // A leading bracketed prefix is removed after trimming. "  [x]abc" becomes "abc",
            // while "[x]" alone becomes null and is dropped. "[x" has no closing bracket and is
            // kept as it is.
            if ((text1.Length > 0) && (text1[0] == '['))
            {
                int num1 = text1.IndexOf(']');
                if (num1 != -1)
                {
                    if (text1.Length > (num1 + 1))
                    {
                        // The remainder is not trimmed again, so "[x] abc" yields " abc".
                        text1 = text1.Substring(num1 + 1);
                    }
                    else
                    {
                        text1 = null;
                    }
                }
            }
            if ((text1 != null) && (text1.Length > 0))
            {
                // Each surviving child's text is passed separately, in document order.
                this.workbook.ᜀ(text1);
            }
        }
        A_0.ReadEndElement();
    }

    internal void ReadCellElement(System.Xml.XmlTextReader A_0)
    {
        // The ᜋ flag is reset to false first; it becomes true only if the matching attribute
        // element appears below.
        this.workbook.ᜋ(false);
        // flag1 stays true unless a value child is read; flag2 records whether the first kind of
        // child was seen.
        bool flag1 = true;
        A_0.Read();
        bool flag2 = false;
        while (A_0.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            A_0.MoveToContent();
            // The namespace is compared by reference. This works only if defaultNamespace is the
            // same atomized string instance that the reader's name table returns; an equal string
            // held elsewhere would fail the test.
            if ((A_0.NodeType != System.Xml.XmlNodeType.Element) || !object.ReferenceEquals(A_0.NamespaceURI, this.defaultNamespace))
            {
                A_0.Skip();
            }
            else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
            {
                flag2 = true;
                if (A_0.IsEmptyElement)
                {
                    A_0.Skip();
                }
                else
                {
                    this.ReadSheetBody(A_0, this.workbook.jfz(), true);
                }
            }
            else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
            {
                string text1 = this.ReadAttributeValue(A_0);
                sprᾄ bᾄ1 = this.workbook.jfz();
                // ᜄ is set true for any value other than the given literal, including a missing
                // attribute, which reads as null.
                bᾄ1.ᜄ(text1 != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            }
            else if ((A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) && !A_0.IsEmptyElement)
            {
                this.ReadSheetData(A_0);
            }
            else if ((A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) && !A_0.IsEmptyElement)
            {
                this.ReadTableRows(A_0);
            }
            else if ((A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) && !A_0.IsEmptyElement)
            {
                this.ReadChildren(A_0, this.workbook.ᝄ().ᜆ());
            }
            else if ((A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) && !A_0.IsEmptyElement)
            {
                this.ReadChildren(A_0, this.workbook.jgn().ᜆ());
            }
            else if ((A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) && !A_0.IsEmptyElement)
            {
                this.ReadChildren(A_0, this.workbook.ᜮ().ᜆ());
            }
            else if ((A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) && !A_0.IsEmptyElement)
            {
                flag1 = false;
                this.ReadCellValue(A_0);
            }
            else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
            {
                string text2 = this.ReadAttributeValue(A_0);
                if (text2 == null)
                {
                    // A matching element without the attribute counts as true, so its presence
                    // alone sets the flag.
                    this.workbook.ᜋ(true);
                }
                else
                {
                    this.workbook.ᜋ(ValueConverter2.scc(text2));
                }
            }
            else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
            {
                string text3 = this.ReadAttributeValue(A_0);
                if (text3 != null)
                {
                    this.workbook.ᜀ(ValueConverter2.sce(text3));
                }
            }
            else
            {
                A_0.Skip();
            }
        }
        // Consumes this element's end tag, leaving the reader on the following node for the
        // caller.
        A_0.ReadEndElement();

        if (flag1)
        {
            // When no value child was read, the value state is explicitly set to false.
            this.workbook.ᜆ(false);
        }
        if (!this.hasData)
        {
            // When hasData is false, cells of type ᜭ or ᜰ get ᜆ(0).
            if ((this.workbook.ᝅ() == CellType.ᜭ) || (this.workbook.ᝅ() == CellType.ᜰ))
            {
                this.workbook.ᜆ(0);
            }
        }
        if (!flag2)
        {
            // When the first kind of child never appeared, ᜄ(true) is applied to jfz() as its
            // default.
            this.workbook.jfz().ᜄ(true);
        }
    }
}
