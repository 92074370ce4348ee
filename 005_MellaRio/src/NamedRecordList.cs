/*
 * Holds a record list and a title and moves them to and from a stream as a 4-byte length prefix,
 * the record count, each record in order, then the title. The stream constructor reads fields in
 * the order Save writes them.
 */
using System;
using System.IO;
using System.Collections.Generic;

class NamedRecordList {

    private List<RecordEntry2> records = new List<RecordEntry2>();

    private string title;

    public NamedRecordList() {
    }



    public NamedRecordList(System.IO.Stream stream) {
        byte[] b = new byte[4];
        // This first value is the length prefix that Save writes, and it is not used.
        BinaryIo.awmm(stream, b);
        int val = BinaryIo.awmm(stream, b);

        for (int i = 0; i < val; i++) {
            RecordEntry2 item = new RecordEntry2(stream);
            records.Add(item);
        }

        title = BinaryIo.awmn(stream);
    }

    public List<RecordEntry2> Records {
        get {
            return records;
        }
    }


    public string Title {
        get {
            return title;
        }
        set {
            title = value;
        }
    }

    public void Save(System.IO.Stream stream) {
        if (stream == null) {
            throw new ArgumentNullException("");
        }
        // Save reserves 4 bytes, writes the body, then seeks back to fill in the length, so the
        // stream must support seeking.
        long val = stream.Position;
        stream.Position += 4L;
        int val1 = records.Count;
        BinaryIo.awmm(stream, val1);

        for (int i = 0; i < val1; i++) {
            RecordEntry2 obj = records[i];
            obj.ansa(stream);
        }

        BinaryIo.awmn(stream, title);
        long val2 = stream.Position;
        stream.Position = val;
        // The length includes the prefix itself, so a 20-byte body is recorded as 24.
        BinaryIo.awmm(stream, (int)(val2 - val));
        stream.Position = val2;
    }
}
