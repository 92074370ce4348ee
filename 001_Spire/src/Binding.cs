/// <summary>
/// Sealed Network subtype adding no behavior; its constructors pass arguments straight to the base.
/// </summary>
internal sealed class Binding:Network
{
	public Binding()
	{
	}

	public Binding(Node node, NodeStyle nodeStyle):base(node, nodeStyle)
	{
	}
}
