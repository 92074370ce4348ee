/*
 * Builds one shared map from names to content types, such as PictureContent, HeadingElement and
 * TypedElement, in the static constructor. The override hands that same static map to the base
 * class, so every instance uses it.
 */
using Spire.Presentation.Collections;

internal partial class ContentTypeRegistry : ContentRegistryBase {
    static ContentTypeRegistry() {
        int a = 17;
        org = AnimationEffectCollection.j(164436, a);
        orh = AnimationEffectCollection.j(164494, a);
        ori = AnimationEffectCollection.j(164364, a);
        orj = AnimationEffectCollection.j(164522, a);
        ork = AnimationEffectCollection.j(164401, a);
        orl = AnimationEffectCollection.j(164446, a);
        orm = AnimationEffectCollection.j(164535, a);
        orf = new AnimationEffectMap(org);
        // Two different names under the same first key both map to PictureContent.
        orf.qqe(org, AnimationEffectCollection.j(164408, a), typeof(PictureContent));
        orf.qqe(org, AnimationEffectCollection.j(164509, a), typeof(PictureContent));
        orf.qqe(ori, HeadingElement.KnownNames, typeof(HeadingElement));
        orf.qqe(ori, TypedElement.DefaultChoice, typeof(TypedElement));
    }
    public ContentTypeRegistry(PartContext A_0) : base(A_0) {
    }
    /// <summary>
    /// Returns the static map rather than a per-instance one.
    /// </summary>
    protected override AnimationEffectMap __n5feceb66ffc86f38d952786c() {
        return orf;
    }
}
