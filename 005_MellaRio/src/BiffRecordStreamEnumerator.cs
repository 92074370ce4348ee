/*
 * Reads BIFF records one at a time from a BinaryReader, yielding only record types in an accept
 * list and stopping at the first record whose type is not in it. The constructor stores the
 * reader's current position as the start, which MarkStart can move and IEnumerator.Reset seeks
 * back to. Each MoveNext reads a 4-byte header of type and length, asks RecordFactory for a record
 * of that type, and reads the body. When a decryptor is given, the body and its stream offset are
 * passed to it. Current is available only after a successful MoveNext.
 */
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

[CLSCompliant(false)]
internal class BiffRecordStreamEnumerator : IEnumerator
{
	static BiffRecordStreamEnumerator()
	{
		// The accept list starts with this single type code, and IgnoreRecord adds more.
		BiffRecordStreamEnumerator.DefaultRecordTypes = new int[]
		{
			60
		};
	}

	private BiffRecordStreamEnumerator()
	{
	}

	public BiffRecordStreamEnumerator(BinaryReader reader, IDecryptor decryptor, DataProvider dataProvider)
	{
		bool flag = reader == null;
		if (flag)
		{
			throw new ArgumentNullException(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		}
		this.reader = reader;
		// Recorded so that Reset can seek back here.
		this.startPosition = reader.BaseStream.Position;
		this.dataProvider = dataProvider;
		this.decryptor = decryptor;
	}

	/// <summary>
	/// True when nothing is left to read: the stream is at its end, PeekRecord yields null, or
	/// peeking throws. MoveNext ends enumeration whenever this is true.
	/// </summary>
	protected bool HasMoreRecords
	{
		get
		{
			bool flag = this.reader == null;
			if (flag)
			{
				throw new ArgumentNullException(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			bool result;
			try
			{
				bool flag2 = this.reader.BaseStream.Position == this.reader.BaseStream.Length;
				if (flag2)
				{
					result = true;
				}
				else
				{
					bool flag3 = this.PeekRecord() == null;
					if (flag3)
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
			}
			catch (Exception)
			{
				result = true;
			}
			return result;
		}
	}

	/// <summary>
	/// Reads ahead through RecordFactory and then restores the stream position, so the caller's
	/// next read starts at the same record.
	/// </summary>
	protected BiffRecordRaw PeekRecord()
	{
		bool flag = this.reader == null;
		if (flag)
		{
			throw new ArgumentNullException(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		}
		long position = this.reader.BaseStream.Position;
		BiffRecordRaw record = RecordFactory.PeekRecordLength2(this.reader);
		this.reader.BaseStream.Position = position;
		return record;
	}

	public BiffRecordRaw CurrentRecord
	{
		get
		{
			bool flag = this.reader == null;
			if (flag)
			{
				throw new ArgumentNullException(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
			}
			bool flag2 = this.current == null;
			if (flag2)
			{
				throw new ArgumentException(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
			}
			bool flag3 = !this.isPositioned;
			if (flag3)
			{
				throw new ArgumentException(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
			}
			return this.current;
		}
	}

	public long MarkStart()
	{
		// Also drops the current record, so Current throws until the next successful MoveNext.
		this.startPosition = this.reader.BaseStream.Position;
		this.current = null;
		this.isPositioned = false;
		return this.startPosition;
	}

	public void IgnoreRecord(TBIFFRecord recordType)
	{
		int num = (int)recordType;
		// Adding a type that is already listed does nothing, so the list holds no duplicates.
		bool flag = this.recordTypes.IndexOf(num) == -1;
		if (flag)
		{
			this.recordTypes.Add(num);
		}
	}

	void IEnumerator.Reset()
	{
		bool flag = this.reader == null;
		if (flag)
		{
			throw new ArgumentNullException(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		}
		// Only seeks back. Current still holds whatever record was last read, and isPositioned is
		// set so that it can be returned until MoveNext runs.
		this.reader.BaseStream.Position = this.startPosition;
		this.isPositioned = true;
	}

	object IEnumerator.Current
	{
		get
		{
			bool flag = this.reader == null;
			if (flag)
			{
				throw new ArgumentNullException(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			}
			bool flag2 = this.current == null;
			if (flag2)
			{
				throw new ArgumentException(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			}
			bool flag3 = !this.isPositioned;
			if (flag3)
			{
				throw new ArgumentException(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			}
			return this.current;
		}
	}

	bool IEnumerator.MoveNext()
	{
		bool flag = this.reader == null;
		if (flag)
		{
			throw new ArgumentNullException(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
		bool flag2 = this.HasMoreRecords;
		bool result;
		if (flag2)
		{
			this.current = null;
			this.isPositioned = false;
			result = false;
		}
		else
		{
			// The header is two little-endian 16-bit values, the record type followed by the body
			// length.
			int num = this.reader.ReadInt16();
			int num2 = (int)this.reader.ReadInt16();
			bool flag3 = this.recordTypes.IndexOf(num) == -1;
			if (flag3)
			{
				// Rewinds over the 4-byte header so the record that was not accepted stays unread,
				// with the stream at its start; enumeration ends here.
				this.reader.BaseStream.Position -= 4L;
				result = false;
			}
			else
			{
				this.current = RecordFactory.CreateRecord(num);
				this.current.Length = num2;
				byte[] array = this.reader.ReadBytes(num2);
				bool flag4 = this.decryptor != null;
				if (flag4)
				{
					ArrayDataProvider data = new ArrayDataProvider(array);
					// The offset passed is the stream position where the body began: for a 20-byte
					// body ending at position 124, it is 104.
					this.decryptor.Decrypt(data, 0, num2, this.reader.BaseStream.Position - (long)num2);
				}
				this.current.Data = array;
				this.isPositioned = true;
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Each instance gets its own copy of the defaults, so IgnoreRecord on one enumerator does not
	/// affect others.
	/// </summary>
	private List<int> recordTypes = new List<int>(BiffRecordStreamEnumerator.DefaultRecordTypes);

	private static readonly int[] DefaultRecordTypes;

	private BinaryReader reader;

	private long startPosition;

	private byte[] buffer = new byte[4096];

	private BiffRecordRaw current;

	private bool isPositioned;

	private DataProvider dataProvider;

	private IDecryptor decryptor;
}
