[System.CLSCompliant(false)]
internal partial class MsoRecordFactory {
    // Dictionary, that keeps all instances of Excel MSODrawing records. Used by "CreateInstance" to select a requested Excel record class.
    private static System.Collections.Generic.Dictionary<int, MsoRecord> records = new System.Collections.Generic.Dictionary<int, MsoRecord>();

    // Constructor that adds some recordinstances to the dictionary
    private MsoRecordFactory() {}
    static MsoRecordFactory() {
        InitializeRecords();
    }
    // Creates a record of the given type from a byte array
    public static MsoRecord CreateInstance(MsoRecord parent, MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords recordType, byte[] data, ref int offset) {
        MsoRecord record;
        if (records.ContainsKey((int)recordType)) {
            record = records[(int)recordType];
        } else {
            record = records[65535];
        }
        record = (MsoRecord)record.Clone();
        record.Initialize(data, offset);
        offset += record.Length + 8;
        return record;
    }
	// overload that also assigns a record context
    public static MsoRecord CreateInstance(MsoRecord parent, MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords recordType, byte[] data, ref int offset, RecordContext context) {
        MsoRecord record;
        if (records.ContainsKey((int)recordType)) {
            record = records[(int)recordType];
        } else {
            record = records[65535];
        }
        record = (MsoRecord)record.Clone();
        record.Initialize(context);
        record.Initialize(data, offset);
        record.ReloadRecords();
        offset += record.Length + 8;
        return record;
    }
	// overload used when instantiating from a single-record byte[]
    public static MsoRecord CreateInstance(MsoRecord parent, byte[] data, ref int offset) {
        MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords recordType = (MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords)System.BitConverter.ToUInt16(data, offset + 2);
        return CreateInstance(parent, recordType, data, ref offset);
    }
	// overload used when instantiating from a single-record byte[]
    public static MsoRecord CreateInstance(MsoRecord parent, byte[] data, ref int offset, RecordContext context) {
        MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords recordType = (MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords)System.BitConverter.ToUInt16(data, offset + 2);
        return CreateInstance(parent, recordType, data, ref offset, context);
    }
	/// <summary>
	/// Creates an <see cref="MsoRecord"/> instance from a stream.
	/// </summary>
	/// <param name="parent"> - parent record</param>
	/// <param name="stream"> - a valid stream</param>
	/// <returns> an <see cref="MsoRecord"/> instance</returns>
    public static MsoRecord CreateInstance(MsoRecord parent, System.IO.Stream stream) {
        byte[] header = new byte[4];
        stream.Read(header, 0, 4);
        stream.Position -= 4;
        MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords recordType = (MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords)System.BitConverter.ToUInt16(header, 2);
        return CreateInstance(parent, recordType, stream);
    }
	/// <summary>
	/// Creates an <see cref="MsoRecord"/> instance from a stream and assigns a record context to it.
	/// </summary>
	/// <param name="parent"> - parent record</param>
	/// <param name="stream"> - a valid stream</param>
	/// <param name="context"> - the record context</param>
	/// <returns> an <see cref="MsoRecord"/> instance</returns>
    public static MsoRecord CreateInstance(MsoRecord parent, System.IO.Stream stream, RecordContext context) {
        byte[] header = new byte[4];
        stream.Read(header, 0, 4);
        stream.Position -= 4;
        MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords recordType = (MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords)System.BitConverter.ToUInt16(header, 2);
        return CreateInstance(parent, recordType, stream, context);
    }
    public static MsoRecord CreateInstance(MsoRecord parent, MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords recordType, System.IO.Stream stream, RecordContext context) {
        MsoRecord record;
        if (records.ContainsKey((int)recordType)) {
            record = records[(int)recordType];
        } else {
            record = records[65535];
        }
        record = (MsoRecord)record.Clone();
        record.Initialize(context);
        record.Read(stream);
        record.ReloadRecords();
        return record;
    }
    public static MsoRecord CreateInstance(MsoRecord parent, MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords recordType, System.IO.Stream stream) {
        MsoRecord record;
        if (records.ContainsKey((int)recordType)) {
            record = records[(int)recordType];
        } else {
            record = records[65535];
        }
        record = (MsoRecord)record.Clone();
        record.Read(stream);
        return record;
    }
	// method used to instantiate new record instance from a Excel record token number. 
    public static MsoRecord CreateInstance(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords recordType) {
        MsoRecord record = records[(int)recordType];
        if (record != null) {
            record = (MsoRecord)record.Clone();
        }
        return record;
    }
    private static void InitializeRecords() {
        MsoRecord record = new RecordContainer((MsoRecord)null);
        records.Add(61453, record);
        record = new DrawingGroupRecord((MsoRecord)null);
        records.Add(61450, record);
        record = new GroupShapeContainer((MsoRecord)null);
        records.Add(61443, record);
        record = new ShapeRecord((MsoRecord)null);
        records.Add(61454, record);
        record = new ClientAnchorRecord((MsoRecord)null);
        records.Add(61456, record);
        record = new DgContainerRecord((MsoRecord)null);
        records.Add(61442, record);
        record = new ShapeOptionsRecord((MsoRecord)null);
        records.Add(61720, record);
        record = new DrawingRecord2((MsoRecord)null);
        records.Add(61448, record);
        record = new DggContainer((MsoRecord)null);
        records.Add(61440, record);
        record = new OptRecord((MsoRecord)null);
        records.Add(61451, record);
        record = new ShapeGroupContainerRecord((MsoRecord)null);
        records.Add(61444, record);
        record = new ClientTextRecord((MsoRecord)null);
        records.Add(61726, record);
        record = new ShapeGroupShapeRecord((MsoRecord)null);
        records.Add(61446, record);
        record = new PictureData2((MsoRecord)null);
        records.Add(61447, record);
        record = new ClientDataRecord((MsoRecord)null);
        records.Add(61449, record);
        record = new BlipStoreContainerRecord((MsoRecord)null);
        records.Add(61441, record);
        record = new SplitMenuColorsRecord((MsoRecord)null);
        records.Add(61457, record);
        record = new RawBlobRecord((MsoRecord)null);
        records.Add(65535, record);
        record = new ClientTextBoxRecord((MsoRecord)null);
        records.Add(61455, record);
    }
}
