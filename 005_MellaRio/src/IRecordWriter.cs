/*
 * Wraps a BinaryWriter over the given stream and writes integers, single bytes and byte ranges
 * through it. Integer values are first passed through conversion helpers, and the bytes they
 * return are what gets written.
 */
using System.IO;

#region BinaryWriter
/// <summary>
/// BinaryWriter.
/// </summary>
/// <exclude/>
internal class IRecordWriter {
	System.IO.BinaryWriter _writer;
	/// <summary>
	/// Leaves _writer null, so only the stream constructor gives a usable instance.
	/// </summary>
	private IRecordWriter() {
	}
	public IRecordWriter(System.IO.Stream _sStreamWrite) {
		_writer = new System.IO.BinaryWriter(_sStreamWrite);
	}
	public System.IO.Stream BaseStream {
		get { return _writer.BaseStream; }
	}
	public void WriteInt32(int _iValue) {
		_writer.Write(BitFlagsReader.aoth(_iValue));
	}
	public void WriteUInt32(uint _iValue) {
		_writer.Write(BitFlagsReader.aoti(_iValue));
	}
	public void WriteInt16(int _iValue) {
		_writer.Write(Int16Bytes.wlt((short)_iValue));
	}
	public void WriteUInt16(ushort _iValue) {
		_writer.Write(BitFlagsReader.aoth(_iValue));
	}
	public void WriteByte(byte _shValue) {
		_writer.Write(_shValue);
	}
	public void WriteBytes(byte[] _arrData, int _iStart, int _iCount) {
		_writer.Write(_arrData, _iStart, _iCount);
	}
	/// <summary>
	/// Pushes any buffered bytes on to the underlying stream, which stays open.
	/// </summary>
	public void Flush() {
		_writer.Flush();
	}
}
#endregion
