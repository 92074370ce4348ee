/// <summary>
/// Passes its parent record and data unchanged to the base constructor and adds no behavior of its
/// own.
/// </summary>
internal class EmfExportAdapter : ExtendedFormatCollection
{
    internal EmfExportAdapter(ContainerRecord parent, object data)
        : base(parent, data)
    {
    }
}
