/*
 * Writes bytes and 16-bit values into a record buffer, and when the payload would go past the
 * current segment's limit, it inserts a 4-byte continue header (type, then length) and keeps
 * writing after it. Position is the write offset in the buffer, total counts every byte written
 * including headers, and continueSize counts only the payload of the current segment. Each
 * header's length is first written as zero and later patched by UpdateContinueSize, which the
 * append methods call before starting a segment and after the final write.
 */
#region Uses

using System;

using MellaRio.Core.Parser.Biff_Records;

#endregion

[CLSCompliant(false)]
internal class ContinueRecordBuilder : IDisposable {
	protected EncryptedRecordBase recordTable;
	protected int position;
	/// <summary>
	/// Payload bytes in the current segment; it starts at the record's existing length, so the
	/// first split respects what is already there.
	/// </summary>
	private int continueSize;
	private int total;
	protected int maxRecordSize;
	private int continueCount;
	private int reservedSize;

	/// <summary>
	/// Raised before a new continue record is started.
	/// </summary>
	public event EventHandler ContinueStarting;

	public int FreeSpace {
		get { return maxRecordSize - continueSize; }
	}

	public int Total {
		get { return total; }
		set { total = value; }
	}

	public int Position {
		get { return position; }
		set { position = value; }
	}

	public int UsedSize {
		get {
			if (continueStart <= 0) {
				return position;
			}
			// Worked example: a header placed at 100 gives continueStart 102; after 20 bytes of
			// data, position is 124, so the result is 22 minus reservedSize.
			return position - continueStart - reservedSize;
		}
	}

	public int MaximumSize {
		get { return maxRecordSize; }
	}

	public TBIFFRecord FirstContinueType {
		get { return recordTable.GetFirstContinueType(); }
	}

	public TBIFFRecord ContinueType {
		get { return continueType; }
		set { continueType = value; }
	}

	public virtual int MaxDataSize {
		// StartContinueRecord switches maxRecordSize to this value, so every segment after the
		// first is limited by it.
		get { return 8224 - reservedSize; }
	}

	public int FirstContinuePosition {
		get { return firstContinuePosition; }
	}

	private int continueStart = -1;
	private TBIFFRecord continueType = TBIFFRecord.Continue;
	private int firstContinuePosition = -1;

	/// <summary>
	/// Creates a new builder that writes the data of the given record
	/// </summary>
	public ContinueRecordBuilder(EncryptedRecordBase record, int reservedSize) {
		if (record == null) {
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
		recordTable = record;
		maxRecordSize = recordTable.MaximumRecordSize;
		this.reservedSize = reservedSize;
		continueSize = recordTable.Length;
		position = continueSize;
		total = continueSize;
	}

	public void AppendByte(byte value) {
		if (CheckIfSpaceNeeded(1)) {
			UpdateContinueSize();
			StartContinueRecord();
		}
		recordTable.Write(position, value);
		MoveCurrentPosition(1);
	}

	/// <summary>
	/// Appends bytes, splitting them into continue records when needed. Returns the number of continue records started.
	/// </summary>
	public virtual int AppendBytes(byte[] data, int offset, int count) {
		int continues = 0;
		if (CheckIfSpaceNeeded(count)) {
			int end = offset + count;
			int current = offset;
			while (current < end) {
				UpdateContinueSize();
				StartContinueRecord();
				continues++;
				// For 20000 bytes with a limit of 8224, this writes chunks of 8224, 8224 and 3552
				// and returns 3.
				int size = end - current < maxRecordSize ? end - current : maxRecordSize;
				recordTable.Write(position, data, current, size);
				MoveCurrentPosition(size);
				current += maxRecordSize;
			}
		} else {
			recordTable.Write(position, data, offset, count);
			MoveCurrentPosition(count);
		}
		// Patches the length field of the last segment written.
		UpdateContinueSize();
		return continues;
	}

	public void AppendUInt16(ushort value) {
		if (CheckIfSpaceNeeded(2)) {
			UpdateContinueSize();
			StartContinueRecord();
		}
		recordTable.Write(position, value);
		MoveCurrentPosition(2);
	}

	public bool CheckIfSpaceNeeded(int size) {
		return continueSize + size > maxRecordSize;
	}

	public void StartContinueRecord() {
		if (ContinueStarting != null) {
			ContinueStarting(this, EventArgs.Empty);
		}
		if (continueCount == 0) {
			firstContinuePosition = position;
		}
		continueCount++;
		// Only the first continue header takes its type from the record itself.
		TBIFFRecord type = continueCount == 1 ? FirstContinueType : ContinueType;
		recordTable.Offsets.Add(position);
		recordTable.Write(position, (ushort)type);
		position += 2;
		// Points at the length field so that UpdateContinueSize can overwrite it later.
		continueStart = position;
		continueSize = 0;
		recordTable.Write(position, (ushort)continueSize);
		position += 2;
		// The header is added to total but not to continueSize, so it is not counted as payload.
		total += 4;
		maxRecordSize = MaxDataSize;
	}

	public void UpdateContinueSize() {
		// Before any continue has started, continueStart is -1 and there is no length field to
		// patch.
		if (continueStart >= 0) {
			recordTable.Write(continueStart, (ushort)continueSize);
		}
	}

	protected void MoveCurrentPosition(int size) {
		position += size;
		total += size;
		continueSize += size;
	}

	public void Dispose() {
		if (recordTable != null) {
			recordTable = null;
			GC.SuppressFinalize(this);
		}
	}
}
