/*
 * Carries one boolean, preg: WriteTo fills Enabled from the element with false as the default, the
 * other override passes Enabled to bbg, and each then defers to the base class.
 */
using Spire.Presentation.Collections;

internal class BooleanAttributeEffect : EffectSerializerBase
{
    internal bool Enabled;

    internal override void WriteTo(ElementNode element)
    {
        string uri = AnimationEffectCollection.b("غ팸뎺짽", 17);
        this.Enabled = element.__nd4735e3a265e16eee03f5971(uri, "preg", false);
        base.WriteTo(element);
    }

    internal override void __n5feceb66ffc86f38d952786c(ElementNode element)
    {
        string uri = AnimationEffectCollection.b("ক파뎏짎", 2);
        element.bbg(uri, "preg", this.Enabled, false);
        base.__n5feceb66ffc86f38d952786c(element);
    }
}
