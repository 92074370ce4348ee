/// <summary>
/// Adds no members of its own and only hands its options to the ElementIds constructor.
/// </summary>
internal class PassThroughContext : ElementIds {
	internal PassThroughContext(ContextOptions options) : base(options) {
	}
}
