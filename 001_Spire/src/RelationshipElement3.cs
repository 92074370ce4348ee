/*
 * Reads one attribute from an element node into AttributeValue and writes it back, chaining to the
 * base serializer after its own attribute in both directions.
 */
using Spire.Presentation.Collections;

internal class RelationshipElement3 : EffectSerializerBase
{
    // Fields
    internal string AttributeValue = string.Empty;

    // Methods
    internal RelationshipElement3(ElementNode xmlReader)
    {
        // Construction reads the node at once, so a new instance already holds the node's
        // attribute.
        WriteTo(xmlReader);
    }

    internal override void WriteTo(ElementNode xmlReader)
    {
        // The attribute is read before the base class reads its part of the same node.
        this.AttributeValue = xmlReader.ReadAttribute(AnimationEffectCollection.r(AnimationEffectCollection.rh, 9), AnimationEffectCollection.r(AnimationEffectCollection.rs, 9), AnimationEffectCollection.r(AnimationEffectCollection.rs, 11));
        base.WriteTo(xmlReader);
    }

    internal override void Serialize(ElementNode xmlWriter)
    {
        // The attribute is written back from AttributeValue, which is an empty string unless a
        // read has set it.
        xmlWriter.WriteAttribute(AnimationEffectCollection.r(AnimationEffectCollection.rh, 9), AnimationEffectCollection.r(AnimationEffectCollection.rs, 9), this.AttributeValue, "");
        base.Serialize(xmlWriter);
    }
}
