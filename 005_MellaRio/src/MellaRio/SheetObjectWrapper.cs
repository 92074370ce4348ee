/*
 * Adds no members; its constructor passes all four arguments to ExternNameEntry.
 */
using System.Security.Cryptography;

namespace MellaRio
{
	internal class SheetObjectWrapper : ExternNameEntry
	{
		internal SheetObjectWrapper(ObjectHandle A_0, object A_1, ObjectMetadata A_2, int A_3)
			: base(A_0, A_1, A_2, A_3)
		{
		}
	}
}
