/*
 * Writes bytes and ushorts into a BiffRecordBase at Position. When a write would push the open
 * record's byte count (m_nPos) past RecordLimit, PrepareForWrite first writes a new 4-byte header:
 * a record type and a zero length. FinishSubstream later overwrites that length with m_nPos. The
 * first header takes BaseStream.LastRecord as its type, and later headers take CurrentRecord.
 * IncrementIndexes moves Position, m_nSizeLimit and m_nPos together.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
internal class ContinuedRecordWriter : IDisposable
{
	protected BiffRecordBase BaseStream;
	protected int Position;
	private int m_nPos;
	private int m_nSizeLimit;
	protected int RecordLimit;
	private int m_nSubstreamState;
	private int m_nBiff5RecordSizeDiff;
	private int m_nSizeCheck = -1;
	private TBIFFRecord m_enCurrentRecord = TBIFFRecord.Continue;
	private int m_nLastCheckPosition = -1;

	public int BytesLeft
	{
		get
		{
			return RecordLimit - m_nPos;
		}
	}

	public int SizeLimit
	{
		get
		{
			return m_nSizeLimit;
		}
		set
		{
			m_nSizeLimit = value;
		}
	}

	public int Offset
	{
		get
		{
			return Position;
		}
		set
		{
			Position = value;
		}
	}

	public int EffectiveOffset
	{
		get
		{
			// m_nSizeCheck stays -1 until the first header is written, so before that the plain
			// Position is returned.
			if (m_nSizeCheck <= 0)
			{
				return Position;
			}

			return (Position - m_nSizeCheck - m_nBiff5RecordSizeDiff);
		}
	}

	public int MaximumRecordSize
	{
		get
		{
			return RecordLimit;
		}
	}

	public TBIFFRecord LastRecord
	{
		get
		{
			return BaseStream.LastRecord;
		}
	}

	public TBIFFRecord CurrentRecord
	{
		get
		{
			return m_enCurrentRecord;
		}
		set
		{
			m_enCurrentRecord = value;
		}
	}

	public virtual int Biff5RecordSize
	{
		get
		{
			// The cap on records opened by PrepareForWrite; a biff5Decrement of 0x20 gives 0x2000
			// bytes.
			return 0x2020 - m_nBiff5RecordSizeDiff;
		}
	}

	public int LastCheckPosition
	{
		get
		{
			return m_nLastCheckPosition;
		}
	}

	/// <summary>
	/// Substream event
	/// </summary>
	public event EventHandler OnSubstreamBorder;

	public ContinuedRecordWriter(BiffRecordBase recordTable, int biff5Decrement)
	{
		if (recordTable == null)
		{
			throw new ArgumentNullException("recordTable");
		}

		BaseStream = recordTable;
		RecordLimit = BaseStream.MaximumRecordSize;
		m_nBiff5RecordSizeDiff = biff5Decrement;

		// The counter starts at the table's existing length, so the first overflow test counts
		// bytes already in it.
		m_nPos = BaseStream.Length;
		Position = m_nPos;
		m_nSizeLimit = m_nPos;
	}

	#region Write Methods

	/// <summary>
	/// Writes a byte value to the current record
	/// </summary>
	/// <param name="iValue"></param>
	public void Write(byte iValue)
	{
		if (TestCapacity(1))
		{
			FinishSubstream();
			PrepareForWrite();
		}
		BaseStream.SetData(Position, iValue);
		IncrementIndexes(1);
	}

	/// <summary>
	/// Writes a given amount of bytes into the record table.
	/// </summary>
	/// <param name="arrData"></param>
	/// <param name="nStart"></param>
	/// <param name="nSize"></param>
	public virtual int Write(byte[] arrData, int nStart, int nSize)
	{
		int nCounter = 0;

		if (!TestCapacity(nSize))
		{
			BaseStream.SetData(Position, arrData, nStart, nSize);
			IncrementIndexes(nSize);
		}
		else
		{
			int nEnd = nStart + nSize;
			int nPos = nStart;

			// Each pass opens a fresh record, even if the open one still has room, and fills it
			// with up to RecordLimit bytes. With a limit of 0x2000 and 0x4100 bytes, three headers
			// take 0x2000, 0x2000 and 0x100; nCounter returns 3.
			while (nPos < nEnd)
			{
				FinishSubstream();
				PrepareForWrite();
				++nCounter;

				int nSubSize;
				if ((nEnd - nPos) < RecordLimit)
				{
					nSubSize = nEnd - nPos;
				}
				else
				{
					nSubSize = RecordLimit;
				}
				BaseStream.SetData(Position, arrData, nPos, nSubSize);
				IncrementIndexes(nSubSize);
				nPos += RecordLimit;
			}
		}
		// Patches the open record's length after every call, so it is right even when the data fit
		// without a new header.
		FinishSubstream();
		return nCounter;
	}

	public void Write(ushort iValue)
	{
		if (TestCapacity(2))
		{
			FinishSubstream();
			PrepareForWrite();
		}
		BaseStream.SetData(Position, iValue);
		IncrementIndexes(2);
	}

	public bool TestCapacity(int iAdd)
	{
		// True means adding iAdd bytes would overflow the open record.
		return m_nPos + iAdd > RecordLimit;
	}

	public void PrepareForWrite()
	{
		TBIFFRecord enResult;

		if (OnSubstreamBorder != null)
		{
			OnSubstreamBorder(this, EventArgs.Empty);
		}

		// Only the first header's position is kept in LastCheckPosition.
		if (m_nSubstreamState == 0)
		{
			m_nLastCheckPosition = Position;
		}
		m_nSubstreamState++;

		if (m_nSubstreamState == 1)
		{
			enResult = LastRecord;
		}
		else
		{
			enResult = CurrentRecord;
		}

		BaseStream.Biff5Positions.Add(Position);
		BaseStream.SetData(Position, (ushort) enResult);

		Position += 2;
		// m_nSizeCheck points at the length field that FinishSubstream later fills in.
		m_nSizeCheck = Position;
		m_nPos = 0;
		BaseStream.SetData(Position, (ushort) m_nPos);
		Position += 2;
		// The four header bytes count toward SizeLimit but not toward the new record's m_nPos.
		m_nSizeLimit += 4;
		RecordLimit = Biff5RecordSize;
	}

	public void FinishSubstream()
	{
		if (m_nSizeCheck >= 0)
		{
			BaseStream.SetData(m_nSizeCheck, (ushort) m_nPos);
		}
	}

	#endregion

	protected void IncrementIndexes(int nIncrement)
	{
		Position += nIncrement;
		m_nSizeLimit += nIncrement;
		m_nPos += nIncrement;
	}

	public void Dispose()
	{
		if (BaseStream != null)
		{
			BaseStream = null;
			GC.SuppressFinalize(this);
		}
	}
}
