/*
 * Reads and writes records that carry an 8-byte header made of a 16-bit options word, a 16-bit
 * type code and a 32-bit body length. An empty record takes its type code from a static type
 * table, while a record built from a byte array or a stream has its header parsed and checked
 * before the body is handled. Writing reserves room for the header, lets the subclass write its
 * content, then seeks back to fill the header in, so the output stream must be seekable. Records
 * can hold a parent and a parser, and a clone can be given a new parent. Static helpers turn
 * fixed-point values into doubles and read or write integers in the platform byte order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
internal abstract class BiffRecord4 : RawDataRecord, ICloneable {

	/// <summary>
	/// 15 covers the low four bits of options, which Version passes to cvc.
	/// </summary>
	private const ushort BASE_OBJECT = 15;

	/// <summary>
	/// 65520 is 0xFFF0, the upper twelve bits of options, which Instance passes to cvc.
	/// </summary>
	private const ushort TOKEN_NUMBER = 65520;

	private const ushort binaryBlockShift = 4;

	private const int signedIntMaxValue = int.MaxValue;

	/// <summary>
	/// First ushort of the header, holding both Version and Instance.
	/// </summary>
	protected ushort options;

	/// <summary>
	/// Type code written as the second ushort of the header; reading a header overwrites it.
	/// </summary>
	private ushort m_msoCode;

	private BiffRecordGetter m_opParser;

	private BiffRecord4 m_opParent;

	/// <summary>
	/// Maps each record class to the type code that the parameterless constructor assigns;
	/// BlipRecord and BlipRecord2 both map to 0.
	/// </summary>
	private static Dictionary<Type, int> typesHelper;

	public abstract void WriteContent(Stream stream, int streamOffset, List<int> IDs, List<List<BiffRecordRaw>> Save);

	public abstract void WriteTo(Stream stream);

	static BiffRecord4() {
		BiffRecord4.typesHelper = new Dictionary<Type, int>();
		BiffRecord4.typesHelper.Add(typeof(ContinueRecord), 0xf00d);
		BiffRecord4.typesHelper.Add(typeof(MsoRecordF00A), 0xf00a);
		BiffRecord4.typesHelper.Add(typeof(MsoRecordF003), 0xf003);
		BiffRecord4.typesHelper.Add(typeof(ClientAnchorRecord), 0xf00e);
		BiffRecord4.typesHelper.Add(typeof(ShapeAnchor), 0xf010);
		BiffRecord4.typesHelper.Add(typeof(DrawingContainerRecord), 0xf002);
		BiffRecord4.typesHelper.Add(typeof(MsoRecordF118), 0xf118);
		BiffRecord4.typesHelper.Add(typeof(DrawingRecord2), 0xf008);
		BiffRecord4.typesHelper.Add(typeof(DrawingGroupRecord), 0xf000);
		BiffRecord4.typesHelper.Add(typeof(MsoOptionTable), 0xf00b);
		BiffRecord4.typesHelper.Add(typeof(SpContainerRecord), 0xf004);
		BiffRecord4.typesHelper.Add(typeof(MsoSplitMenuColorsRecord), 0xf11e);
		BiffRecord4.typesHelper.Add(typeof(MsoRecordF006), 0xf006);
		BiffRecord4.typesHelper.Add(typeof(BlipStoreEntry), 0xf007);
		BiffRecord4.typesHelper.Add(typeof(MsoRecordF009), 0xf009);
		BiffRecord4.typesHelper.Add(typeof(BlipStoreContainer), 0xf001);
		BiffRecord4.typesHelper.Add(typeof(RecordList4), 0xf011);
		BiffRecord4.typesHelper.Add(typeof(MsoRecordFFFF), ushort.MaxValue);
		BiffRecord4.typesHelper.Add(typeof(MsoRecordF00F), 0xf00f);
		BiffRecord4.typesHelper.Add(typeof(BlipRecord), 0);
		BiffRecord4.typesHelper.Add(typeof(BlipRecord2), 0);
	}

	/// <summary>
	/// For a type missing from the table, TryGetValue leaves m_iCode at 0, so the record starts
	/// with type code 0.
	/// </summary>
	public BiffRecord4() {
		Type type = this.GetType();
		BiffRecord4.typesHelper.TryGetValue(type, out m_iCode);
		m_msoCode = (ushort)(m_iCode);
	}

	public BiffRecord4(BiffRecord4 parent)
		: this() {
		this.m_opParent = parent;
	}

	public BiffRecord4(BiffRecord4 parent, byte[] recordbytes, int offset)
		: this(parent, recordbytes, offset, null) {
	}

	/// <summary>
	/// The parser is assigned before ReadRecord runs, so an override of ReadRecord can already
	/// reach it through Owner.
	/// </summary>
	public BiffRecord4(BiffRecord4 parent, byte[] recordbytes, int offset, BiffRecordGetter preParser)
		: this(parent) {
		this.m_opParser = preParser;
		this.ReadRecord(recordbytes, offset);
	}

	public BiffRecord4(BiffRecord4 parent, Stream stream, BiffRecordGetter preParser)
		: this(parent) {
		this.m_opParser = preParser;
		this.ReadFrom(stream);
	}

	[CLSCompliant(false)]
	public int Version {
		get {
			return BiffRecordRaw.cvc(this.options, BASE_OBJECT);
		}
		set {
			BiffRecordRaw.cvc(ref this.options, BASE_OBJECT, (ushort)(value));
		}
	}

	/// <summary>
	/// The getter shifts the masked bits down by 4 and the setter shifts up by 4, so Instance 3 is
	/// stored as 0x0030 in options.
	/// </summary>
	[CLSCompliant(false)]
	public int Instance {
		get {
			return BiffRecordRaw.cvc(this.options, TOKEN_NUMBER) >> 4;
		}
		set {
			BiffRecordRaw.cvc(ref this.options, TOKEN_NUMBER, (ushort)(value << binaryBlockShift));
		}
	}

	[CLSCompliant(false)]
	public MsoRecords RecordType {
		get {
			return ((MsoRecords)(m_msoCode));
		}
		set {
			m_msoCode = (ushort)(value);
		}
	}

	public BiffRecordGetter Owner {
		get {
			return this.m_opParser;
		}
		set {
			this.m_opParser = value;
		}
	}

	public BiffRecord4 Parent {
		get {
			return this.m_opParent;
		}
	}

	/// <summary>
	/// Parses the header at offset, validates the type code and length, then copies the body into
	/// RecordBytes and returns the total bytes consumed.
	/// </summary>
	public virtual int ReadRecord(byte[] recordBytes, int offset) {
		int returnValue = 0;
		int tempOffset = offset;

		//check not null
		if (recordBytes == null)
			throw new ArgumentNullException("");

		//check byte is valid
		if (recordBytes.Length - offset - 8 < 0) throw new ApplicationException("");

		// All reads are relative to offset, and the guard above ensures 8 header bytes exist past
		// it.
		options = System.BitConverter.ToUInt16(recordBytes, tempOffset);
		tempOffset += 2;

		m_msoCode = System.BitConverter.ToUInt16(recordBytes, tempOffset);
		tempOffset += 2;


		// A zero type code is rejected before any length is read.
		if (m_msoCode != 0) {
			m_iLength = System.BitConverter.ToInt32(recordBytes, tempOffset);
			tempOffset += 4;

			// The length must lie within MinimumRecordSize and MaximumRecordSize; either failure
			// throws and leaves RecordBytes untouched.
			if (m_iLength < MinimumRecordSize) {
				throw new RecordTooSmallException(string.Concat(new object[] { "", m_iCode.ToString(), "", m_iLength, "", MaximumRecordSize.ToString() }));
			}

			if (m_iLength > MaximumRecordSize) {
				throw new RecordTooLargeException(string.Concat(new object[] { "", ((MsoRecords)m_iCode).ToString(), m_iCode, "", m_iLength, "", MaximumRecordSize.ToString() }));
			}
		}
		else {
			//check record code
			throw new ApplicationException("object without record, can not returns record data by reflection");
		}

		// The body must fit in what remains after the header, otherwise an ApplicationException is
		// thrown.
		if (recordBytes.Length - tempOffset - m_iLength >= 0) {
			RecordBytes = new byte[m_iLength];
			System.Array.Copy(recordBytes, tempOffset, RecordBytes, 0, m_iLength);
			// In this class SyncLength throws NotSupportedException, so this step completes only
			// where a subclass overrides it.
			SyncLength();

			// Header plus body, so a 20-byte body gives 28 and the caller can advance offset by
			// that amount.
			returnValue = m_iLength + 8;
		}
		else {
			throw new ApplicationException("");
		}

		return returnValue;
	}


	public virtual void reflectionRetrieveRecord(Stream stream) {
		this.WriteWithHeader(stream, 0, null, null);
	}

	/// <summary>
	/// Writes the content first and the header afterwards at the saved start position, then leaves
	/// the stream at the end of the content.
	/// </summary>
	public virtual void WriteWithHeader(Stream stream, int streamOffset, List<int> IDs, List<List<BiffRecordRaw>> Save) {

		byte[] headBytes = new byte[8]; // 4 bytes id + 4 bytes length

		// The start is kept so the header can be written there once the content has been written.
		long headPos = stream.Position;

		// skip the head for the current object
		stream.Position = stream.Position + 8;
		// The content is written after the 8 reserved bytes; nothing here measures it, so the
		// length in the header is m_iLength as it stands when WriteContent returns.
		this.WriteContent(stream, streamOffset, IDs, Save);

		//position of the current stream 
		long offset = stream.Position;

		// go back to the start of the header
		stream.Position = headPos;

		//write the header
		int headerOffset = 0;

		System.BitConverter.GetBytes(this.options).CopyTo(headBytes, headerOffset);
		headerOffset += 2;

		System.BitConverter.GetBytes(this.m_msoCode).CopyTo(headBytes, headerOffset);
		headerOffset += 2;

		System.BitConverter.GetBytes(this.m_iLength).CopyTo(headBytes, headerOffset);
		headerOffset += 4;

		stream.Write(headBytes, 0, headerOffset);

		//go back at the end of the stream
		stream.Position = offset;
	}
	
	/// <summary>
	/// The record reports no size limit beyond the largest int.
	/// </summary>
	public override int MaxRecordSize {
		get {
			return int.MaxValue;
		}
	}

	/// <summary>
	/// Runs WriteContent into a local memory stream, with no header and with offset 0 and null
	/// lists.
	/// </summary>
	public override void WriteForVersion(ExcelVersion version) {
		MemoryStream tmpStream = new MemoryStream();
		this.WriteContent(tmpStream, 0, null, null);
	}

	/// <summary>
	/// The clone gets the given parent; the original keeps its own.
	/// </summary>
	public BiffRecord4 CloneWithParent(BiffRecord4 parent) {
		BiffRecord4 returnVale = (BiffRecord4)this.InternalClone();
		returnVale.m_opParent = parent;
		return returnVale;
	}

	/// <summary>
	/// After base.Clone, a non-null RecordBytes on the clone is replaced with the result of
	/// CloneHelper.CloneByteArray.
	/// </summary>
	protected virtual object InternalClone() {
		BiffRecord4 returnValue = (BiffRecord4)base.Clone();
		if (RecordBytes != null) { returnValue.RecordBytes = (byte[])CloneHelper.CloneByteArray(RecordBytes); }
		return returnValue;
	}

	public override object Clone2() {
		return InternalClone();
	}

	/// <summary>
	/// Empty hook that subclasses may override.
	/// </summary>
	public virtual void Finish() { 
	}
	
	public override void SyncLength() {
		throw new NotSupportedException("");
	}

	/// <summary>
	/// Treats the int as 16.16 fixed point with the integer part in the low word and the fraction
	/// in the high word. On a little-endian machine, 0x80000001 gives integer part 1 and fraction
	/// bits 0x8000, which adds 0.5 for 1.5.
	/// </summary>
	public static double ConvertIntToDouble(int value) {
		byte[] fixedPoint;
		double decimalpart;
		ushort mask;
		double fractional;
		ushort next;

		int count;

		fixedPoint = System.BitConverter.GetBytes(value);
		// The integer part is signed, but the fraction is always added, so a low word of 0xFFFF
		// with fraction 0x8000 gives -1 + 0.5 = -0.5.
		decimalpart = (double)System.BitConverter.ToInt16(fixedPoint, 0);
		mask = System.BitConverter.ToUInt16(fixedPoint, 2);

		fractional = 0.5;
		next = 0x8000;

		// Bit 15 is worth 1/2, bit 14 is worth 1/4, and so on down to bit 0, worth 1/65536.
		for (count = 0; count < 16; count++) {
			if ((next & mask) != 0) {
				decimalpart += fractional;
			}
			fractional /= 2.0;
			next >>= 1;
		}
		return decimalpart;
	}

	/// <summary>
	/// These writers emit BitConverter bytes, so the byte order follows the platform.
	/// </summary>
	public static void WriteInt32(Stream stream, int value) {
		byte[] fixedPoint = System.BitConverter.GetBytes(value);
		stream.Write(fixedPoint, 0, fixedPoint.Length);
	}

	public static void WriteUInt32(Stream stream, uint value) {
		byte[] fixedPoint = System.BitConverter.GetBytes(value);
		stream.Write(fixedPoint, 0, fixedPoint.Length);
	}

	public static void WriteInt16(Stream stream, short value) {
		byte[] fixedPoint = System.BitConverter.GetBytes(value);
		stream.Write(fixedPoint, 0, fixedPoint.Length);
	}

	public static void WriteUInt16(Stream stream, ushort value) {
		byte[] fixedPoint = System.BitConverter.GetBytes(value);
		stream.Write(fixedPoint, 0, fixedPoint.Length);
	}

	/// <summary>
	/// The count that Read returns is not used, so on a short read the unfilled bytes stay zero in
	/// the new buffer.
	/// </summary>
	public static int ReadInt32(Stream stream) {
		byte[] fixedPoint = new byte[4];
		stream.Read(fixedPoint, 0, 4);
		return System.BitConverter.ToInt32(fixedPoint, 0);
	}

	public static uint ReadUInt32(Stream stream) {
		byte[] fixedPoint = new byte[4];
		stream.Read(fixedPoint, 0, 4);
		return System.BitConverter.ToUInt32(fixedPoint, 0);
	}

	public static short ReadInt16(Stream stream) {
		byte[] fixedPoint = new byte[2];
		stream.Read(fixedPoint, 0, 2);
		return System.BitConverter.ToInt16(fixedPoint, 0);
	}

	public static ushort ReadUInt16(Stream stream) {
		byte[] fixedPoint = new byte[2];
		stream.Read(fixedPoint, 0, 2);
		return System.BitConverter.ToUInt16(fixedPoint, 0);
	}

	/// <summary>
	/// Stream counterpart of ReadRecord, with the same header checks, working from the stream's
	/// current position.
	/// </summary>
	internal void ReadFrom(Stream stream) {
		if (stream != null) {
			//check byte is valid
			if ((stream.Length - stream.Position - 8) < 0) throw new ApplicationException("");

			this.options = ReadUInt16(stream);
			this.m_msoCode = ReadUInt16(stream);

			if (m_msoCode != 0) {
				m_iLength = ReadInt32(stream);

				if (m_iLength < MinimumRecordSize) {
					throw new RecordTooSmallException(string.Concat(new object[] { "", m_iCode.ToString(), "", m_iLength, "", MaximumRecordSize.ToString() }));
				}

				if (m_iLength > MaximumRecordSize) {
					throw new RecordTooLargeException(string.Concat(new object[] { "", ((MsoRecords)m_iCode).ToString(), m_iCode, "", m_iLength, "", MaximumRecordSize.ToString() }));
				}
			}
			else {
				//check record code

				throw new ApplicationException("object without record, can not returns record data by reflection");
			}

			//check byte is valid
			if ((stream.Length - stream.Position - m_iLength) < 0) throw new ApplicationException("");

			//Read data block
			WriteTo(stream);
			// WriteTo receives the stream positioned just after the 8-byte header, with at least
			// m_iLength bytes known to remain.
			return;


		}

		// Reached only when stream is null.
		throw new ArgumentNullException("");
	}
}
