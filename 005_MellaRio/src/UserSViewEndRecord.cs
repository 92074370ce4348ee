/// <summary>
/// Builds a fixed record: id 427, two-byte payload {1, 0}.
/// </summary>
internal class UserSViewEndRecord : IBIFF
{
	public UserSViewEndRecord()
	{
		Id = 427;
		// Must equal the payload array's length below.
		DataLength = 2u;
		byte[] binarySharedFormula = new byte[2] { 1, 0 };
		BinarySharedFormula = binarySharedFormula;
	}
}
