/*
 * Registers the element constructors once statically, and gives each instance a color scheme
 * loader that LoadCache applies. GetFillByName searches the fill elements tracked by that loader's
 * serializer.
 */
using Spire.Presentation.Collections;

internal partial class PresetRegistry : XmlPart {
    static PresetRegistry() {
        int a = 2;
        nxw = new ElementConstructorRegistry(AnimationEffectCollection.j(164263, a), typeof(ElementNode));
        nxw.RegisterConstructor(AnimationEffectCollection.k(164335), PresentationXmlPart.Names[0], typeof(PresentationXmlPart));
    }
    public PresetRegistry(PresentationPackage A_0) : base(A_0) {
        nxx = new ColorSchemeLoader();
    }
    protected override ElementConstructorRegistry __n5feceb66ffc86f38d952786c() {
        return nxw;
    }
    internal override void LoadCache() {
        // Applies the loader to the result of hs() first, then lets the base class load its cache.
        nxx.Apply(hs());
        base.LoadCache();
    }
    internal override void __n4e07408562bedb8b60ce05c1() {
        base.__n4e07408562bedb8b60ce05c1();
    }
    internal ShapeFillElement GetFillByName(string A_0) {
        // This one name is rewritten to another before the search.
        if (A_0 == AnimationEffectCollection.k(164284)) {
            A_0 = AnimationEffectCollection.b("", 14);
        }
        EffectSerializerBase[] a = nxx.Serializer.saveTracker.gkh(typeof(ShapeFillElement), null);
        for (int x = 0; x < a.Length; x++) {
            EffectSerializerBase b = a[x];
            // Returns the first tracked fill whose raw attribute equals the name.
            if (((ShapeFillElement)b).RawAttribute == A_0) {
                return (ShapeFillElement)b;
            }
        }
        // With no match, the first tracked fill is the fallback, so at least one fill must be
        // tracked.
        return (ShapeFillElement)a[0];
    }
}
