/*
 * Reads a sheet element from an XmlTextReader into a CellRun, taking its reference list from child
 * text (nested form) or from an attribute, and passing each matching child element to ReadElement.
 * Once the run has references and its type differs from the matched name, it is added to
 * Context.GetRanges(). It is removed again if no ReadElement call returns true. Cells whose wyo()
 * values are not in non-increasing order are re-sorted with CellComparer. For the matched type,
 * the run is then linked to items of a drawing group. ReadCell walks two levels of child elements
 * and passes matching leaf text to the cell.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class SheetXmlReader2
{
    internal void ReadSheet(XmlTextReader reader, bool nested)
    {
        // The same key is used for every name lookup in this method, so all element and attribute
        // names come from b("", key).
        int key = 18;
        // An empty element has no children or end tag, so it is skipped whole to keep the reader
        // in step with the caller.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        CellRun run = new CellRun(Context);
        int rangeIndex = 0;
        ArrayList references = new ArrayList();
        // Becomes true once any ReadElement call returns true, and stays true after that. It
        // decides below whether the run is kept or removed.
        bool found = false;
        // The type attribute picks between registering the run in the ranges collection and
        // linking it to a drawing group after reading.
        string type = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), "");

        if (nested)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                    {
                        bool result = ReadElement(reader, run, true);
                        if (!found && result)
                        {
                            found = true;
                        }
                    }
                    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                    {
                        // ReadString collects the element's text. The split entries are then
                        // appended to run.azte.
                        string text = reader.ReadString();
                        if (text != null && text.Length > 0)
                        {
                            AddSplitItems(text, references);
                        }
                        if (type == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                        {
                            run.azte.AddRange(references);
                        }
                        else
                        {
                            run.azte.AddRange(references);
                            // In this branch the run is registered only after it has at least one
                            // item, and rangeIndex records where aoau placed it.
                            if (run.aztp() > 0)
                            {
                                rangeIndex = Context.GetRanges().aoau(run);
                                run.aztc = Context.GetRanges();
                            }
                        }
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        else
        {
            // In the non-nested form the references come from an attribute, so the run is filled
            // and registered before any child element is read.
            string refs = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), "");
            if (refs != null && refs.Length > 0)
            {
                AddSplitItems(refs, references);
            }
            run.azte.AddRange(references);
            if (type != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                rangeIndex = Context.GetRanges().aoau(run);
                run.aztc = Context.GetRanges();
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                    {
                        bool result = ReadElement(reader, run, false);
                        if (!found && result)
                        {
                            found = true;
                        }
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        reader.ReadEndElement();

        if (found)
        {
            // For example, wyo() values 5, 3, 4 lead to a re-sort, while 5, 4, 3 leave the order
            // as read.
            if (IsSingleRange(run))
            {
                AppendValues(run);
            }
        }
        else
        {
            // A run for which no child read returned true is taken back out of the ranges
            // collection at rangeIndex.
            Context.GetRanges().RemoveAt(rangeIndex);
        }

        if (type != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return;
        }
        // Linking to a drawing group needs at least one entry in Context.Drawings. Otherwise the
        // method ends here.
        if (Context.Drawings == null || Context.Drawings.Count <= 0)
        {
            return;
        }

        CellState state = null;
        if (references.Count <= 0)
        {
            state = Context.Drawings.szm(0);
        }
        else
        {
            // The first reference must be a CellRange4, or this cast throws. Its adcy and adda
            // values select the state.
            CellRange4 first = (CellRange4)references[0];
            state = Context.Drawings.szm(first.adcy, first.adda);
        }
        if (state == null)
        {
            return;
        }

        CellSorter sorter = state.GetGroup();
        if (sorter == null)
        {
            return;
        }
        for (int index = 0; index < sorter.Count; index++)
        {
            ParseContext item = sorter.apiu(index);
            // Every item whose ackc equals the wyo() of the run's first cell gets this run as
            // acke, and aztg is then set on it.
            if (run.aztp() > 0 && item.ackc == run.aztk(0).wyo())
            {
                item.acke = run;
                item.acke.aztg = true;
            }
        }
    }

    private bool IsSingleRange(CellRun run)
    {
        // With zero or one cell there is nothing to reorder, so the result is false.
        if (run.aztp() <= 1)
        {
            return false;
        }
        bool flag = false;
        int min = run.aztk(0).wyo();
        // Tracks the smallest wyo() seen so far. The flag is set as soon as a later cell is larger
        // than that minimum, meaning the sequence is not non-increasing.
        for (int index = 1; index < run.aztp(); index++)
        {
            Cell cell = run.aztk(index);
            if (min >= cell.wyo())
            {
                min = cell.wyo();
            }
            else
            {
                flag = true;
            }
        }
        return flag;
    }

    private void AppendValues(CellRun run)
    {
        int count = run.aztp();
        // Copies the cells into an array so they can be sorted. azti() is then cleared and
        // refilled in the sorted order.
        Cell[] array = new Cell[run.aztp()];
        for (int i = 0; i < count; i++)
        {
            array[i] = run.aztk(i);
        }
        IComparer comparer = new CellComparer();
        Array.Sort(array, comparer);
        run.azti().Clear();
        for (int j = 0; j < count; j++)
        {
            run.azti().Add(array[j]);
        }
    }

    /// <summary>
    /// Expects the reader on a start element that has content. It consumes everything up to and
    /// including that element's end tag.
    /// </summary>
    private void ReadCell(XmlTextReader reader, Cell cell)
    {
        int key = 12;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                {
                    reader.Read();
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        reader.MoveToContent();
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                            {
                                // ReadElementString reads a text-only element and moves past its
                                // end tag. A matching element with child elements would throw
                                // here.
                                cell.wyh(reader.ReadElementString());
                            }
                            else
                            {
                                reader.Skip();
                            }
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                    // Closes the intermediate element so the outer loop continues with the
                    // siblings that follow it.
                    reader.ReadEndElement();
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }
}
