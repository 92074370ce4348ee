/*
 * Reads one XML element that describes a shape and its text, using an XmlTextReader, and turns the
 * text into TextRun entries collected in an ArrayList. ParseWorksheet reads the shape's bounds
 * from attributes and applies them, and resolves a default font from the element's style id. It
 * then walks the child nodes and hands two kinds of child element to ParseCellValues and
 * ParseStyledCells, which add runs to the same list. ParseWorksheet must run first, because it
 * stores the reader in the field those helpers read from. ApplyRuns then writes the runs' text and
 * fonts to a text box's target.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordParser
{
    /// <summary>
    /// Set by ParseWorksheet and shared with ParseCellValues and ParseStyledCells, so all three
    /// advance one cursor through the same XML.
    /// </summary>
    private XmlTextReader reader;
    /// <summary>
    /// Supplies the lookup tables aysn and aysm, the font source aysh and the aysg value passed to
    /// NumberFormatter.abxk.
    /// </summary>
    private WorkbookContext3 context;

    internal SheetRecordParser(WorkbookContext3 workbookContext)
    {
        context = workbookContext;
    }

    internal void ParseWorksheet(ChartShape shape, XmlTextReader xmlReader)
    {
        reader = xmlReader;
        string styleId = null;
        // Any bound whose attribute is absent stays zero when it is passed to ApplyBounds.
        int left = 0;
        int top = 0;
        int width = 0;
        int height = 0;
        if (xmlReader.HasAttributes)
        {
            while (xmlReader.MoveToNextAttribute())
            {
                string localName = xmlReader.LocalName;
                if (localName == null)
                {
                    continue;
                }
                if (localName == RecordTableEnumerator.b("", 1))
                {
                    styleId = xmlReader.Value;
                }
                else if (localName == RecordTableEnumerator.b("", 1))
                {
                    left = NumberFormatter.abxk(context.aysg, xmlReader.Value);
                }
                else if (localName == RecordTableEnumerator.b("", 1))
                {
                    top = NumberFormatter.abxk(context.aysg, xmlReader.Value);
                }
                else if (localName == RecordTableEnumerator.b("", 1))
                {
                    width = NumberFormatter.abxk(context.aysg, xmlReader.Value);
                }
                else if (localName == RecordTableEnumerator.b("", 1))
                {
                    height = NumberFormatter.abxk(context.aysg, xmlReader.Value);
                }
            }
            // Moves the reader back from the last attribute to the element, so IsEmptyElement and
            // Read act on the element itself.
            xmlReader.MoveToElement();
        }
        shape.ApplyBounds(left, top, width, height);
        // The bounds are already applied, so an element with no content still sets them, but it
        // yields no runs.
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }
        xmlReader.Read();
        CellData3 font;
        // Without a style id, the font comes from context.aysh.afnx().tce(0). With one, the id is
        // looked up in context.aysn, and that same fallback is used if the entry is missing or its
        // nbh is null.
        if (styleId == null)
        {
            font = context.aysh.afnx().tce(0);
        }
        else
        {
            FillInfo fill = (FillInfo)context.aysn[styleId];
            if (fill != null && fill.nbh != null)
            {
                font = fill.nbh;
            }
            else
            {
                font = context.aysh.afnx().tce(0);
            }
        }
        ArrayList runs = new ArrayList();
        // Each branch consumes its node, either by Skip or by a helper that reads through the
        // child's end tag, so the loop always advances. MoveToContent passes over comments and
        // whitespace, and the first end tag found at this level ends the loop.
        while (true)
        {
            if (xmlReader.NodeType != XmlNodeType.EndElement)
            {
                xmlReader.MoveToContent();
            }
            if (xmlReader.NodeType == XmlNodeType.EndElement)
            {
                break;
            }
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                // Child names are lowered before comparison, so the match ignores case.
                string elementName = xmlReader.LocalName.ToLower();
                if (elementName == RecordTableEnumerator.b("", 1))
                {
                    ParseCellValues(runs);
                }
                else if (elementName == RecordTableEnumerator.b("", 1))
                {
                    ParseStyledCells(runs, font);
                }
                else
                {
                    xmlReader.Skip();
                }
            }
            else if (xmlReader.NodeType == XmlNodeType.Text)
            {
                // Text directly under the element gets no ytf, so ApplyRuns gives it the default
                // font.
                TextRun textRun = new TextRun();
                textRun.yte = xmlReader.Value;
                runs.Add(textRun);
                xmlReader.Skip();
            }
            else
            {
                xmlReader.Skip();
            }
        }
        // Consumes the closing tag of the element this method started on, leaving the reader just
        // after it.
        xmlReader.ReadEndElement();
        // Runs are applied only when at least one was read and the element carried a style id.
        if (runs.Count == 0 || styleId == null)
        {
            return;
        }
        // Only shapes whose Dock() returns ElementKind4.TextBox receive the text. The shape is
        // cast through object to reach amao().tiw().
        if (shape.Dock() == ElementKind4.TextBox)
        {
            ApplyRuns(runs, ((CellRecord6)(object)shape).amao().tiw(), font);
        }
    }

    internal void ParseCellValues(ArrayList runs)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        string styleId = null;
        // Before this child's content is added, the previous run's text gets a suffix, so text
        // from consecutive children does not run together.
        if (runs.Count != 0)
        {
            TextRun lastRun = (TextRun)runs[runs.Count - 1];
            lastRun.yte += RecordTableEnumerator.b("", 7);
            // Writes the changed run back at its index so the list holds the updated text.
            runs[runs.Count - 1] = lastRun;
        }
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string text = reader.LocalName;
                if (text == null)
                {
                    continue;
                }
                if (text == RecordTableEnumerator.b("", 7))
                {
                    styleId = reader.Value;
                }
            }
        }
        // Stays null when there is no style id or it is empty. Runs made with a null font get the
        // default font later in ApplyRuns.
        CellData3 font = null;
        if (styleId != null && styleId != "")
        {
            FillInfo fill = (FillInfo)context.aysn[styleId];
            font = fill.nbh;
        }
        reader.Read();
        while (true)
        {
            if (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
            }
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                break;
            }
            if (reader.NodeType == XmlNodeType.Element)
            {
                string elementName = reader.LocalName.ToLower();
                if (elementName == RecordTableEnumerator.b("", 7))
                {
                    // Nested styled children receive this element's font, not the caller's
                    // default.
                    ParseStyledCells(runs, font);
                }
                else
                {
                    reader.Skip();
                }
            }
            else if (reader.NodeType == XmlNodeType.Text)
            {
                TextRun textRun = new TextRun();
                textRun.yte = reader.Value;
                textRun.ytf = font;
                runs.Add(textRun);
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    internal void ParseStyledCells(ArrayList runs, CellData3 font)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        TextRun styledRun = new TextRun();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string text = reader.LocalName;
                if (text == null)
                {
                    continue;
                }
                if (text == RecordTableEnumerator.b("", 18))
                {
                    styledRun.ytf = (CellData3)context.aysm[reader.Value];
                }
            }
            reader.MoveToElement();
        }
        reader.Read();
        while (true)
        {
            if (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
            }
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                break;
            }
            if (reader.NodeType == XmlNodeType.Text)
            {
                TextRun textRun = new TextRun();
                textRun.yte = reader.Value;
                // Text runs here take the font passed in by the caller.
                textRun.ytf = font;
                runs.Add(textRun);
            }
            // Skip runs after every node, so nested elements inside are passed over without being
            // read.
            reader.Skip();
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Recursively appends all text under the current element to the builder, in document order,
    /// and descends into every non-empty child element.
    /// </summary>
    private void AppendText(StringBuilder builder, XmlTextReader textReader)
    {
        if (textReader.IsEmptyElement)
        {
            textReader.Skip();
            return;
        }
        textReader.Read();
        while (true)
        {
            if (textReader.NodeType != XmlNodeType.EndElement)
            {
                textReader.MoveToContent();
            }
            if (textReader.NodeType == XmlNodeType.EndElement)
            {
                break;
            }
            if (textReader.NodeType == XmlNodeType.Text)
            {
                builder.Append(textReader.Value);
                textReader.Skip();
            }
            else if (textReader.NodeType == XmlNodeType.Element && !textReader.IsEmptyElement)
            {
                // The recursive call reads through the child's end tag, so this loop continues
                // with the child's next sibling.
                AppendText(builder, textReader);
            }
            else
            {
                textReader.Skip();
            }
        }
        textReader.ReadEndElement();
    }

    /// <summary>
    /// A single run sets the target's text and its font directly. Several runs are joined into one
    /// string, and each run becomes a GridCell that marks its own span and font.
    /// </summary>
    private void ApplyRuns(ArrayList runs, CellValueSource target, CellData3 defaultFont)
    {
        TextRun textRun;
        if (runs.Count == 1)
        {
            textRun = (TextRun)runs[0];
            target.vxd(textRun.yte);
            if (textRun.ytf != null)
            {
                target.vxf(textRun.ytf);
            }
            else
            {
                target.vxf(defaultFont);
            }
        }
        else
        {
            StringBuilder stringBuilder = new StringBuilder();
            ArrayList cells = new ArrayList();
            int i = 0;
            GridCell cell;
            while (i < runs.Count)
            {
                textRun = (TextRun)runs[i];
                // The cell starts at the builder's length before this append and spans the run's
                // length. For runs "ab" and "cde", the cells are (0,2) and (2,3), and the text
                // becomes "abcde".
                cell = new GridCell(stringBuilder.Length, textRun.yte.Length, context.aysh.afnx(), true);
                stringBuilder.Append(textRun.yte);
                if (textRun.ytf != null)
                {
                    cell.GetEntry().xqd(textRun.ytf);
                }
                else
                {
                    cell.GetEntry().xqd(defaultFont);
                }
                cells.Add(cell);
                i++;
            }
            target.vxd(stringBuilder.ToString());
            // The target is given the default font first and then the list of per-run cells.
            target.vxf(defaultFont);
            target.vxf(cells);
        }
    }
}
