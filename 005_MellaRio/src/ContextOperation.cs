/*
 * Creates an operation from a context handle, converting it to ApplicationImpl for the base
 * constructor.
 */
#pragma warning disable 1591

internal class ContextOperation : OperationBase
{
	internal ContextOperation(ContextHandle handle, object parent) : base((ApplicationImpl)handle, parent)
	{
	}
}
