/*
 * Parses a stream made of an eight-byte signature followed by chunks, each with an eight-byte
 * header (a four-byte big-endian length, then a four-byte ASCII type), its data and four trailing
 * bytes. Read checks the signature, then loads each chunk header into headerBuffer and calls the
 * subclass's ReadChunk, which must consume or skip the chunk's data and trailing bytes itself, for
 * example with SkipChunk.
 */
using System.IO;
using System.Text;

abstract class ChunkReader
{
    internal Stream BaseStream;

    private int position = 0;

    internal byte[] headerBuffer = new byte[8];

    protected abstract bool ReadChunk();

    public virtual void Read(Stream A_0)
    {
        this.BaseStream = A_0;
        int i = 0;
        i = this.BaseStream.Read(this.headerBuffer, 0, this.headerBuffer.Length);
        // A short read or a mismatch in any signature byte ends parsing silently, with no
        // exception.
        if (i < 8) return;
        if (this.headerBuffer[0] != 137) return;
        if (this.headerBuffer[1] != 80) return;
        if (this.headerBuffer[2] != 78) return;
        if (this.headerBuffer[3] != 71) return;
        if (this.headerBuffer[4] != 13) return;
        if (this.headerBuffer[5] != 10) return;
        if (this.headerBuffer[6] != 26) return;
        if (this.headerBuffer[7] != 10) return;
        this.position += 8;
        while (i > 0)
        {
            i = this.BaseStream.Read(this.headerBuffer, 0, this.headerBuffer.Length);
            if (i < 8) return;
            // Total chunk size: a length of 13 gives 8 + 13 + 4 = 25 bytes.
            int num = 8 + this.ReadBigEndianInt() + 4;
            bool condition =
                this.ReadChunk();
            // Position is advanced only after ReadChunk returns, so during the call it still gives
            // this chunk header's offset from where reading began.
            this.position += num;
            if (!condition) return;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected int Position()
    {
        return this.position;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected string ChunkType()
    {
        return Encoding.ASCII.GetString(this.headerBuffer, 4, 4);
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected int ReadBigEndianInt()
    {
        int num = 0;
        for (int i = 0; i < 4; i++)
        {
            num += ((int)(0xFF & this.headerBuffer[i])) << 24 - i * 8;
        }
        return num;
    }

    protected void SkipChunk()
    {
        // Called once the header is already in headerBuffer, so only the data length plus the four
        // trailing bytes remain to pass.
        int offset = this.ReadBigEndianInt() + 4;
        this.SkipBytes((long)offset);
    }

    protected void SkipBytes(long A_0)
    {
        long num = 0;
        while (A_0 > 0)
        {
            num = this.BaseStream.Seek(A_0, SeekOrigin.Current);
            if (num <= 0) return;
            A_0 -= num;
        }
    }
}
