/// <summary>
/// Node contract reporting whether it has children; Detach returns an IParentNode.
/// </summary>
internal interface IParentNode
{
	[System.Runtime.CompilerServices.SpecialName]
	bool HasChildren();

	IParentNode Detach();
}
