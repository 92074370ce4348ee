/*
 * Reads and writes one archive entry in two modes: while the base class holds a buffer, reads,
 * writes, length and flush go through it; otherwise bytes move as chunks directly to and from the
 * archive. The position is tracked locally in both modes. A write that grows the buffer past the
 * threshold stores the buffer in the archive and drops it, so the stream switches to direct mode.
 */
using System.IO;
namespace MellaRio
{
    internal class ArchiveEntryStream : ChunkStreamBase, IChunkSource
    {
        /// <summary>
        /// Byte limit: entries smaller than this get the base reset, and a buffer longer than this
        /// after a write is handed to the archive.
        /// </summary>
        private const int BufferThreshold = 32768;
        private long position;
        public ArchiveEntryStream(EmbeddedArchive archive, StreamOptions options) : base(archive, options)
        {
        }
        /// <summary>
        /// For an entry of 40000 bytes, the base reset is skipped and only the position returns to
        /// 0.
        /// </summary>
        public override void ResetPosition()
        {
            if (this.GetEntry().GetSize() < BufferThreshold)
            {
                base.ResetPosition();
            }
            position = 0;
        }
        public override int Read(byte[] buffer, int offset, int count)
        {
            int bytesRead;
            if (this.GetBuffer() != null)
            {
                bytesRead = base.Read(buffer, offset, count);
            }
            else
            {
                // The chunk is sized to count, but only bytesRead bytes are copied, at offset.
                byte[] chunk = new byte[count];
                bytesRead = this.GetArchive().ReadChunk(this.GetEntry(), position, chunk, count);
                System.Array.Copy(chunk, 0, buffer, offset, bytesRead);
            }
            // Advancing by the bytes actually read keeps short reads from skipping data.
            this.position += bytesRead;
            return bytesRead;
        }
        public override void Write(byte[] buffer, int offset, int count)
        {
            if (this.GetBuffer() == null)
            {
                this.GetArchive().WriteChunk(this.GetEntry(), position, buffer, offset, count);
            }
            else
            {
                base.Write(buffer, offset, count);
                // For example, a buffer that reaches 32769 bytes is stored, and later writes go
                // through WriteChunk.
                if (this.GetBuffer().Length > BufferThreshold)
                {
                    this.GetArchive().StoreBuffer(this.GetEntry(), this.GetBuffer());
                    this.SetBuffer((Stream)null);
                }
            }
            position += count;
        }
        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            if (GetBuffer() != null)
            {
                this.GetBuffer().Seek(offset, origin);
            }
            // With origin End, the entry size is used: size 100 and offset -10 give position 90.
            switch (origin)
            {
                case SeekOrigin.Begin:
                    position = offset;
                    break;
                case SeekOrigin.Current:
                    position += offset;
                    break;
                case SeekOrigin.End:
                    position = this.GetEntry().GetSize() + offset;
                    break;
            }
            return position;
        }
        public override void SetLength(long value)
        {
            if (this.GetBuffer() != null)
            {
                base.SetLength(value);
            }
            // The entry size is set in both modes, as a uint.
            this.GetEntry().SetSize((uint)value);
        }
        public override long Length
        {
            get
            {
                if (this.GetBuffer() != null)
                {
                    // In buffered mode, the buffer length can differ from the entry size.
                    return this.GetBuffer().Length;
                }
                return this.GetEntry().GetSize();
            }
        }
        public override long Position 
        { 
            get
            {
                return position;
            }
            set
            {
                position = value;
                if (this.GetBuffer() == null)
                {
                    return;
                }
                this.GetBuffer().Position = value;
            }
        }
        public override void Flush()
        {
            if (this.GetBuffer() == null)
            {
                return;
            }
            base.Flush();
        }
    }
}
