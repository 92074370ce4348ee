/*
 * Record type 61451 whose body is a keyed property map: reading clears and refills the map within
 * the header length, and writing stores the entry count in the header first.
 */
using System.IO;

internal partial class RecordList : RecordBase2
{
	internal RecordList() : base(61451, 3)
	{
		records = new BorderMap();
	}

	internal BorderMap GetRecords()
	{
		return records;
	}

	/// <summary>
	/// Returns the entry keyed 260, or null if it is missing or is not a FlagRecord.
	/// </summary>
	internal FlagRecord GetHeaderRecord()
	{
		return records[(object)260] as FlagRecord;
	}

	protected override void ReadBody(BinaryReader reader)
	{
		records.Clear();
		records.ReadProperties(reader, GetHeader().GetLength(), GetHeader().GetInstance());
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		// Keeps the header instance equal to the entry count, the value that ReadBody passes back
		// to ReadProperties.
		GetHeader().SetInstance(records.Count);
		records.WriteProperties(writer);
	}

	internal override int GetSize()
	{
		return 8 + records.GetPropertiesSize();
	}
}
