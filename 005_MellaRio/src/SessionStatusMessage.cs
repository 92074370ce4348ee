/// <summary>
/// Builds a 24-byte record with two fixed leading bytes, then the mapped code of node.zlv(),
/// node.zlu() and node.zls at offsets 12, 16 and 20.
/// </summary>
internal class SessionStatusMessage : BiffRecord3 {
	internal SessionStatusMessage(NodeInfo node) {
		fwg((short)2192);
		fwc(24);
		buffer = new byte[(int)fwb()];
		buffer[0] = 144;
		buffer[1] = 8;
		System.Array.Copy(System.BitConverter.GetBytes(SpreadsheetRecordMapper.LookupCode(node.zlv())), 0, buffer, 12, 4);
		System.Array.Copy(System.BitConverter.GetBytes(node.zlu()), 0, buffer, 16, 4);
		System.Array.Copy(System.BitConverter.GetBytes(node.zls), 0, buffer, 20, 4);
	}
}
