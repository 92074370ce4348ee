/// <summary>
/// A Derived-kind shape that passes its parent as both constructor arguments; ApplyFormatFrom hands
/// another instance and a cell source to the base CopyFrom.
/// </summary>
internal class DerivedFormatCollection : ShapeBase
{
    internal DerivedFormatCollection(ShapeHost parent)
        : base(parent, FormatKind2.Derived, parent)
    {
    }

    internal void ApplyFormatFrom(DerivedFormatCollection source, CellSource cellSource)
    {
        base.CopyFrom(source, cellSource);
    }
}
