/// <summary>
/// A chart shape built under a shape collection that can copy another instance's state.
/// </summary>
internal class LinkedSheetObject : ChartShape
{
    internal LinkedSheetObject(ShapeCollection owner):base(owner,ElementKind4.XF,owner) {}

    internal void UpdateFrom(LinkedSheetObject basedOn,CopyOptions options)
    {

        this.CopyFrom((ChartShape)basedOn,options);
    }
}
