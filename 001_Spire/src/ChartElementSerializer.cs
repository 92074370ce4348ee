internal abstract partial class ChartElementSerializer {
    /// <summary>
    /// Each optional child is looked up by name in this element's namespace. Its part object is
    /// created and filled only when that child exists, so a missing child leaves its field null.
    /// The element passed in is the one that holds these children, not their parent.
    /// </summary>
    internal void ReadCommon(ElementNode element) {
        if(element.dcg(FrameRef.asbe, element.NamespaceURI) != null) {FrameRefPart = new FrameRef();FrameRefPart.asbf(element);}
        if(element.dcg(AxisPositionSerializer.ayeg, element.NamespaceURI) != null) {AxisPosition = new AxisPositionSerializer();AxisPosition.ReadAxisPosition(element);}
        if(element.dcg(OffsetSerializer2.adig, element.NamespaceURI) != null) {Offset = new OffsetSerializer2();Offset.ReadOffset(element);}
        if(element.dcg(FlagSerializer2.aydy, element.NamespaceURI) != null) {Flag = new FlagSerializer2();Flag.ReadFlag(element);}
        if(element.dcg(spr7438.ppd, element.NamespaceURI) != null) {LayoutPart = new spr7438();LayoutPart.ppe(element);}
        if(element.dcg(spr6291.fqx, element.NamespaceURI) != null) {StylePart = new spr6291();StylePart.fqz(element);}
        if(element.dcg(ObjectElement.bbfo, element.NamespaceURI) != null) {Item = new ObjectElement();Item.ReadItem(element);}
        if(element.dcg(spr9562.rrz, element.NamespaceURI) != null) {FormatPart = new spr9562();FormatPart.rsb(element);}
        if(element.dcg(ReferenceSerializer.adhd, element.NamespaceURI) != null) {Reference = new ReferenceSerializer();Reference.ReadReference(element);}
        if(element.dcg(spr11120.pos, element.NamespaceURI) != null) {TitlePart = new spr11120();TitlePart.pot(element);}
        // Unlike the other children, this one is not parsed by a serializer: the node that dcg
        // returns is cast and stored as-is. It is assigned without the presence check the other
        // children use.
        ColorMode = (ColorModeSettings)element.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), element.NamespaceURI);
        if(element.dcg(spr9612.aeun, element.NamespaceURI) != null) {GridPart = new spr9612();GridPart.aeup(element);}
        if(element.dcg(ShapeSerializer.adgl, element.NamespaceURI) != null) {Shape = new ShapeSerializer();Shape.ReadShape(element);}
        // The writer is built with a null slide and given the element, the child name and the
        // namespace directly.
        if(element.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), element.NamespaceURI) != null) {SlideWriter = new ActiveSlideWriter((Spire.Presentation.IActiveSlide)null);SlideWriter.atoe(element, Spire.Presentation.Collections.TextLineFormatCollection.b("", 3),element.NamespaceURI);}
        if(element.dcg(spr9407.avwr, element.NamespaceURI) != null) {ExtensionPart = new spr9407();ExtensionPart.avwt(element);}
        if(element.dcg(FloatValueSerializer.FloatElementName, element.NamespaceURI) != null) {FloatValue = new FloatValueSerializer();FloatValue.ReadFloatValue(element);}
    }
    /// <summary>
    /// Writes each non-null part into element in the fixed order below, which differs from the
    /// order ReadCommon checks them, so output order does not depend on input order. A part that
    /// was never read or assigned is skipped and produces nothing.
    /// </summary>
    internal void WriteCommon(ElementNode element) {
        if(FrameRefPart != null) FrameRefPart.asbg(element);
        if(TitlePart != null) TitlePart.pou(element);
        if(Flag != null) Flag.WriteFlag(element);
        if(AxisPosition != null) AxisPosition.WriteAxisPosition(element);
        if(LayoutPart != null) LayoutPart.ppf(element);
        if(Item != null) Item.WriteItem(element);
        if(Shape != null) Shape.WriteShape(element);
        if(Reference != null) Reference.WriteReference(element);
        if(StylePart != null) StylePart.fra(element);
        if(FormatPart != null) FormatPart.rsc(element);
        if(GridPart != null) GridPart.aeuq(element);
        // The raw node captured in ReadCommon is re-attached unchanged rather than rebuilt by a
        // serializer.
        if(ColorMode != null) element.AppendChild((System.Xml.XmlNode)ColorMode);
        if(SlideWriter != null) SlideWriter.atof(element, Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), element.NamespaceURI);
        if(Offset != null) Offset.WriteOffset(element);
        if(ExtensionPart != null) ExtensionPart.avwu(element);
        if(FloatValue != null) FloatValue.WriteFloatValue(element);
    }
    /// <summary>
    /// Each field below holds one optional child and stays null until ReadCommon finds that child
    /// or a caller assigns it. Null means WriteCommon emits nothing for it.
    /// </summary>
    internal FrameRef FrameRefPart;
    internal AxisPositionSerializer AxisPosition;
    internal OffsetSerializer2 Offset;
    internal FlagSerializer2 Flag;
    internal spr7438 LayoutPart;
    internal spr6291 StylePart;
    internal ObjectElement Item;
    internal spr9562 FormatPart;
    internal ReferenceSerializer Reference;
    internal spr11120 TitlePart;
    internal spr9612 GridPart;
    internal ShapeSerializer Shape;
    internal ColorModeSettings ColorMode;
    internal ActiveSlideWriter SlideWriter;
    internal spr9407 ExtensionPart;
    internal FloatValueSerializer FloatValue;
    internal bool IsSet;
    /// <summary>
    /// Subclasses supply the element-specific read and write. FrameItemKind, for example, calls
    /// ReadCommon and WriteCommon for the shared children and then handles its own.
    /// </summary>
    internal abstract void ReadXmlContent(ElementNode element);
    internal abstract void WriteXmlContent(ElementNode element);
    protected ChartElementSerializer() {
    }
}
