internal partial class RecordBuilder
{
	internal Cell input;

	internal RecordSizer sizer;

	internal int offset;

	internal EntryCollection3 records;

	/// <summary>
	/// -1 means not staged; IsReady is true only for stages 0 through 2.
	/// </summary>
	internal int stage = -1;

	internal byte[] data;

	internal RecordBuilder(int offset, Cell input, int stage)
	{
		this.offset = offset;
		this.input = input;
		// Blank and Records always take the stage, Boolean, Error and Link build nothing and stay
		// at -1, and any other kind takes the stage only if it has data.
		switch (input.Kind)
		{
		case ContentKind.Blank:
		case ContentKind.Records:
			BuildRecords();
			this.stage = stage;
			break;
		case ContentKind.Boolean:
		case ContentKind.Error:
		case ContentKind.Link:
			break;
		default:
			BuildRecords();
			data = input.GetData();
			if (data != null)
			{
				this.stage = stage;
			}
			break;
		}
	}

	internal bool IsReady
	{
		get
		{
			if (stage > -1)
			{
				return stage < 3;
			}
			return false;
		}
	}

	internal bool IsFinished
	{
		get
		{
			if (records != null)
			{
				return true;
			}
			// Without records, only Blank and Records count as unfinished.
			switch (input.Kind)
			{
			case ContentKind.Blank:
			case ContentKind.Records:
				return false;
			}
			return true;
		}
	}

	internal int Size
	{
		get
		{
			// A 4-byte base, plus the sizer's size, plus 8 bytes of header and the measured
			// records; sizer 10 and records 20 give 4 + 10 + 28 = 42. If nothing adds to the base,
			// 6 is returned instead of 4.
			int size = 4;
			if (sizer != null)
			{
				size += sizer.GetSize();
			}
			if (records != null)
			{
				size += 8 + RecordMeasurer.Measure(records);
			}
			if (size > 4)
			{
				return size;
			}
			return 6;
		}
	}

	private void BuildRecords()
	{
		if (input.Source == null)
		{
			return;
		}
		sizer = new RecordSizer(input.Source);
		records = new EntryCollection3();
		records.BuildEntries(input.Source);
		// An empty collection is dropped so Size adds no record header, while the sizer stays set.
		if (records.Count < 1)
		{
			records = null;
		}
	}
}
