/*
 * Reads and writes an XML element that carries four boolean flags, each true by default, and an
 * optional run child. ReadElements reads the attributes first, then scans child nodes up to this
 * element's end tag, keeping the one recognized child and skipping all others. WriteElements
 * writes a flag attribute only when that flag is false, so default values round-trip as absent
 * attributes. The run child can also be added later through a creator that refuses to build a
 * second one, or replaced through a setter.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;

internal class TextFlagsPart : XmlElementBase2
{
  public const bool DefaultVisible = true;

  public const bool DefaultLocked = true;

  public const bool DefaultHidden = true;

  public const bool DefaultWrapped = true;

  /// <summary>
  /// Each flag starts true through ResetFlags and is changed only by a parsed attribute or its
  /// property setter.
  /// </summary>
  private bool visible;

  private bool locked;

  private bool hidden;

  private bool wrapped;

  private HeaderFooterNode runs;

  private StyleBase3.StyleCreator runFactory;

  private StyleBase3.StyleSetter runSetter;

  protected override void ReadElements(XmlReader reader)
  {
    // Kept so that the loop stops at this element's own end tag rather than a child's.
    string elementName = reader.LocalName;
    ReadAttributes(reader);
    // A self-closing element has no content, so returning here avoids reading into the parent.
    if (reader.IsEmptyElement)
    {
      return;
    }
    // After Skip the reader already sits on the next node, and this flag stops the loop from
    // calling Read again and missing that node.
    bool skipped = false;
    while (true)
    {
      if (!skipped || reader.EOF)
      {
        if (!reader.Read())
        {
          return;
        }
      }
      if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
      {
        return;
      }
      skipped = false;
      if (reader.NodeType != XmlNodeType.Element)
      {
        continue;
      }
      string localName = reader.LocalName;
      if (localName == TextLineFormatCollection.b("", 5))
      {
        // A repeated run element replaces the earlier one.
        runs = new HeaderFooterNode(reader);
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
      // Attributes carrying this prefix are ignored entirely.
      if (reader.Prefix == TextLineFormatCollection.b("", 4))
      {
        continue;
      }
      string name = ᜂ(reader);
      if (name == null)
      {
        continue;
      }
      if (name == TextLineFormatCollection.b("", 4))
      {
        // A value other than true, false, 1 or 0 makes XmlConvert.ToBoolean throw FormatException,
        // which ends the whole read.
        visible = XmlConvert.ToBoolean(reader.Value);
      }
      else if (name == TextLineFormatCollection.b("", 4))
      {
        locked = XmlConvert.ToBoolean(reader.Value);
      }
      else if (name == TextLineFormatCollection.b("", 4))
      {
        hidden = XmlConvert.ToBoolean(reader.Value);
      }
      else if (name == TextLineFormatCollection.b("", 4))
      {
        wrapped = XmlConvert.ToBoolean(reader.Value);
      }
    }
    // Puts the reader back on the element so that IsEmptyElement and the following Read work on
    // the element itself, not on an attribute.
    reader.MoveToElement();
  }

  public TextFlagsPart(XmlReader reader) : base(reader)
  {
  }

  public TextFlagsPart(){}

  protected override void ResetFlags()
  {
    visible = true;
    locked = true;
    hidden = true;
    wrapped = true;
  }

  protected override void InitializeDelegates()
  {
    runFactory = new StyleBase3.StyleCreator(CreateRuns);
    runSetter = new StyleBase3.StyleSetter(SetRuns);
  }

  protected override void Cleanup()
  {
  }

  public override void WriteElements(string prefix, XmlWriter writer, string localName)
  {
    writer.WriteStartElement(prefix, localName, null);
    // Only false flags are written. For example, with visible false and the others true, exactly
    // one attribute is emitted.
    if (!visible)
    {
      writer.WriteAttributeString(TextLineFormatCollection.b("", 8), visible ? TextLineFormatCollection.b("", 8) : TextLineFormatCollection.b("", 8));
    }
    if (!locked)
    {
      writer.WriteAttributeString(TextLineFormatCollection.b("", 8), locked ? TextLineFormatCollection.b("", 8) : TextLineFormatCollection.b("", 8));
    }
    if (!hidden)
    {
      writer.WriteAttributeString(TextLineFormatCollection.b("", 8), hidden ? TextLineFormatCollection.b("", 8) : TextLineFormatCollection.b("", 8));
    }
    if (!wrapped)
    {
      writer.WriteAttributeString(TextLineFormatCollection.b("", 8), wrapped ? TextLineFormatCollection.b("", 8) : TextLineFormatCollection.b("", 8));
    }
    // The run child is written only if it was read or created.
    if (runs != null)
    {
      runs.WriteElements(TextLineFormatCollection.b("", 8), writer, TextLineFormatCollection.b("", 8));
    }
    writer.WriteEndElement();
  }

  public StyleBase3.StyleCreator RunFactory
  {
    get { return runFactory; }
  }

  public StyleBase3.StyleSetter RunSetter
  {
    get { return runSetter; }
  }

  /// <summary>
  /// Creates the run child at most once; calling it again while one exists throws, so callers must
  /// use RunSetter to replace it.
  /// </summary>
  private StyleBase3 CreateRuns()
  {
    if (runs != null)
    {
      throw new Exception(TextLineFormatCollection.b("", 5));
    }
    runs = new HeaderFooterNode();
    return runs;
  }

  private void SetRuns(StyleBase3 value)
  {
    // Throws InvalidCastException if given any StyleBase3 that is not a HeaderFooterNode; null is
    // accepted and clears the child.
    runs = (HeaderFooterNode)value;
  }

  public bool Visible
  {
    get { return visible; }
    set { visible = value; }
  }

  public bool Locked
  {
    get { return locked; }
    set { locked = value; }
  }

  public bool Hidden
  {
    get { return hidden; }
    set { hidden = value; }
  }

  public bool Wrapped
  {
    get { return wrapped; }
    set { wrapped = value; }
  }

  public StyleBase3 Runs
  {
    get { return runs; }
  }

  public delegate void TextFlagsAction(TextFlagsPart part);

  public delegate void TextFlagsCallback(TextFlagsPart part);

  public delegate TextFlagsPart TextFlagsFactory();
}
