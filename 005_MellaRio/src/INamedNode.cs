/// <summary>
/// Node that exposes its name and its parent as an ILabeledNode.
/// </summary>
internal interface INamedNode
{
    // Methods
    string GetName();
    ILabeledNode GetParentNode();
}
