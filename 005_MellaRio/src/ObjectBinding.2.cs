/*
 * Binds an object to its handle by passing both to BindingBase.
 */
#pragma warning disable IDE0022, IDE0059, CS0169
internal class ObjectBinding : BindingBase
{
	internal ObjectBinding(ObjectHandle parser, object obj)
		: base(parser, obj)
	{
	}
}
#pragma warning restore IDE0022, IDE0059, CS0169
