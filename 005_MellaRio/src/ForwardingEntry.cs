/// <summary>
/// Forwarding entry that passes its host and value straight to the base constructor.
/// </summary>
internal class ForwardingEntry : ForwardingBase {
    internal ForwardingEntry(AppHost host, object value) : base(host, value) {
    }
}
