/*
 * Builds one shared element-constructor registry in the static constructor. It maps tag names to
 * element classes, from AnimationTiming to ExtensionElement, and the override returns it to the
 * base class. FindFirstElement looks up AnimationTiming's tag name under ojy, the same value the
 * registry was created with.
 */
using Spire.Presentation.Collections;

internal partial class XmlPresetRegistry : XmlPart {
    static XmlPresetRegistry() {
        int a = 3;
        ojy = AnimationEffectCollection.j(164253, a);
        ojz = AnimationEffectCollection.j(164214, a);
        ojw = new ElementConstructorRegistry(ojy, typeof(ElementNode));
        ojw.RegisterDefault(AnimationTiming.EmptyValue, typeof(AnimationTiming));
        ojw.RegisterDefault(EffectCollection.ItemTag, typeof(EffectCollection));
        ojw.RegisterDefault(Effect2.rix, typeof(Effect2));
        ojw.RegisterDefault(InteractiveSequence.lpm, typeof(InteractiveSequence));
        ojw.RegisterDefault(ElementItem.ojt, typeof(ElementItem));
        ojw.RegisterDefault(SlideSizeElement.elementName, typeof(SlideSizeElement));
        ojw.RegisterDefault(SoftEdgeStyleType.mwx, typeof(SoftEdgeStyleType));
        // SetTypeName sits between the RegisterDefault calls, so keep this order when editing.
        ojw.SetTypeName(ojz);
        ojw.RegisterDefault(ConfigStrings.ResourceText, typeof(ConfigStrings));
        ojw.RegisterDefault(ExtensionElement.rjc, typeof(ExtensionElement));
    }
    internal XmlPresetRegistry(PresentationPackage A_0) : base(A_0) {
        int a = 12;
        // Set for each instance, unlike the static fields above.
        ojx = AnimationEffectCollection.j(164275, a);
    }
    protected override ElementConstructorRegistry __n5feceb66ffc86f38d952786c() {
        return ojw;
    }
    public AnimationTiming FindFirstElement() {
        System.Xml.XmlNodeList a = GetElementsByTagName(AnimationTiming.EmptyValue, ojy);
        // Returns null when nothing matches. The as-cast also gives null when the first match is
        // not an AnimationTiming.
        if (a.Count > 0) {
            return a[0] as AnimationTiming;
        }
        return null;
    }
}
