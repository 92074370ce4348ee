/// <summary>
/// Passes host and owner unchanged to ExternNameCollection and adds no members of its own.
/// </summary>
internal class ContextualNode : ExternNameCollection {
	internal ContextualNode(ApplicationHost host, object owner) : base(host, owner) {
	}
}
