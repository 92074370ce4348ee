/*
 * Writes parts of a sheet's XML through an XmlTextWriter: cell nodes with their value and optional
 * bounds, cell rules, styles and the default cell style, drawing settings, object id attributes,
 * and border and fill settings. Each element and attribute name comes from a
 * RecordTableEnumerator.b lookup. Ids are formed by passing an object's GetHashCode result to
 * ValueFormatter.ToId. Most methods open an element, add attributes and nested children through
 * the helpers here, then close it with WriteEndElement, so these calls nest. WriteObjectIds opens
 * nothing and writes onto whatever element the caller has open; sheetContext supplies the
 * sheet-wide parts and the default style.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
    /// <summary>
    /// Writes one cell element that describes source and target: ids, the resolved value, target's
    /// kind or custom value, a mode, a nested rule element, then bounds that are not automatic;
    /// isPercent divides those bounds by 100.
    /// </summary>
    private void WriteCellNode(XmlTextWriter writer, CellData source, CellData target, bool isPercent, bool resolveRelative, bool useDefaultMode)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 7), null);
        WriteAttribute(writer, RecordTableEnumerator.b("", 7), ValueFormatter.ToId(source.GetHashCode()));
        WriteNode(writer, source, isPercent);
        // The value is resolved from both cells, with resolveRelative passed straight through and
        // the third argument fixed to true.
        string value = ResolveCellValue(source, target, true, resolveRelative);
        WriteAttribute(writer, RecordTableEnumerator.b("", 7), value);
        WriteDetails(writer, source);
        WriteAttribute(writer, RecordTableEnumerator.b("", 7), ValueFormatter.ToId(target.GetHashCode()));

        // Only one of the two attributes is written: a Custom kind writes the custom value's text
        // in place of the kind name.
        if (target.ValueKind() == ValueKind5.Custom)
        {
            WriteAttribute(writer, RecordTableEnumerator.b("", 7), ValueFormatter.ToText(target.CustomValue()));
        }
        else
        {
            string kind = ValueFormatter.ToText(target.ValueKind());
            WriteAttribute(writer, RecordTableEnumerator.b("", 7), kind);
        }

        // Mode begins as the default name and changes only when the caller allows a non-default
        // mode and target is explicit.
        string mode = RecordTableEnumerator.b("", 7);
        if (!useDefaultMode && target.IsExplicit())
        {
            mode = RecordTableEnumerator.b("", 7);
        }
        WriteAttribute(writer, RecordTableEnumerator.b("", 7), mode);
        WriteCellRule(writer, source);

        // A bound is written only when it is not automatic; with isPercent a lower bound of 25
        // becomes 0.25.
        if (!source.IsLowerAuto())
        {
            double lower = source.Lower();
            if (isPercent)
            {
                lower *= 0.01;
            }
            WriteAttribute(writer, RecordTableEnumerator.b("", 7), ValueFormatter.ToText(lower));
        }

        if (!source.IsUpperAuto())
        {
            double upper = source.Upper();
            if (isPercent)
            {
                upper *= 0.01;
            }
            WriteAttribute(writer, RecordTableEnumerator.b("", 7), ValueFormatter.ToText(upper));
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a rule element whose operator attribute appears only for a non-zero operator, and
    /// whose formula child appears only when formula text exists and HasFormula is true.
    /// </summary>
    private void WriteCellRule(XmlTextWriter writer, CellData cell)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 15), null);
        if (cell.Operator() != 0)
        {
            WriteAttribute(writer, RecordTableEnumerator.b("", 15), ValueFormatter.ToText(cell.Operator()));
        }
        if (cell.FormulaText() != null && cell.HasFormula())
        {
            WriteFormulaElement(writer, cell.GetFormula());
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one style element: anchor, number format when present, border, and the cell format
    /// only when the font differs from the default style's.
    /// </summary>
    private void WriteStyle(XmlTextWriter writer, CellStyle6 style)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        bool isCustom = style.IsCustom();
        // Inherits is true only when the style both has a parent and is custom.
        bool inherits = style.HasParent() && style.IsCustom();
        WriteAnchor(writer, style, RecordTableEnumerator.b("", 18), isCustom, inherits, style.IsHidden());
        if (style.Format() != null)
        {
            WriteNumberFormat(writer, style);
        }
        WriteBorderStyle(writer, style.Border());
        // Comparing against the default style's font key leaves out the cell format part whenever
        // the style uses the default font.
        if (!AreEqual(sheetContext.DefaultStyle().FontKey(), style.FontKey()))
        {
            WriteCell(writer, style.CellFormat(), false, style.StyleIndex(), null);
        }
        writer.WriteEndElement();
    }

    private void WriteNumberFormat(XmlTextWriter writer, CellStyle6 style)
    {
        // Nothing is written unless the style has both a format and a format name.
        if (style.Format() == null || style.FormatName() == null)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
        if (style.FormatName() == null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
            WriteAlignment(writer, style.Alignment(), false, style.StyleIndex());
            writer.WriteElementString(RecordTableEnumerator.b("", 1), null);
            DataValidationWriter validation = DataValidationWriter.Create(style, styleTable);
            WriteWorksheet(writer, validation);
            writer.WriteEndElement();
        }
        else
        {
            string value = style.FormatValue();
            // The format value becomes a one-element array; a null value passes null instead of an
            // empty array.
            WriteListElement(writer, style.FormatName(), value == null ? null : new string[] { value });
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the default cell style element, or nothing when the sheet has none.
    /// </summary>
    private void WriteDefaultCellStyle(XmlTextWriter writer)
    {
        if (!sheetContext.HasDefaultCellStyle())
        {
            return;
        }

        CellValueWriter style = sheetContext.DefaultCellStyle();
        writer.WriteStartElement(RecordTableEnumerator.b("", 5), null);
        string alignment = ValueFormatter.ToText(style.HorizontalAlignment());
        // The length check guards the read of Flags[16]; the alignment name is only replaced for
        // Distributed alignment.
        if (style.HorizontalAlignment() == Alignment5.Distributed && style.Flags != null && style.Flags.Length > 16)
        {
            // Shifting drops the lowest bit, so Flags[16] = 5 gives 2 and picks case 2; any result
            // above 4 falls to the default case.
            switch (style.Flags[16] >> 1)
            {
                case 0:
                    alignment = RecordTableEnumerator.b("", 5);
                    break;
                case 1:
                    alignment = RecordTableEnumerator.b("", 5);
                    break;
                case 2:
                    alignment = RecordTableEnumerator.b("", 5);
                    break;
                case 3:
                    alignment = RecordTableEnumerator.b("", 5);
                    break;
                case 4:
                    alignment = RecordTableEnumerator.b("", 5);
                    break;
                default:
                    alignment = RecordTableEnumerator.b("", 5);
                    break;
            }
        }
        WriteAttribute(writer, RecordTableEnumerator.b("", 5), alignment);
        WriteRow(writer, style);

        bool isCustom = style.IsCustom();
        bool inherits = style.HasParent() && style.IsCustom();
        WriteAnchor(writer, style, RecordTableEnumerator.b("", 5), isCustom, inherits, style.IsHidden());

        // A rotation attribute is written only when the style has rotation, with one name for
        // vertical text and another otherwise.
        if (style.HasRotation)
        {
            if (style.IsVertical())
            {
                WriteAttribute(writer, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
            }
            else
            {
                WriteAttribute(writer, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
            }
        }

        WriteBorderStyle(writer, style.Border());
        if (!AreEqual(sheetContext.DefaultStyle().FontKey(), style.FontKey()))
        {
            // Unlike WriteStyle, this passes 0 as the style index.
            WriteCell(writer, style.CellFormat(), false, 0, null);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the drawing element, or nothing when the sheet has no drawing; each flag adds its
    /// attribute only when true.
    /// </summary>
    private void WriteDrawing(XmlTextWriter writer)
    {
        DrawingPart drawing = sheetContext.Drawing();
        if (drawing == null)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 0), null);
        if (drawing.IsLocked())
        {
            WriteAttribute(writer, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        }
        if (drawing.IsPrintable())
        {
            WriteAttribute(writer, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        }
        if (drawing.IsHidden())
        {
            WriteAttribute(writer, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        }
        if (drawing.IsAutoSize())
        {
            WriteAttribute(writer, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        }
        // Shape being non-null is the condition, but ShapeData is what gets written.
        if (drawing.Shape() != null)
        {
            WriteShapeData(writer, drawing.ShapeData());
        }
        if (!AreEqual(sheetContext.DefaultStyle().FontKey(), drawing.FontKey()))
        {
            WriteCell(writer, drawing.CellFormat(), false, 0, null);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Adds part and owner id attributes to the element the caller has open; read-only objects use
    /// the protected part and owner, others the editable ones.
    /// </summary>
    private void WriteObjectIds(XmlTextWriter writer, DrawingObject drawingObject)
    {
        string partId;
        string ownerId;
        if (drawingObject.IsReadOnly())
        {
            partId = ValueFormatter.ToId(sheetContext.ProtectedPart().GetHashCode());
            ownerId = ValueFormatter.ToId(sheetContext.ProtectedOwner().GetHashCode());
        }
        else
        {
            partId = ValueFormatter.ToId(sheetContext.EditablePart().GetHashCode());
            ownerId = ValueFormatter.ToId(sheetContext.EditableOwner().GetHashCode());
        }
        WriteAttribute(writer, RecordTableEnumerator.b("", 6), partId);
        WriteAttribute(writer, RecordTableEnumerator.b("", 6), ownerId);

        // A third id, from the shared part, is added only for object kinds AttributeRules marks as
        // shared.
        if (AttributeRules.IsShared(drawingObject.ObjectKind()))
        {
            string sharedId = ValueFormatter.ToId(sheetContext.SharedPart().GetHashCode());
            WriteAttribute(writer, RecordTableEnumerator.b("", 6), sharedId);
        }
    }

    /// <summary>
    /// Writes a border element: auto or fixed mode, weight and pattern, colors that depend on the
    /// pattern, an attribute for non-inherited borders, then the extension.
    /// </summary>
    private void WriteBorderStyle(XmlTextWriter writer, BorderStyle7 border)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 6), null);
        string value;
        // Auto and non-auto borders get two different value names for the same attribute.
        if (border.IsAuto())
        {
            value = RecordTableEnumerator.b("", 6);
        }
        else
        {
            value = RecordTableEnumerator.b("", 6);
        }
        WriteAttribute(writer, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), value);
        value = ValueFormatter.ToText(border.Weight());
        WriteAttribute(writer, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), value);
        value = ValueFormatter.ToText(border.Pattern());
        WriteAttribute(writer, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), value);

        // Gradients write up to two nested color elements, start then end, skipping a null color;
        // other patterns except None write a color index attribute, and None writes no color.
        if (border.Pattern() == PatternKind.Gradient)
        {
            if (border.StartColor() != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 6), null);
                WriteNode(writer, border.StartColor(), false, false);
                writer.WriteEndElement();
            }
            if (border.EndColor() != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 6), null);
                WriteNode(writer, border.EndColor(), false, false);
                writer.WriteEndElement();
            }
        }
        else if (border.Pattern() != PatternKind.None)
        {
            WriteAttribute(writer, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), ValueFormatter.ToText(border.ColorIndex()));
        }

        // The extra attribute is written only when the border is not inherited.
        if (!border.IsInherited())
        {
            WriteAttribute(writer, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        }

        WriteExtension(writer, border.Extension());
        writer.WriteEndElement();
    }
}
