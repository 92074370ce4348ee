/*
 * Adds no behavior of its own; the constructor passes both arguments unchanged to WrapperBase.
 */
using MellaRio;

class ForwardingWrapper: WrapperBase
{
    internal ForwardingWrapper(AppHost form, object productInfo)
        : base(form, productInfo)
    {
    }
}
