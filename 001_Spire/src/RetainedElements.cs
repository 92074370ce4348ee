// Reader-model elements that their callers create, read from an XmlReader and write back under the name they
// give, and whose values no caller reads: each is kept as it was read (RetainedElement). Written from their
// callers: the two constructors, and the factory/setter delegates the owning elements make for them
// (signatures as the owners' methods that the delegates wrap).
using System.Xml;

internal class LinkBlock : RetainedElement
{
    public LinkBlock()
    {
    }

    public LinkBlock(XmlReader reader)
        : base(reader)
    {
    }

    public delegate LinkBlock LinkGetter();

    public delegate void LinkSetter(LinkBlock value);
}

internal class BulletFormat : RetainedElement
{
    public BulletFormat()
    {
    }

    public BulletFormat(XmlReader reader)
        : base(reader)
    {
    }

    public delegate BulletFormat Factory();

    public delegate void Setter(BulletFormat value);
}

internal class BorderElement : RetainedElement
{
    public BorderElement()
    {
    }

    public BorderElement(XmlReader reader)
        : base(reader)
    {
    }

    public delegate void BorderAction(BorderElement value);

    public delegate BorderElement BorderFactory();
}

internal class sprᾐ : RetainedElement
{
    public sprᾐ()
    {
    }

    public sprᾐ(XmlReader reader)
        : base(reader)
    {
    }

    public delegate void StyleAssigner(sprᾐ _);

    public delegate sprᾐ StyleFactory();
}

internal class BulletSize2 : RetainedElement
{
    public BulletSize2()
    {
    }

    public BulletSize2(XmlReader reader)
        : base(reader)
    {
    }

    public delegate void ElementAssigner(BulletSize2 value);

    public delegate BulletSize2 ElementCreator();
}

internal class bqz : RetainedElement
{
    public bqz()
    {
    }

    public bqz(XmlReader reader)
        : base(reader)
    {
    }

    public delegate bqz bra();

    public delegate void brc(bqz value);
}

internal class HeadingBlock : RetainedElement
{
    public HeadingBlock()
    {
    }

    public HeadingBlock(XmlReader reader)
        : base(reader)
    {
    }

    public delegate HeadingBlock HeadingGetter();

    public delegate void HeadingSetter(HeadingBlock value);
}

internal class AnimationBehavior : RetainedElement
{
    public AnimationBehavior()
    {
    }

    public AnimationBehavior(XmlReader reader)
        : base(reader)
    {
    }

    public delegate AnimationBehavior BehaviorCreator();

    public delegate void BehaviorHandler(AnimationBehavior value);
}

internal class VmlShape : RetainedElement
{
    public VmlShape()
    {
    }

    public VmlShape(XmlReader reader)
        : base(reader)
    {
    }

    public delegate VmlShape VmlShapeFactory();

    public delegate void VmlShapeHandler(VmlShape value);
}

internal class StyleReference : RetainedElement
{
    public StyleReference()
    {
    }

    public StyleReference(XmlReader reader)
        : base(reader)
    {
    }

    public delegate StyleReference FillHandler();

    public delegate void LineHandler(StyleReference element);
}

internal class FormatScheme2 : RetainedElement
{
    public FormatScheme2()
    {
    }

    public FormatScheme2(XmlReader reader)
        : base(reader)
    {
    }

    public delegate FormatScheme2 ListStyleFactory();

    public delegate void ListStyleSetter(FormatScheme2 value);
}

internal class TextCharacterProperties : RetainedElement
{
    public TextCharacterProperties()
    {
    }

    public TextCharacterProperties(XmlReader reader)
        : base(reader)
    {
    }

    public delegate TextCharacterProperties TextCharacterPropertiesFactory();

    public delegate void TextCharacterPropertiesSetter(TextCharacterProperties value);
}

internal class OutlineElement : RetainedElement
{
    public OutlineElement()
    {
    }

    public OutlineElement(XmlReader reader)
        : base(reader)
    {
    }

    public delegate void ElementAssigner(OutlineElement value);

    public delegate OutlineElement ElementCreator();
}

internal class ParagraphElement3 : RetainedElement
{
    public ParagraphElement3()
    {
    }

    public ParagraphElement3(XmlReader reader)
        : base(reader)
    {
    }

    public delegate void ParagraphAssigner(ParagraphElement3 value);

    public delegate ParagraphElement3 ParagraphCreator();
}

internal class TextExtensionElement : RetainedElement
{
    public TextExtensionElement()
    {
    }

    public TextExtensionElement(XmlReader reader)
        : base(reader)
    {
    }

    public delegate TextExtensionElement TextExtensionFactory();

    public delegate void TextExtensionSetter(TextExtensionElement value);
}

internal class GroupProperties : RetainedElement
{
    public GroupProperties()
    {
    }

    public GroupProperties(XmlReader reader)
        : base(reader)
    {
    }

    public delegate GroupProperties GroupFactory();

    public delegate void GroupSetter(GroupProperties value);
}

internal class TextSpanProperties : RetainedElement
{
    public TextSpanProperties()
    {
    }

    public TextSpanProperties(XmlReader reader)
        : base(reader)
    {
    }

    public delegate TextSpanProperties SpanFactory();

    public delegate void SpanSetter(TextSpanProperties value);
}

internal class TableContainer : RetainedElement
{
    public TableContainer()
    {
    }

    public TableContainer(XmlReader reader)
        : base(reader)
    {
    }

    public delegate TableContainer TableCreator();

    public delegate void TableSetter(TableContainer value);
}

internal class PrimaryChildElement : RetainedElement
{
    public PrimaryChildElement()
    {
    }

    public PrimaryChildElement(XmlReader reader)
        : base(reader)
    {
    }

    public delegate PrimaryChildElement ElementFactory();

