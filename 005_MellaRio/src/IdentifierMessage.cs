/// <summary>
/// Stores the low 16 bits of id as a two-byte payload.
/// </summary>
internal class IdentifierMessage : BiffRecord3 {
	public IdentifierMessage(int id) {
		fwg((short)4157);
		fwc(2);
		buffer = new byte[2];
		System.Array.Copy(System.BitConverter.GetBytes((ushort)id), 0, buffer, 0, 2);
	}
}
