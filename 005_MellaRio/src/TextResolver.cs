/// <summary>
/// Base type whose ResolveText may rewrite text through ref and returns a Direction.
/// </summary>
internal abstract class TextResolver
{
    public CellStyle3 Style;

    protected TextResolver()
    {
    }

    public abstract Direction ResolveText(ref string text);
}
