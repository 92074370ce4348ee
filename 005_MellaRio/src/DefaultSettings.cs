/*
 * Defines a BaseField type whose three constructors all set kvg to ArgumentKind2.DefaultSettings;
 * the BaseField overload then also passes its source to kvs.
 */
using MellaRio;
using MellaRio.Core;

internal class DefaultSettings : BaseField
{
    public DefaultSettings()
    {
        kvg = ArgumentKind2.DefaultSettings;
    }

    public DefaultSettings(ArgumentKind2 kind)
    {
        kvg = ArgumentKind2.DefaultSettings;
    }

    internal DefaultSettings(BaseField source)
    {
        kvg = ArgumentKind2.DefaultSettings;
        kvs(source);
    }
}
