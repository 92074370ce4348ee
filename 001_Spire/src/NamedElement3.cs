/// <summary>
/// Abstract base that keeps a name given at construction and exposes it.
/// </summary>
internal abstract class NamedElement3
{
    internal string name;

    public string GetName()
    {
        return this.name;
    }

    internal NamedElement3(string A_0)
    {
        this.name = A_0;
    }

    public abstract Shape2 GetShape();
}
