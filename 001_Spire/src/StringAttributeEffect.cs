/*
 * Carries the src attribute and one more value read with an empty attribute name; WriteTo reads
 * both, and the other override hands them back to the element.
 */
using Spire.Presentation.Collections;

internal class StringAttributeEffect : EffectSerializerBase
{
    internal string AttributeValue = "";
    internal string AttributeText = "";

    internal override void WriteTo(ElementNode element)
    {
        string uri = AnimationEffectCollection.b("غ팴뎌집", 17);
        // A missing src gives an empty string, the same as the field initializer; unlike the
        // boolean effect, neither method here calls the base class.
        this.AttributeValue = element.__nd4735e3a265e16eee03f5971(uri, "src", "");
        this.AttributeText = element.GetAttribute(uri, "");
    }

    internal override void __n5feceb66ffc86f38d952786c(ElementNode element)
    {
        string uri = AnimationEffectCollection.b("غ팴뎌집", 17);
        element.bbg(uri, "src", this.AttributeValue, "");
        element.bbi(uri, "", this.AttributeText);
    }
}
