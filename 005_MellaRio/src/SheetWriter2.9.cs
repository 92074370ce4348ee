/*
 * Writes cell structures to an XmlTextWriter as nested elements and attributes. WriteCellModel and
 * WriteFormulaRecord read their model from a CellCursor, hand each value part to WriteCellData,
 * and then add colour children through StyleSheetWriter.WriteColorElement. Every writing method
 * closes each element it opens before returning, so callers keep their nesting depth.
 * WriteFormulaText passes its formula through NormalizeFormula before writing it.
 */
using System;
using System.Xml;

internal partial class SheetWriter2
{
  private void WriteCellData(XmlTextWriter writer, CellData data, bool asElements, bool skipEmpty)
  {
    // asElements chooses the element name here, and below it decides whether the text goes into a
    // child element or into an attribute.
    if (asElements)
      writer.WriteStartElement("");
    else
      writer.WriteStartElement("");
    if (!data.jzp())
      writer.WriteAttributeString("", "");
    string value = ValueFormatter.amep(data.jzo());
    // In attribute mode only, Boolean and Error tokens replace the formatted token value with
    // fixed literals.
    if (!asElements)
    {
      switch (data.jzo())
      {
        case ReaderToken.Boolean:
          value = "";
          break;
        case ReaderToken.Error:
          value = "";
          break;
      }
    }
    writer.WriteAttributeString("", value);
    string text = data.jzk();
    // With skipEmpty, Boolean, Error, Null and Empty tokens close the element after the value
    // attribute, so no text part is written. Without it, Null and Empty get non-null literal text,
    // so a text part is still written.
    if (skipEmpty)
    {
      if (data.jzo() == ReaderToken.Boolean || data.jzo() == ReaderToken.Error || data.jzo() == ReaderToken.Null || data.jzo() == ReaderToken.Empty)
      {
        writer.WriteEndElement();
        return;
      }
    }
    else if (data.jzo() == ReaderToken.Null || data.jzo() == ReaderToken.Empty)
    {
      text = "";
    }
    // A null text from jzk() writes no text part, and the element is closed with only its
    // attributes.
    if (text != null)
    {
      if (asElements)
      {
        writer.WriteStartElement("");
        writer.WriteString(text);
        writer.WriteEndElement();
      }
      else
        writer.WriteAttributeString("", text);
    }
    writer.WriteEndElement();
  }

  private void WriteCellModel(XmlTextWriter writer, CellCursor cursor, bool detailed)
  {
    CellModel model = cursor.xbd();
    if (detailed)
      writer.WriteStartElement("");
    else
      writer.WriteStartElement("");
    // The detailed attribute set needs both xbi() and detailed. In every other case, which
    // includes detailed with xbi() false, qyd and qye are written only when they are not 10 and
    // 90.
    if (cursor.xbi() && detailed)
    {
      writer.WriteAttributeString("", ValueFormatter.amge(model.qyd()));
      writer.WriteAttributeString("", ValueFormatter.amge(model.qye()));
      if (model.qxw() == 0)
        writer.WriteAttributeString("", "");
      if (model.qxy().awsm() == FontStyle2.Custom)
        writer.WriteAttributeString("", "");
      if (model.qxx() != 0)
        writer.WriteAttributeString("", ValueFormatter.amep(model.qxx()));
      if (model.qxz().apxl() != AlignmentKind2.Custom)
        writer.WriteAttributeString("", "");
      if (model.qxz().apxm() == AlignmentKind2.Custom)
        writer.WriteAttributeString("", "");
      if (model.qxv() != 0)
        writer.WriteAttributeString("", ValueFormatter.amep(model.qxv()));
    }
    else
    {
      if (model.qyd() != 10)
        writer.WriteAttributeString("", ValueFormatter.amge(model.qyd()));
      if (model.qye() != 90)
        writer.WriteAttributeString("", ValueFormatter.amge(model.qye()));
    }
    if (!model.qyf())
      writer.WriteAttributeString("", "");
    // Both values use skipEmpty true, so Boolean, Error, Null and Empty values produce an element
    // that has only its value attribute.
    this.WriteCellData(writer, model.qxt(), detailed, true);
    this.WriteCellData(writer, model.qya(), detailed, true);
    // Colour children follow the cell data children, so they appear after them in the output.
    if (detailed)
    {
      if (model.qxy().awsm() == FontStyle2.Custom)
        StyleSheetWriter.WriteColorElement(writer, model.qxy().awsl(), "");
      if (model.qxz().apxm() == 0)
        StyleSheetWriter.WriteColorElement(writer, model.qxz().apxn(), "");
      if (model.qxy().awsm() == FontStyle2.Custom && model.qxz().apxl() != AlignmentKind2.Custom)
        StyleSheetWriter.WriteColorElement(writer, model.qxz().apxj(), "");
      StyleSheetWriter.WriteColorElement(writer, model.qxs(), "");
    }
    else
      StyleSheetWriter.WriteColorElement(writer, model.qyc(), "");
    writer.WriteEndElement();
  }

  private void WriteFormulaRecord(XmlTextWriter writer, CellCursor cursor)
  {
    FormulaRecord4 record = cursor.xbe();
    writer.WriteStartElement("");
    // All parts use attribute mode with skipEmpty false. awsu is written only when awtb() is true,
    // and its colour element is written only when awsu is non-null.
    this.WriteCellData(writer, record.awst, false, false);
    if (record.awtb())
      this.WriteCellData(writer, record.awsu, false, false);
    this.WriteCellData(writer, record.awsv, false, false);
    StyleSheetWriter.WriteColorElement(writer, record.awtj(), "");
    if (record.awsu != null)
      StyleSheetWriter.WriteColorElement(writer, record.awtk(), "");
    StyleSheetWriter.WriteColorElement(writer, record.awti(), "");
    writer.WriteEndElement();
  }

  private void WriteFormulaText(XmlTextWriter writer, string formula, bool alternate)
  {
    if (alternate)
      writer.WriteStartElement("");
    else
      writer.WriteStartElement("");
    writer.WriteString(this.NormalizeFormula(formula));
    writer.WriteEndElement();
  }

  /// <summary>
  /// Returns the formula without a leading '='; for example "=SUM(1)" becomes "SUM(1)". Null, empty
  /// and a lone "=" return literals. Other input is returned unchanged when RangeHelper.babt
  /// accepts it, and is otherwise wrapped between two literals.
  /// </summary>
  private string NormalizeFormula(string formula)
  {
    if (formula == null)
      return "";
    if (formula.Length == 0)
      return "";
    if (formula[0] == '=')
    {
      if (formula.Length == 1)
        return "";
      return formula.Substring(1);
    }
    if (RangeHelper.babt(formula))
      return formula;
    return "" + formula + "";
  }

  /// <summary>
  /// Writes three nested elements with the text in the innermost one and two attributes on the
  /// middle one, then closes all three in reverse order.
  /// </summary>
  private void WriteTextBlock(XmlTextWriter writer, CellCursor cursor, string text)
  {
    writer.WriteStartElement("");
    writer.WriteStartElement("");
    writer.WriteAttributeString("", "");
    writer.WriteAttributeString("", "");
    writer.WriteStartElement("");
    writer.WriteString(text);
    writer.WriteEndElement();
    writer.WriteEndElement();
    writer.WriteEndElement();
  }
}
