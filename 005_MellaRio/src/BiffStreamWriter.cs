/*
 * Writes BIFF records to an underlying stream through a BinaryWriter, handing each record a shared
 * 8228-byte scratch buffer wrapped in a data writer, an optional encryptor and the stream offset
 * where it starts. The three write methods differ only in the shape of their input. After each
 * record is written, any record that does not need its data array has that data emptied and is
 * flagged for infill. Dispose flushes the writer and, only when the stream is owned, truncates and
 * disposes it.
 */
using System;
using System.Collections;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;

[CLSCompliant(false)]
internal partial class BiffStreamWriter : IDisposable
{
	private Stream stream;
	private bool disposed;
	/// <summary>
	/// When true, Dispose truncates the stream to its current position and disposes it; when false,
	/// the caller keeps the stream open.
	/// </summary>
	private bool ownsStream;
	private BinaryWriter writer;
	private byte[] buffer;
	public Stream BaseStream
	{
		get
		{
			return stream;
		}
	}
	public byte[] Buffer
	{
		get
		{
			return buffer;
		}
	}
	private BiffStreamWriter()
	{
		buffer = new byte[8228];
		sec = new BiffDataWriter(buffer);
	}
	public BiffStreamWriter(Stream stream)
		: this(stream, false)
	{
	}
	public BiffStreamWriter(Stream stream, bool ownsStream)
	{
		buffer = new byte[8228];
		sec = new BiffDataWriter(buffer);
		this.ownsStream = ownsStream;
		this.stream = stream;
		writer = new BinaryWriter(this.stream);
	}
	public void Dispose()
	{
		if (!disposed)
		{
			disposed = true;
			writer.Flush();
			if (ownsStream)
			{
				// Cutting the length at the current position drops bytes left beyond the last
				// write, such as the tail of a longer stream that was overwritten.
				stream.SetLength(stream.Position);
				((IDisposable)stream).Dispose();
			}
			// The disposed flag set above makes any later Dispose call a no-op.
			stream = null;
			sec = null;
		}
	}
	public void WriteRecord(BiffRecordRaw record, IEncryptor encryptor)
	{
		if (record == null)
		{
			throw new ArgumentNullException(__ustring.sdg(-665097952));
		}
		record.FillStream(writer, sec, encryptor, (int)writer.BaseStream.Position);
		if (!record.NeedDataArray)
		{
			record.ClearData();
			record.NeedInfill = true;
		}
	}
	[CLSCompliant(false)]
	public void WriteRecords(RecordArrayList records, IEncryptor encryptor)
	{
		if (records == null)
		{
			throw new ArgumentNullException(__ustring.sdg(-665097952));
		}
		// The offset is advanced by each record's returned size rather than re-read from the
		// stream: starting at 100, a record returning 20 makes the next one start at 120.
		int num = (int)writer.BaseStream.Position;
		int i = 0;
		for (int count = records.Count; i < count; i++)
		{
			IRecordStorage recordStorage = records[i];
			num += recordStorage.FillStream(writer, sec, encryptor, num);
			// Only BiffRecordBase3 instances get their data emptied; other storage types keep
			// theirs.
			if (!recordStorage.NeedDataArray && recordStorage is BiffRecordBase3)
			{
				BiffRecordBase3 record = recordStorage as BiffRecordBase3;
				record.Data = new byte[0];
				record.NeedInfill = true;
			}
		}
	}
	public void WriteCollection(ICollection records, IEncryptor encryptor)
	{
		if (records == null)
		{
			throw new ArgumentNullException(__ustring.sdg(-665097952));
		}
		int num = (int)writer.BaseStream.Position;
		BiffRecordRaw biffRecordRaw;
		IEnumerator enumerator = records.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				// An element that is not a BiffRecordRaw makes this cast throw
				// InvalidCastException.
				biffRecordRaw = (BiffRecordRaw)enumerator.Current;
				num += biffRecordRaw.FillStream(writer, sec, encryptor, num);
				if (!biffRecordRaw.NeedDataArray)
				{
					biffRecordRaw.Data = new byte[0];
					biffRecordRaw.NeedInfill = true;
				}
			}
		}
		finally
		{
			// Disposing the enumerator when it is disposable matches what a foreach loop does.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
}
