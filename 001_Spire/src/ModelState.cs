/// <summary>
/// Creates an empty Node and an empty NodeStyle when constructed and returns those same two
/// instances from its accessors.
/// </summary>
internal sealed class ModelState
{
	private Node nodes;

	private NodeStyle links;

	[System.Runtime.CompilerServices.SpecialName]
	public Node Nodes()
	{
		return this.nodes;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public NodeStyle Links()
	{
		return this.links;
	}

	internal ModelState()
	{
		this.nodes = new Node();
		this.links = new NodeStyle();
	}
}
