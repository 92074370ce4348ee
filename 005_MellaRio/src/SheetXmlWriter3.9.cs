/*
 * Serializes cell values, records and text into nested XML elements through an XmlTextWriter.
 * WriteCellBody writes a single value and is reused by WriteRecord and WriteContainer for their
 * child values; both then pass further values to RecordWriter5.afaw before closing their own
 * element. Each method ends every element it starts, so a caller's nesting stays balanced.
 */
using System;
using System.Xml;

internal partial class SheetXmlWriter3 {
  /// <summary>
  /// asElement selects the element name and whether the text goes into a child element or an
  /// attribute. If closeOnSpecial is true, Date, String, Boolean and Error cells get only their
  /// attributes and no text. If it is false, Boolean and Error text is replaced by a fixed literal.
  /// </summary>
  private void WriteCellBody(XmlTextWriter writer, CellValue6 cell, bool asElement, bool closeOnSpecial) {
    string type = null;
    string text = null;
    if (!asElement)
      writer.WriteStartElement("writeData");
    else
      writer.WriteStartElement("val");
    // A disabled cell gets one extra attribute, written before the type attribute.
    if (!cell.IsEnabled())
      writer.WriteAttributeString("val", "val");
    type = ValueFormatter.angb(cell.Mode());
    // In attribute form, Date and String cells replace the formatted mode with a fixed literal.
    if (!asElement) {
      switch (cell.Mode()) {
        case CellKind.Date:
          type = "val";
          break;
        case CellKind.String:
          type = "val";
          break;
      }
    }
    writer.WriteAttributeString("val", type);
    text = cell.Text();
    if (closeOnSpecial) {
      if (cell.Mode() == CellKind.Date || cell.Mode() == CellKind.String || cell.Mode() == CellKind.Boolean || cell.Mode() == CellKind.Error) {
        // The early return still ends the element opened above, so nesting stays balanced.
        writer.WriteEndElement();
        return;
      }
    } else if (cell.Mode() == CellKind.Boolean || cell.Mode() == CellKind.Error) {
      text = "val";
    }
    // When Text() returns null, the element keeps only its attributes.
    if (text != null) {
      if (asElement) {
        writer.WriteStartElement("writeData");
        writer.WriteString(text);
        writer.WriteEndElement();
      } else
        writer.WriteAttributeString("val", text);
    }
    writer.WriteEndElement();
  }

  private void WriteRecord(XmlTextWriter writer, Cell3 record, bool asElement) {
    BorderInfo info = record.xuo();
    if (!asElement)
      writer.WriteStartElement("font");
    else
      writer.WriteStartElement("val");
    // The else branch also runs when asElement is true but xut() is false. In that branch, rge and
    // rgf are written only when they differ from 10 and 90. For example, rge 10 with rgf 45 writes
    // only the second attribute.
    if (record.xut() && asElement) {
      writer.WriteAttributeString("val", ValueFormatter.anhq(info.rge()));
      writer.WriteAttributeString("val", ValueFormatter.anhq(info.rgf()));
      if (info.rfv() == 0)
        writer.WriteAttributeString("val", "val");
      if (info.rfy().axzb() == BorderStyle10.Custom)
        writer.WriteAttributeString("val", "val");
      if (info.rfx() != 0)
        writer.WriteAttributeString("val", ValueFormatter.angb(info.rfx()));
      if (info.rfz().arcg() != AlignmentKind3.Custom)
        writer.WriteAttributeString("val", "val");
      if (info.rfz().arcl() == AlignmentKind3.Custom)
        writer.WriteAttributeString("val", "val");
      if (info.rfw() != 0)
        writer.WriteAttributeString("val", ValueFormatter.angb(info.rfw()));
    } else {
      if (info.rge() != 10)
        writer.WriteAttributeString("val", ValueFormatter.anhq(info.rge()));
      if (info.rgf() != 90)
        writer.WriteAttributeString("val", ValueFormatter.anhq(info.rgf()));
    }
    if (!info.rgg())
      writer.WriteAttributeString("val", "val");
    // Passing closeOnSpecial as true means Date, String, Boolean and Error children are written
    // without text.
    this.WriteCellBody(writer, info.rft(), asElement, true);
    this.WriteCellBody(writer, info.rga(), asElement, true);
    // In element form, up to four afaw children are written, depending on rfy and rfz. In
    // attribute form, only the one from rgd is written.
    if (asElement) {
      if (info.rfy().axzb() == BorderStyle10.Custom)
        RecordWriter5.afaw(writer, info.rfy().axyz(), "val");
      if (info.rfz().arcl() == 0)
        RecordWriter5.afaw(writer, info.rfz().arcj(), "val");
      if (info.rfy().axzb() == BorderStyle10.Custom && info.rfz().arcg() != AlignmentKind3.Custom)
        RecordWriter5.afaw(writer, info.rfz().arch(), "val");
      RecordWriter5.afaw(writer, info.rfs(), "val");
    } else
      RecordWriter5.afaw(writer, info.rgd(), "val");
    writer.WriteEndElement();
  }

  private void WriteContainer(XmlTextWriter writer, Cell3 record) {
    ArrayNode node = record.xty();
    writer.WriteStartElement("definedName");
    // axzi and axzk are always written. axzj is written only when axzt() is true, and the axzq
    // child is written only when axzj is non-null.
    this.WriteCellBody(writer, node.axzi, false, false);
    if (node.axzt())
      this.WriteCellBody(writer, node.axzj, false, false);
    this.WriteCellBody(writer, node.axzk, false, false);
    RecordWriter5.afaw(writer, node.axzy(), "val");
    if (node.axzj != null)
      RecordWriter5.afaw(writer, node.axzq(), "val");
    RecordWriter5.afaw(writer, node.axzz(), "val");
    writer.WriteEndElement();
  }

  private void WriteTextElement(XmlTextWriter writer, string value, bool asData) {
    if (!asData)
      writer.WriteStartElement("val");
    else
      writer.WriteStartElement("writeData");
    // NormalizeValue converts the value before it is written. In element mode it is written as the
    // element's text.
    writer.WriteString(this.NormalizeValue(value));
    writer.WriteEndElement();
  }

  /// <summary>
  /// Traces: null or "" gives "", "=" gives "", "=A1" gives "A1". Any other value is returned as is
  /// when NameValidator2.bbjk accepts it, and is otherwise wrapped in double quotes.
  /// </summary>
  private string NormalizeValue(string value) {
    if (value == null || value.Length == 0)
      return "";
    if (value[0] == '=') {
      if (value.Length == 1)
        return "";
      return value.Substring(1);
    }
    return !NameValidator2.bbjk(value) ? "\"" + value + "\"" : value;
  }

  private void WriteStringElement(XmlTextWriter writer, Cell3 record, string text) {
    // Builds three nested elements with text innermost. borderId and fontId are written as empty
    // strings.
    writer.WriteStartElement("xfs");
    writer.WriteStartElement("xf");
    writer.WriteAttributeString("borderId", "");
    writer.WriteAttributeString("fontId", "");
    writer.WriteStartElement("alignment");
    writer.WriteString(text);
    writer.WriteEndElement();
    writer.WriteEndElement();
    writer.WriteEndElement();
  }
}
