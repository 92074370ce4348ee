/// <summary>
/// Builds a ForwardingBase from a handle converted to ForwardingTarget, plus the caller's state.
/// </summary>
internal class ForwardingWrapper : ForwardingBase
{
    /// <summary>
    /// The explicit cast decides how the handle becomes a target.
    /// </summary>
    internal ForwardingWrapper(ForwardingHandle handle, object state) : base((ForwardingTarget)handle, state)
    {
    }
}
