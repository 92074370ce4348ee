/*
 * Writes one worksheet as XML: WriteCell walks rows and then cells from a single CellEnumerator,
 * writing one element per row and one per cell with its reference, style, value type, value and
 * formula. Formulas go through WriteFormula or are written inline. Shared formulas use the agst
 * list, whose index links each dependent cell to the master that was added before it.
 * GetCellReference builds "column + row" references and keeps column names in `cache`, keyed by
 * column index. WriteSheetFormatProperties writes a single view element from the settings returned
 * by agso.lhr().
 */
using System;
using System.Globalization;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetWriter2
{
    private void WriteCell(XmlTextWriter writer)
    {
        agsp.agns.aayx.ardd(agso);
        writer.WriteStartElement(RecordName.ARRAY);
        ICellEnumerator enumerator = new CellEnumerator(agso);
        Row2 row;
        // Rows come from the enumerator until it returns null. The inner loop then draws cells
        // from the same enumerator until that also returns null, after which the row element is
        // closed.
        while ((row = enumerator.__n5feceb66ffc86f38d952786c()) != null)
        {
            // With -2, previousColumn + 1 is -1, so the first written cell of each row never looks
            // adjacent and gets an explicit reference.
            int previousColumn = -2;
            // The stored row index is shifted by one before it is formatted, so ajbd 0 is written
            // as "1".
            string rowNumber = ValueFormatter.amge(row.ajbd + 1);
            writer.WriteStartElement(RecordName.CELLS);
            writer.WriteAttributeString(RecordName.REF, rowNumber);
            bool hasRowStyle = row.ajci();
            int rowStyle = row.ajby();
            // When ajbl() is false, both trailing arguments are -1 instead of the values from
            // ajbw() and ajck(). The row style is passed only when the row has one.
            if (row.ajbl())
            {
                WriteCellAttributes(row, (hasRowStyle ? rowStyle : -1), row.ajbw(), row.ajck(), writer);
            }
            else
            {
                WriteCellAttributes(row, (hasRowStyle ? rowStyle : -1), -1, -1, writer);
            }

            Cell2 cell;
            while ((cell = enumerator.__n6b86b273ff34fce19d6b804e()) != null)
            {
                int style = cell.tsz();
                // For trt() cells with no style (-1), nothing is written. They are also dropped
                // when the style is 15, the row has no style and ardd for the cell's column also
                // gives 15.
                if (cell.trt())
                {
                    if (style == -1)
                    {
                        continue;
                    }
                    if (style == 15 && !hasRowStyle && agsp.agns.aayx.ardd(cell.trz()) == 15)
                    {
                        continue;
                    }
                }

                if (style == -1)
                {
                    // An unstyled cell takes the row style if there is one, otherwise the value
                    // ardd gives for its column.
                    style = row.ajci() ? rowStyle : agsp.agns.aayx.ardd(cell.trz());
                }

                writer.WriteStartElement(RecordName.CELLS);
                // The reference is left out only when agss is false and the cell directly follows
                // the last written one. For example, column 3 after 2 omits it, while column 5
                // after 2 writes it.
                if (agss || cell.trz() != previousColumn + 1)
                {
                    writer.WriteAttributeString(RecordName.REF, GetCellReference(rowNumber, cell));
                }

                // Styles -1 and 15 add no CTR attribute. Other styles are looked up in agsq.xyn,
                // and null or EMPTY names are also left out.
                if (style != -1 && style != 15)
                {
                    object styleEntry = agsq.xyn[style];
                    if (styleEntry != null)
                    {
                        string styleName = (string)styleEntry;
                        if (styleName != RecordName.EMPTY)
                        {
                            writer.WriteAttributeString(RecordName.CTR, styleName);
                        }
                    }
                }

                // type stays null for value types the switch does not handle, and for String
                // content that is neither a StringReference nor a string. In that case no T
                // attribute and no value element follow.
                string type = null;
                string value = null;
                bool hasFormula = cell.tsb();

                switch (cell.tsd())
                {
                    case CellValueType2.Boolean:
                        type = RecordName.T;
                        value = cell.tss() ? RecordName.E : RecordName.EMPTY;
                        break;
                    case CellValueType2.Number:
                    case CellValueType2.DateTime:
                        type = RecordName.T;
                        double number = cell.tsq();
                        // Numbers and dates are both written as doubles in invariant culture, so
                        // 1.5 becomes "1.5" whatever the thread culture is.
                        value = number.ToString(CultureInfo.InvariantCulture);
                        break;
                    case CellValueType2.Error:
                        type = RecordName.T;
                        // The error text from ttv() is used unless it is null or equals
                        // RecordName.T, in which case the value is EMPTY.
                        if (cell.ttv() != null && RecordName.T != cell.ttv().ToString())
                        {
                            value = cell.ttv().ToString();
                        }
                        else
                        {
                            value = RecordName.EMPTY;
                        }
                        break;
                    case CellValueType2.String:
                        object content = cell.ttp();
                        // A StringReference writes its numeric index ajcp through amge, while
                        // inline text goes through amer.
                        if (content is StringReference)
                        {
                            type = RecordName.T;
                            int index = ((StringReference)content).ajcp;
                            value = ValueFormatter.amge(index);
                        }
                        else if (content is string)
                        {
                            type = RecordName.T;
                            value = ValueFormatter.amer((string)content);
                        }
                        break;
                }

                if (type != null && type != RecordName.EMPTY)
                {
                    writer.WriteAttributeString(RecordName.T, type);
                }

                // The formula branches are checked in order: ttl, then tsa, then ttm, then plain
                // formula text. Only the first match writes.
                if (hasFormula)
                {
                    if (cell.ttl())
                    {
                        // A ttl cell whose tti() is false gets no formula element.
                        if (cell.tti())
                        {
                            WriteFormula(writer, cell, false, -1);
                        }
                    }
                    else if (cell.tsa())
                    {
                        // The master cell is added to agst, and its position becomes the shared
                        // index. Dependents find their master through trp() and IndexOf, so this
                        // depends on the master having been added earlier in this pass. When
                        // IndexOf returns -1, no F element is written.
                        if (cell.ttk())
                        {
                            int sharedIndex = agst.Add(cell);
                            WriteFormula(writer, cell, true, sharedIndex);
                        }
                        else
                        {
                            Cell2 master = cell.trp();
                            int sharedIndex = agst.IndexOf(master);
                            if (sharedIndex != -1)
                            {
                                writer.WriteStartElement(RecordName.F);
                                if (cell.trv(master))
                                {
                                    writer.WriteAttributeString(RecordName.T, RecordName.SHARED);
                                }
                                writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
                                writer.WriteAttributeString(RecordName.REF, ValueFormatter.amge(sharedIndex));
                                writer.WriteEndElement();
                            }
                        }
                    }
                    else if (cell.ttm())
                    {
                        // For an array formula, AA and DT2D are written as ONE/ZERO. Then comes
                        // CREF plus Del when ofz is set, CREF alone when only ofw is set, and DTR
                        // otherwise. R1 and R2 appear only when their flags are true.
                        CellStyleRecord arrayFormula = cell.trv();
                        if (arrayFormula != null)
                        {
                            writer.WriteStartElement(RecordName.F);
                            string range = ValueFormatter.ameq(arrayFormula.ofn);
                            writer.WriteAttributeString(RecordName.T, RecordName.ARRAY);
                            writer.WriteAttributeString(RecordName.REF, range);
                            writer.WriteAttributeString(RecordName.AA, arrayFormula.ofz() ? RecordName.ONE : RecordName.ZERO);
                            writer.WriteAttributeString(RecordName.DT2D, arrayFormula.ofw() ? RecordName.ONE : RecordName.ZERO);
                            if (arrayFormula.ofz())
                            {
                                writer.WriteAttributeString(RecordName.CREF, arrayFormula.ogb());
                                writer.WriteAttributeString(RecordName.Del, arrayFormula.ofy());
                            }
                            else if (arrayFormula.ofw())
                            {
                                writer.WriteAttributeString(RecordName.CREF, arrayFormula.ogb());
                            }
                            else
                            {
                                writer.WriteAttributeString(RecordName.DTR, arrayFormula.ofy());
                            }

                            if (arrayFormula.ofx())
                            {
                                writer.WriteAttributeString(RecordName.R1, RecordName.ONE);
                            }

                            if (arrayFormula.ofu())
                            {
                                writer.WriteAttributeString(RecordName.R2, RecordName.ONE);
                            }

                            writer.WriteEndElement();
                        }
                    }
                    else
                    {
                        string formula = cell.ttc();
                        // Null or empty formula text produces no F element.
                        if (formula != null && formula.Length > 0)
                        {
                            writer.WriteStartElement(RecordName.F);
                            if (cell.trv((Cell2) null))
                            {
                                writer.WriteAttributeString(RecordName.T, RecordName.ARRAY);
                            }
                            string text = ValueFormatter.amgl(formula);
                            writer.WriteString(text);
                            writer.WriteEndElement();
                        }
                    }
                }

                // A null value writes nothing. A non-empty value goes into its own child element.
                // An empty value is written as an F element with null content.
                if (value != null)
                {
                    if (value.Length > 0)
                    {
                        writer.WriteStartElement(RecordTableEnumerator.b("", 12));
                        writer.WriteString(value);
                        writer.WriteEndElement();
                    }
                    else
                    {
                        writer.WriteElementString(RecordName.F, (String) null);
                    }
                }

                writer.WriteEndElement();
                // This is updated only for cells that were written, so a cell after a skipped one
                // is not adjacent. For example, with 0 written, 1 skipped and 2 next, column 2
                // writes its reference because 2 != 0 + 1.
                previousColumn = cell.trz();
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// When shared is false, CA=ONE is added. When it is true, an attribute pair and REF carrying
    /// the agst index are added. The range from cell.tto().adfr() is then formatted by ameq and
    /// written as REF, followed by the formula text from amgl.
    /// </summary>
    private void WriteFormula(XmlTextWriter writer, Cell2 cell, bool shared, int index)
    {
        string formula = cell.ttc();
        writer.WriteStartElement(RecordName.F);
        if (cell.trv((Cell2) null))
        {
            writer.WriteAttributeString(RecordName.T, RecordName.SHARED);
        }
        if (!shared)
        {
            writer.WriteAttributeString(RecordName.CA, RecordName.ONE);
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            writer.WriteAttributeString(RecordName.REF, ValueFormatter.amge(index));
        }
        string range = ValueFormatter.ameq(cell.tto().adfr());
        writer.WriteAttributeString(RecordName.REF, range);
        string text = ValueFormatter.amgl(formula);
        writer.WriteString(text);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns false only when previous exists and cell is in the next column. For example, 3 after
    /// 2 gives false, while 5 after 2, or a null previous, gives true.
    /// </summary>
    private bool IsSharedWith(Cell2 cell, Cell2 previous)
    {
        if (previous != null)
        {
            if (cell.trz() != previous.trz() + 1)
            {
                return true;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// The column name is computed by auac once per column index and stored in `cache`. Later
    /// lookups reuse it, since a null entry means the name has not been computed yet.
    /// </summary>
    private String GetCellReference(String rowNumber, Cell2 cell)
    {
        String columnName = null;
        Object value = cache[cell.trz()];
        if (value == null)
        {
            columnName = DateConverter.auac(cell.trz());
            cache[cell.trz()] = columnName;
        }
        else
        {
            columnName = (String)value;
        }
        return columnName + rowNumber;
    }

    private void WriteSheetFormatProperties(XmlTextWriter writer)
    {
        double splitX = 0;
        writer.WriteStartElement(RecordName.SHEET_VIEW);

        // splitX stays 0 when apxw() is 0. Otherwise the division happens first: apxw 10 and svv 2
        // give 10 + 2.5 = 12.5.
        if (agso.lhr().afsg().apxw() != 0d)
        {
            splitX = agso.lhr().afsg().apxw() + 5d / agsn.aepe().svv();
        }
        writer.WriteAttributeString(RecordName.X_SPLIT, ValueFormatter.amep(splitX));
        writer.WriteAttributeString(RecordName.Y_SPLIT, ValueFormatter.amep(agso.lhr().afrq()));

        // SHOW_FORMULAS is written only when afre() returns false.
        if (!agso.lhr().afre())
        {
            writer.WriteAttributeString(RecordName.SHOW_FORMULAS, RecordName.ONE);
        }

        if (agso.lhr().afsf())
        {
            writer.WriteAttributeString(RecordName.TAB_SELECTED, RecordName.ONE);
        }

        // TOP_LEFT_CELL and ZOOM_SCALE are left out when their values are zero.
        if (agso.lhr().afrl() != 0)
        {
            writer.WriteAttributeString(RecordName.TOP_LEFT_CELL, ValueFormatter.amep(agso.lhr().afrl()));
        }

        if (agso.lhr().afrx() != 0)
        {
            writer.WriteAttributeString(RecordName.ZOOM_SCALE, ValueFormatter.amep(agso.lhr().afrx()));
        }

        writer.WriteEndElement();
    }
}
