/*
 * Creates a type-89 record holding four zero bytes.
 */
#region Using Directives


#endregion

internal class ReservedBlock : RecordBase
{
	#region Constructors

	internal ReservedBlock()
	{
		SetRecordType(89);
		SetLength(4);
		data = new byte[4];
	}

	#endregion
}
