/*
 * Writes a drawing object's XML from a cell container, using element and attribute names that all
 * come from RecordTableEnumerator.b. WriteDrawingObject opens one outer element and writes a child
 * element for each item that has its own attributes. It then writes the container's default
 * attributes, and the sheet data when the sheet has an extension. Each item and the defaults end
 * with WriteValueElement, which writes style flags, chart flags and the fill pattern.
 * WriteOffsetElement runs only for items that are unpositioned or anchored; for anchored items it
 * first recomputes the stored offsets.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter {
  private void WriteOffsetElement(System.Xml.XmlTextWriter writer, AttributeSet attributes, int level) {
    writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
    writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
    // For anchored attributes the offset is recomputed from current positions. The layout is
    // refreshed first when stale, so that GetLeft and GetTop are up to date. For example, left
    // 12000 and anchor left 4000 give an offset of 8000, which is written below as 2.
    if (attributes.IsAnchored()) {
      if (!attributes.IsLayoutCurrent()) {
        attributes.GetLayout().Refresh(false, false);
      }
      attributes.SetOffsetX(attributes.GetLeft() - attributes.GetAnchorLeft());
      attributes.SetOffsetY(attributes.GetTop() - attributes.GetAnchorTop());
    }
    // Offsets are divided by 4000 before formatting, so an X offset of 6000 is written as 1.5.
    WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 1), XmlHelper.Format(attributes.GetOffsetX() / 4000d));
    WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 1), XmlHelper.Format(attributes.GetOffsetY() / 4000d));
    // The two end calls close the two elements opened at the start, innermost first.
    writer.WriteEndElement();
    writer.WriteEndElement();
  }

  private void WriteDrawingObject(System.Xml.XmlTextWriter writer, CellContainer container) {
    // Containers without data produce no output at all, not even the outer element.
    if (!HasData(container)) {
      return;
    }
    TokenKind2 tokenKind = container.GetSheet().GetTokenKind();
    AttributeSet defaults = container.GetAttributes();
    writer.WriteStartElement(RecordTableEnumerator.b("", 11), null);
    if (container.GetItemSource() != null) {
      ItemCollection items = container.GetItems();
      for (int index = 0; index < items.GetCount(); index++) {
        FormulaCell cell = items.GetItem(index);
        AttributeSet attributes = cell.GetAttributes();
        // An item is skipped when it has no attributes or when the container's defaults report
        // being linked to them.
        if (attributes == null || (defaults != null && defaults.IsLinked(attributes))) {
          continue;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 11), null);
        WriteWrappedAttribute(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), XmlHelper.FormatIndex(cell.Index));
        // A hidden or undrawn item gets only its index and one marker element, and its element is
        // closed here. None of the offset, value, formula or style output below is written for it.
        if (attributes.IsHidden() || !attributes.IsDrawn()) {
          writer.WriteElementString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
          writer.WriteEndElement();
          continue;
        }
        if (!attributes.IsPositioned() || attributes.IsAnchored()) {
          WriteOffsetElement(writer, attributes, 1);
        }
        string formula = attributes.GetFormula();
        // A non-empty formula takes priority. Otherwise a value is written only when there are no
        // defaults, the style differs from the defaults, the level is non-zero, or the item is
        // linked under a FormulaCell parent.
        if (formula != null && formula.Length > 0) {
          WriteCellElement(writer, attributes);
        }
        else if (defaults == null
            || !IsSameStyle(defaults.GetStyleFormat(), attributes.GetStyleFormat())
            || attributes.GetLevel() != 0
            || (attributes.IsLinked() && attributes.GetParent() is FormulaCell)) {
          CellFormat6 format = attributes.GetFormat();
          // A format is created only when none exists and the level is non-zero. With level 0 and
          // no format, null is passed on.
          if (format == null && attributes.GetLevel() != 0) {
            format = attributes.CreateFormat();
          }
          WriteCellValue(writer, format, false, attributes.GetLevel(), attributes);
        }
        if (attributes.IsLinked()) {
          writer.WriteStartElement(RecordTableEnumerator.b("", 11), null);
          string text = FormatFormula(attributes);
          writer.WriteAttributeString(RecordTableEnumerator.b("", 11), text);
          if (attributes.IsArray()) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
          }
          writer.WriteEndElement();
        }
        // WriteCellFormula reports whether it wrote anything. If it wrote nothing and the level is
        // non-zero, an element with null content is written in its place.
        bool written = WriteCellFormula(writer, attributes.GetContainer());
        if (!written && attributes.GetLevel() != 0) {
          writer.WriteElementString(RecordTableEnumerator.b("", 11), null);
        }
        bool aligned = false;
        // When an alignment string is written, aligned becomes true and is passed on as
        // forceFlags. This makes WriteValueElement write the set style flags even for unfilled,
        // unanchored items.
        if (!attributes.IsAlignmentDefault && attributes.GetAlignment() != Alignment2.None) {
          string alignment = XmlHelper.Format(attributes.GetAlignment(), tokenKind);
          if (alignment != null) {
            aligned = true;
            WriteWrappedAttribute(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), alignment);
          }
        }
        WriteValueElement(writer, attributes, true, aligned);
        writer.WriteEndElement();
      }
    }
    // The defaults block always writes the formula text, plus one of two attribute values
    // depending on IsShared.
    if (defaults != null) {
      writer.WriteStartElement(RecordTableEnumerator.b("", 11), null);
      string text = FormatFormula(defaults);
      writer.WriteAttributeString(RecordTableEnumerator.b("", 11), text);
      if (defaults.IsShared()) {
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
      }
      else {
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
      }
      writer.WriteEndElement();
      // Unlike in the item loop, the result of WriteCellFormula is ignored here.
      WriteCellFormula(writer, defaults.GetContainer());
      if (!IsSameStyle(workbook.GetDefaultAttributes().GetFormat(), defaults.GetStyleFormat()) || defaults.GetLevel() != 0) {
        CellFormat6 format = defaults.GetFormat();
        // A non-zero level replaces any existing format with a newly created one; at level 0 the
        // existing format, possibly null, is used.
        if (defaults.GetLevel() != 0) {
          format = defaults.CreateFormat();
        }
        WriteCellValue(writer, format, false, defaults.GetLevel(), defaults);
      }
      // Only IsAlignmentDefault is checked here, not Alignment2.None. Any alignment that
      // XmlHelper.Format turns into a string is written.
      if (!defaults.IsAlignmentDefault) {
        string alignment = XmlHelper.Format(defaults.GetAlignment(), tokenKind);
        if (alignment != null) {
          WriteWrappedAttribute(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), alignment);
        }
      }
      WriteValueElement(writer, defaults, false, false);
      if (!defaults.HasDefaultLayout()) {
        WriteWrappedAttribute(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
      }
    }
    else {
      // Without defaults, a fixed wrapped attribute is written instead of the whole defaults
      // block.
      WriteWrappedAttribute(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
    }
    if (container.GetSheet().GetExtension() != null) {
      writer.WriteStartElement(RecordTableEnumerator.b("", 11), null);
      WriteSheetData(writer, container.GetSheet().GetSheetData());
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
  }

  /// <summary>
  /// Returns true as soon as any item has non-null attributes, and false for an empty collection.
  /// </summary>
  private bool HasAssignedEntry(ItemCollection items) {
    for (int index = 0; index < items.GetCount(); index++) {
      FormulaCell cell = items.GetItem(index);
      if (cell.GetAttributes() != null) {
        return true;
      }
    }
    return false;
  }

  private void WriteValueElement(System.Xml.XmlTextWriter writer, AttributeSet attributes, bool applyPattern, bool forceFlags) {
    string pattern = null;
    // A pattern is used only when one is present and non-zero. With applyPattern it also turns on
    // forceFlags, so item patterns bring their style flags along.
    if (attributes.HasPattern() && attributes.GetPattern() != 0) {
      pattern = XmlHelper.Format(attributes.GetPattern());
      if (applyPattern) {
        forceFlags = true;
      }
    }
    // Filled or anchored attributes write all five flags, each with one of two values. Otherwise,
    // with forceFlags set, only the four flags that are set are written, each with a fixed value.
    if (attributes.IsFilled || attributes.IsAnchored()) {
      WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 3), attributes.IsBold() ? RecordTableEnumerator.b("", 3) : RecordTableEnumerator.b("", 3));
      WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 3), attributes.IsItalic() ? RecordTableEnumerator.b("", 3) : RecordTableEnumerator.b("", 3));
      WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 3), attributes.IsUnderlined() ? RecordTableEnumerator.b("", 3) : RecordTableEnumerator.b("", 3));
      WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 3), attributes.IsStrikethrough() ? RecordTableEnumerator.b("", 3) : RecordTableEnumerator.b("", 3));
      WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 3), attributes.IsShadowed() ? RecordTableEnumerator.b("", 3) : RecordTableEnumerator.b("", 3));
    }
    else if (forceFlags) {
      if (attributes.IsItalic()) {
        WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
      }
      if (attributes.IsUnderlined()) {
        WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
      }
      if (attributes.IsStrikethrough()) {
        WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
      }
      if (attributes.IsShadowed()) {
        WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
      }
    }
    // Bar, line and area charts get marker and smoothing attributes. The marker value reads the
    // parent as a CellContainer, so that cast throws if the parent is of another type.
    if (ChartTypeRules.IsBarChart(attributes.GetChartType())
        || ChartTypeRules.IsLineChart(attributes.GetChartType())
        || ChartTypeRules.IsAreaChart(attributes.GetChartType())) {
      if (attributes.HasMarker()) {
        WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 3), ((CellContainer)attributes.GetParent()).IsReadOnly() ? RecordTableEnumerator.b("", 3) : RecordTableEnumerator.b("", 3));
      }
      if (attributes.IsFilled) {
        WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 3), attributes.IsSmooth() ? RecordTableEnumerator.b("", 3) : RecordTableEnumerator.b("", 3));
      }
      else if (forceFlags && attributes.IsSmooth()) {
        WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
      }
    }
    else if (attributes.IsFilled) {
      WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
    }
    else if (forceFlags) {
      WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
    }
    // The pattern element is written last, after all flag attributes.
    if (pattern != null) {
      writer.WriteElementString(RecordTableEnumerator.b("", 3), pattern);
    }
  }
}
