/*
 * Builds a drawable shape inside a shape group from a slide element, an optional layout style and
 * their master counterparts. The constructor fills the inherited state from the slide element in a
 * fixed order. It takes the layout's style when one is given and sets a font height of 65 on the
 * group's body text. Draw passes to the base renderer unless the shape type is None.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal partial class ShapeDrawing : LayoutHolder
{
    internal bool HasFill = false;
    internal EffectKind7 Outline;
    internal ExtensionElement StartPosition;
    internal ShapeStyleSettings StartSize;
    internal ExtensionElement EndPosition;
    internal ShapeStyleSettings EndSize;
    internal ShapeAttributesElement Transform;
    internal NodeContext Source;
    internal ShapeGroup3 Effects;
    internal string Label;
    internal float Opacity;
    internal float Rotation;
    internal static float DefaultScale;

    internal ShapeDrawing(ExtensionElement slideElement, ShapeStyleSettings layoutStyle, ExtensionElement masterElement, ShapeStyleSettings masterStyle, TextFrame2 textFrame, NodeContext context, ShapeGroup3 group) : base(context.bjr)
    {
        // Both child-node lookups below build their two names from this same key.
        int key = 11;
        Source = context;
        Effects = group;
        bkh = Effects.shapes;
        ElementNode fillNode = slideElement.bbg(AnimationEffectCollection.b(RegistryPart.byz, key), AnimationEffectCollection.b(spr2509.cc0, key));
        // The lookup returns null when the slide element has no such child, and a default
        // FillProperties is used instead.
        if (fillNode != null)
        {
            bjw = new FillProperties(fillNode);
        }
        else
        {
            bjw = new FillProperties();
        }
        bjh = new AnimationEffectTables();
        bjh.LoadParameters((ElementNode)slideElement);
        bju = new FillFormat(this);
        bju.absb(slideElement);
        fillNode = slideElement.bbg(AnimationEffectCollection.b(RegistryPart.byz, key), AnimationEffectCollection.b(spr2509.cc0, key));
        if (fillNode != null)
        {
            bjs.acqy(fillNode);
        }
        bjv.abkq((ElementNode)slideElement);
        bjt.abls((ElementNode)slideElement);
        bjg = new ShapeStyle();
        // A null layout style, or one without a Style, keeps the new default ShapeStyle.
        if (layoutStyle != null && layoutStyle.Style != null)
        {
            bjg = layoutStyle.Style;
        }
        bjw = new FillProperties();
        bjw.cow(0f);
        bjw.cou(0f);
        bjw.coz(100.5f);
        bjw.cpa(100.5f);
        // Every text range in every body paragraph gets height 65, replacing whatever size it had.
        foreach (TextParagraph paragraph in group.Body().__nc2356069e9d1e79ca9243781())
        {
            foreach (TextRange range in paragraph.TextRanges)
            {
                range.Format.FontHeight = 65f;
            }
        }
        // The four inputs are stored unchanged, after the state built from them above.
        StartPosition = slideElement;
        StartSize = layoutStyle;
        EndPosition = masterElement;
        EndSize = masterStyle;
    }

    internal override void Draw(ShapeRenderer3 renderer, SlideTransitionState state)
    {
        // A shape whose type is None draws nothing; every other type is drawn by LayoutHolder.
        if (bjh.GetShapeType() == ShapeType.None)
        {
            return;
        }
        base.Draw(renderer, state);
    }
}
