/// <summary>
/// Abstract base for token handlers: vmethod_0 consumes part of a token, sharing a
/// HeaderFooterContext.
/// </summary>
internal abstract class HeaderFooterCodeHandler
{
    public HeaderFooterContext Context;

    public abstract DirectionKind3 vmethod_0(ref string token);
}
