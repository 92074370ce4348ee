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

internal class cpv : RetainedElement
{
    public cpv()
    {
    }

    public cpv(XmlReader reader)
        : base(reader)
    {
    }

    public delegate cpv cpw();

    public delegate void cpx(cpv item);
}

internal class ListPart : RetainedElement
{
    public ListPart()
    {
    }

    public ListPart(XmlReader reader)
        : base(reader)
    {
    }

    public delegate void ListCallback(ListPart value);

    public delegate ListPart ListFactory();
}

internal class ColorMapNode : RetainedElement
{
    public ColorMapNode()
    {
    }

    public ColorMapNode(XmlReader reader)
        : base(reader)
    {
    }

    public delegate ColorMapNode ColorMapGetter();

    public delegate void ColorMapSetter(ColorMapNode value);
}

internal class LayoutChildPart : RetainedElement
{
    public LayoutChildPart()
    {
    }

    public LayoutChildPart(XmlReader reader)
        : base(reader)
    {
    }

    public delegate LayoutChildPart ChildPartFactory();

    public delegate void ChildPartSetter(LayoutChildPart value);
}

internal class ColorMapping : RetainedElement
{
    public ColorMapping()
    {
    }

    public ColorMapping(XmlReader reader)
        : base(reader)
    {
    }

    public delegate void ColorMappingChangedHandler(ColorMapping value);

    public delegate ColorMapping ColorMappingFactory();
}

internal class NestedElement : RetainedElement
{
    public NestedElement()
    {
    }

