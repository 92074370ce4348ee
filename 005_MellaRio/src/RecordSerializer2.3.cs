/*
 * Writes one calcPr XML document from the row returned by the workbook's oku().ᜰ() chain. The
 * constructor takes the workbook from its owner. WriteXml opens a standalone document with one
 * root element, writes a child element for each row value, then closes the element and the
 * document and flushes the writer.
 */
using System.Xml;

internal partial class RecordSerializer2
{
  internal RecordSerializer2(sprᾗ owner)
  {
    this.workbook = owner.SourceWorkbook;
    this.owner = owner;
  }

  internal void WriteXml(XmlTextWriter xmlTextWriter)
  {
    xmlTextWriter.WriteStartDocument(true);
    xmlTextWriter.WriteStartElement("calcPr");
    xmlTextWriter.WriteAttributeString("xmlns", "calcPr");
    xmlTextWriter.WriteAttributeString("xmlns:r", "calcPr", null, "calcPr");
    RecordRow row = this.workbook.oku().ᜰ();
    xmlTextWriter.WriteElementString("calcPr", row.ᜐ());
    xmlTextWriter.WriteElementString("calcPr", ValueConverter2.ᜅ(row.ᜆ()));
    xmlTextWriter.WriteElementString("calcPr", row.ᜋ());
    xmlTextWriter.WriteElementString("calcPr", row.xix());
    xmlTextWriter.WriteElementString("calcPr", row.xiu());
    // These counts are written only when positive, so a zero or negative value leaves its element
    // out.
    if (row.ᜃ() > 0)
      xmlTextWriter.WriteElementString("calcPr", ValueConverter2.ᜅ(row.ᜃ()));
    if (row.ᜈ() > 0)
      xmlTextWriter.WriteElementString("calcPr", ValueConverter2.ᜅ(row.ᜈ()));
    if (row.ᜑ() > 0)
      xmlTextWriter.WriteElementString("calcPr", ValueConverter2.ᜅ(row.ᜑ()));
    if (row.xiw() > 0)
      xmlTextWriter.WriteElementString("calcPr", ValueConverter2.ᜅ(row.xiw()));
    if (row.xiy() > 0)
      xmlTextWriter.WriteElementString("calcPr", ValueConverter2.ᜅ(row.xiy()));
    // Scaled by 60 and truncated to int before conversion, so 1.5 becomes 90 and 0.01 becomes 0.
    if (row.ᜅ() > 0.0)
      xmlTextWriter.WriteElementString("calcPr", ValueConverter2.ᜅ((int)(row.ᜅ() * 60.0)));
    if (row.ᜀ() > 0)
      xmlTextWriter.WriteElementString("calcPr", ValueConverter2.ᜅ(row.ᜀ()));
    // Written only when row.ᜐ accepts this name and ᜏ returns a non-empty string.
    if (row.ᜐ("calcPr") && row.ᜏ() != "")
      xmlTextWriter.WriteElementString("calcPr", row.ᜏ());
    xmlTextWriter.WriteEndElement();
    xmlTextWriter.WriteEndDocument();
    // Flush pushes the buffered output through before the caller goes on.
    xmlTextWriter.Flush();
  }

  private Workbook workbook;

  private sprᾗ owner;
}
