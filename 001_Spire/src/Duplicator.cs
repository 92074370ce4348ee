/// <summary>
/// CloneableBase2 subclass whose factory method returns a fresh Duplicator.
/// </summary>
internal sealed class Duplicator : CloneableBase2
{
    public override CloneableBase2 CreateInstance()
    {
        return new Duplicator();
    }
}
