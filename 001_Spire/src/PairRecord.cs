/*
 * Holds two 32-bit integers as a record with tag 4115, reading and writing them through
 * EndianBinaryCodec at consecutive 4-byte offsets. The parsing override fills the fields, and the
 * writing override emits them and returns the 8-byte size. Accessors read or replace each value.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Security;
using System.Xml.Schema;
using System.Xml.Serialization;
using Spire.Presentation;
using LanvoDex;
using System.Windows.Forms;

internal class PairRecord : BinaryRecord {
    internal const int RecordTag = 4115;
    private int firstValue;
    private int secondValue;
    internal PairRecord() {
        base.RecordType = 4115;
        this.__n4e07408562bedb8b60ce05c1(17);
    }
    internal PairRecord(object owner, int recordType, int instance, int length, byte[] data) : base(owner, recordType, instance, length, data) {
    }
    /// <summary>
    /// Reads the first value at offset and the second four bytes later, whatever length is passed.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length) {
        this.firstValue = EndianBinaryCodec.ReadInt32At(data, offset);
        this.secondValue = EndianBinaryCodec.ReadInt32At(data, offset + 4);
    }
    internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer) {
        EndianBinaryCodec.WriteInt32At(buffer, offset, this.firstValue);
        EndianBinaryCodec.WriteInt32At(buffer, offset + 4, this.secondValue);
        return this.__n4e07408562bedb8b60ce05c1();
    }
    /// <summary>
    /// This must stay equal to the eight bytes the writer above puts out, because the writer
    /// returns it as its byte count.
    /// </summary>
    internal override int __n4e07408562bedb8b60ce05c1() {
        return 8;
    }
    internal override int __n5feceb66ffc86f38d952786c() {
        return 4115;
    }
    internal int GetFirstValue() {
        return this.firstValue;
    }
    internal void SetFirstValue(int value) {
        this.firstValue = value;
    }
    internal int GetSecondValue() {
        return this.secondValue;
    }
    internal void SetSecondValue(int value) {
        this.secondValue = value;
    }
}
