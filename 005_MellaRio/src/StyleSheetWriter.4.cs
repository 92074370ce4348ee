/*
 * Writes a workbook's styleSheet element to an XmlTextWriter, and writes nothing when
 * HasStyleContent finds no options entries, no cell formats and no conditional or column content.
 * WriteStyleSheet emits the sheet writer's records first, then stored raw XML fragments from the
 * workbook options around the alternate-formats block. One fragment is parsed so that formula
 * references inside c:numCache elements can be swapped before it is written. Each CellFormat2
 * becomes a dxf element built from attributes, eight colour child elements, an optional name
 * element and a bt list of entries, with tints passed through FormatTint.
 */
using System;
using System.Linq;
using System.Xml;
using MellaRio;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Converter;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
internal partial class StyleSheetWriter
{
    private ash evaluationContext;
    private Workbook4 workbook;
    private NameTable2 nameTable;
    /// <summary>
    /// Keeps the name table and copies its pif and pie members into evaluationContext and workbook,
    /// so later changes to those name-table members are not seen here.
    /// </summary>
    internal StyleSheetWriter(NameTable2 nameTable)
    {
        this.nameTable = nameTable;
        this.evaluationContext = nameTable.pif;
        this.workbook = nameTable.pie;
    }
    /// <summary>
    /// Options are used only when gwi exists and its ᜆ.wko list is non-empty, the same test
    /// HasStyleContent uses; otherwise every raw fragment below is skipped and only records and
    /// formats are written.
    /// </summary>
    internal void WriteStyleSheet(XmlTextWriter writer, SheetXmlWriter sheetWriter)
    {
        if (!HasStyleContent())
        {
            return;
        }
        SheetOptions3 options = null;
        if (workbook.gwi != null && workbook.gwi.ᜆ.wko.Count > 0)
        {
            options = workbook.gwi.ᜆ;
        }
        writer.WriteStartElement("styleSheet");
        sheetWriter.WriteAlternateRecords(writer);
        sheetWriter.WriteRecords(writer);
        object raw;
        if (options != null)
        {
            // A null lookup means the fragment is absent and nothing is written; the result is
            // cast to string, so a non-string value would throw InvalidCastException.
            raw = options.ᜀ(ElementKind.ᜆ);
            if (raw != null)
            {
                writer.WriteRaw((string)raw);
            }
        }
        // The call sits between the first fragment and the others, so this order fixes where the
        // alternate-formats block lands relative to the stored XML.
        WriteAlternateFormats(writer);
        if (options != null)
        {
            raw = options.ᜀ(ElementKind.ᜇ);
            if (raw != null)
            {
                // Unlike the other fragments, this one is not copied verbatim but rewritten first.
                WriteUpdatedChartXml(writer, (string)raw);
            }
            raw = options.ᜀ(ElementKind.ᜈ);
            if (raw != null)
            {
                writer.WriteRaw((string)raw);
            }
            raw = options.ᜀ(ElementKind.ᜉ);
            if (raw != null)
            {
                writer.WriteRaw((string)raw);
            }
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Reached only when options is non-null, which already required workbook.gwi to be non-null,
    /// so the loop below can use gwi without a check.
    /// </summary>
    private void WriteUpdatedChartXml(XmlTextWriter writer, string xml)
    {
        XmlDocument document = sprṐ.ᜀ(xml);
        XmlNodeList caches = document.GetElementsByTagName("c:numCache", "c:numCache");
        foreach (XmlNode node in caches)
        {
            XmlElement item = (XmlElement)node;
            XmlAttribute property = sprṐ.ᜀ(item, "c:f", ValueConverter2.sao);
            if (property == null)
            {
                continue;
            }
            // The loop does not stop at a match, so replacements chain: with entries (A to B) then
            // (B to C), a value A ends as C.
            foreach (PartEntry entry in workbook.gwi.ᜌ)
            {
                if (entry.ᜀ == property.Value)
                {
                    property.Value = entry.ᜁ;
                }
            }
        }
        writer.WriteRaw(sprṐ.ᜃ(document).OuterXml);
    }
    /// <summary>
    /// The call on gyo() happens on every check, before the Count test below and even when the
    /// options test already succeeds.
    /// </summary>
    private bool HasStyleContent()
    {
        workbook.gyo().ᜂ();
        if (workbook.gwi != null && workbook.gwi.ᜆ.wko.Count > 0)
        {
            return true;
        }
        if (workbook.gyo().Count > 0)
        {
            return true;
        }
        return HasConditionalContent();
    }
    /// <summary>
    /// A single record whose ᜁ(true) holds is enough; otherwise a sheet counts only if its column
    /// list is non-null, non-empty and satisfies ᜀ() or ᜁ().
    /// </summary>
    private bool HasConditionalContent()
    {
        for (int i = 0; i < workbook.gyl().Count; i++)
        {
            CellRecord2 record = workbook.gyl().ᜀ(i);
            if (record.ᜁ(true))
            {
                return true;
            }
        }
        if (workbook.ᜠ().Count <= 0)
        {
            return false;
        }
        for (int i = 0; i < workbook.ᜠ().Count; i++)
        {
            spr᪱ sheet = workbook.ᜠ().ᜀ(i);
            ColumnList columns = sheet.etl;
            if (columns == null || columns.Count == 0)
            {
                continue;
            }
            if (columns.ᜀ() || columns.ᜁ())
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// An empty format list writes nothing; otherwise dxfs wraps alternateFormats, which holds one
    /// dxf per format, and the two end calls close them inner first.
    /// </summary>
    private void WriteAlternateFormats(XmlTextWriter writer)
    {
        if (workbook.gyo().Count == 0)
        {
            return;
        }
        writer.WriteStartElement("dxfs");
        writer.WriteAttributeString("count", "");
        writer.WriteAttributeString("", "");
        writer.WriteStartElement("alternateFormats");
        writer.WriteAttributeString("count", "");
        foreach (CellFormat2 format in workbook.gyo())
        {
            WriteFormat(writer, format);
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    /// <summary>
    /// Attributes must come before any child element, because XmlTextWriter throws
    /// InvalidOperationException if an attribute is written after content; the bt element is
    /// written even when the format has no entries.
    /// </summary>
    private void WriteFormat(XmlTextWriter writer, CellFormat2 format)
    {
        writer.WriteStartElement("dxf");
        WriteFormatAttributes(writer, format);
        WriteColor(writer, "font", format.mgv());
        WriteColor(writer, "fill", format.ᜅ());
        WriteColor(writer, "border", format.ᜃ());
        WriteColor(writer, "numFmt", format.mgu());
        WriteColor(writer, "protection", format.mgs());
        WriteColor(writer, "alignment", format.ᜄ());
        WriteColor(writer, "extLst", format.mgq());
        WriteColor(writer, "aph", format.ᜋ());
        // The same non-null mgx() test in WriteFormatAttributes adds an attribute, so the
        // attribute and this element appear together.
        string name = format.mgx();
        if (name != null)
        {
            writer.WriteElementString("", name);
        }
        writer.WriteStartElement("bt");
        foreach (FormatEntry entry in format.ᜎ())
        {
            WriteFormatEntry(writer, entry);
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    private void WriteFormatEntry(XmlTextWriter writer, FormatEntry entry)
    {
        writer.WriteStartElement("mt");
        writer.WriteElementString("mk", entry.ᜄ());
        writer.WriteElementString("val", DateConverter.ᜀ(entry.ᜃ(), entry.ᜀ()));
        writer.WriteEndElement();
    }
    /// <summary>
    /// Exactly one element is opened and closed per call. For kind ᜄ the value goes through
    /// ValueConverter2.ᜅ, for kind ᜂ it is treated as an ARGB integer via Color.FromArgb, and
    /// otherwise cellsColor.Color is used. A tint is added only for the first two kinds and only
    /// when it is exactly non-zero.
    /// </summary>
    private void WriteColor(XmlTextWriter writer, string name, CellsColor cellsColor)
    {
        ColorSpec color = cellsColor.ygo;
        writer.WriteStartElement(name);
        if (color.ᜆ() == CellHorizontalAlign.ᜄ)
        {
            writer.WriteAttributeString("", ValueConverter2.ᜅ(color.ᜃ()));
            if (color.ᜈ() != 0d)
            {
                writer.WriteAttributeString("", FormatTint(color.ᜈ()));
            }
        }
        else if (color.ᜆ() == CellHorizontalAlign.ᜂ)
        {
            writer.WriteAttributeString("", ValueConverter2.ᜀ(Color.FromArgb(color.ᜃ())));
            if (color.ᜈ() != 0d)
            {
                writer.WriteAttributeString("", FormatTint(color.ᜈ()));
            }
        }
        else
        {
            writer.WriteAttributeString("", ValueConverter2.ᜀ(cellsColor.Color));
        }
        writer.WriteEndElement();
    }
    private string FormatTint(double tint)
    {
        double tolerance = 0.0001;
        double shifted;
        if (tint < 0d)
        {
            shifted = tint + 0.499984740745262;
            if (Math.Abs(shifted) < tolerance)
            {
                return "";
            }
            if (shifted > 0d && Math.Abs(tint + 0.249977111117893) < tolerance)
            {
                return "";
            }
            return ValueConverter2.ᜀ(tint);
        }
        shifted = tint - 0.3999755851924192;
        if (Math.Abs(shifted) < tolerance)
        {
            return "";
        }
        if (shifted > 0d)
        {
            shifted = tint - 0.499984740745262;
            if (Math.Abs(shifted) < tolerance)
            {
                return "";
            }
            if (shifted > 0d && Math.Abs(tint - 0.7999816888943144) < tolerance)
            {
                return "";
            }
            return ValueConverter2.ᜀ(tint);
        }
        shifted = tint - 0.3499862666707358;
        if (Math.Abs(shifted) < tolerance)
        {
            return "";
        }
        if (shifted < 0d && Math.Abs(tint - 0.249977111117893) < tolerance)
        {
            return "";
        }
        return ValueConverter2.ᜀ(tint);
    }
    /// <summary>
    /// mgo() decides which of two values is written: ᜐ() only when mgo() is zero and ᜐ() is not
    /// exactly 0.75, and mgo() itself only when it is non-zero, so at most one of the two appears.
    /// </summary>
    private void WriteFormatAttributes(XmlTextWriter writer, CellFormat2 format)
    {
        if (format.ᜌ() == LineStyle2.ᜂ)
        {
            writer.WriteAttributeString("", ValueConverter2.ᜀ(format.ᜈ()));
        }
        if (format.mgy() == LineStyle2.ᜂ)
        {
            writer.WriteAttributeString("", ValueConverter2.ᜀ(format.ᜊ()));
        }
        if (format.mgo() == 0 && format.ᜐ() != 0.75)
        {
            writer.WriteAttributeString("", ValueConverter2.ᜀ(format.ᜐ()));
        }
        if (format.mgo() != 0)
        {
            writer.WriteAttributeString("", ValueConverter2.ᜀ(format.mgo()));
        }
        if (format.mgx() != null)
        {
            writer.WriteAttributeString("", "");
        }
        if (format.ᜁ() != ChunkKind.ᜁ)
        {
            writer.WriteAttributeString("", ValueConverter2.ᜀ(format.ᜁ()));
        }
        // This flag is honoured only when mgo() is zero, matching the ᜐ() rule above.
        if (format.mgo() == 0 && format.mgt())
        {
            writer.WriteAttributeString("", "");
        }
        if (format.ᜏ())
        {
            writer.WriteAttributeString("", "");
        }
        if (format.ᜉ())
        {
            writer.WriteAttributeString("", "");
        }
        if (format.ᜍ())
        {
            writer.WriteAttributeString("", "");
        }
        if (format.ᜂ())
        {
            writer.WriteAttributeString("", "");
        }
        if (format.mgr())
        {
            writer.WriteAttributeString("", "");
        }
        if (format.mgw())
        {
            writer.WriteAttributeString("", "");
        }
        if (format.mgp())
        {
            writer.WriteAttributeString("", "");
        }
        if (format.mgy() != 0)
        {
            writer.WriteAttributeString("", ValueConverter2.ᜀ(format.mgy()));
        }
        if (format.ᜌ() != 0)
        {
            writer.WriteAttributeString("", ValueConverter2.ᜀ(format.ᜌ()));
        }
        if (format.ᜆ())
        {
            writer.WriteAttributeString("", "");
        }
    }
}
