/*
 * Writes one shape of a book's drawing into XML through an XmlTextWriter, choosing which elements
 * to emit from the shape's state, mode and anchor kind. WriteBody and WriteOutline are the entry
 * points: for a top-level shape they open a wrapper chosen by the context kind, write the position
 * through WriteAnchor, emit the content, add client data and close the wrapper. The content
 * writers all read the same shape, context, prefix and resolution captured by the constructor.
 * Stored fragments in the shape fill's RawData take precedence, through GetRaw and ShouldGenerate,
 * over values computed from the shape's own properties. Group shapes recurse by building a
 * ShapeXmlWriter for each child with IsChild set, so children nest inside the group without
 * wrappers of their own.
 */
using System;
using System.Drawing;

internal class ShapeXmlWriter
{
  /// <summary>
  /// Source of the anchor kind, the shape, the host book, the relation id, the hyperlink, the shape
  /// index and the IsChild flag that every writer method consults.
  /// </summary>
  private BookContext context;
  /// <summary>
  /// Attribute value written on the Relative wrapper by both WriteBody and WriteOutline; it is set
  /// once by the field initializer and never changed.
  /// </summary>
  private string primaryUri = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
  /// <summary>
  /// Horizontal resolution, read once in the constructor. ToEmu uses it for x values everywhere and
  /// also for y values in the anchor writers and in WriteAbsoluteAnchor.
  /// </summary>
  private int resolution;
  private ShapeObject shape;
  /// <summary>
  /// Prepended to the names of most content elements. The constructor picks one of two values
  /// depending on whether the context kind is Relative.
  /// </summary>
  private string prefix;
  /// <summary>
  /// Holds stored fragments for this shape; it stays null when the shape has no Fill, and then
  /// every GetRaw returns null and every ShouldGenerate returns true.
  /// </summary>
  private RawXmlStore rawData;
  /// <summary>
  /// Passed to the BookContext of each child in WriteGroup, so nested writers share the parent's
  /// record writer.
  /// </summary>
  private RecordWriter5 recordWriter;

  /// <summary>
  /// The context must not be null, and its Host.Book settings must be reachable, because the
  /// resolution is read here. Since the resolution is stored as an int, later changes to the book
  /// settings do not reach a writer that already exists.
  /// </summary>
  internal ShapeXmlWriter(BookContext context)
  {
    this.context = context;
    this.resolution = this.context.Host.Book.GetSettings().GetResolution();
    this.shape = this.context.Shape;
    this.recordWriter = context.RecordWriter;
    // The prefix depends only on whether the kind is Relative; the other three kinds and the
    // default all use the same value.
    if (this.context.Kind == ShapeKind2.Relative)
      this.prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
    else
      this.prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
    // Without this check a shape with no Fill would throw here; leaving rawData null instead makes
    // GetRaw and ShouldGenerate fall back to generating everything.
    if (context.Shape.Fill != null)
      this.rawData = context.Shape.Fill.RawData;
  }

