/*
 * Loads and saves an element made of one raw attribute, the base serializer's content and an
 * optional child holding a ShapeStyle. Reading and writing follow the same order: attribute, then
 * base content, then child.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class ShapeFillElement : EffectSerializerBase
{
    // Fields
    internal string RawAttribute = string.Empty;
    internal ShapeStyle Style;

    // Methods
    internal override void WriteTo(ElementNode xmlReader)
    {
        // Stored as read, with no parsing.
        this.RawAttribute = xmlReader.GetAttribute(AnimationEffectCollection.r(AnimationEffectCollection.rh, 11), AnimationEffectCollection.r(AnimationEffectCollection.rs, 11));
        base.WriteTo(xmlReader);
        ElementNode reader = xmlReader.ReadChild(AnimationEffectCollection.r(AnimationEffectCollection.rh, 12), AnimationEffectCollection.r(AnimationEffectCollection.rs, 12));
        // When the child is absent, Style is left as it was, which is null on a new instance.
        if (reader != null)
        {
            // A fresh ShapeStyle is built for each child that is found, replacing any earlier
            // Style.
            this.Style = new ShapeStyle(null);
            this.Style.Load(reader);
        }
    }

    internal override void Serialize(ElementNode xmlWriter)
    {
        xmlWriter.AddAttribute(AnimationEffectCollection.r(AnimationEffectCollection.rh, 12), "", this.RawAttribute);
        base.Serialize(xmlWriter);
        // The child element is created only when a Style exists, so a null Style writes no child.
        if (this.Style != null)
        {
            this.Style.Save(xmlWriter.CreateChild(AnimationEffectCollection.r(AnimationEffectCollection.rh, 12), AnimationEffectCollection.r(AnimationEffectCollection.rs, 12)));
        }
    }
}
