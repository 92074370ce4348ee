/*
 * Packs seven values from an Element2 into a 24-byte header for record type 175, each at a fixed
 * offset.
 */
using System;

internal class HeaderSerializer : PacketBase {
	internal HeaderSerializer()
	{
		RecordType = 175;
	}

	internal void SerializeHeader(Element2 A_0)
	{
		HeaderBytes = new byte[24];
		
		// Each ushort cast keeps only the low 16 bits. BitConverter writes in machine byte order,
		// and bytes 14 to 19 stay zero.
		Array.Copy(BitConverter.GetBytes((ushort)A_0.xbm()), 0, HeaderBytes, 0, 2);
		
		Array.Copy(BitConverter.GetBytes((ushort)A_0.xbn()), 0, HeaderBytes, 2, 2);
		
		Array.Copy(BitConverter.GetBytes(A_0.xbp()), 0, HeaderBytes, 4, 4);
		
		Array.Copy(BitConverter.GetBytes((ushort)A_0.xbq()), 0, HeaderBytes, 8, 2);
		
		Array.Copy(BitConverter.GetBytes((ushort)A_0.xbo()), 0, HeaderBytes, 10, 2);
		
		Array.Copy(BitConverter.GetBytes((ushort)A_0.xbj()), 0, HeaderBytes, 12, 2);
		
		Array.Copy(BitConverter.GetBytes(SpreadsheetRecordMapper.FlagBitsCode(A_0.xbl())), 0, HeaderBytes, 20, 4);
	}
}