    public delegate void ElementWriteHandler(PrimaryChildElement value);
}

internal class SecondaryChildElement : RetainedElement
{
    public SecondaryChildElement()
    {
    }

    public SecondaryChildElement(XmlReader reader)
        : base(reader)
    {
    }

    public delegate SecondaryChildElement ElementFactory();

    public delegate void ElementWriteHandler(SecondaryChildElement value);
}

internal class ShadowFormat2 : RetainedElement
{
    public ShadowFormat2()
    {
    }

    public ShadowFormat2(XmlReader reader)
        : base(reader)
    {
    }

    public delegate ShadowFormat2 Factory();

    public delegate void Setter(ShadowFormat2 value);
}

internal class sprṽ : RetainedElement
{
    public sprṽ()
    {
    }

    public sprṽ(XmlReader reader)
        : base(reader)
    {
    }

    public delegate sprṽ LineFormatCreator();

    public delegate void LineFormatHandler(sprṽ item);
}

internal class sprℓ : RetainedElement
{
    public sprℓ()
    {
    }

    public sprℓ(XmlReader reader)
        : base(reader)
    {
    }

    public delegate sprℓ ahs();

    public delegate void ahu(sprℓ value);
}

internal class ShapeChildReader : RetainedElement
{
    public ShapeChildReader()
    {
    }

    public ShapeChildReader(XmlReader reader)
        : base(reader)
    {
    }

    public delegate ShapeChildReader ChildFactory();

    public delegate void ChildSetter(ShapeChildReader value);
}

internal class ExtensionListSerializer : RetainedElement
{
    public ExtensionListSerializer()
    {
    }

    public ExtensionListSerializer(XmlReader reader)
        : base(reader)
    {
    }

    public delegate ExtensionListSerializer ListFactory();

    public delegate void ListSetter(ExtensionListSerializer list);
}

internal class RunPropertiesSerializer : RetainedElement
{
    public RunPropertiesSerializer()
    {
    }

    public RunPropertiesSerializer(XmlReader reader)
        : base(reader)
    {
    }

    public delegate RunPropertiesSerializer RunPropertiesFactory();

    public delegate void RunPropertiesSetter(RunPropertiesSerializer value);
}

internal class SpacingElement : RetainedElement
{
    public SpacingElement()
    {
    }

    public SpacingElement(XmlReader reader)
        : base(reader)
    {
    }

    public delegate SpacingElement SpacingFactory();

    public delegate void SpacingSetter(SpacingElement value);
}

internal class sprℐ : RetainedElement
{
    public sprℐ()
    {
    }

    public sprℐ(XmlReader reader)
        : base(reader)
    {
    }

    public delegate sprℐ apr();

    public delegate void apt(sprℐ value);
}

internal class ItemBlock : RetainedElement
{
    public ItemBlock()
    {
    }

    public ItemBlock(XmlReader reader)
        : base(reader)
    {
    }

    public delegate ItemBlock ItemGetter();

    public delegate void ItemSetter(ItemBlock value);
}

internal class ExtensionSerializer : RetainedElement
{
    public ExtensionSerializer()
    {
    }

    public ExtensionSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class AnimationMotion : RetainedElement
{
    public AnimationMotion()
    {
    }

    public AnimationMotion(XmlReader reader)
        : base(reader)
    {
    }

    public delegate AnimationMotion MotionCreator();

    public delegate void MotionHandler(AnimationMotion value);
}

internal class FontScheme2 : RetainedElement
{
    public FontScheme2()
    {
    }

    public FontScheme2(XmlReader reader)
        : base(reader)
    {
    }

    public delegate void FontSchemeChangedHandler(FontScheme2 value);

    public delegate FontScheme2 FontSchemeFactory();
}

internal class HeaderFooterNode : RetainedElement
{
    public HeaderFooterNode()
    {
    }

    public HeaderFooterNode(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprᰰ : RetainedElement
{
    public sprᰰ()
    {
    }

    public sprᰰ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class TabStopsElement : RetainedElement
{
    public TabStopsElement()
    {
    }

    public TabStopsElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class StyleListElement : RetainedElement
{
    public StyleListElement()
    {
    }

    public StyleListElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ParagraphListElement : RetainedElement
{
    public ParagraphListElement()
    {
    }

    public ParagraphListElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class TextPropertiesElement : RetainedElement
{
    public TextPropertiesElement()
    {
    }

    public TextPropertiesElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ListStyleElement : RetainedElement
{
    public ListStyleElement()
    {
    }

    public ListStyleElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class TextDocumentStyle : RetainedElement
{
    public TextDocumentStyle()
    {
    }

    public TextDocumentStyle(XmlReader reader)
        : base(reader)
    {
    }
}

internal class bqs : RetainedElement
{
    public bqs()
    {
    }

    public bqs(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ParagraphItem : RetainedElement
{
    public ParagraphItem()
    {
    }

    public ParagraphItem(XmlReader reader)
        : base(reader)
    {
    }
}

internal class FillElement : RetainedElement
{
    public FillElement()
    {
    }

    public FillElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ViewSettings : RetainedElement
{
    public ViewSettings()
    {
    }

    public ViewSettings(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ExtensionChildElement : RetainedElement
{
    public ExtensionChildElement()
    {
    }

    public ExtensionChildElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class XmlStyleElement : RetainedElement
{
    public XmlStyleElement()
    {
    }

    public XmlStyleElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class aum : RetainedElement
{
    public aum()
    {
    }

    public aum(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ExtensionItemSerializer : RetainedElement
{
    public ExtensionItemSerializer()
    {
    }

    public ExtensionItemSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class bxo : RetainedElement
{
    public bxo()
    {
    }

    public bxo(XmlReader reader)
        : base(reader)
    {
    }
}
