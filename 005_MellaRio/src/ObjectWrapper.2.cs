/*
 * Wraps an object value inside a container context through the base wrapper.
 */
using System.Runtime.CompilerServices;

internal class ObjectWrapper : WrapperBase
{
	internal ObjectWrapper(ContainerContext context, object value) : base(context, value)
	{
	}
}
