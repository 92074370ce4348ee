/// <summary>
/// Holds a list of records together with start and end offsets, all as plain settable properties;
/// nothing here fills or checks them.
/// </summary>
internal class RecordBatch
{
	private System.Collections.ArrayList records;

	private long startOffset;

	private long endOffset;

	internal System.Collections.ArrayList Records
	{
		get
		{
			return records;
		}
		set
		{
			records = value;
		}
	}

	internal long StartOffset
	{
		get
		{
			return startOffset;
		}
		set
		{
			startOffset = value;
		}
	}

	internal long EndOffset
	{
		get
		{
			return endOffset;
		}
		set
		{
			endOffset = value;
		}
	}

	public RecordBatch()
	{
	}
}
