/*
 * Reads one XML element into an enabled flag, fill and effect children, and optional outline,
 * paragraph and run children, and writes that element back out. ReadElements reads the attributes
 * first. It then walks the child nodes up to this element's end tag, builds an object for each
 * recognized child name and skips the rest. Optional children can also be added later through
 * delegate pairs set up in InitializeDelegates: a creator that builds the child only once and a
 * setter that replaces it. WriteElements writes the attribute, then fill, effect and whichever
 * optional children exist, in that fixed order.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;

internal class ShapeSettingsPart : XmlElementBase
{
  public const bool DisabledDefault = false;

  /// <summary>
  /// Written out only when true; ResetState sets it back to false, matching DisabledDefault.
  /// </summary>
  private bool enabled;

  private FillElement fill;

  private EffectElement effect;

  private OutlineElement outline;

  private ParagraphElement3 paragraph;

  private HeaderFooterNode runs;

  private OutlineElement.ElementCreator outlineFactory;

  private OutlineElement.ElementAssigner outlineSetter;

  private ParagraphElement3.ParagraphCreator paragraphFactory;

  private ParagraphElement3.ParagraphAssigner paragraphSetter;

  private StyleBase3.StyleCreator runFactory;

  private StyleBase3.StyleSetter runSetter;

  protected override void ReadElements(XmlReader reader)
  {
    // Saved before the loop because LocalName changes as the reader moves through children, and
    // the loop must still recognize this element's own end tag.
    string elementName = reader.LocalName;
    ReadAttributes(reader);
    // An empty element has no children and no end tag, so calling Read here would step past it
    // into the parent's content.
    if (reader.IsEmptyElement)
    {
      return;
    }
    // Skip already leaves the reader on the next node, so after a skip the next pass must not call
    // Read, or that node would be passed over unseen.
    bool skipped = false;
    while (true)
    {
      // Read is still called at end of input even after a skip; it returns false there, which ends
      // the loop.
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
      // If a child name appears twice, the second object replaces the first, so the last
      // occurrence wins.
      if (localName == TextLineFormatCollection.b("", 1))
      {
        fill = new FillElement(reader);
      }
      else if (localName == TextLineFormatCollection.b("", 1))
      {
        effect = new EffectElement(reader);
      }
      else if (localName == TextLineFormatCollection.b("", 1))
      {
        outline = new OutlineElement(reader);
      }
      else if (localName == TextLineFormatCollection.b("", 1))
      {
        paragraph = new ParagraphElement3(reader);
      }
      else if (localName == TextLineFormatCollection.b("", 1))
      {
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
      // Attributes with this prefix are passed over before their name is checked.
      if (reader.Prefix == TextLineFormatCollection.b("", 3))
      {
        continue;
      }
      string name = ᜂ(reader);
      if (name == null)
      {
        continue;
      }
      if (name == TextLineFormatCollection.b("", 3))
      {
        // XmlConvert.ToBoolean accepts only true, false, 1 or 0, with surrounding whitespace, and
        // throws FormatException on any other value.
        enabled = XmlConvert.ToBoolean(reader.Value);
      }
    }
    // Moves the reader back from the last attribute to the element node, which ReadElements needs
    // for its IsEmptyElement check and its first Read.
    reader.MoveToElement();
  }

  public ShapeSettingsPart(XmlReader reader) : base(reader)
  {
  }

  public ShapeSettingsPart(){}

  protected override void ResetState()
  {
    enabled = false;
  }

  protected override void InitializeDelegates()
  {
    outlineFactory = new OutlineElement.ElementCreator(CreateOutline);
    outlineSetter = new OutlineElement.ElementAssigner(SetOutline);
    paragraphFactory = new ParagraphElement3.ParagraphCreator(CreateParagraph);
    paragraphSetter = new ParagraphElement3.ParagraphAssigner(SetParagraph);
    runFactory = new StyleBase3.StyleCreator(CreateRuns);
    runSetter = new StyleBase3.StyleSetter(SetRuns);
  }

  protected override void CreateDefaultElements()
  {
    // WriteElements calls fill and effect with no null check, so both must be set before writing.
    fill = new FillElement();
    effect = new EffectElement();
  }

  public override void WriteElements(string prefix, XmlWriter writer, string localName)
  {
    writer.WriteStartElement(prefix, localName, null);
    if (enabled)
    {
      // Because the attribute is written only when enabled is true, a false value is left out of
      // the output and falls back to the default.
      writer.WriteAttributeString(TextLineFormatCollection.b("", 8), enabled ? TextLineFormatCollection.b("", 8) : TextLineFormatCollection.b("", 8));
    }
    fill.WriteElements(TextLineFormatCollection.b("", 8), writer, TextLineFormatCollection.b("", 8));
    effect.WriteElements(TextLineFormatCollection.b("", 8), writer, TextLineFormatCollection.b("", 8));
    // Optional children are written only when present, after fill and effect.
    if (outline != null)
    {
      outline.WriteElements(TextLineFormatCollection.b("", 8), writer, TextLineFormatCollection.b("", 8));
    }
    if (paragraph != null)
    {
      paragraph.WriteElements(TextLineFormatCollection.b("", 8), writer, TextLineFormatCollection.b("", 8));
    }
    if (runs != null)
    {
      runs.WriteElements(TextLineFormatCollection.b("", 8), writer, TextLineFormatCollection.b("", 8));
    }
    writer.WriteEndElement();
  }

  public override OutlineElement.ElementCreator OutlineFactory
  {
    get { return outlineFactory; }
  }

  public override OutlineElement.ElementAssigner OutlineSetter
  {
    get { return outlineSetter; }
  }

  /// <summary>
  /// A second call while an outline exists throws. SetOutline replaces the outline with no such
  /// check, and it also accepts null.
  /// </summary>
  private OutlineElement CreateOutline()
  {
    if (outline != null)
    {
      throw new Exception(TextLineFormatCollection.b("", 11));
    }
    outline = new OutlineElement();
    return outline;
  }

  private void SetOutline(OutlineElement value)
  {
    outline = value;
  }

  public override ParagraphElement3.ParagraphCreator ParagraphFactory
  {
    get { return paragraphFactory; }
  }

  public override ParagraphElement3.ParagraphAssigner ParagraphSetter
  {
    get { return paragraphSetter; }
  }

  /// <summary>
  /// Same one-time rule as CreateOutline: it throws if a paragraph is already present.
  /// </summary>
  private ParagraphElement3 CreateParagraph()
  {
    if (paragraph != null)
    {
      throw new Exception(TextLineFormatCollection.b("", 17));
    }
    paragraph = new ParagraphElement3();
    return paragraph;
  }

  private void SetParagraph(ParagraphElement3 value)
  {
    paragraph = value;
  }

  public override StyleBase3.StyleCreator RunFactory
  {
    get { return runFactory; }
  }

  public override StyleBase3.StyleSetter RunSetter
  {
    get { return runSetter; }
  }

  private StyleBase3 CreateRuns()
  {
    if (runs != null)
    {
      throw new Exception(TextLineFormatCollection.b("", 18));
    }
    runs = new HeaderFooterNode();
    return runs;
  }

  private void SetRuns(StyleBase3 value)
  {
    // The cast throws InvalidCastException for a StyleBase3 of any other type; null passes through
    // and removes the runs.
    runs = (HeaderFooterNode)value;
  }

  public override bool Enabled
  {
    get { return enabled; }
    set { enabled = value; }
  }

  public override ElementContainerBase Fill
  {
    get { return fill; }
  }

  public override EffectElement Effect
  {
    get { return effect; }
  }

  public override OutlineElement Outline
  {
    get { return outline; }
  }

  public override ParagraphElement3 Paragraph
  {
    get { return paragraph; }
  }

  public override StyleBase3 Runs
  {
    get { return runs; }
  }

  public delegate void ShapeSettingsAction(ShapeSettingsPart part);
}
