/// <summary>
/// Passes its source, cast to DataRecord, and its context to RecordBase2.
/// </summary>
internal class RecordWrapper : RecordBase2
{

	internal RecordWrapper(RecordSource source, object context) : 
		base((DataRecord) source, context)
	{
	}

}
