/// <summary>
/// Reports the owning Document and the NodeKind2 of a style.
/// </summary>
internal interface IStyleHolder
{
    // Methods
    Document GetStyleOwner();
    NodeKind2 GetKind();
}
