/// <summary>
/// A WorkbookItem with no members of its own; it only passes its constructor arguments to the base
/// class.
/// </summary>
internal class ForwardingWrapper : WorkbookItem {
    internal ForwardingWrapper(HandleSource handleSource, object parent) : base((AppImplementationBase)handleSource, parent) {
    }
}
