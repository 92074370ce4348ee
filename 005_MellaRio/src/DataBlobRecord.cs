/*
 * Keeps a drawing record's payload as raw bytes without interpreting it. ReadFromStream fills the
 * buffer with up to the inherited length m_iLength, and WriteToWorkbookStreamCache writes the
 * buffer back unchanged. The length must be set before reading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), MsoUnknown(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtRegroupItems)]
internal class DataBlobRecord : RawRecordBase
{
	private byte[] m_rgbData;

	public DataBlobRecord(RawRecordBase parent) : base(parent) { }

	public DataBlobRecord(RawRecordBase parent, byte[] data, int offset) : base(parent, data, offset) { }

	public override void WriteToWorkbookStreamCache(Stream iStream, int parentRecordType, List<int> rgbRecTypes, List<List<BiffRecordRaw>> rgrecProcessed)
	{
		// The length is taken again from the buffer, so a short read shows up as a shorter record,
		// and a null buffer writes nothing.
		m_iLength = m_rgbData != null ? m_rgbData.Length : 0;
		if (m_iLength > 0)
		{
			iStream.Write(m_rgbData, 0, m_iLength);
		}
	}

	public override void ReadFromStream(Stream iStream)
	{
		if (m_iLength > 0)
		{
			int available = m_iLength;
			if (iStream.CanSeek)
			{
				// On a seekable stream, the request is capped at the bytes that are left; for
				// example, a length of 100 with 40 bytes remaining reads 40.
				long remaining = Math.Max(0L, iStream.Length - iStream.Position);
				if (remaining < available)
				{
					available = (int)remaining;
				}
			}

			using (MemoryStream buffer = new MemoryStream())
			{
				// The chunk size is capped at 81920 bytes and is at least 1, so the array is never
				// empty.
				byte[] chunk = new Byte[Math.Min(available, 81920) > 0 ? Math.Min(available, 81920) : 1];
				int total = 0;
				while (total < available)
				{
					int read = iStream.Read(chunk, 0, Math.Min(chunk.Length, available - total));
					// The loop stops when the stream runs out, so the stored payload can be
					// shorter than requested.
					if (read <= 0)
					{
						break;
					}
					buffer.Write(chunk, 0, read);
					total += read;
				}
				m_rgbData = buffer.ToArray();
			}
		}
	}
}
