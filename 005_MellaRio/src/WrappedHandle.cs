/*
 * Wraps an object in a FontOwner, casting the TokenContext argument to AppHost.
 */
using System.Web;
using MellaRio;


internal class WrappedHandle : FontOwner
{
	internal WrappedHandle(TokenContext A_0, object A_1) : base((AppHost)A_0, A_1)
	{
	}
}
