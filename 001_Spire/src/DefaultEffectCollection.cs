internal partial class DefaultEffectCollection : XmlPart
{
    static DefaultEffectCollection()
    {
        defaultKey = "";

        // Element names with no registration of their own are built as plain ElementNode.
        typeRegistry = new ElementConstructorRegistry(defaultKey, typeof(ElementNode));

        typeRegistry.RegisterDefault(EffectDefault.ffi, typeof(EffectDefault));
    }

    protected override ElementConstructorRegistry GetRegistry()
    {
        return typeRegistry;
    }

    public DefaultEffectCollection() : base(null)
    {
    }

    internal EffectDefault DefaultEffect()
    {
        // The cast throws if the element found is of another type; a null result passes through as
        // null.
        return (EffectDefault)hp("", defaultKey);
    }

}
