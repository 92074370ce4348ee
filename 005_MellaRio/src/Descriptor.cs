/// <summary>
/// Plain holder for a name, description, unit and raw bytes.
/// </summary>
internal class Descriptor
{
    internal string Name;

    internal string Description;

    internal string Unit;

    internal byte[] Data;
}
