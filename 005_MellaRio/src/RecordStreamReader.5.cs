/*
 * Reads from the given reader and, when the value read next equals 2048, decodes buffer agez as
 * UTF-16 text into the last range.
 */
using System.Text;

internal partial class RecordStreamReader
{
	private void ReadChunks(RecordReader4 A_0)
	{
		agfm(A_0);
		ager.ljc().asoh(agez);
		agew = A_0.badb(agey);
		if (agew != 2048)
		{
			A_0.bada(-2);
			return;
		}
		agfm(A_0);
		if (ager.ljc().Count == 0)
		{
			return;
		}
		BoundedRange lastRange = ager.ljc().asof(ager.ljc().Count - 1);
		// Skips the buffer's first 10 bytes and its last 2, and decodes the rest as UTF-16
		// little-endian.
		lastRange.avuq(Encoding.Unicode.GetString(agez, 10, agez.Length - 12));
	}
}
