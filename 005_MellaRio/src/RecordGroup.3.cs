using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser;

/// <summary>
/// Represents a group of table records.
/// </summary>
internal partial class RecordGroup
{
	#region Fields

	const int DefaultRecordSize = 8;
	// The size of a record, read at the start of the group.
	int recordSize = DefaultRecordSize;
	// The list of records in the group.
	List<TableRecord> records = new List<TableRecord>();

	#endregion

	#region Properties

	/// <summary>
	/// Gets the list of records in the group.
	/// </summary>
	public List<TableRecord> Records
	{
		get { return records; }
	}
	#endregion

	#region Constructor

	/// <summary>
	/// Creates an instance of the group.
	/// </summary>
	public RecordGroup()
	{ }
	/// <summary>
	/// Creates an instance of the group from a source.
	/// </summary>
	/// <param name="source">A stream of the source.</param>
    public RecordGroup(Stream source)
    {
        if (source == null)
        {
            throw new ArgumentNullException("source");
        }

		byte[] data = new byte[4];

		//reads the record size.
		recordSize = StreamPrimitives.ᜀ(source, data);

		//reads the count of records.
		int count = StreamPrimitives.ᜀ(source, data);
		if (records.Capacity < count)
		{
			long remaining = Math.Max(source.Length - source.Position, 0L);
			records.Capacity = (int)Math.Min((long)count, remaining);
		}

		if (recordSize != DefaultRecordSize)
		{
			source.Position += recordSize - DefaultRecordSize;
		}

		//for each record in the collection.
		for (int i = 0; i < count; i++)
		{
			TableRecord m = new TableRecord(source);
			records.Add(m);
		}
    }
	#endregion

	#region Methods

	/// <summary>
	/// Serialize the group into a stream.
	/// </summary>
	/// <param name="stream">Target stream.</param>
    public void Save(Stream stream)
    {

        if (stream == null)
        {

            throw new ArgumentNullException("stream");
        }

        StreamPrimitives.ᜀ(stream, recordSize);

		//writes the count of records in the group.
		int count = records.Count;
		StreamPrimitives.ᜀ(stream, count);

        for (int i = 0; i < count; i++)
        {
            TableRecord m = records[i];
            m.ᜀ(stream);
        }
    }
	#endregion
}
