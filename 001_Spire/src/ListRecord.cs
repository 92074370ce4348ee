/*
 * Container record that stores its item count in header Level before each write.
 */
using System.IO;
internal class ListRecord : ComponentContainer
{
    internal ListRecord() : base(61441)
    {
    }
    protected override void writeRecordData(BinaryWriter _writer)
    {
        this.bxg().Level = this.GetItems().Count;
        base.writeRecordData(_writer);
    }
}
