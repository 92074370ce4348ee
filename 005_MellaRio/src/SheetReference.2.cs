internal partial class SheetReference
{
    /// <summary>
    /// Neither field has an initializer here, so both are null until assigned.
    /// </summary>
    internal BorderFormat Owner;
    internal string Name;
}
