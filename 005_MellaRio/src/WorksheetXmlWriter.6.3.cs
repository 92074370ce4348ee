/*
 * Writes a worksheet's rows and cells as XML through an XmlTextWriter, plus a separate
 * sheet-format element. WriteCells pulls rows, then each row's cells, from a RowReader until it
 * returns null, and writes one element per row and per kept cell with reference, style, type,
 * formula and value parts. Shared-formula masters are added to the formulaMasters field as they
 * are met, so later dependent cells can point at them by list position. BuildCellReference fills
 * the stringCache field lazily, keyed by ᜧ(). WriteSheetFormat stands apart and reads only sheet
 * and workbook state.
 */
using System;
using System.Xml;
using System.Globalization;
internal partial class WorksheetXmlWriter
{
    /// <summary>
    /// Two nested loops: the outer one takes rows from reader.ᜀ() and the inner one takes that
    /// row's cells from reader.ᜁ(). Each loop ends when its call returns null. Every element opened
    /// here is closed in the same pass: cell, then row, then the outer element.
    /// </summary>
    private void WriteCells(XmlTextWriter writer)
    {
        // Called with the sheet before the reader is created. The same nac object later answers
        // the ᜀ(cell.ᜧ()) lookups used for the skip test and the fallback style.
        options.Package.nac.ᜀ(sheet);
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        IRowReader reader = new RowReader(sheet);
        String rowName = null;
        sprᴠ row=null;
        EvaluationContext cell=null;
        // Reset to -2 for each row, so previousColumn+1 is -1 and the first cell with a
        // non-negative ᜧ() always gets an explicit reference.
        int previousColumn=-2;
        while(true)
        {
            row=reader.ᜀ();
            if(row==null)
            {
                break;
            }
            previousColumn=-2;
            // rowName is computed once per row and reused by BuildCellReference for every cell in
            // it.
            rowName=ValueConverter2.ᜅ(row.qpr+1);
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), rowName);
            // hasNext holds row.qqg(). When it is false, -1 is passed instead of the row's ᜐ()
            // index, and the skip test below treats style 15 differently.
            bool hasNext = row.qqg();
            int rowStyleIndex = row.ᜐ();
            // When ᜌ() is false, -1 is passed for both of the extra arguments in place of ᜃ() and
            // ᜏ().
            if(row.ᜌ())
            {
                this.ᜀ(row, (hasNext ? rowStyleIndex : -1), row.ᜃ(), row.ᜏ(), writer);
            }
            else
            {
                this.ᜀ(row, (hasNext ? rowStyleIndex : -1), -1, -1, writer);
            }
            while(true)
            {
                cell=reader.ᜁ();
                if(cell==null)
                {
                    break;
                }
                int styleIndex = cell.ᜟ();
                // Drops a cell whose ᝊ() is true in two cases: it has no style index (-1), or its
                // index is 15 while the row has no qqg() flag and nac.ᜀ for its ᜧ() also returns
                // 15. Nothing is written for a dropped cell, and previousColumn keeps its old
                // value, so the next written cell gets an explicit reference.
                if(cell.ᝊ()&&(styleIndex==-1||((styleIndex==15)&&(!hasNext)&&(options.Package.nac.ᜀ(cell.ᜧ())==15))))
                {
                    continue;
                }
                // A missing style (-1) falls back first to the row's ᜐ() index when qqg() is true,
                // and otherwise to nac.ᜀ for the cell's ᜧ() value. The result can still be -1 or
                // 15, and then no style attribute is written.
                if (styleIndex == -1)
                {
                    if (row.qqg())
                    {
                        styleIndex = rowStyleIndex;
                    }
                    else
                    {
                        styleIndex = options.Package.nac.ᜀ(cell.ᜧ());
                    }
                }
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                // The reference attribute is omitted only when the cell directly follows the
                // previously written one and isSharedFormula is false. For example, cells with ᜧ()
                // 3, 4 and 6 get references for 3 and 6, but not for 4.
                if(isSharedFormula||cell.ᜧ()!=previousColumn+1)
                {
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), this.BuildCellReference(rowName, cell));
                }
                // Indexes -1 and 15 never produce a style attribute. For other indexes the
                // StringTable.ᜅ entry is used only when it is non-null and differs from one fixed
                // literal.
                if((styleIndex!=-1)&&(styleIndex!=15))
                {
                    Object styleEntry = StringTable.ᜅ[styleIndex];
                    if (styleEntry != null)
                    {
                        String styleId = (String)styleEntry;
                        if(styleId!=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                        {
                            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), styleId);
                        }
                    }
                }
                String cellType=null;
                String cellValue=null;
                // hasFormula is read before the value switch, but the formula element is written
                // after the type attribute and before the value element, which keeps attributes
                // ahead of child content in the writer.
                bool hasFormula=cell.kcq();
                CellKind6 kind=cell.ᝉ();
                switch(kind)
                {
                    case CellKind6.ᜀ:
                        cellType=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                        // A cell of this kind always gets a value: one of two fixed literals,
                        // chosen by kcx().
                        cellValue=cell.kcx()?MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11):MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                        break;
                    case CellKind6.Text2:
                    case CellKind6.ᜄ:
                        cellType=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                        // InvariantCulture keeps the text the same whatever the current thread
                        // culture is, for example a period rather than a comma as the decimal
                        // separator.
                        cellValue=cell.ᝆ().ToString(CultureInfo.InvariantCulture);
                        break;
                    case CellKind6.ᜅ:
                        // Only sprᾈ and String payloads are handled. For any other payload,
                        // cellType and cellValue both stay null, so the cell gets neither a type
                        // attribute nor a value element.
                        Object data = cell.kdk();
                        if(data is sprᾈ)
                        {
                            cellType=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                            int index = ((sprᾈ)data).ᜂ;
                            cellValue=ValueConverter2.ᜅ(index);
                        }
                        else if(data is String)
                        {
                            cellType=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                            cellValue=ValueConverter2.ᝯ((String)data);
                        }
                        break;
                    case CellKind6.ᜂ:
                        cellType=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                        // kdl() is called again for each check. Its ToString() is used only when
                        // the result is non-null and differs from a fixed literal. Otherwise a
                        // fixed literal is used.
                        if(cell.kdl()!=null)
                        {
                            if(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)!=cell.kdl().ToString())
                            {
                                cellValue=cell.kdl().ToString();
                                break;
                            }
                        }
                        cellValue=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                        break;
                }
                if(cellType!=null)
                {
                    // A type attribute is written only when cellType was set and differs from one
                    // specific literal, so that literal type never appears as an attribute.
                    if(cellType!=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                    {
                        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), cellType);
                    }
                }
                // The formula branches are tried in order: kdi(), then ᜈ(), then kdj(), then a
                // plain formula. Only the first match writes anything, and inside it ᜡ(), ᜬ() or a
                // null table can still leave out the formula element.
                if (hasFormula)
                {
                    if(cell.kdi())
                    {
                        if(cell.ᜡ())
                        {
                            this.WriteFormulaElement(writer, cell, false, -1);
                        }
                    }
                    else if(cell.ᜈ())
                    {
                        if(cell.ᜬ())
                        {
                            // The master's position in formulaMasters comes from Add and is
                            // written as its index, so dependents that come later in reading order
                            // can find it with IndexOf.
                            int masterIndex = formulaMasters.Add(cell);
                            this.WriteFormulaElement(writer, cell, true, masterIndex);
                        }
                        else
                        {
                            EvaluationContext master = cell.ᜂ();
                            // If the master was not added earlier in this pass, IndexOf gives -1
                            // and this dependent cell gets no formula element, though its value is
                            // still written.
                            int masterPosition = formulaMasters.IndexOf(master);
                            if(masterPosition!=-1)
                            {
                                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                                if(cell.ᜅ(master))
                                {
                                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                                }
                                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), ValueConverter2.ᜅ(masterPosition));
                                writer.WriteEndElement();
                            }
                        }
                    }
                    else if(cell.kdj())
                    {
                        // The table's hxj value becomes the reference attribute. Two flag
                        // attributes are always written, each as one of two literals chosen by ᜂ()
                        // and ᜃ().
                        sprὼ table=cell.ᜅ();
                        if(table!=null)
                        {
                            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                            String tableReference = ValueConverter2.ᜁ(table.hxj);
                            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), tableReference);
                            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), table.ᜂ() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), table.ᜃ() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                            // ᜂ() takes precedence: it writes both ᜆ() and ᜁ(). If only ᜃ() is
                            // true, just ᜆ() is written. If neither is true, just ᜁ() is written.
                            if(table.ᜂ())
                            {
                                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), table.ᜆ());
                                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), table.ᜁ());
                            }
                            else if(table.ᜃ())
                            {
                                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), table.ᜆ());
                            }
                            else
                            {
                                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), table.ᜁ());
                            }
                            if (table.ᜉ())
                            {
                                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                            }
                            if (table.ᜀ())
                            {
                                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                            }
                            writer.WriteEndElement();
                        }
                    }
                    else
                    {
                        String formulaText = cell.kdd();
                        // A null or empty kdd() text writes no formula element at all, even though
                        // hasFormula was true.
                        if (formulaText != null && formulaText.Length > 0)
                        {
                            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                            if(cell.ᜅ(null))
                            {
                                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                            }
                            String escapedText = ValueConverter2.ᝇ(formulaText);
                            writer.WriteString(escapedText);
                            writer.WriteEndElement();
                        }
                    }
                }
                // An empty string still produces an element. It is written as an empty element
                // through WriteElementString with null content, while non-empty text becomes
                // element content.
                if(cellValue!=null)
                {
                    if(cellValue.Length>0)
                    {
                        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                        writer.WriteString(cellValue);
                        writer.WriteEndElement();
                    }
                    else 
                    {
                        writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),null);
                    }
                }
                writer.WriteEndElement();
                // Updated only for written cells. Skipped cells leave it unchanged, which forces a
                // reference on the next written cell.
                previousColumn = cell.ᜧ();
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one formula element for the kdi()/ᜡ() path (isMaster false, masterIndex -1, which is
    /// ignored) or for a shared-formula master (isMaster true, masterIndex from formulaMasters). A
    /// master gets two attributes, one of them its list index, where a non-master gets a single
    /// fixed attribute. Both then get a reference attribute built from
    /// ValueConverter2.ᜁ(cell.ᜠ().ᜂ()), and the kdd() text, passed through ValueConverter2.ᝇ,
    /// becomes the element's content.
    /// </summary>
    private void WriteFormulaElement(XmlTextWriter writer,EvaluationContext cell,bool isMaster,int masterIndex)
    {
        String formulaText = cell.kdd();
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        if(cell.ᜅ(null))
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
        if(isMaster)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ValueConverter2.ᜅ(masterIndex));
        }
        else 
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
        String reference = ValueConverter2.ᜁ(cell.ᜠ().ᜂ());
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), reference);
        String escapedText = ValueConverter2.ᝇ(formulaText);
        writer.WriteString(escapedText);
        writer.WriteEndElement();
    }
    /// <summary>
    /// Returns true when there is no previous cell, or when the current ᜧ() is not exactly one past
    /// the previous one. For example, 5 after 4 gives false, and 7 after 4 gives true.
    /// </summary>
    private bool IsAdjacentCell(EvaluationContext current,EvaluationContext previous)
    {
        if(previous==null)
        {
            return true;
        }
        return ((current.ᜧ()!=previous.ᜧ()+1));
    }
    private String BuildCellReference(String rowName, EvaluationContext cell)
    {
        // stringCache is indexed by ᜧ(). A null entry means the column string has not been
        // computed yet, so DateConverter.ᜁ runs at most once per distinct ᜧ() value for as long as
        // the cache is kept.
        Object cached = stringCache[cell.ᜧ()];
        String columnName;
        if(cached==null)
        {
            columnName=DateConverter.ᜁ(cell.ᜧ());
            stringCache[cell.ᜧ()]=columnName;
        }
        else 
        {
            columnName=(String)cached;
        }
        // The column part comes first and rowName is appended to it, so every cell in a row shares
        // the same row suffix.
        return columnName+rowName;
    }
    private void WriteSheetFormat(XmlTextWriter writer)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        double width = 0d;
        // The width stays 0 when ᜂ() is 0. Otherwise division binds first, so the width is ᜂ() +
        // 5/ᝌ(), not (ᜂ()+5)/ᝌ(). For example, 8 and 10 give 8.5.
        if(sheet.gvx().ᜰ().ᜂ()!=0)
        {
            width=sheet.gvx().ᜰ().ᜂ()+5d/workbook.ola().ᝌ();
        }
        // The width attribute is always written, even when it is 0. The later attributes are
        // conditional: one is written when ᜢ() is false, one when ᜐ() is true, and two only when
        // ᜂ() or ove() is non-zero.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), ValueConverter2.ᜀ(width));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), ValueConverter2.ᜀ(sheet.gvx().ovi()));
        if(!sheet.gvx().ᜢ())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        if(sheet.gvx().ᜐ())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        if(sheet.gvx().ᜂ()!=0)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), ValueConverter2.ᜀ(sheet.gvx().ᜂ()));
        }
        if(sheet.gvx().ove()!=0)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), ValueConverter2.ᜀ(sheet.gvx().ove()));
        }
        writer.WriteEndElement();
    }
}
