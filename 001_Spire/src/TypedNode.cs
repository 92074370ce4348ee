/// <summary>
/// A ShapeGroup3 node that exposes its host as an ElementCollection3, passing its parent and
/// context to the base.
/// </summary>
internal class TypedNode : ShapeGroup3 {
	internal TypedNode(TypedNode parent, NodeContext context) : base(parent, context) {

	}
	[System.Runtime.CompilerServices.SpecialName]
	public ElementCollection3 ResolveTarget() {
		// Returns null when the host is not an ElementCollection3.
		return Host() as ElementCollection3;
	}
}
