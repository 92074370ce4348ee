/*
 * Lets ObjectBase be built from SessionArgs by casting them to ApplicationImplementation.
 */
using MellaRio.Core.Spreadsheet;

internal class SessionBinding : ObjectBase
{
	/// <summary>
	/// The explicit cast runs before ObjectBase's constructor receives A_0 and A_1.
	/// </summary>
	internal SessionBinding(SessionArgs A_0, object A_1) : base((ApplicationImplementation)A_0, A_1)
	{
	}
}
