/*
 * Fetches a named stream from the container's lxv() collection and repeats the lookup once. It
 * throws RecordException with StreamNotFound if both lookups return null.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class StreamRecordReader {
    public StreamRecordReader() {
    }
    internal void ReadPayload(RecordContainer container) {
        int key = 8;
        System.IO.MemoryStream memoryStream = container.lxv().wjm(RecordTableEnumerator.b("\u0018x\u0040?S@%X\u0019c\u0012", key));
        if (memoryStream == null) {
            memoryStream = container.lxv().wjm(RecordTableEnumerator.b("\u0018x\u0040?S@%X\u0019c\u0012", key));
        }
        // The error carries the same encoded name that was looked up.
        if (memoryStream == null) {
            throw new RecordException(ErrorCode.StreamNotFound, RecordTableEnumerator.b("\u0018x\u0040?S@%X\u0019c\u0012", key));
        }
    }
}
