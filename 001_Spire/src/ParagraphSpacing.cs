/*
 * Parses one element's four number attributes and its single effect child, and writes them back
 * out. ReadAttributes scales 60000ths or thousandths (or takes a percent literal) into floats. NaN
 * marks a value as unset, so WriteXml skips it. ReadXml then walks the children: a "sizeaxis"
 * child becomes the EffectHandle and any other child is skipped.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal partial class ParagraphSpacing : ElementBase
{
  // The values its properties read and write (the attributes hold 60000ths, the last thousandths or a percentage;
  // NaN when not set) and its effect child.
  private float axdy;
  private float axdz;
  private float axea;
  private float axeb;
  private EffectHandle axec;
  protected override void ReadXml(XmlReader reader)
  {
    string elementName = reader.LocalName;
    this.ReadAttributes(reader);
    // An empty element has no children and no end tag, so reading further would run into the
    // parent's nodes.
    if (reader.IsEmptyElement)
      return;
    bool skipped = false;
    while (true)
    {
      // After Skip the reader already sits on the next node, so calling Read again here would lose
      // that sibling; at EOF Read is still called and returns false, which ends the loop.
      if (!skipped || reader.EOF)
      {
        if (!reader.Read())
          return;
      }
      // Only the end tag with the starting element's name stops the loop, so nested children are
      // consumed inside the loop body.
      if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
        return;
      skipped = false;
      if (reader.NodeType != XmlNodeType.Element)
        continue;
      if (reader.LocalName == "sizeaxis")
      {
        this.axec = new EffectHandle(reader);
      }
      else
      {
        reader.Skip();
        skipped = true;
      }
    }
  }

  private void ReadAttributes(XmlReader reader)
  {
    while (reader.MoveToNextAttribute())
    {
      // Attributes whose prefix equals the string built by b are passed over.
      if (reader.Prefix == TextLineFormatCollection.b("", 18))
        continue;
      switch (this.__nc2356069e9d1e79ca9243781(reader)) {
        case "extentCx":
          // For example "120000" gives 120000 / 60000 = 2.
          this.axdy = (float) XmlConvert.ToInt32(reader.Value) / 60000f;
          break;
        case "extentCy":
          this.axdz = (float) XmlConvert.ToInt32(reader.Value) / 60000f;
          break;
        case "chOffX":
          this.axea = (float) XmlConvert.ToInt32(reader.Value) / 60000f;
          break;
        case "sizeaxis":
          // A trailing '%' is cut off and the rest taken as is: "150%" gives 150, while "150000"
          // gives 150000 / 1000 = 150.
          if (reader.Value[reader.Value.Length - 1] == '%') {
            this.axeb = (float) XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1));
            break;
          }
          this.axeb = (float) XmlConvert.ToInt32(reader.Value) / 1000f;
          break;
      }
    }
    // This returns the reader from the attributes to the element, so ReadXml's IsEmptyElement
    // check and Read calls work on the element itself.
    reader.MoveToElement();
  }

  public ParagraphSpacing(XmlReader reader) : base(reader) {
  }

  public ParagraphSpacing() {
  }

  protected override void ResetValues() {
    this.axdy = float.NaN;
    this.axdz = float.NaN;
    this.axea = float.NaN;
    this.axeb = float.NaN;
  }

  protected override void OnReset() {
  }

  protected override void CreateChildren() {
    this.axec = new EffectHandle();
  }

  public override void WriteXml(
    string localName,
    XmlWriter writer,
    string ns) {
    writer.WriteStartElement(localName, ns, (string) null);
    if (!float.IsNaN(this.axdy))
      writer.WriteAttributeString(TextLineFormatCollection.b("", 12), XmlConvert.ToString((int) System.Math.Round((double) (this.axdy * 60000f))));
    if (!float.IsNaN(this.axdz))
      writer.WriteAttributeString(TextLineFormatCollection.b("", 12), XmlConvert.ToString((int) System.Math.Round((double) (this.axdz * 60000f))));
    if (!float.IsNaN(this.axea))
      writer.WriteAttributeString(TextLineFormatCollection.b("", 12), XmlConvert.ToString((int) System.Math.Round((double) (this.axea * 60000f))));
    if (!float.IsNaN(this.axeb))
      writer.WriteAttributeString(TextLineFormatCollection.b("", 12), XmlConvert.ToString((int) System.Math.Round((double) (this.axeb * 1000f))));
    this.axec.WriteXml(TextLineFormatCollection.b("", 12), writer, TextLineFormatCollection.b("", 12));
    writer.WriteEndElement();
  }

  public float SpaceBefore {
    get { return this.axdy; }
    set { this.axdy = value; }
  }

  public float SpaceAfter {
    get { return this.axdz; }
    set { this.axdz = value; }
  }

  public float FirstLineIndent {
    get { return this.axea; }
    set { this.axea = value; }
  }

  public float LineSpacing {
    get { return this.axeb; }
    set { this.axeb = value; }
  }

  public EffectHandle Effects {
    get { return this.axec; }
  }
}