    public NestedElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class GradientFillElement : RetainedElement
{
    public GradientFillElement()
    {
    }

    public GradientFillElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ChildReader : RetainedElement
{
    public ChildReader()
    {
    }

    public ChildReader(XmlReader reader)
        : base(reader)
    {
    }

    public delegate ChildReader ChildFactory();

    public delegate void ChildSetter(ChildReader value);
}

internal class FontReader : RetainedElement
{
    public FontReader()
    {
    }

    public FontReader(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprⷕ : RetainedElement
{
    public sprⷕ()
    {
    }

    public sprⷕ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class OrientationTransitionSerializer : RetainedElement
{
    public OrientationTransitionSerializer()
    {
    }

    public OrientationTransitionSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprⷔ : RetainedElement
{
    public sprⷔ()
    {
    }

    public sprⷔ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class dej : RetainedElement
{
    public dej()
    {
    }

    public dej(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ListNode : RetainedElement
{
    public ListNode()
    {
    }

    public ListNode(XmlReader reader)
        : base(reader)
    {
    }
}

internal class EmptyTransitionSerializer : RetainedElement
{
    public EmptyTransitionSerializer()
    {
    }

    public EmptyTransitionSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class dmc : RetainedElement
{
    public dmc()
    {
    }

    public dmc(XmlReader reader)
        : base(reader)
    {
    }
}

internal class bpw : RetainedElement
{
    public bpw()
    {
    }

    public bpw(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ColorNode : RetainedElement
{
    public ColorNode()
    {
    }

    public ColorNode(XmlReader reader)
        : base(reader)
    {
    }
}

internal class EightDirectionTransitionSerializer : RetainedElement
{
    public EightDirectionTransitionSerializer()
    {
    }

    public EightDirectionTransitionSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class arj : RetainedElement
{
    public arj()
    {
    }

    public arj(XmlReader reader)
        : base(reader)
    {
    }
}

internal class EffectChildReader : RetainedElement
{
    public EffectChildReader()
    {
    }

    public EffectChildReader(XmlReader reader)
        : base(reader)
    {
    }
}

internal class EffectListChildReader : RetainedElement
{
    public EffectListChildReader()
    {
    }

    public EffectListChildReader(XmlReader reader)
        : base(reader)
    {
    }
}

internal class bhi : RetainedElement
{
    public bhi()
    {
    }

    public bhi(XmlReader reader)
        : base(reader)
    {
    }
}

internal class GradientFill : RetainedElement
{
    public GradientFill()
    {
    }

    public GradientFill(XmlReader reader)
        : base(reader)
    {
    }
}

internal class FontFormat : RetainedElement
{
    public FontFormat()
    {
    }

    public FontFormat(XmlReader reader)
        : base(reader)
    {
    }
}

internal class AlignmentFormat : RetainedElement
{
    public AlignmentFormat()
    {
    }

    public AlignmentFormat(XmlReader reader)
        : base(reader)
    {
    }
}

internal class SpacingNode : RetainedElement
{
    public SpacingNode()
    {
    }

    public SpacingNode(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ShapeTransitionSerializer : RetainedElement
{
    public ShapeTransitionSerializer()
    {
    }

    public ShapeTransitionSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class XmlTextReader : RetainedElement
{
    public XmlTextReader()
    {
    }

    public XmlTextReader(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ColorChildReader : RetainedElement
{
    public ColorChildReader()
    {
    }

    public ColorChildReader(XmlReader reader)
        : base(reader)
    {
    }
}

internal class BorderBlock : RetainedElement
{
    public BorderBlock()
    {
    }

    public BorderBlock(XmlReader reader)
        : base(reader)
    {
    }
}

internal class PatternChildReader : RetainedElement
{
    public PatternChildReader()
    {
    }

    public PatternChildReader(XmlReader reader)
        : base(reader)
    {
    }
}

internal class OutlineBlock : RetainedElement
{
    public OutlineBlock()
    {
    }

    public OutlineBlock(XmlReader reader)
        : base(reader)
    {
    }
}

internal class MarginBlock : RetainedElement
{
    public MarginBlock()
    {
    }

    public MarginBlock(XmlReader reader)
        : base(reader)
    {
    }
}

internal class BlurEffect : RetainedElement
{
    public BlurEffect()
    {
    }

    public BlurEffect(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ItemParserE : RetainedElement
{
    public ItemParserE()
    {
    }

    public ItemParserE(XmlReader reader)
        : base(reader)
    {
    }
}

internal class BlipElement : RetainedElement
{
    public BlipElement()
    {
    }

    public BlipElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class PatternFillElement : RetainedElement
{
    public PatternFillElement()
    {
    }

    public PatternFillElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ColorTransformElement : RetainedElement
{
    public ColorTransformElement()
    {
    }

    public ColorTransformElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class AlphaElement : RetainedElement
{
    public AlphaElement()
    {
    }

    public AlphaElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ItemParserF : RetainedElement
{
    public ItemParserF()
    {
    }

    public ItemParserF(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ItemParserA : RetainedElement
{
    public ItemParserA()
    {
    }

    public ItemParserA(XmlReader reader)
        : base(reader)
    {
    }
}

internal class OutlineElement2 : RetainedElement
{
    public OutlineElement2()
    {
    }

    public OutlineElement2(XmlReader reader)
        : base(reader)
    {
    }
}

internal class dev : RetainedElement
{
    public dev()
    {
    }

    public dev(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprỐ : RetainedElement
{
    public sprỐ()
    {
    }

    public sprỐ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class cpc : RetainedElement
{
    public cpc()
    {
    }

    public cpc(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprἥ : RetainedElement
{
    public sprἥ()
    {
    }

    public sprἥ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class den : RetainedElement
{
    public den()
    {
    }

    public den(XmlReader reader)
        : base(reader)
    {
    }
}

internal class GlowNode : RetainedElement
{
    public GlowNode()
    {
    }

    public GlowNode(XmlReader reader)
        : base(reader)
    {
    }
}

internal class BulletNode : RetainedElement
{
    public BulletNode()
    {
    }

    public BulletNode(XmlReader reader)
        : base(reader)
    {
    }
}

internal class IndentNode : RetainedElement
{
    public IndentNode()
    {
    }

    public IndentNode(XmlReader reader)
        : base(reader)
    {
    }
}

internal class OptionalBlackTransitionSerializer : RetainedElement
{
    public OptionalBlackTransitionSerializer()
    {
    }

    public OptionalBlackTransitionSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class SplitTransitionSerializer : RetainedElement
{
    public SplitTransitionSerializer()
    {
    }

    public SplitTransitionSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class PrismTransitionSerializer : RetainedElement
{
    public PrismTransitionSerializer()
    {
    }

    public PrismTransitionSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class RippleTransitionSerializer : RetainedElement
{
    public RippleTransitionSerializer()
    {
    }

    public RippleTransitionSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class clk : RetainedElement
{
    public clk()
    {
    }

    public clk(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprệ : RetainedElement
{
    public sprệ()
    {
    }

    public sprệ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class acg : RetainedElement
{
    public acg()
    {
    }

    public acg(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprἚ : RetainedElement
{
    public sprἚ()
    {
    }

    public sprἚ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class SpanItem : RetainedElement
{
    public SpanItem()
    {
    }

    public SpanItem(XmlReader reader)
        : base(reader)
    {
    }
}

internal class FieldItem : RetainedElement
{
    public FieldItem()
    {
    }

    public FieldItem(XmlReader reader)
        : base(reader)
    {
    }
}

internal class BreakItem : RetainedElement
{
    public BreakItem()
    {
    }

    public BreakItem(XmlReader reader)
        : base(reader)
    {
    }
}

internal class IdentifierChildReader : RetainedElement
{
    public IdentifierChildReader()
    {
    }

    public IdentifierChildReader(XmlReader reader)
        : base(reader)
    {
    }
}

internal class RunItemBlock : RetainedElement
{
    public RunItemBlock()
    {
    }

    public RunItemBlock(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ColorBlock : RetainedElement
{
    public ColorBlock()
    {
    }

    public ColorBlock(XmlReader reader)
        : base(reader)
    {
    }
}

internal class BulletStyleBlock : RetainedElement
{
    public BulletStyleBlock()
    {
    }

    public BulletStyleBlock(XmlReader reader)
        : base(reader)
    {
    }
}

internal class BulletColor : RetainedElement
{
    public BulletColor()
    {
    }

    public BulletColor(XmlReader reader)
        : base(reader)
    {
    }
}

internal class BulletFont2 : RetainedElement
{
    public BulletFont2()
    {
    }

    public BulletFont2(XmlReader reader)
        : base(reader)
    {
    }
}

internal class Hyperlink : RetainedElement
{
    public Hyperlink()
    {
    }

    public Hyperlink(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ComplexScriptFont : RetainedElement
{
    public ComplexScriptFont()
    {
    }

    public ComplexScriptFont(XmlReader reader)
        : base(reader)
    {
    }
}

internal class EastAsianFont : RetainedElement
{
    public EastAsianFont()
    {
    }

    public EastAsianFont(XmlReader reader)
        : base(reader)
    {
    }
}

internal class LatinFont2 : RetainedElement
{
    public LatinFont2()
    {
    }

    public LatinFont2(XmlReader reader)
        : base(reader)
    {
    }
}

internal class TextRunFormat : RetainedElement
{
    public TextRunFormat()
    {
    }

    public TextRunFormat(XmlReader reader)
        : base(reader)
    {
    }
}

internal class TintElement : RetainedElement
{
    public TintElement()
    {
    }

    public TintElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ShadowElement : RetainedElement
{
    public ShadowElement()
    {
    }

    public ShadowElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ShadowEffectElement : RetainedElement
{
    public ShadowEffectElement()
    {
    }

    public ShadowEffectElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class TiledFillElement : RetainedElement
{
    public TiledFillElement()
    {
    }

    public TiledFillElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class PlainFillElement : RetainedElement
{
    public PlainFillElement()
    {
    }

    public PlainFillElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class CustomDash : RetainedElement
{
    public CustomDash()
    {
    }

    public CustomDash(XmlReader reader)
        : base(reader)
    {
    }
}

internal class PresetDash : RetainedElement
{
    public PresetDash()
    {
    }

    public PresetDash(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ArrowPlain : RetainedElement
{
    public ArrowPlain()
    {
    }

    public ArrowPlain(XmlReader reader)
        : base(reader)
    {
    }
}

internal class JoinElement : RetainedElement
{
    public JoinElement()
    {
    }

    public JoinElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprⱷ : RetainedElement
{
    public sprⱷ()
    {
    }

    public sprⱷ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprἂ : RetainedElement
{
    public sprἂ()
    {
    }

    public sprἂ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ShadowReader : RetainedElement
{
    public ShadowReader()
    {
    }

    public ShadowReader(XmlReader reader)
        : base(reader)
    {
    }
}

internal class BorderReader : RetainedElement
{
    public BorderReader()
    {
    }

    public BorderReader(XmlReader reader)
        : base(reader)
    {
    }
}

internal class GradientReader : RetainedElement
{
    public GradientReader()
    {
    }

    public GradientReader(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ColorReader : RetainedElement
{
    public ColorReader()
    {
    }

    public ColorReader(XmlReader reader)
        : base(reader)
    {
    }
}

internal class XmlContentReader : RetainedElement
{
    public XmlContentReader()
    {
    }

    public XmlContentReader(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ChoiceItemTwo : RetainedElement
{
    public ChoiceItemTwo()
    {
    }

    public ChoiceItemTwo(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ParagraphElement : RetainedElement
{
    public ParagraphElement()
    {
    }

    public ParagraphElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class BreakElement : RetainedElement
{
    public BreakElement()
    {
    }

    public BreakElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class BrushNode : RetainedElement
{
    public BrushNode()
    {
    }

    public BrushNode(XmlReader reader)
        : base(reader)
    {
    }
}

internal class HyperlinkElement : RetainedElement
{
    public HyperlinkElement()
    {
    }

    public HyperlinkElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class BlipProperties : RetainedElement
{
    public BlipProperties()
    {
    }

    public BlipProperties(XmlReader reader)
        : base(reader)
    {
    }
}

internal class OuterShadowProperties : RetainedElement
{
    public OuterShadowProperties()
    {
    }

    public OuterShadowProperties(XmlReader reader)
        : base(reader)
    {
    }
}

internal class EffectListProperties : RetainedElement
{
    public EffectListProperties()
    {
    }

    public EffectListProperties(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprᥛ : RetainedElement
{
    public sprᥛ()
    {
    }

    public sprᥛ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprⲋ : RetainedElement
{
    public sprⲋ()
    {
    }

    public sprⲋ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class me : RetainedElement
{
    public me()
    {
    }

    public me(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprỞ : RetainedElement
{
    public sprỞ()
    {
    }

    public sprỞ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprᝠ : RetainedElement
{
    public sprᝠ()
    {
    }

    public sprᝠ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprᲥ : RetainedElement
{
    public sprᲥ()
    {
    }

    public sprᲥ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class bps : RetainedElement
{
    public bps()
    {
    }

    public bps(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprῬ : RetainedElement
{
    public sprῬ()
    {
    }

    public sprῬ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprᮧ : RetainedElement
{
    public sprᮧ()
    {
    }

    public sprᮧ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprⷳ : RetainedElement
{
    public sprⷳ()
    {
    }

    public sprⷳ(XmlReader reader)
        : base(reader)
    {
    }

    public delegate sprⷳ bir();

    public delegate void bit(sprⷳ value);
}

internal class aqh : RetainedElement
{
    public aqh()
    {
    }

    public aqh(XmlReader reader)
        : base(reader)
    {
    }

    public delegate aqh aqi();

    public delegate void aqk(aqh value);
}

internal class ShadowNode : RetainedElement
{
    public ShadowNode()
    {
    }

    public ShadowNode(XmlReader reader)
        : base(reader)
    {
    }
}

internal class TabNode : RetainedElement
{
    public TabNode()
    {
    }

    public TabNode(XmlReader reader)
        : base(reader)
    {
    }
}

internal class OutlineNode : RetainedElement
{
    public OutlineNode()
    {
    }

    public OutlineNode(XmlReader reader)
        : base(reader)
    {
    }
}

internal class PictureNode : RetainedElement
{
    public PictureNode()
    {
    }

    public PictureNode(XmlReader reader)
        : base(reader)
    {
    }
}

internal class LinkNode : RetainedElement
{
    public LinkNode()
    {
    }

    public LinkNode(XmlReader reader)
        : base(reader)
    {
    }
}

internal class BorderNode : RetainedElement
{
    public BorderNode()
    {
    }

    public BorderNode(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ItemElementD : RetainedElement
{
    public ItemElementD()
    {
    }

    public ItemElementD(XmlReader reader)
        : base(reader)
    {
    }
}

internal class XmlBulletElement : RetainedElement
{
    public XmlBulletElement()
    {
    }

    public XmlBulletElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class XmlNumberedElement : RetainedElement
{
    public XmlNumberedElement()
    {
    }

    public XmlNumberedElement(XmlReader reader)
        : base(reader)
    {
    }
}

internal class FlashTransitionSerializer : RetainedElement
{
    public FlashTransitionSerializer()
    {
    }

    public FlashTransitionSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class WheelTransitionSerializer : RetainedElement
{
    public WheelTransitionSerializer()
    {
    }

    public WheelTransitionSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ZoomTransitionSerializer : RetainedElement
{
    public ZoomTransitionSerializer()
    {
    }

    public ZoomTransitionSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class TransitionSideDirectionSerializer : RetainedElement
{
    public TransitionSideDirectionSerializer()
    {
    }

    public TransitionSideDirectionSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class GlitterTransitionSerializer : RetainedElement
{
    public GlitterTransitionSerializer()
    {
    }

    public GlitterTransitionSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class FlyThroughTransitionSerializer : RetainedElement
{
    public FlyThroughTransitionSerializer()
    {
    }

    public FlyThroughTransitionSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class VortexTransitionSerializer : RetainedElement
{
    public VortexTransitionSerializer()
    {
    }

    public VortexTransitionSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class StripsTransitionSerializer : RetainedElement
{
    public StripsTransitionSerializer()
    {
    }

    public StripsTransitionSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class RevealTransitionSerializer : RetainedElement
{
    public RevealTransitionSerializer()
    {
    }

    public RevealTransitionSerializer(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprᬦ : RetainedElement
{
    public sprᬦ()
    {
    }

    public sprᬦ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class bxi : RetainedElement
{
    public bxi()
    {
    }

    public bxi(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprᥝ : RetainedElement
{
    public sprᥝ()
    {
    }

    public sprᥝ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprⲌ : RetainedElement
{
    public sprⲌ()
    {
    }

    public sprⲌ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class clo : RetainedElement
{
    public clo()
    {
    }

    public clo(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprổ : RetainedElement
{
    public sprổ()
    {
    }

    public sprổ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprᝡ : RetainedElement
{
    public sprᝡ()
    {
    }

    public sprᝡ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class dgo : RetainedElement
{
    public dgo()
    {
    }

    public dgo(XmlReader reader)
        : base(reader)
    {
    }
}

internal class aec : RetainedElement
{
    public aec()
    {
    }

    public aec(XmlReader reader)
        : base(reader)
    {
    }
}

internal class arc : RetainedElement
{
    public arc()
    {
    }

    public arc(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprᶸ : RetainedElement
{
    public sprᶸ()
    {
    }

    public sprᶸ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ListEntryFormat : RetainedElement
{
    public ListEntryFormat()
    {
    }

    public ListEntryFormat(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprᱚ : RetainedElement
{
    public sprᱚ()
    {
    }

    public sprᱚ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprᯋ : RetainedElement
{
    public sprᯋ()
    {
    }

    public sprᯋ(XmlReader reader)
        : base(reader)
    {
    }
}

internal class gt : RetainedElement
{
    public gt()
    {
    }

    public gt(XmlReader reader)
        : base(reader)
    {
    }
}

internal class ge : RetainedElement
{
    public ge()
    {
    }

    public ge(XmlReader reader)
        : base(reader)
    {
    }
}

internal class aju : RetainedElement
{
    public aju()
    {
    }

    public aju(XmlReader reader)
        : base(reader)
    {
    }
}

internal class avc : RetainedElement
{
    public avc()
    {
    }

    public avc(XmlReader reader)
        : base(reader)
    {
    }
}

internal class brc : RetainedElement
{
    public brc()
    {
    }

    public brc(XmlReader reader)
        : base(reader)
    {
    }
}

internal class sprᶹ : RetainedElement
{
    public sprᶹ()
    {
    }

    public sprᶹ(XmlReader reader)
        : base(reader)
    {
    }
}
