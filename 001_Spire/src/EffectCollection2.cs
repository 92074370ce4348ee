internal partial class EffectCollection2 : XmlPart
{
    static EffectCollection2()
    {
        // The registry is static and shared by every instance; unregistered elements are built as
        // ElementNode.
        effectTypes = new ElementConstructorRegistry("", typeof(ElementNode));
        effectTypes.RegisterConstructor("", FadeEffect3.ryb[0], typeof(FadeEffect3));
        effectTypes.RegisterConstructor("", EmphasisEffectType.syi, typeof(EmphasisEffectType));
        effectTypes.RegisterConstructor("", ExtensionElement.rjc, typeof(ExtensionElement));
    }

    public EffectCollection2(PresentationPackage package) : base(package)
    {
        // Each collection has its own tracker, which the attach and detach steps below both call.
        changeTracker = new ChangeTracker();
    }

    protected override ElementConstructorRegistry GetRegistry()
    {
        return effectTypes;
    }

    internal override void OnAttached()
    {
        // The tracker call comes before the base attach logic runs.
        changeTracker.mhe(hs());

        base.OnAttached();
    }

    internal override void OnDetached()
    {
        // Children are removed first, then the tracker is called with this collection, and only
        // then does the base detach run.
        RemoveAll();

        changeTracker.mhe(this);

        base.OnDetached();
    }

}
