/*
 * Stores a 16-bit index and then text written by BiffTextReader, in a payload sized 6 plus two
 * bytes per character.
 */
namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class IndexedStringRecord : BaseRecord
	{
		internal IndexedStringRecord()
		{
			ᜁ = 44;
		}

		internal void ᜀ(int A_0, string A_1)
		{
			// For "abc" the payload is 12 bytes; a null string throws here.
			int num = 6 + 2 * A_1.Length;
			flv = new byte[num];
			System.Array.Copy(System.BitConverter.GetBytes((ushort)A_0), 0, flv, 0, 2);
			int A_2 = 2;
			BiffTextReader.ᜀ(flv, ref A_2, A_1);
		}
	}
}
