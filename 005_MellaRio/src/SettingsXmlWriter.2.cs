/*
 * Serializes one CellBlock into an XML document through an XmlTextWriter, picking one of three
 * layouts from the kind that axvf reports. WriteDocument opens the document and root element,
 * hands off to the data, formula or validation writer, then closes and flushes. The data layout
 * writes the block's names, then its styles, then the cell data for each name as nested rows and
 * cells. The formula and validation layouts write strings from axvg followed by a style list. The
 * constructor sets the block and context once, and they are only read afterwards; the context is
 * used only for styles in the data layout.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class SettingsXmlWriter
{
    private CellBlock block;
    private BookContext context;

    /// <summary>
    /// Stores both arguments without checks, so a null block fails only later, when WriteDocument
    /// first calls into it.
    /// </summary>
    internal SettingsXmlWriter(BookContext A_0, CellBlock A_1)
    {
        this.context = A_0;
        this.block = A_1;
    }

    /// <summary>
    /// The caller owns the writer: this method flushes it but never closes it.
    /// WriteStartDocument(true) marks the document standalone. An unsupported kind throws after the
    /// declaration and root element have already been written, so the writer is left holding a
    /// partial document.
    /// </summary>
    internal void WriteDocument(XmlTextWriter writer)
    {
        writer.WriteStartDocument(true);
        writer.WriteStartElement("WorkBook");
        writer.WriteAttributeString("WorkBook", Int32Formatter.anqc);
        switch (this.block.axvf())
        {
            case CellKind.Data:
                this.WriteDataPart(writer);
                break;

            case CellKind.Formula:
                this.WriteFormulaPart(writer);
                break;

            case CellKind.Validation:
                this.WriteValidationPart(writer);
                break;

            default:
                throw new FormulaException(ErrorCode.NotSupported, "WorkBook" + this.block.axvf());
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// The order is names, then styles, then cells, so readers meet the name list before the
    /// per-name cell entries.
    /// </summary>
    private void WriteDataPart(XmlTextWriter writer)
    {
        writer.WriteStartElement("DxfFill");
        writer.WriteAttributeString("DxfFill", "DxfFill", null, "DxfFill");
        writer.WriteAttributeString("DxfFill", "DxfFill");
        this.WriteNames(writer);
        this.WriteStyles(writer);
        this.WriteCells(writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// The first pass only checks whether any name has non-null data from axvi(name). If none does,
    /// the method returns before writing the wrapper, so no empty container element is ever
    /// emitted.
    /// </summary>
    private void WriteCells(XmlTextWriter writer)
    {
        string[] names = this.block.axvi();
        if ((names == null) || (names.Length == 0))
        {
            return;
        }
        int count = names.Length;
        bool found = false;
        for (int i = 0; i < count; i++)
        {
            if (this.block.axvi(names[i]) != null)
            {
                found = true;
                break;
            }
        }
        if (!found)
        {
            return;
        }
        writer.WriteStartElement("DxfLockCells");
        for (int i = 0; i < count; i++)
        {
            CellData data = this.block.axvi(names[i]);
            if (data == null)
            {
                continue;
            }
            writer.WriteStartElement("DxfLockCell");
            // The number written is the name's position in the names array, not a count of written
            // entries. If names[1] has no data, the entries carry 0 and 2.
            writer.WriteAttributeString("DxfLockCell", Int32Formatter.anrw(i));
            if (data.ailn != null)
            {
                object caption = data.ailn.wan(CellPropertyKey.Caption);
                if (caption != null)
                {
                    writer.WriteAttributeString("DxfLockCell", (string) caption);
                }
            }
            // Rows are written only when ailr() is true. Each entry of ailm is cast to RowData, so
            // any other element type throws InvalidCastException.
            if (data.ailr())
            {
                ArrayList rows = data.ailm;
                int rowCount = rows.Count;
                for (int j = 0; j < rowCount; j++)
                {
                    RowData row = (RowData) rows[j];
                    writer.WriteStartElement("DxfLockCell");
                    // The row number is written as ltw() plus one, so ltw() of 0 becomes "1". The
                    // cell address below uses ltw() unchanged.
                    writer.WriteAttributeString("DxfLockCell", Int32Formatter.anrw(row.ltw() + 1));
                    if (row.lty())
                    {
                        ArrayList cells = row.lub();
                        int cellCount = cells.Count;
                        for (int k = 0; k < cellCount; k++)
                        {
                            CellValue2 cell = (CellValue2) cells[k];
                            writer.WriteStartElement("DxfLockCell");
                            writer.WriteAttributeString("DxfLockCell", AddressParser.pwr(row.ltw(), cell.jgi));
                            string type = null;
                            string text = null;
                            this.GetCellTypeAndText(cell, out type, out text);
                            // The type attribute is left out for "Data". This covers Boolean,
                            // Number, Currency and any unlisted kind; only Error and String values
                            // carry it.
                            if (type != "Data")
                            {
                                writer.WriteAttributeString("DxfLockCell", type);
                            }
                            writer.WriteElementString("DxfLockCell", text);
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Picks a type label and text for a cell from jgk(). Each case casts jgj directly, so a value
    /// that does not match its kind throws InvalidCastException. In the fallback, a null value
    /// throws NullReferenceException from ToString.
    /// </summary>
    private void GetCellTypeAndText(CellValue2 cell, out string type, out string text)
    {
        object value = cell.jgj;
        ValueKind3 kind = cell.jgk();
        switch (kind)
        {
            case ValueKind3.Boolean:
                type = "Data";
                text = (bool) value ? "True" : "False1";
                return;

            case ValueKind3.Number:
            case ValueKind3.Currency:
                type = "Data";
                // Number and Currency share one path: both are unboxed as double and formatted by
                // anqh.
                text = Int32Formatter.anqh((double) value);
                return;

            case ValueKind3.Error:
                type = "Formula";
                // Error values are unboxed as ParseError and turned into text by
                // RecordCodeMapper.KindToName.
                text = RecordCodeMapper.KindToName((ParseError) value);
                return;

            case ValueKind3.String:
                type = "Formula";
                text = (string) value;
                return;
        }
        type = "Data";
        text = value.ToString();
    }

    /// <summary>
    /// Reads the same axvi() array as WriteCells and is skipped when that array is null or empty.
    /// Names are written in array order, duplicates included, whether or not they have cell data.
    /// </summary>
    private void WriteNames(XmlTextWriter writer)
    {
        string[] names = this.block.axvi();
        if ((names != null) && (names.Length != 0))
        {
            writer.WriteStartElement("DxfLockCell");
            int num = names.Length;
            for (int i = 0; i < num; i++)
            {
                string str = names[i];
                writer.WriteStartElement("DxfLockCell");
                writer.WriteAttributeString("DxfLockCell", str);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    private void WriteStyles(XmlTextWriter writer)
    {
        ArrayList styles = this.block.axvh();
        if (styles.Count != 0)
        {
            writer.WriteStartElement("RefCell");
            int index = 0;
            while (index < styles.Count)
            {
                CellStyle style = (CellStyle) styles[index];
                writer.WriteStartElement("RefCell");
                writer.WriteAttributeString("RefCell", style.aadx());
                // aadw() is written minus one, and only when it is strictly between 0 and 65535.
                // So 1 becomes "0", while 0, 65535 and negative values are left out.
                if ((style.aadw() < 65535) && (style.aadw() > 0))
                {
                    writer.WriteAttributeString("RefCell", Int32Formatter.anrw(style.aadw() - 1));
                }
                // This overload of aadt takes a value from the book context. An empty or null
                // result adds no attribute.
                string str = style.aadt(this.context.siu.ras());
                if ((str != null) && (str != ""))
                {
                    writer.WriteAttributeString("RefCell", str);
                }
                writer.WriteEndElement();
                index++;
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// The out strings are fetched from axvg before any attribute is written. Attributes must all
    /// come before the style child elements, because the writer cannot add attributes once content
    /// has started.
    /// </summary>
    private void WriteFormulaPart(XmlTextWriter writer)
    {
        writer.WriteStartElement("DxfFormula");
        string str = null;
        string str2 = null;
        this.block.axvg(out str, out str2);
        writer.WriteAttributeString("DxfFormula", "DxfFormula", null, "DxfFormula");
        writer.WriteAttributeString("DxfFormula", str);
        writer.WriteAttributeString("DxfFormula", str2);
        this.WriteStyleFlags(writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Each of the two flag attributes is written only when its flag, aaed() or aadt(), returns
    /// true. Here the parameterless aadt is used as a boolean, unlike the string overload in
    /// WriteStyles.
    /// </summary>
    private void WriteStyleFlags(XmlTextWriter writer)
    {
        ArrayList styles = this.block.axvh();
        if (styles.Count != 0)
        {
            writer.WriteStartElement("RefCell");
            for (int i = 0; i < styles.Count; i++)
            {
                CellStyle style = (CellStyle) styles[i];
                writer.WriteStartElement("RefCell");
                writer.WriteAttributeString("RefCell", style.aadx());
                if (style.aaed())
                {
                    writer.WriteAttributeString("RefCell", "RefCell");
                }
                if (style.aadt())
                {
                    writer.WriteAttributeString("RefCell", "RefCell");
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Follows the same order as the formula layout: axvg, then the root attributes, then the style
    /// list as child content.
    /// </summary>
    private void WriteValidationPart(XmlTextWriter writer)
    {
        writer.WriteStartElement("DxfDataValidation");
        string str = null;
        string str2 = null;
        this.block.axvg(out str, out str2);
        writer.WriteAttributeString("DxfDataValidation", "DxfDataValidation", null, "DxfDataValidation");
        writer.WriteAttributeString("DxfDataValidation", "DxfDataValidation");
        writer.WriteAttributeString("DxfDataValidation", str);
        this.WriteValidationStyles(writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Uses the same loop shape as WriteStyleFlags, but the flags are aadt() and aaeg(). It is
    /// skipped entirely when axvh() returns an empty list.
    /// </summary>
    private void WriteValidationStyles(XmlTextWriter writer)
    {
        ArrayList styles = this.block.axvh();
        if (styles.Count != 0)
        {
            writer.WriteStartElement("DxfDataValidation");
            for (int i = 0; i < styles.Count; i++)
            {
                CellStyle style = (CellStyle) styles[i];
                writer.WriteStartElement("DxfDataValidation");
                writer.WriteAttributeString("DxfDataValidation", style.aadx());
                if (style.aadt())
                {
                    writer.WriteAttributeString("DxfDataValidation", "DxfDataValidation");
                }
                if (style.aaeg())
                {
                    writer.WriteAttributeString("DxfDataValidation", "DxfDataValidation");
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
