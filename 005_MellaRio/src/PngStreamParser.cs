/*
 * Walks the chunk structure of a PNG stream and leaves the handling of each chunk to a subclass.
 * Parse checks the standard 8-byte PNG signature, then reads each 8-byte chunk header into
 * HeaderBuffer and calls ReadChunk, which inspects ChunkType and ChunkLength. ReadChunk must
 * consume or skip the chunk's data and CRC so the next header read lines up. Parsing stops quietly
 * on a short read, a bad signature, or when ReadChunk returns false.
 */
using System.IO;
using System.Text;

internal abstract class PngStreamParser {
	internal Stream BaseStream;
	private int position;
	/// <summary>
	/// Holds the PNG signature first, then each chunk's 4-byte length and 4-byte type in turn.
	/// </summary>
	internal byte[] HeaderBuffer = new byte[8];

	public PngStreamParser() {
	}

	protected abstract bool ReadChunk();

	public virtual void Parse(Stream stream) {
		BaseStream = stream;
		int count = BaseStream.Read(HeaderBuffer, 0, HeaderBuffer.Length);
		if (count < 8) {
			return;
		}
		if (HeaderBuffer[0] != 137 || HeaderBuffer[1] != 80 || HeaderBuffer[2] != 78 || HeaderBuffer[3] != 71
			|| HeaderBuffer[4] != 13 || HeaderBuffer[5] != 10 || HeaderBuffer[6] != 26 || HeaderBuffer[7] != 10) {
			return;
		}
		position += 8;
		bool more;
		do {
			count = BaseStream.Read(HeaderBuffer, 0, HeaderBuffer.Length);
			if (count <= 0) {
				return;
			}
			if (count < 8) {
				return;
			}
			// The size covers the header, the data and the 4-byte CRC. It is computed before
			// ReadChunk, and position is advanced afterwards, so Position() gives the chunk's
			// start while ReadChunk runs.
			int size = 8 + ChunkLength() + 4;
			more = ReadChunk();
			position += size;
		} while (more);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected int Position() {
		return position;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected string ChunkType() {
		return Encoding.ASCII.GetString(HeaderBuffer, 4, 4);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected int ChunkLength() {
		// Decodes the length big-endian; for bytes 00 00 00 0D this gives 13.
		int length = 0;
		for (int i = 0; i < 4; i++) {
			length += (HeaderBuffer[i] & 0xff) << 24 - i * 8;
		}
		return length;
	}

	protected void SkipChunk() {
		// Adds 4 so the trailing CRC is skipped along with the data.
		int size = ChunkLength() + 4;
		SkipBytes((long)size);
	}

	// BufferedStreamLoader skips the bytes of a chunk under the name Skip.
	protected void Skip(long count) {
		SkipBytes(count);
	}

	protected void SkipBytes(long count) {
		while (count > 0L) {
			long result = BaseStream.Seek(count, SeekOrigin.Current);
			if (result <= 0L) {
				return;
			}
			count -= result;
		}
	}
}
