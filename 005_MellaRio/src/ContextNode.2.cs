internal partial class ContextNode : NodeBase
{
	internal NodeScope parent;

	internal int depth;

	internal int order;

	/// <summary>
	/// Stores the parent scope; depth and order stay at zero.
	/// </summary>
	internal ContextNode(IndexRange range, NodeScope parent)
		: base(range)
	{
		this.parent = parent;
	}
}
