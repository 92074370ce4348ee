/*
 * Turns a worksheet's page-break XML element into a tree of name and child-list pairs, then walks
 * that tree to add page-break objects to the sheet's vertical or horizontal break collection.
 * ReadTable first copies the element's whole subtree into nested key-value pairs using a stack.
 * Only after that does it interpret each brk entry's id, min and max values, converting the
 * zero-based numbers to one-based ones. Numbers go through int.Parse, so non-numeric text throws
 * an exception after any breaks already added.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class PageBreakReader : XlsObject
{
    #region Methods

    /// <summary>
    /// Reads the vertical and horizontal page breaks of a worksheet from XML.
    /// </summary>
    void ReadTable(XmlReader reader, XlsWorksheet sheet)
    {
        #region Check Params
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (sheet == null)
            throw new ArgumentNullException("sheet");
        #endregion

        // MoveToElement takes the reader from an attribute back to its owning element, so that
        // IsEmptyElement and ReadSubtree refer to the element itself.
        reader.MoveToElement();

        if (reader.IsEmptyElement)
            return;

        // ReadSubtree includes the current element, so root gets that outer element as its child,
        // and the element's contents become the child's entries.
        reader = reader.ReadSubtree();
        // The stack holds the chain of open elements, and its top is the parent that the next node
        // is appended to.
        Stack<KeyValuePair<string, List<object>>> stack = new Stack<KeyValuePair<string, List<object>>>();
        KeyValuePair<string, List<object>> root = new KeyValuePair<string, List<object>>(string.Empty, new List<object>());
        stack.Push(root);

        while (reader.Read())
        {
            // Only elements without a namespace and text nodes enter the tree. Text becomes a leaf
            // whose key is the trimmed text and whose child list is null.
            if ((reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "") || reader.NodeType == XmlNodeType.Text)
            {
                KeyValuePair<string, List<object>> node;
                if (reader.NodeType == XmlNodeType.Element)
                    node = new KeyValuePair<string, List<object>>(reader.Name, new List<object>());
                else
                    node = new KeyValuePair<string, List<object>>(reader.Value.Trim(), null);

                stack.Peek().Value.Add(node);

                if (reader.NodeType == XmlNodeType.Element)
                    stack.Push(node);
            }
            else if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == "")
            {
                // Removes the element opened last, so its parent becomes the append target again.
                stack.Pop();
            }
        }

        foreach (KeyValuePair<string, List<object>> child in root.Value)
        {
            foreach (KeyValuePair<string, List<object>> recVal in child.Value)
            {
                // The vertical branch runs whenever the sheet's VPageBreaks is an
                // XlsVPageBreaksCollection. The horizontal branch is tried only when that check
                // fails.
                if (recVal.Key == "" && sheet.VPageBreaks is XlsVPageBreaksCollection)
                {
                    foreach (KeyValuePair<string, List<object>> RecValue in recVal.Value)
                    {
                        // Entries with any other name are skipped without effect.
                        if (RecValue.Key != "brk")
                            continue;

                        int? id = null;
                        int? min = null;
                        int? max = null;

                        foreach (KeyValuePair<string, List<object>> pair in RecValue.Value)
                        {
                            switch (pair.Key)
                            {
                                case "id":
                                    // Each text child is parsed in turn, so when there are
                                    // several, the last one wins.
                                    foreach (KeyValuePair<string, List<object>> item in pair.Value)
                                        id = int.Parse(item.Key);
                                    break;
                                case "min":
                                    foreach (KeyValuePair<string, List<object>> item in pair.Value)
                                        min = int.Parse(item.Key);
                                    break;
                                case "max":
                                    foreach (KeyValuePair<string, List<object>> item in pair.Value)
                                        max = int.Parse(item.Key);
                                    break;
                            }
                        }

                        // A missing id, or an id of zero or less, adds no break.
                        if (!id.HasValue || id.Value <= 0)
                            continue;

                        // The stored numbers are zero-based. For example, id 3, min 0 and max 99
                        // give column 4 spanning rows 1 to 100. With no min or max, the span is
                        // rows 1 to 65536.
                        int column = id.Value + 1;
                        int first = min.HasValue ? min.Value + 1 : 1;
                        int last = max.HasValue ? max.Value + 1 : 65536;

                        XlsVPageBreaksCollection table = sheet.VPageBreaks as XlsVPageBreaksCollection;
                        XlsVPageBreak page = new XlsVPageBreak((IWorkbookApplication)table.ReservedHandle, table);
                        page.SetPageBreak(column, first, last);
                        table.Add(page);
                    }
                }
                else if (recVal.Key == "" && sheet.HPageBreaks is XlsHPageBreaksCollection)
                {
                    foreach (KeyValuePair<string, List<object>> RecValue in recVal.Value)
                    {
                        if (RecValue.Key != "brk")
                            continue;

                        int? id = null;
                        int? min = null;
                        int? max = null;

                        foreach (KeyValuePair<string, List<object>> pair in RecValue.Value)
                        {
                            switch (pair.Key)
                            {
                                case "id":
                                    foreach (KeyValuePair<string, List<object>> item in pair.Value)
                                        id = int.Parse(item.Key);
                                    break;
                                case "min":
                                    foreach (KeyValuePair<string, List<object>> item in pair.Value)
                                        min = int.Parse(item.Key);
                                    break;
                                case "max":
                                    foreach (KeyValuePair<string, List<object>> item in pair.Value)
                                        max = int.Parse(item.Key);
                                    break;
                            }
                        }

                        if (!id.HasValue || id.Value <= 0)
                            continue;

                        // The same conversion applies to rows: id 3 becomes row 4.
                        int row = id.Value + 1;
                        int first = min.HasValue ? min.Value + 1 : 1;
                        // Without min or max, a horizontal break spans columns 1 to 256.
                        int last = max.HasValue ? max.Value + 1 : 256;

                        XlsHPageBreaksCollection table = sheet.HPageBreaks as XlsHPageBreaksCollection;
                        HPageBreak page = new HPageBreak((ExcelObjectFactory)table.ReservedHandle, table);
                        page.SetPageBreak(row, first, last);
                        table.Add((XlsHPageBreak)page);
                    }
                }
            }
        }

        // Closes only the subtree reader. In .NET this moves the parent reader to the end of the
        // element, so its caller can continue from there.
        reader.Close();
    }

    #endregion
}
