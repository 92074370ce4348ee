/*
 * Reserves 16 bytes at offset 0 for what BiffTextReader writes from A_0.ᜂ(), then copies the bytes
 * of A_0.ᜁ() after them.
 */
namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class PayloadRecord : BaseRecord
	{
		internal PayloadRecord(CellStyleBlock A_0)
		{
			ᜁ = 427;
			int num = A_0.ᜁ().Length;
			flv = new byte[16 + num];
			BiffTextReader.ᜀ(A_0.ᜂ(), flv, 0);
			System.Array.Copy(A_0.ᜁ(), 0, flv, 16, num);
		}
	}
}