  /// <summary>
  /// Entry point for a shape's normal output. A top-level shape gets a wrapper element, an optional
  /// alignment attribute and its anchor, then the four content writers run in a fixed order, then
  /// client data, and then the wrapper is closed. Each content writer tests the shape's state or
  /// mode and returns early when it does not apply, so the order only matters for the shapes that
  /// pass more than one test.
  /// </summary>
  internal void WriteBody(System.Xml.XmlTextWriter writer)
  {
    // Child shapes skip the wrapper and the anchor entirely; their position comes from the
    // transform, which is written inside the group.
    if (!this.context.IsChild)
    {
      switch (this.context.Kind)
      {
        case ShapeKind2.TwoCell:
          writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
          break;
        case ShapeKind2.Absolute:
          writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
          break;
        case ShapeKind2.Relative:
          writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
          // Only the Relative wrapper carries the primaryUri attribute. It has to be written now,
          // before WriteAnchor opens a child element, because XmlTextWriter accepts attributes
          // only while the start tag is still open.
          writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), this.primaryUri);
          break;
        case ShapeKind2.OneCell:
          writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
          break;
        default:
          writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
          break;
      }
      // The alignment attribute is written only for TwoCell anchors and only when the alignment is
      // not Start, so the Start value is left out of the output.
      if (this.context.Kind == ShapeKind2.TwoCell && this.shape.GetAlignment() != DirectionKind.Start)
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), ValueConverter2.FormatDirection(this.shape.GetAlignment()));
      // WriteAnchor dispatches on the same kind as the switch above, so the position elements
      // always match the wrapper that was just opened.
      this.WriteAnchor(writer);
    }
    // For a None2 state this writes a frame. A Picture writes a picture element, a Group writes
    // the group with its children, and WriteShape handles text boxes, text shapes and
    // non-primitive shapes.
    this.WriteChartFrame(writer);
    this.WritePicture(writer);
    this.WriteGroup(writer);
    this.WriteShape(writer);
    // A child stops here, because it opened no wrapper; the enclosing group element is closed by
    // WriteGroup in the parent writer.
    if (this.context.IsChild)
      return;
    // Client data has to follow the content and come before the wrapper is closed; WriteClientData
    // itself writes nothing for Relative kinds.
    this.WriteClientData(writer);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Variant of WriteBody whose content is always the element built by WriteOutlineShape, whatever
  /// the shape's state. The wrapper, alignment, anchor and client data logic is repeated unchanged,
  /// so both entry points produce the same outer structure.
  /// </summary>
  internal void WriteOutline(System.Xml.XmlTextWriter writer)
  {
    if (!this.context.IsChild)
    {
      switch (this.context.Kind)
      {
        case ShapeKind2.TwoCell:
          writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
          break;
        case ShapeKind2.Absolute:
          writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
          break;
        case ShapeKind2.Relative:
          writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
          writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), this.primaryUri);
          break;
        case ShapeKind2.OneCell:
          writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
          break;
        default:
          writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
          break;
      }
      // As in WriteBody, the attribute must be written before WriteAnchor starts any child
      // element.
      if (this.context.Kind == ShapeKind2.TwoCell && this.shape.GetAlignment() != DirectionKind.Start)
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), ValueConverter2.FormatDirection(this.shape.GetAlignment()));
      this.WriteAnchor(writer);
    }
    // Unlike WriteBody, no test on the state is made here, so pictures, groups and text shapes all
    // take the same outline path.
    this.WriteOutlineShape(writer);
    if (this.context.IsChild)
      return;
    this.WriteClientData(writer);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes nothing unless the state is Group. Otherwise it emits the group's non-visual part and
  /// its shape properties, then one full body for each child, all inside a single group element.
  /// </summary>
  private void WriteGroup(System.Xml.XmlTextWriter writer)
  {
    if (this.shape.GetState() != RecordKind2.Group)
      return;
    writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
    this.WriteGroupProperties(writer);
    this.WriteShapeProperties(writer);
    // The shape must be a DocumentView here, or the cast throws InvalidCastException. Children are
    // written in the order that GetChildren returns them.
    foreach (ShapeObject child in ((DocumentView) this.shape).GetChildren())
    {
      // Each child gets a new context built from the shared record writer and the child shape, so
      // the child's kind, relation id and index come from that constructor and not from this
      // writer.
      BookContext childContext = new BookContext(this.recordWriter, child);
      // Setting IsChild before WriteBody runs is what suppresses the child's wrapper, anchor and
      // client data; recursion goes one level deeper for each nested group.
      childContext.IsChild = true;
      new ShapeXmlWriter(childContext).WriteBody(writer);
    }
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes the group's non-visual container: the common drawing properties first, then either the
  /// stored fragment or a generated pair of nested elements.
  /// </summary>
  private void WriteGroupProperties(System.Xml.XmlTextWriter writer)
  {
    writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
    this.WriteNonVisualDrawing(writer);
    string raw = this.GetRaw(AttributeKind2.NonVisualShapeProps);
    // A stored NonVisualShapeProps fragment replaces the whole generated pair and is copied
    // verbatim with WriteRaw.
    if (raw == null)
    {
      writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
      // The attribute is written only when IsVisible returns true; otherwise the inner element is
      // left with no attributes.
      if (this.shape.IsVisible())
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
      writer.WriteEndElement();
      writer.WriteEndElement();
    }
    else
      writer.WriteRaw(raw);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes the trailing client-data element. Relative kinds get none, a stored ClientData fragment
  /// wins over generation, and otherwise an element is built from the lock and visibility flags.
  /// </summary>
  private void WriteClientData(System.Xml.XmlTextWriter writer)
  {
    if (this.context.Kind == ShapeKind2.Relative)
      return;
    string raw = this.GetRaw(AttributeKind2.ClientData);
    if (raw != null)
    {
      writer.WriteRaw(raw);
      return;
    }
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
    // Each attribute is written only for the non-default case: one when the shape is not locked,
    // the other when IsVisible2 is false, so a locked and visible shape gets a bare element.
    if (!this.shape.IsLocked())
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
    if (!this.shape.IsVisible2())
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
    writer.WriteEndElement();
  }

  /// <summary>
  /// Returns true only when a stored RawData with an enabled Config exists and the shape is either
  /// an AutoShape, a Line, or one of the nine connector modes listed. A BentConnector3 shape with
  /// no Fill, for example, returns false at the first test. The target argument is not read.
  /// </summary>
  private bool IsConnectorShape(ShapeObject target)
  {
    // The checks short-circuit from left to right, so each member is dereferenced only after the
    // one holding it has been found non-null.
    if (this.shape.Fill == null || this.shape.Fill.RawData == null || this.shape.Fill.RawData.Config == null || !this.shape.Fill.RawData.Config.Enabled)
      return false;
    // The AutoShape state returns true before the mode is read, so such a shape counts as a
    // connector whatever its mode.
    if (this.shape.GetState() == RecordKind2.AutoShape)
      return true;
    ShapeKind3 mode = this.shape.GetMode();
    if (mode == ShapeKind3.Line)
      return true;
    switch (mode)
    {
      case ShapeKind3.StraightConnector1:
      case ShapeKind3.BentConnector2:
      case ShapeKind3.BentConnector3:
      case ShapeKind3.BentConnector4:
      case ShapeKind3.BentConnector5:
      case ShapeKind3.CurvedConnector2:
      case ShapeKind3.CurvedConnector3:
      case ShapeKind3.CurvedConnector4:
      case ShapeKind3.CurvedConnector5:
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Writes the main shape element for text boxes, text shapes and non-primitive shapes. Pictures
  /// always return at once. For any other state that is not a text shape, a Group or a mode other
  /// than NotPrimitive also returns without output.
  /// </summary>
  private void WriteShape(System.Xml.XmlTextWriter writer)
  {
    RecordKind2 state = this.shape.GetState();
    if (state == RecordKind2.Picture)
      return;
    // A TextBox state, or a shape that IsTextShape accepts, skips the Group and mode tests and is
    // always written, provided it is not a Picture.
    if (state != RecordKind2.TextBox && !ValueConverter2.IsTextShape(this.shape))
    {
      if (state == RecordKind2.Group)
        return;
      if (this.shape.GetMode() != ShapeKind3.NotPrimitive)
        return;
    }
    // The result is computed once and used both to pick the element name and to leave out the text
    // body, because connectors get no text.
    bool connector = this.IsConnectorShape(this.shape);
    if (!connector)
      writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    else
      writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    // The attributes must come first, while the start tag is open; then come the non-visual
    // properties, the shape properties, the style and, for non-connectors, the text.
    this.WriteShapeAttributes(writer);
    this.WriteNonVisualProperties(writer);
    this.WriteShapeProperties(writer);
    this.WriteStyle(writer);
    if (!connector)
      this.WriteText(writer);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Builds the content used by WriteOutline: the element's attributes, the non-visual properties,
  /// the shape properties with their transform, and a fill and effects block.
  /// </summary>
  private void WriteOutlineShape(System.Xml.XmlTextWriter writer)
  {
    writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
    this.WriteShapeAttributes(writer);
    this.WriteNonVisualProperties(writer);
    this.WritePictureShapeProperties(writer);
    this.WriteFillAndEffects(writer);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes nothing when the shape has no style references. Otherwise it writes four reference
  /// children in the fixed order line, fill, effect and font, each with an index attribute and a
  /// colour written by SheetXmlWriter2.WriteColorRef.
  /// </summary>
  private void WriteStyle(System.Xml.XmlTextWriter writer)
  {
    StyleReferences styleRefs = this.shape.GetStyleRefs();
    if (styleRefs == null)
      return;
    writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
    // LineRef, FillRef, EffectRef and FontRef are dereferenced without checks, so a non-null
    // StyleReferences must have all four set. The -1 passed to WriteColorRef is the same for every
    // reference.
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), styleRefs.LineRef.Index);
    SheetXmlWriter2.WriteColorRef(writer, styleRefs.LineRef.Color, -1, this.context.Host.Book);
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), styleRefs.FillRef.Index);
    SheetXmlWriter2.WriteColorRef(writer, styleRefs.FillRef.Color, -1, this.context.Host.Book);
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), styleRefs.EffectRef.Index);
    SheetXmlWriter2.WriteColorRef(writer, styleRefs.EffectRef.Color, -1, this.context.Host.Book);
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), styleRefs.FontRef.Index);
    SheetXmlWriter2.WriteColorRef(writer, styleRefs.FontRef.Color, -1, this.context.Host.Book);
    writer.WriteEndElement();
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes the non-visual properties of a shape. The element name depends on whether
  /// IsConnectorShape holds, and the common drawing part always comes first.
  /// </summary>
  private void WriteNonVisualProperties(System.Xml.XmlTextWriter writer)
  {
    bool connector = this.IsConnectorShape(this.shape);
    if (!connector)
      writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
    else
      writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
    this.WriteNonVisualDrawing(writer);
    string raw = this.GetRaw(AttributeKind2.NonVisualShapeProps);
    // A stored NonVisualShapeProps fragment is copied verbatim in place of the generated children.
    // A connector that has no fragment gets only the drawing part.
    if (raw != null)
    {
      writer.WriteRaw(raw);
    }
    else if (!connector)
    {
      writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
      // For a TextBox state an attribute is added to the outer generated element and another to
      // the inner one. The inner element also gets its visibility attribute when IsVisible is
      // true.
      if (this.shape.GetState() == RecordKind2.TextBox)
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
      if (this.shape.IsVisible())
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
      if (this.shape.GetState() == RecordKind2.TextBox)
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
      writer.WriteEndElement();
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
  }

  /// <summary>
  /// When ShouldGenerate is false, the stored TextBody fragment is copied; if that fragment is also
  /// missing, no text element is written at all. Otherwise a text element is built from the body
  /// properties followed by the paragraph content.
  /// </summary>
  private void WriteText(System.Xml.XmlTextWriter writer)
  {
    if (!this.ShouldGenerate(AttributeKind2.TextBody))
    {
      this.WriteRaw(AttributeKind2.TextBody, writer);
      return;
    }
    writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
    this.WriteBodyProperties(writer);
    this.WriteTextBody(writer);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Wraps the fill properties and the image properties in one prefixed element; it is used only by
  /// WriteOutlineShape.
  /// </summary>
  private void WriteFillAndEffects(System.Xml.XmlTextWriter writer)
  {
    writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
    this.WriteFillProperties(writer);
    this.WriteImageProperties(writer);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes the body-properties element. Anchor and extent attributes appear only when they are not
  /// Auto, and the wrap attribute is always present. Insets appear only when FillInfo is not at its
  /// default, and layout-driven attributes only when a layout exists. An auto-fit child is added
  /// last.
  /// </summary>
  private void WriteBodyProperties(System.Xml.XmlTextWriter writer)
  {
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
    if (this.shape.GetAnchor() != AlignKind.Auto)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatAlignKind(this.shape.GetAnchor()));
    if (this.shape.GetExtent() != AlignKind.Auto)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatAlignKind(this.shape.GetExtent()));
    // The wrap value starts from a fixed default and is replaced only when a layout exists and its
    // Visible flag is false.
    string wrap = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
    TextLayout layout = this.shape.PeekProperties();
    if (layout != null && !layout.Visible)
      wrap = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), wrap);
    // GetFillInfo is used without a null check, so it must always return an object. All four
    // insets are written together or not at all.
    FillInfo insets = this.shape.GetFillInfo();
    if (!insets.IsDefault())
    {
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatNumber(insets.LeftInset()));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatNumber(insets.TopInset()));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatNumber(insets.RightInset()));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatNumber(insets.BottomInset()));
    }
    if (layout != null)
    {
      if (layout.TopLine() != FillStyle.Default)
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatFillStyle(layout.TopLine()));
      // A Top vertical alignment is left out. Other values go through FormatAlignment, and if that
      // returns null the attribute is skipped as well.
      if (layout.VerticalAlignment() != Alignment4.Top)
      {
        string anchor = ValueConverter2.FormatAlignment(layout.VerticalAlignment());
        if (anchor != null)
          writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), anchor);
      }
    }
    // WriteElementString with null content writes an empty element. It must come after every
    // attribute, because it closes the start tag of the body-properties element.
    if (insets.AutoFit())
      writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), (string) null);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes the paragraph content. A shape with no layout gets one empty element. A non-TextBox
  /// shape uses the plain writer with a style made from the layout. A TextBox builds its style from
  /// the shape itself and then chooses between runs and plain output.
  /// </summary>
  private void WriteTextBody(System.Xml.XmlTextWriter writer)
  {
    TextLayout layout = this.shape.PeekProperties();
    if (layout == null)
    {
      writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), (string) null);
      return;
    }
    if (this.shape.GetState() != RecordKind2.TextBox)
    {
      RunWriter.WritePlain(writer, LineStyle5.Create(layout, this.context.Host.Book));
      return;
    }
    // The TextBox state is relied on to mean that the shape is a TextShapeObject; any other type
    // would throw InvalidCastException.
    LineStyle5 style = LineStyle5.Create((TextShapeObject) this.shape, this.context.Host.Book);
    // Runs are written only when the layout has no text and its indent is positive; for example, a
    // null Text with Indent 2 takes WriteRuns, and a non-null Text with Indent 2 takes WritePlain.
    if (layout.Text() == null && layout.Indent() > 0)
      RunWriter.WriteRuns(writer, style);
    else
      RunWriter.WritePlain(writer, style);
  }

  /// <summary>
  /// Builds the image properties. After an optional preset child, one element carries the
  /// brightness, colour-mode and contrast attributes, and the line, fill, shadow and recolor
  /// elements nest inside it. A file-name element follows, and then both outer elements are closed.
  /// </summary>
  private void WriteImageProperties(System.Xml.XmlTextWriter writer)
  {
    AdapterView adapter = this.shape.CreateAdapter();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
    // The preset child is written only when GetPresetName maps the adapter kind to a non-null
    // name.
    string preset = AdapterView.GetPresetName(adapter.GetKind());
    if (preset != null)
    {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), preset);
      writer.WriteEndElement();
    }
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
    // Brightness is scaled by 100 before formatting; a brightness of 0.5 is written as 50.
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatNumber(adapter.Brightness() * 100));
    if (adapter.IsGrayscale())
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
    if (adapter.IsBiLevel())
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
    if (adapter.IsWashout())
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
    // Contrast below 1 writes brightness*100*(contrast-1)/2, truncated, and above 1 writes
    // brightness*100*(contrast-1). With brightness 0.5, a contrast of 0.6 gives 50*(-0.4)/2 = -10
    // and a contrast of 1.5 gives 25. A contrast of exactly 1 writes a fixed value, and a
    // brightness of 0 gives 0 for any other contrast.
    double contrast = adapter.Contrast();
    if (contrast < 1.0)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatNumber((int) (adapter.Brightness() * 100 * (contrast - 1.0) / 2.0)));
    else if (contrast != 1.0)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatNumber((int) (adapter.Brightness() * 100 * (contrast - 1.0))));
    else
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
    // WriteLine and WriteFill run while the brightness element is still open, so their elements
    // become its children.
    this.WriteLine(writer);
    this.WriteFill(writer);
    BinderView shadow = this.shape.CreateBinder();
    if (shadow.HasShadow())
    {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
      double offsetX = shadow.OffsetX();
      double offsetY = shadow.OffsetY();
      // The shadow distance is the length of the offset vector: offsets of 3 and 4 give 5, which
      // is then multiplied by AngleScale.EmuPerPoint and truncated.
      double distance = Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatNumber((int) (distance * AngleScale.EmuPerPoint)));
      double angle;
      // A zero X offset would divide by zero in the Atan branch, so the angle is set directly: 90
      // when Y is positive, otherwise -90, and that includes the case where Y is also 0.
      if (offsetX == 0.0)
      {
        angle = offsetY > 0.0 ? 90.0 : -90.0;
      }
      else
      {
        // Atan gives a result between -90 and 90 degrees, and the corrections move it into 0 to
        // 360. For (-1, 1), -45 plus 180 gives 135; for (1, -1), -45 plus 360 gives 315; for (1,
        // 1) the result stays at 45.
        angle = Math.Atan(offsetY / offsetX) / 3.1415926535897931 * 180.0;
        if (offsetX < 0.0)
          angle += 180.0;
        else if (offsetY < 0.0)
          angle += 360.0;
      }
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatNumber((int) (angle * AngleScale.AngleUnit)));
      // Each scale is written only when it differs from 1, as scale times AngleScale.PercentUnit,
      // truncated.
      double scaleX = shadow.ScaleX();
      if (scaleX != 1.0)
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatNumber((int) (scaleX * AngleScale.PercentUnit)));
      double scaleY = shadow.ScaleY();
      if (scaleY != 1.0)
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatNumber((int) (scaleY * AngleScale.PercentUnit)));
      // The skew value is treated as a slope and turned into degrees through Atan before scaling
      // by AngleUnit: a skew of 1 gives 45 degrees.
      double skew = shadow.Skew();
      if (skew != 0.0)
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatNumber((int) (Math.Atan(skew) / 3.1415926535897931 * 180.0 * AngleScale.AngleUnit)));
      double originX = shadow.OriginX();
      double originY = shadow.OriginY();
      string alignment;
      // The signs of the origin's X and Y pick one of nine values: each axis counts as positive,
      // negative or zero, and the three-way tests cover every combination.
      if (originX > 0.0)
      {
        if (originY > 0.0)
          alignment = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        else if (originY != 0.0)
          alignment = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        else
          alignment = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
      }
      else if (originX != 0.0)
      {
        if (originY > 0.0)
          alignment = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        else if (originY != 0.0)
          alignment = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        else
          alignment = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
      }
      else
      {
        if (originY > 0.0)
          alignment = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        else if (originY != 0.0)
          alignment = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        else
          alignment = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
      }
      // The alignment attribute is left out when the chosen value is an empty string.
      if (alignment != "")
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), alignment);
      // The colour element holds the formatted shadow colour and a nested element whose value is
      // the opacity times PercentUnit, truncated. The four closes that follow unwind, in order,
      // the opacity, colour, inner shadow and outer shadow elements.
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatShadowColor(shadow.GetColor()));
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatNumber((int) (shadow.Opacity() * AngleScale.PercentUnit)));
      writer.WriteEndElement();
      writer.WriteEndElement();
      writer.WriteEndElement();
      writer.WriteEndElement();
    }
    // When a recolor value exists, it is written to two sibling elements, each carrying the same
    // string.
    if (adapter.GetRecolor() != null)
    {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), adapter.GetRecolor());
      writer.WriteEndElement();
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), adapter.GetRecolor());
      writer.WriteEndElement();
    }
    // Closes the element that carries the brightness attribute, so that the file-name element
    // becomes its sibling and not its child.
    writer.WriteEndElement();
    // GetFileName must not return null, because Replace is called on it; every occurrence of a
    // fixed substring is removed before the name is written as element text.
    writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), adapter.GetFileName().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ""));
    writer.WriteEndElement();
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes fill-related properties: an element with two fixed attributes, optional insets, an
  /// optional auto-fit child, the preset geometry with its adjustment values and, when the shape
  /// has a 3D scene, the scene and extrusion elements.
  /// </summary>
  private void WriteFillProperties(System.Xml.XmlTextWriter writer)
  {
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
    FillInfo insets = this.shape.GetFillInfo();
    // Same inset logic as in WriteBodyProperties: all four values are written together, and only
    // when FillInfo is not at its default.
    if (!insets.IsDefault())
    {
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ValueConverter2.FormatNumber(insets.LeftInset()));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ValueConverter2.FormatNumber(insets.TopInset()));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ValueConverter2.FormatNumber(insets.RightInset()));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ValueConverter2.FormatNumber(insets.BottomInset()));
    }
    if (insets.AutoFit())
      writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), (string) null);
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ValueConverter2.FormatPreset(this.shape.GetMode()));
    ShapeGroup adjustments = this.shape.GetShapeGroup();
    int count = adjustments.GetCount();
    // The adjustment list is written only when GetCount is positive. The loop then tests the ten
    // ids 327 to 336 in order and writes one entry for each id present, so ids outside that range
    // are counted but never written.
    if (count > 0)
    {
      int number = 1;
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
      for (int id = 327; id <= 336; ++id)
      {
        if (!adjustments.Contains(id))
          continue;
        int value = adjustments.GetValue(id);
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        // With a single adjustment the entry gets a fixed name. With several, the name is a fixed
        // prefix followed by a running number that rises only for ids actually written: if only
        // 327 and 330 are present, they get numbers 1 and 2.
        if (count <= 1)
          writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        else
          writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), number));
        // Each value is rescaled by 100000/21600 and truncated: 10800 becomes 50000 and 5400
        // becomes 25000, and the result follows a fixed prefix in the attribute value.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + ValueConverter2.FormatNumber((int) (value / 21600.0 * 100000.0)));
        writer.WriteEndElement();
        ++number;
      }
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
    ShapeMeasures measures = new ShapeMeasures(this.shape);
    if (measures.HasScene())
    {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
      // The lighting value keeps its default unless one of these sign patterns matches: X, Y and Z
      // all positive; positive X with zero Y; zero X with zero Y; or negative X with negative Y,
      // split on whether Z is positive. Any other combination keeps the default.
      string lighting = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
      double lightX = measures.LightX();
      double lightY = measures.LightY();
      double lightZ = measures.LightZ();
      if (lightX > 0.0)
      {
        if (lightY > 0.0)
        {
          if (lightZ > 0.0)
            lighting = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
        }
        else if (lightY == 0.0)
          lighting = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
      }
      else if (lightX == 0.0)
      {
        if (lightY == 0.0)
          lighting = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
      }
      else if (lightY < 0.0)
      {
        if (lightZ > 0.0)
          lighting = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
        else
          lighting = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
      }
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), lighting);
      // The rotation child is written only when at least one rotation is nonzero.
      if (measures.RotationX() != 0.0 || measures.RotationY() != 0.0)
      {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        double rotationX = measures.RotationX();
        // A positive X rotation is mirrored to 360 minus its value, so 30 becomes 330, while a
        // negative one is kept as it is; a negative Y rotation is shifted up by 360, so -30
        // becomes 330.
        if (rotationX > 0.0)
          rotationX = 360.0 - rotationX;
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ValueConverter2.FormatNumber((int) (rotationX * AngleScale.AngleUnit)));
        double rotationY = measures.RotationY();
        if (rotationY < 0.0)
          rotationY += 360.0;
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ValueConverter2.FormatNumber((int) (rotationY * AngleScale.AngleUnit)));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
      // The camera value has a default that is replaced only when IsPerspective returns false.
      string camera = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
      if (!measures.IsPerspective())
        camera = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), camera);
      // The direction comes from the signs of the bevel width and height. Width and height both
      // positive give one value, zero width with positive height another, zero width with negative
      // height a third, and every other case keeps the default.
      string direction = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
      int bevelWidth = measures.BevelWidth();
      int bevelHeight = measures.BevelHeight();
      if (bevelWidth > 0)
      {
        if (bevelHeight > 0)
          direction = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
      }
      else if (bevelWidth == 0)
      {
        if (bevelHeight > 0)
          direction = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
        else if (bevelHeight < 0)
          direction = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
      }
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), direction);
      writer.WriteEndElement();
      writer.WriteEndElement();
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
      // The depth is converted with EmuPerPoint and truncated, and then 27000 is subtracted: if
      // the product is 30000, the value written is 3000.
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ValueConverter2.FormatNumber((int) (measures.Depth() * AngleScale.EmuPerPoint) - 27000));
      string material;
      if (measures.IsMatte())
        material = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
      else
        material = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), material);
      Color extrusionColor = measures.ExtrusionColor();
      // Color.IsEmpty is true only for Color.Empty, so any colour that was set, black included,
      // produces the nested extrusion colour elements.
      if (!extrusionColor.IsEmpty)
      {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ValueConverter2.FormatColor(extrusionColor));
        writer.WriteEndElement();
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes a picture element, only for the Picture state: its attributes, then the non-visual
  /// picture part, then the image fill, then the shape properties with transform, geometry, fill,
  /// line and effects.
  /// </summary>
  private void WritePicture(System.Xml.XmlTextWriter writer)
  {
    if (this.context.Shape.GetState() != RecordKind2.Picture)
      return;
    writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
    this.WriteShapeAttributes(writer);
    this.WritePictureNonVisual(writer);
    this.WriteBlipFill(writer);
    this.WriteShapeProperties(writer);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes the transform: optional rotation and flip attributes, an offset and an extent, plus the
  /// child offset and extent for shapes with an active target. The position is taken from the
  /// parent group's child bounds, from the margins, or from relative offsets scaled by the parent's
  /// size.
  /// </summary>
  private void WriteTransform(System.Xml.XmlTextWriter writer)
  {
    bool flipHorizontal = this.shape.GetHost().GetOrientation().IsFlippedHorizontally();
    bool flipVertical = this.shape.GetHost().GetOrientation().IsFlippedVertically();
    // A None2 state, which is the chart frame path, gets the prefixed element name; every other
    // state uses the name without the prefix.
    if (this.shape.GetState() != RecordKind2.None2)
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
    else
      writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
    if (this.shape.GetRotationAngle() != 0.0)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), ValueConverter2.FormatNumber((int) (this.shape.GetRotationAngle() * 60000.0)));
    if (flipVertical)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
    if (flipHorizontal)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
    // Vertical values here use the book's vertical resolution, while horizontal values use the
    // resolution captured in the constructor.
    int verticalResolution = this.context.Host.Book.GetSettings().GetVerticalResolution();
    int left = 0;
    int top = 0;
    int width = 0;
    int height = 0;
    // For a shape inside an active parent, host bounds are scaled by the parent's child-bounds
    // size divided by 4000 and then shifted by the child-bounds origin. With X=100, Width=8000 and
    // Left=2000: 2000*2 + 0.5 truncates to 4000, and adding 100 gives 4100. Adding 0.5 before the
    // int cast rounds half up for positive values.
    if (this.shape.ParentIsActive())
    {
      CellRange3 bounds = this.shape.GetHost().GetBounds();
      DocumentView parent = (DocumentView) this.shape.GetTag();
      left = (int) (bounds.Left() * (parent.GetChildBounds().Width / 4000.0) + 0.5) + parent.GetChildBounds().X;
      top = (int) (bounds.Top() * (parent.GetChildBounds().Height / 4000.0) + 0.5) + parent.GetChildBounds().Y;
      width = (int) (bounds.Width() * (parent.GetChildBounds().Width / 4000.0) + 0.5);
      height = (int) (bounds.Height() * (parent.GetChildBounds().Height / 4000.0) + 0.5);
    }
    else
    {
      // Non-Relative shapes take their left and top from the margins read here, converted with the
      // horizontal and the vertical resolution respectively.
      if (this.context.Kind != ShapeKind2.Relative)
      {
        left = ValueConverter2.ToEmu(this.shape.ReadFooterMargin(), this.resolution);
        top = ValueConverter2.ToEmu(this.shape.ReadHeaderMargin(), verticalResolution);
      }
      else
      {
        int offsetLeft;
        int offsetTop;
        int offsetRight;
        int offsetBottom;
        this.shape.GetAnchorOffsets(out offsetLeft, out offsetTop, out offsetRight, out offsetBottom);
        // Relative offsets are divided by 4000, capped at 1 and multiplied by the parent's size:
        // an offset of 1000 with a parent width of 800 gives 0.25*800 = 200 before conversion. An
        // offset above 4000 clamps to the parent's full size.
        double scaleX = Math.Min(1.0, offsetLeft / 4000.0);
        double scaleY = Math.Min(1.0, offsetTop / 4000.0);
        double scaledLeft = scaleX * this.context.Parent.GetShape().GetWidth();
        left = ValueConverter2.ToEmu((int) scaledLeft, this.resolution);
        double scaledTop = scaleY * this.context.Parent.GetShape().GetHeight();
        top = ValueConverter2.ToEmu((int) scaledTop, verticalResolution);
      }
      width = ValueConverter2.ToEmu(this.shape.GetWidth(), this.resolution);
      // Negative converted sizes are raised to 0, so the extent never holds a negative width or
      // height. Offsets are not clamped in the same way.
      if (width < 0)
        width = 0;
      height = ValueConverter2.ToEmu(this.shape.GetHeight(), verticalResolution);
      if (height < 0)
        height = 0;
    }
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), ValueConverter2.FormatNumber(left));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), ValueConverter2.FormatNumber(top));
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), ValueConverter2.FormatNumber(width));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), ValueConverter2.FormatNumber(height));
    writer.WriteEndElement();
    // Shapes with an active target, which are groups with children, also write their own child
    // bounds as a child offset and extent. The shape must be a DocumentView for the cast.
    if (this.shape.HasActiveTarget())
    {
      BorderStyle childBounds = ((DocumentView) this.shape).GetChildBounds();
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), ValueConverter2.FormatNumber(childBounds.X));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), ValueConverter2.FormatNumber(childBounds.Y));
      writer.WriteEndElement();
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), ValueConverter2.FormatNumber(childBounds.Width));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), ValueConverter2.FormatNumber(childBounds.Height));
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes one point element whose x and y attributes are formatted as integers; used by every
  /// path command in WriteGeometry.
  /// </summary>
  private void WritePoint(System.Xml.XmlTextWriter writer, int x, int y)
  {
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), ValueConverter2.FormatNumber(x));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), ValueConverter2.FormatNumber(y));
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes the geometry: a preset element with its guide list when the mode is anything other than
  /// NotPrimitive, and otherwise a custom path list built from the shape format's items and their
  /// segments.
  /// </summary>
  private void WriteGeometry(System.Xml.XmlTextWriter writer)
  {
    if (this.shape.GetMode() != ShapeKind3.NotPrimitive)
    {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
      ElementType elementType = ValueConverter2.ToElementType(this.shape.GetMode());
      // A mode that ToElementType cannot map is written under a fixed fallback name instead of a
      // formatted element type.
      if (elementType == ElementType.Unmapped)
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
      else
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatElementType(elementType));
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
      // Guides without a name or a formula are skipped inside WriteGuide, so the guide list can
      // come out empty.
      foreach (ChildEntry guide in this.shape.GetShapeGroup().GetGuides())
        this.WriteGuide(writer, guide);
      writer.WriteEndElement();
      writer.WriteEndElement();
      return;
    }
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
    NodeInfo format = this.shape.GetFormat();
    System.Collections.ArrayList items = format.GetItems();
    // Normalize is called after the item list has been taken and before any item is written.
    format.Normalize();
    for (int index = 0; index < items.Count; ++index)
    {
      GroupItem item = (GroupItem) items[index];
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
      // Each path element gets the extrusion attribute only when ExtrusionOk is set, a fill-mode
      // attribute only when the mode is not Normal, and a stroke attribute only when Stroked is
      // false. Width and height are always written, formatted as fractions after a cast to float.
      if (item.ExtrusionOk)
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
      if (item.FillMode != PathCommand.Normal)
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ErrorConverter.FormatFillMode(item.FillMode));
      if (!item.Stroked)
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatFraction((float) item.Width));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatFraction((float) item.Height));
      for (int segmentIndex = 0; segmentIndex < item.GetSegments().Count; ++segmentIndex)
      {
        PathPoints segment = (PathPoints) item.GetSegments()[segmentIndex];
        // LineTo writes only the point at index 1, so its point list must hold at least two
        // entries, and CubicTo needs four, since it reads indexes 1 to 3. MoveTo uses index 0,
        // Close writes an empty element, and any other kind writes nothing.
        switch (segment.GetKind())
        {
          case PathKind.LineTo:
          {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
            Point point = (Point) segment.GetPoints()[1];
            this.WritePoint(writer, point.X, point.Y);
            writer.WriteEndElement();
            break;
          }
          case PathKind.CubicTo:
          {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
            Point first = (Point) segment.GetPoints()[1];
            this.WritePoint(writer, first.X, first.Y);
            Point second = (Point) segment.GetPoints()[2];
            this.WritePoint(writer, second.X, second.Y);
            Point third = (Point) segment.GetPoints()[3];
            this.WritePoint(writer, third.X, third.Y);
            writer.WriteEndElement();
            break;
          }
          case PathKind.MoveTo:
          {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
            Point point = (Point) segment.GetPoints()[0];
            this.WritePoint(writer, point.X, point.Y);
            writer.WriteEndElement();
            break;
          }
          case PathKind.Close:
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
            writer.WriteEndElement();
            break;
        }
      }
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes one guide element with a name and a formula attribute; an entry missing either one is
  /// skipped entirely.
  /// </summary>
  private void WriteGuide(System.Xml.XmlTextWriter writer, ChildEntry entry)
  {
    if (entry.Name == null || entry.Formula == null)
      return;
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), entry.Name);
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), entry.Formula);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes the shape fill through SheetXmlWriter2. When the fill kind is NotSet and IsAuto is set,
  /// the shape's own fill format is first changed to a solid white fill, so the change stays on the
  /// shape after the export.
  /// </summary>
  private void WriteFill(System.Xml.XmlTextWriter writer)
  {
    if (this.shape.GetFillFormat().GetKind() == AlignmentKind.NotSet && this.shape.GetFillFormat().IsAuto)
    {
      this.shape.GetFillFormat().SetKind(AlignmentKind.Solid);
      this.shape.GetFillFormat().GetForeground().SetColor(Color.White);
    }
    SheetXmlWriter2 fillWriter = new SheetXmlWriter2(this.context);
    fillWriter.WriteRows(writer, this.shape.GetFillFormat());
  }

  /// <summary>
  /// Writes the shape-properties element. The element name depends on HasActiveTarget. An optional
  /// stored BlackWhiteMode attribute comes first, then the transform, the geometry and line for
  /// shapes without an active target, the fill, and the stored effect fragments.
  /// </summary>
  private void WriteShapeProperties(System.Xml.XmlTextWriter writer)
  {
    if (!this.shape.HasActiveTarget())
      writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    else
      writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    string mode = this.GetRaw(AttributeKind2.BlackWhiteMode);
    // The mode attribute has to be written before WriteTransform opens a child element, or
    // XmlTextWriter throws because the start tag would already be closed.
    if (mode != null)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), mode);
    this.WriteTransform(writer);
    // Shapes with an active target, which are groups, skip geometry and line but still get a fill
    // and the effect fragments.
    if (!this.shape.HasActiveTarget())
      this.WriteGeometry(writer);
    this.WriteFill(writer);
    if (!this.shape.HasActiveTarget())
      this.WriteLine(writer);
    this.WriteRawEffects(writer);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Shape properties for the outline path: the transform, then an element with one fixed
  /// attribute, then an empty element. No geometry, fill or line is generated here.
  /// </summary>
  private void WritePictureShapeProperties(System.Xml.XmlTextWriter writer)
  {
    if (this.shape.HasActiveTarget())
      writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
    else
      writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
    this.WriteTransform(writer);
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), (string) null);
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
    writer.WriteEndElement();
    writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), (string) null);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Copies stored effect fragments in a fixed order. An EffectDag fragment is used only when there
  /// is no EffectList fragment; the scene, shape-3D and extension fragments follow, each only if it
  /// is stored.
  /// </summary>
  private void WriteRawEffects(System.Xml.XmlTextWriter writer)
  {
    if (!this.WriteRaw(AttributeKind2.EffectList, writer))
      this.WriteRaw(AttributeKind2.EffectDag, writer);
    this.WriteRaw(AttributeKind2.Scene3D, writer);
    this.WriteRaw(AttributeKind2.Shape3D, writer);
    this.WriteRaw(AttributeKind2.ShapeExtensions, writer);
  }

  /// <summary>
  /// Copies the stored fragment for the given kind verbatim and returns whether one existed, which
  /// lets callers chain fallbacks.
  /// </summary>
  private bool WriteRaw(AttributeKind2 kind, System.Xml.XmlTextWriter writer)
  {
    string raw = this.GetRaw(kind);
    if (raw == null)
      return false;
    writer.WriteRaw(raw);
    return true;
  }

  /// <summary>
  /// Writes the line attributes. Width and compound start from the stored value and are replaced by
  /// computed values from the line format when ShouldGenerate allows. Cap and alignment come only
  /// from stored values, and each attribute is left out when its value is null.
  /// </summary>
  private void WriteLineAttributes(System.Xml.XmlTextWriter writer)
  {
    string width = this.GetRaw(AttributeKind2.LineWidth);
    // When no raw store exists, ShouldGenerate is true, so the width is always computed from
    // GetLineFormat; a stored width survives only when its flag says not to generate.
    if (this.ShouldGenerate(AttributeKind2.LineWidth))
      width = ValueConverter2.FormatNumber(ValueConverter2.ToLineWidth(this.shape.GetLineFormat().GetWidth()));
    if (width != null)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), width);
    string cap = this.GetRaw(AttributeKind2.LineCap);
    if (cap != null)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), cap);
    string compound = this.GetRaw(AttributeKind2.CompoundLine);
    if (this.ShouldGenerate(AttributeKind2.CompoundLine))
      compound = ValueConverter2.FormatCompound(this.shape.GetLineFormat().GetCompound());
    if (compound != null)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), compound);
    string alignment = this.GetRaw(AttributeKind2.PenAlignment);
    if (alignment != null)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), alignment);
  }

  /// <summary>
  /// Writes the line fill. When generation is off, the first stored fragment found among NoFill,
  /// GradientFill and SolidFill is copied. Otherwise a solid fill is built from the line colour and
  /// opacity, or a fixed fill is written for visible lines whose mode SupportsLineFill.
  /// </summary>
  private void WriteLineFill(System.Xml.XmlTextWriter writer)
  {
    if (!this.ShouldGenerate(AttributeKind2.LineSolidFill))
    {
      if (this.WriteRaw(AttributeKind2.LineNoFill, writer))
        return;
      if (this.WriteRaw(AttributeKind2.LineGradientFill, writer))
        return;
      this.WriteRaw(AttributeKind2.LineSolidFill, writer);
      return;
    }
    FlagSet lineFormat = this.shape.GetLineFormat();
    // Colour and opacity are used only when the line format holds at least one of the two
    // properties. An empty colour with an opacity of 1 writes nothing.
    if (lineFormat.HasProperty(ShapeFlag.LineColor) || lineFormat.HasProperty(ShapeFlag.LineOpacity))
    {
      Color color = lineFormat.GetColor();
      bool isEmpty = CharHelper.IsEmptyColor(color);
      double opacity = lineFormat.GetOpacity();
      if (opacity == 1.0 && isEmpty)
        return;
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
      if (!isEmpty)
      {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        // The ARGB value is turned into hex, and its first two characters are removed before it is
        // written.
        string hex = NumberFormatter2.ToHex(color.ToArgb()).Substring(2);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), hex);
      }
      if (opacity != 1.0)
      {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        // Opacity is scaled by 100000 and truncated: an opacity of 0.5 is written as 50000.
        int alpha = (int) (100000.0 * lineFormat.GetOpacity());
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), ValueConverter2.FormatNumber(alpha));
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
      writer.WriteEndElement();
    }
    else if (lineFormat.IsVisible() && ValueConverter2.SupportsLineFill(this.shape.GetMode()))
    {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
      writer.WriteEndElement();
      writer.WriteEndElement();
    }
  }

  /// <summary>
  /// Writes the dash style. When generation is off, a stored custom dash is preferred over a stored
  /// preset dash. When generating, a Solid style writes nothing and any other style writes a preset
  /// element holding the formatted dash name.
  /// </summary>
  private void WriteLineDash(System.Xml.XmlTextWriter writer)
  {
    if (!this.ShouldGenerate(AttributeKind2.LinePresetDash))
    {
      if (!this.WriteRaw(AttributeKind2.LineCustomDash, writer))
        this.WriteRaw(AttributeKind2.LinePresetDash, writer);
      return;
    }
    if (this.shape.GetLineFormat().GetDashStyle() == PaneKind.Solid)
      return;
    string dash = ValueConverter2.FormatDash(this.shape.GetLineFormat().GetDashStyle());
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), dash);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Line joins and line extensions are never generated; each of the four stored fragments is
  /// copied in turn if it exists.
  /// </summary>
  private void WriteLineJoin(System.Xml.XmlTextWriter writer)
  {
    this.WriteRaw(AttributeKind2.JoinRound, writer);
    this.WriteRaw(AttributeKind2.JoinBevel, writer);
    this.WriteRaw(AttributeKind2.JoinMiter, writer);
    this.WriteRaw(AttributeKind2.LineExtensions, writer);
  }

  /// <summary>
  /// A visible line gets attributes, fill, dash, join, head arrow and tail arrow, in that order. An
  /// invisible line gets only its attributes and an empty child element.
  /// </summary>
  private void WriteLine(System.Xml.XmlTextWriter writer)
  {
    if (this.shape.GetLineFormat().IsVisible())
    {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
      this.WriteLineAttributes(writer);
      this.WriteLineFill(writer);
      this.WriteLineDash(writer);
      this.WriteLineJoin(writer);
      this.WriteArrow(writer, true);
      this.WriteArrow(writer, false);
      writer.WriteEndElement();
    }
    else
    {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
      this.WriteLineAttributes(writer);
      writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), (string) null);
      writer.WriteEndElement();
    }
  }

  /// <summary>
  /// Writes one arrow end, the head or the tail according to the head flag. Width and length are
  /// read only when properties 466 and 467 hold values, and a None arrow type writes nothing at
  /// all.
  /// </summary>
  private void WriteArrow(System.Xml.XmlTextWriter writer, bool head)
  {
    FlagSet lineFormat = this.shape.GetLineFormat();
    object arrowType;
    object arrowWidth = null;
    object arrowLength = null;
    string suffix;
    if (head)
    {
      arrowType = lineFormat.GetHeadType();
      if (lineFormat.GetProperties().GetValue((ushort) 466) != null)
        arrowWidth = lineFormat.GetHeadWidth();
      if (lineFormat.GetProperties().GetValue((ushort) 467) != null)
        arrowLength = lineFormat.GetHeadLength();
      suffix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
    }
    else
    {
      arrowType = lineFormat.GetTailType();
      if (lineFormat.GetProperties().GetValue((ushort) 466) != null)
        arrowWidth = lineFormat.GetTailWidth();
      if (lineFormat.GetProperties().GetValue((ushort) 467) != null)
        arrowLength = lineFormat.GetTailLength();
      suffix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
    }
    // The arrow type is boxed as an object and cast back here, so the getters must return values
    // that unbox to PrintKind, or the cast throws.
    if ((PrintKind) arrowType == PrintKind.None)
      return;
    // The element name is a fixed prefix joined to the head or tail suffix chosen above.
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + suffix, (string) null);
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatArrowType((PrintKind) arrowType));
    if (arrowWidth != null)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatArrowWidth((ChartPartFlag) arrowWidth));
    if (arrowLength != null)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatArrowLength((ArrowSize) arrowLength));
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes the image fill: an image element with the relation id, an optional snapshot, copied
  /// style entries, an optional source rectangle, and for non-embedded shapes a pair of nested
  /// empty elements.
  /// </summary>
  private void WriteBlipFill(System.Xml.XmlTextWriter writer)
  {
    writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
    if (!this.context.HasRelation)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), this.context.RelationId);
    else
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), this.context.RelationId);
    if (this.context.Shape.GetStyleProxy().Snapshot != null)
      this.WriteSnapshot(writer);
    // Each style-proxy entry is cast to string and copied verbatim, in list order, into the image
    // element.
    if (this.context.Shape.GetStyleProxy().Entries != null)
    {
      for (int index = 0; index < this.context.Shape.GetStyleProxy().Entries.Count; ++index)
        writer.WriteRaw((string) this.context.Shape.GetStyleProxy().Entries[index]);
    }
    writer.WriteEndElement();
    this.WriteSourceRect(writer);
    if (!this.shape.IsEmbedded)
    {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
      writer.WriteEndElement();
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes two colour references, start and end, each with its own index taken from the
  /// style-proxy snapshot.
  /// </summary>
  private void WriteSnapshot(System.Xml.XmlTextWriter writer)
  {
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
    SheetXmlWriter2.WriteColorRef(writer, this.context.Shape.GetStyleProxy().Snapshot.Start.Color, this.context.Shape.GetStyleProxy().Snapshot.StartIndex, this.context.Host.Book);
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
    SheetXmlWriter2.WriteColorRef(writer, this.context.Shape.GetStyleProxy().Snapshot.End.Color, this.context.Shape.GetStyleProxy().Snapshot.EndIndex, this.context.Host.Book);
    writer.WriteEndElement();
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes the source rectangle only when at least one of the four proxy values is nonzero. Each
  /// positive value is multiplied by 100000 and truncated, so 0.25 becomes 25000. A negative value
  /// is never written, yet it still causes an empty element to appear.
  /// </summary>
  private void WriteSourceRect(System.Xml.XmlTextWriter writer)
  {
    CellStyleProxy proxy = this.shape.GetStyleProxy();
    double rotation = proxy.Rotation();
    double spacing = proxy.Spacing();
    double margin = proxy.Margin();
    double padding = proxy.Padding();
    if (rotation == 0.0 && spacing == 0.0 && margin == 0.0 && padding == 0.0)
      return;
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
    if (margin > 0.0)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), ValueConverter2.FormatNumber((int) (margin * 100000.0)));
    if (rotation > 0.0)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), ValueConverter2.FormatNumber((int) (rotation * 100000.0)));
    if (padding > 0.0)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), ValueConverter2.FormatNumber((int) (padding * 100000.0)));
    if (spacing > 0.0)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), ValueConverter2.FormatNumber((int) (spacing * 100000.0)));
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes the non-visual part of a picture: the common drawing properties followed by a nested
  /// element carrying one fixed attribute.
  /// </summary>
  private void WritePictureNonVisual(System.Xml.XmlTextWriter writer)
  {
    writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
    this.WriteNonVisualDrawing(writer);
    writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
    writer.WriteEndElement();
    writer.WriteEndElement();
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes the common non-visual drawing element used by every shape kind. The id comes from a
  /// stored value, or else from the shape index unless that is -1. Name, description and title are
  /// added when non-empty, a lock attribute when IsLocked2 holds, and then any hyperlink and stored
  /// fragments.
  /// </summary>
  private void WriteNonVisualDrawing(System.Xml.XmlTextWriter writer)
  {
    writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    string id = this.GetRaw(AttributeKind2.NonVisualId);
    if (id != null)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), id);
    else if (this.context.ShapeIndex != -1)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), ValueConverter2.FormatNumber(this.context.ShapeIndex));
    string name = this.shape.GetShapeName();
    // Only the name passes through EscapeText; description and title are handed to
    // WriteAttributeString unchanged.
    if (name != null && name != "")
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), ValueConverter2.EscapeText(name));
    string description = this.shape.GetDescription();
    if (description != null && description != "")
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), description);
    string title = this.shape.GetTitle();
    if (title != null && title != "")
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), title);
    if (this.shape.IsLocked2())
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    // The hyperlink child and the two stored fragments are appended after every attribute, because
    // they close the start tag.
    if (this.context.Hyperlink != null)
    {
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), this.context.Hyperlink);
      writer.WriteEndElement();
    }
    string click = this.GetRaw(AttributeKind2.HyperlinkClick);
    if (click != null)
      writer.WriteRaw(click);
    string extensions = this.GetRaw(AttributeKind2.NonVisualExtensions);
    if (extensions != null)
      writer.WriteRaw(extensions);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes a graphic frame for the None2 state: attributes, a non-visual wrapper with the drawing
  /// properties and an empty child, the transform, and then a three-level nested element whose
  /// innermost element carries a fixed attribute and the relation id.
  /// </summary>
  private void WriteChartFrame(System.Xml.XmlTextWriter writer)
  {
    if (this.context.Shape.GetState() != RecordKind2.None2)
      return;
    writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
    this.WriteShapeAttributes(writer);
    writer.WriteStartElement(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
    this.WriteNonVisualDrawing(writer);
    writer.WriteElementString(this.prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), (string) null);
    writer.WriteEndElement();
    // WriteTransform uses the prefixed element name for the None2 state, so the frame's transform
    // gets the same prefix as its siblings.
    this.WriteTransform(writer);
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), this.context.RelationId);
    writer.WriteEndElement();
    writer.WriteEndElement();
    writer.WriteEndElement();
    writer.WriteEndElement();
  }

  /// <summary>
  /// Returns null whenever there is no raw store or it has no Config; otherwise ResolveField looks
  /// up the stored value for the kind.
  /// </summary>
  private string GetRaw(AttributeKind2 kind)
  {
    return this.rawData == null || this.rawData.Config == null ? (string) null : this.rawData.ResolveField(kind);
  }

  /// <summary>
  /// Generation is the default: it is true when no store or Config exists, and otherwise it depends
  /// on the store's flag for the kind.
  /// </summary>
  private bool ShouldGenerate(AttributeKind2 kind)
  {
    return this.rawData == null || this.rawData.Config == null || this.rawData.HasFlag(kind);
  }

  /// <summary>
  /// Writes the optional attributes of a shape element from stored values and shape properties.
  /// Each must be written before any child element is started.
  /// </summary>
  private void WriteShapeAttributes(System.Xml.XmlTextWriter writer)
  {
    string macro = this.GetRaw(AttributeKind2.Macro);
    if (macro != null)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), macro);
    else if (this.shape.GetMacro() != null)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), this.shape.GetMacro());
    string published = this.GetRaw(AttributeKind2.Published);
    if (published != null)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), published);
    string locksText = this.GetRaw(AttributeKind2.LocksText);
    if (locksText != null)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), locksText);
    else if (this.shape.GetState() == RecordKind2.TextBox && !((TextShapeObject) this.shape).EnsureProperties().IsPrintable())
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
    string textLink = this.GetRaw(AttributeKind2.TextLink);
    if (textLink != null)
    {
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), textLink);
      // A stored text-link value is written, and the method returns, so the shape's Text2 value is
      // ignored in that case.
      return;
    }
    string text = this.shape.Text2();
    if (text != null)
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), text);
  }

  /// <summary>
  /// Chooses how the position is written from the context kind; any kind not listed is written as a
  /// two-cell anchor.
  /// </summary>
  private void WriteAnchor(System.Xml.XmlTextWriter writer)
  {
    switch (this.context.Kind)
    {
      case ShapeKind2.TwoCell:
        this.WriteTwoCellAnchor(writer);
        break;
      case ShapeKind2.Absolute:
        this.WriteAbsoluteAnchor(writer);
        break;
      case ShapeKind2.Relative:
        this.WriteRelativeAnchor(writer);
        break;
      case ShapeKind2.OneCell:
        this.WriteOneCellAnchor(writer);
        break;
      default:
        this.WriteTwoCellAnchor(writer);
        break;
    }
  }

  /// <summary>
  /// Writes the relative position as four fractions in two pairs, each offset divided by 4000 and
  /// capped at 1: 2000 gives 0.5 and 5000 gives 1. Values are capped above but not raised from
  /// below.
  /// </summary>
  private void WriteRelativeAnchor(System.Xml.XmlTextWriter writer)
  {
    int offsetLeft;
    int offsetTop;
    int offsetRight;
    int offsetBottom;
    this.shape.GetAnchorOffsets(out offsetLeft, out offsetTop, out offsetRight, out offsetBottom);
    double fromX = Math.Min(1.0, offsetLeft / 4000.0);
    double fromY = Math.Min(1.0, offsetTop / 4000.0);
    double toX = Math.Min(1.0, offsetRight / 4000.0);
    double toY = Math.Min(1.0, offsetBottom / 4000.0);
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    writer.WriteString(ValueConverter2.FormatFraction(fromX));
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    writer.WriteString(ValueConverter2.FormatFraction(fromY));
    writer.WriteEndElement();
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    writer.WriteString(ValueConverter2.FormatFraction(toX));
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    writer.WriteString(ValueConverter2.FormatFraction(toY));
    writer.WriteEndElement();
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes a fixed position and an extent. A width below 911 replaces both width and height with
  /// 900 and 600, whatever the original height. Both values are then converted with the horizontal
  /// resolution.
  /// </summary>
  private void WriteAbsoluteAnchor(System.Xml.XmlTextWriter writer)
  {
    int width = this.shape.GetWidth();
    int height = this.shape.GetHeight();
    if (width < 911)
    {
      width = 900;
      height = 600;
    }
    width = ValueConverter2.ToEmu(width, this.resolution);
    height = ValueConverter2.ToEmu(height, this.resolution);
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatNumber(width));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), ValueConverter2.FormatNumber(height));
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes a one-cell position as four text elements (column, its offset, row, its offset)
  /// followed by an extent. The offsets and both sizes are converted with the horizontal
  /// resolution.
  /// </summary>
  private void WriteOneCellAnchor(System.Xml.XmlTextWriter writer)
  {
    int column = this.shape.GetHorizontalEnd();
    int columnOffset = this.shape.GetColumnOffset();
    int row = this.shape.GetHorizontalStart();
    int rowOffset = this.shape.ReadRightMargin();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
    writer.WriteString(ValueConverter2.FormatNumber(column));
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
    writer.WriteString(ValueConverter2.FormatNumber(ValueConverter2.ToEmu(columnOffset, this.resolution)));
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
    writer.WriteString(ValueConverter2.FormatNumber(row));
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
    writer.WriteString(ValueConverter2.FormatNumber(ValueConverter2.ToEmu(rowOffset, this.resolution)));
    writer.WriteEndElement();
    writer.WriteEndElement();
    int width = this.shape.GetWidth();
    int height = this.shape.GetHeight();
    width = ValueConverter2.ToEmu(width, this.resolution);
    height = ValueConverter2.ToEmu(height, this.resolution);
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ValueConverter2.FormatNumber(width));
    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ValueConverter2.FormatNumber(height));
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes the from and to positions, each as four text elements holding a cell index and its
  /// converted offset. Every offset first goes through NormalizeRowOffset or NormalizeColumnOffset,
  /// with its own index passed as both start and end and 0 in between.
  /// </summary>
  private void WriteTwoCellAnchor(System.Xml.XmlTextWriter writer)
  {
    int fromColumn = this.shape.GetHorizontalEnd();
    int fromColumnOffset = this.shape.GetVerticalEnd();
    fromColumnOffset = this.shape.NormalizeRowOffset(fromColumn, 0, fromColumn, fromColumnOffset);
    int fromRow = this.shape.GetHorizontalStart();
    int fromRowOffset = this.shape.GetVerticalStart();
    fromRowOffset = this.shape.NormalizeColumnOffset(fromRow, 0, fromRow, fromRowOffset);
    int toColumn = this.shape.GetTopMargin();
    int toColumnOffset = this.shape.GetBottomMargin();
    toColumnOffset = this.shape.NormalizeRowOffset(toColumn, 0, toColumn, toColumnOffset);
    int toRow = this.shape.GetLeftMargin();
    int toRowOffset = this.shape.GetRightMargin();
    toRowOffset = this.shape.NormalizeColumnOffset(toRow, 0, toRow, toRowOffset);
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
    writer.WriteString(ValueConverter2.FormatNumber(fromColumn));
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
    writer.WriteString(ValueConverter2.FormatNumber(ValueConverter2.ToEmu(fromColumnOffset, this.resolution)));
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
    writer.WriteString(ValueConverter2.FormatNumber(fromRow));
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
    writer.WriteString(ValueConverter2.FormatNumber(ValueConverter2.ToEmu(fromRowOffset, this.resolution)));
    writer.WriteEndElement();
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
    writer.WriteString(ValueConverter2.FormatNumber(toColumn));
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
    writer.WriteString(ValueConverter2.FormatNumber(ValueConverter2.ToEmu(toColumnOffset, this.resolution)));
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
    writer.WriteString(ValueConverter2.FormatNumber(toRow));
    writer.WriteEndElement();
    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
    writer.WriteString(ValueConverter2.FormatNumber(ValueConverter2.ToEmu(toRowOffset, this.resolution)));
    writer.WriteEndElement();
    writer.WriteEndElement();
  }
}
