/// <summary>
/// Wraps another operation under the same parent, converting its font once through the application
/// implementation at construction and returning that stored font on every GetFont call.
/// </summary>
internal class CachedFont : OperationBase
{
    public CachedFont(OperationBase source)
        : base((ApplicationImpl)source.AppImplementation, source.Parent)
    {
        source.h(this);
        cyj = AppImplementation.a(source.GetFont());
        this.c(-1);
        this.@as();
        this.d(source);
    }

    public override MellaRio.Core.IFont GetFont()
    {
        return cyj;
    }
}
