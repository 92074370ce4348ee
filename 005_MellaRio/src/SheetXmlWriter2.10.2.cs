using System;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Writes worksheet content to XML.
/// </summary>
internal partial class SheetXmlWriter2
{
    #region Operations
    /// <summary>
    /// Writes a rich text part, splitting its text into styled runs.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="part">The part.</param>
    internal static void WriteRichTextPart(XmlTextWriter writer, PartReference part)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null);
        WriteSimpleElement(writer, part.aypl, part.aypm);
        CellInfo3 baseStyle = part.aypn;

        if (part.aypp == null || part.aypp.Count == 0)
        {
            WriteKeyedElement(writer, baseStyle, part.aypo, part.aypq, part.aypr);
        }
        else
        {
            int runCount = part.aypp.Count;
            CellInfo3 runStyle;
            for (int runIndex = 0; runIndex < runCount; runIndex++)
            {
                AreaRecord run = (AreaRecord)part.aypp[runIndex];

                // Text before the first run uses the base style.
                if (runIndex == 0 && run.amkh() != 0)
                    WriteKeyedElement(writer, baseStyle, part.aypo.Substring(0, run.amkh()), part.aypq, part.aypr);

                runStyle = run.amkk();
                if (runStyle == null)
                    runStyle = baseStyle;
                string text = part.aypo.Substring(run.amkh(), run.amki());
                WriteKeyedElement(writer, runStyle, text, part.aypq, part.aypr);

                // Text after the last run uses the base style.
                if (runIndex == runCount - 1 && run.amkh() + run.amki() < part.aypo.Length)
                    WriteKeyedElement(writer, baseStyle, part.aypo.Substring(run.amkh() + run.amki()), part.aypq, part.aypr);
            }
        }

        if (part.ayps != null)
        {
            object rawXml = part.ayps.ayop(CellKey.RawXml);
            if (rawXml != null)
                writer.WriteRaw((string)rawXml);
        }

        writer.WriteEndElement();
        writer.Flush();
    }

    /// <summary>
    /// Writes a rich text part as a single styled element.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="part">The part.</param>
    internal static void WriteRichTextBody(XmlTextWriter writer, PartReference part)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), null);
        WriteSimpleElement(writer, part.aypl, part.aypm);
        WriteStyledElement(writer, part.aypn, RecordTableEnumerator.b("", 12), part.aypq);
        writer.WriteEndElement();
        writer.Flush();
    }

    /// <summary>
    /// Writes the value node of a hyperlink set.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="links">The hyperlink set.</param>
    private void WriteValueNode(XmlTextWriter writer, CellHyperlinkSet links)
    {
        if (links.aeal() == null && links.aeam() == null)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 19), null);
        if (links.aeam() != null)
        {
            string value = links.aeal();
            WriteValueList(writer, links.aeam(), value == null ? null : new string[] { value });
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 19), null);
            WriteRotation(writer, links.aead(), false, links.aeag());
            writer.WriteElementString(RecordTableEnumerator.b("", 19), null);
            PartReference part = PartReference.aypt(links, contextOptions);
            WriteRichTextPart(writer, part);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a content element with its rotation and style.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="cell">The cell information.</param>
    /// <param name="flag">The flag passed to the rotation.</param>
    /// <param name="value">The value passed to the rotation.</param>
    /// <param name="links">The hyperlink set, or null.</param>
    private void WriteContentElement(XmlTextWriter writer, CellInfo3 cell, bool flag, int value, CellHyperlinkSet links)
    {
        if (cell == null)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        FillKind2 fill = FillKind2.None;
        if (links != null)
            fill = links.aead();
        WriteRotation(writer, fill, flag, value);
        writer.WriteElementString(RecordTableEnumerator.b("", 18), null);
        writer.WriteStartElement(RecordTableEnumerator.b("", 18), null);

        writer.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        if (links != null)
        {
            if (links.aeaa() != FillKind2.Default)
            {
                string fillText = ValueFormatter.anfm(links.aeaa());
                writer.WriteAttributeString(RecordTableEnumerator.b("", 18), fillText);
            }
            if (links.aean() == BorderKind.Custom)
                writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        }
        WriteStyledElement(writer, cell, RecordTableEnumerator.b("", 18), contextOptions);
        writer.WriteEndElement();

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a styled text element, optionally with a generated identifier.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="cell">The cell information.</param>
    /// <param name="text">The text.</param>
    /// <param name="options">The workbook options.</param>
    /// <param name="withId">Whether to write a generated identifier.</param>
    private static void WriteKeyedElement(XmlTextWriter writer, CellInfo3 cell, string text, Workbook3 options, bool withId)
    {
        if (withId)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null);
            Guid id = Guid.NewGuid();
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17) + id.ToString(null, CultureInfo.InvariantCulture) + RecordTableEnumerator.b("", 17));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null);
        }

        WriteStyledElement(writer, cell, RecordTableEnumerator.b("", 17), options);
        writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null);
        writer.WriteString(ValueFormatter.anfn(text));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the style attributes of a cell.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="cell">The cell information.</param>
    /// <param name="elementNamespace">The element namespace.</param>
    /// <param name="options">The workbook options.</param>
    private static void WriteStyledElement(XmlTextWriter writer, CellInfo3 cell, string elementNamespace, Workbook3 options)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 9), elementNamespace, null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));

        if (cell != null)
        {
            if (cell.xpc(RecordKind.Indent))
                writer.WriteAttributeString(RecordTableEnumerator.b("", 9), ValueFormatter.anha(cell.xpx() * 5));

            if (cell.xpc(RecordKind.WrapText))
                writer.WriteAttributeString(RecordTableEnumerator.b("", 9), cell.xpi() ? RecordTableEnumerator.b("", 9) : RecordTableEnumerator.b("", 9));

            if (cell.xpc(RecordKind.ShrinkToFit))
                writer.WriteAttributeString(RecordTableEnumerator.b("", 9), cell.xph() ? RecordTableEnumerator.b("", 9) : RecordTableEnumerator.b("", 9));

            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), ValueFormatter.anfl(cell.xps()));

            if (cell.xpl())
                writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));

            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), ValueFormatter.anha(GetSortOrder(cell)));

            if (!cell.xon.gyy())
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), null);
                StyleWriter2.asfn(writer, cell.xon, -1, options);
                writer.WriteEndElement();
            }

            if (cell.xpc(RecordKind.Border))
            {
                WriteElementWithAttribute(writer, RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), cell.xpt());
                WriteElementWithAttribute(writer, RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), cell.xpt());
                WriteElementWithAttribute(writer, RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), cell.xpt());
            }
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the plot model settings that are present.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="model">The plot model.</param>
    private void WritePlotModel(XmlTextWriter writer, PlotModel model)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 2), null);
        writer.WriteStartElement(RecordTableEnumerator.b("", 2), null);

        if (model.ahid != null)
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 2), model.ahid);
        if (model.ahie != null)
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 2), model.ahie);
        if (model.ahif != null)
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 2), model.ahif);
        if (model.ahig != null)
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 2), model.ahig);
        if (model.ahih != null)
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 2), model.ahih);
        if (model.ahii != null)
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 2), model.ahii);
        if (model.ahij != null)
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 2), model.ahij);
        if (model.ahik != null)
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 2), model.ahik);
        if (model.ahil != null)
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 2), model.ahil);

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the bounds of a shape, scaled from internal units.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="bounds">The bounds.</param>
    /// <param name="name">The name written with the bounds.</param>
    /// <param name="skipSize">Whether to leave out the size.</param>
    /// <param name="writeEmpty">Whether to write an empty element instead.</param>
    /// <param name="useExtended">Whether to use the extended bounds when available.</param>
    private void WriteBoundsElement(XmlTextWriter writer, BorderStyle3 bounds, string name, bool skipSize, bool writeEmpty, bool useExtended)
    {
        bool isExtended = bounds is ExtendedBounds;
        ExtendedBounds extended = null;
        if (isExtended)
            extended = (ExtendedBounds)bounds;

        if (bounds.rhq != null)
        {
            WritePlotModel(writer, bounds.rhq);
            return;
        }

        if (writeEmpty || workbook.rnn().fuv() <= 0d || workbook.rnn().fva() <= 0d)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", 9), null);
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 9), null);
        writer.WriteStartElement(RecordTableEnumerator.b("", 9), null);
        if (useExtended)
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        WriteSimpleElement(writer, RecordTableEnumerator.b("", 9), name);
        WriteSimpleElement(writer, RecordTableEnumerator.b("", 9), name);

        if (useExtended && isExtended)
        {
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 9), ValueFormatter.anfl(extended.__nd4735e3a265e16eee03f5971() / 4000d));
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 9), ValueFormatter.anfl(extended.abae() / 4000d));
        }
        else
        {
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 9), ValueFormatter.anfl(bounds.rkh() / 4000d));
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 9), ValueFormatter.anfl(bounds.rkj() / 4000d));
        }

        if (!skipSize)
        {
            double width = bounds.rkl() / 4000d;
            double height = bounds.__n6b51d431df5d7f141cbececc() / 4000d;
            if (useExtended && isExtended)
            {
                WriteSimpleElement(writer, RecordTableEnumerator.b("", 9), ValueFormatter.anfl(extended.abag() / 4000d));
                WriteSimpleElement(writer, RecordTableEnumerator.b("", 9), ValueFormatter.anfl(extended.__n4e07408562bedb8b60ce05c1() / 4000d));
            }
            else
            {
                WriteSimpleElement(writer, RecordTableEnumerator.b("", 9), ValueFormatter.anfl(width));
                WriteSimpleElement(writer, RecordTableEnumerator.b("", 9), ValueFormatter.anfl(height));
            }
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the shape options of a drawing link.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="link">The drawing link.</param>
    private bool WriteShapeOptions(XmlTextWriter writer, CellDrawingLink link)
    {
        return StyleWriter2.asfn(writer, context, link);
    }

    /// <summary>
    /// Writes an element with a single value attribute.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="name">The element name.</param>
    /// <param name="value">The value.</param>
    private static void WriteSimpleElement(XmlTextWriter writer, string name, string value)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 13) + name, null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 13), value);
        writer.WriteEndElement();
    }
    #endregion
}
