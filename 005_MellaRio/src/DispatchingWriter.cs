/*
 * Routes each finish, reset and encode call to one of two writers, both built from the same
 * context at construction. The writer is chosen fresh on every call by asking the stylesheet taken
 * from that context. If the stylesheet's answer changes between calls, the later calls go to the
 * other writer.
 */
using System.Text;
internal class DispatchingWriter
{
	private PlainWriter plainWriter;

	private CryptoWriter cryptoWriter;

	private StyleSheet styleSheet;

	internal void Finish()
	{
		if (styleSheet.aeag())
		{
			cryptoWriter.stf();
		}
		else
		{
			plainWriter.wfa();
		}
	}

	internal void Reset()
	{
		if (styleSheet.aeag())
		{
			cryptoWriter.sth();
		}
		else
		{
			plainWriter.wfb();
		}
	}

	internal DispatchingWriter(WorkbookContext context)
	{
		styleSheet = context.sfj();
		plainWriter = new PlainWriter(context);
		cryptoWriter = new CryptoWriter(context);
	}

	internal string EncodeRecord(Cell2 cell)
	{
		if (styleSheet.aeag())
		{
			return cryptoWriter.stg(cell);
		}
		return plainWriter.wfc(cell);
	}

	internal string EncodeBytes(int id, byte[] data, int offset, int count, bool flag)
	{
		// Passes -1 as the length, so the writer gets no explicit length; what -1 means is left to
		// the writer.
		return EncodeBytesWithLength(id, -1, data, offset, count, flag);
	}

	internal string EncodeBytesWithLength(int id, int length, byte[] data, int offset, int count, bool flag)
	{
		if (styleSheet.aeag())
		{
			return cryptoWriter.stg(id, length, data, offset, count, flag);
		}
		return plainWriter.wfc(id, length, data, offset, count, flag);
	}

	internal void EncodeToBuilder(StringBuilder builder, BiffRecord2 record, int offset, int count, bool flag)
	{
		if (styleSheet.aeag())
		{
			cryptoWriter.stg(builder, record, offset, count, flag);
		}
		else
		{
			plainWriter.wfc(builder, record, offset, count, flag);
		}
	}

	internal string EncodeText(CellRange4 range)
	{
		RecordEncoder encoder;
		// The boolean given to aelg is the inverse of the stylesheet flag: false on the crypto
		// path, true otherwise.
		if (styleSheet.aeag())
		{
			encoder = new RecordEncoder();
			return encoder.aelg(range, false);
		}
		encoder = new RecordEncoder();
		return encoder.aelg(range, true);
	}
}
