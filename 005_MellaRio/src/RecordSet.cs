/*
 * Holds an optional record list and three optional RecordData values. CopyFrom puts the source's
 * references into a new list and fills a new RecordData through atbm for each non-null source
 * field.
 */
using System.Collections;

internal class RecordSet
{
	internal ArrayList records;

	internal RecordData firstRecord = null;

	internal RecordData secondRecord = null;

	internal RecordData thirdRecord = null;

	internal void CopyFrom(RecordSet source)
	{
		// A null field in the source leaves the matching field here as it was.
		if (source.records != null)
		{
			records = new ArrayList();
			records.AddRange(source.records);
		}
		if (source.firstRecord != null)
		{
			firstRecord = new RecordData();
			firstRecord.atbm(source.firstRecord);
		}
		if (source.secondRecord != null)
		{
			secondRecord = new RecordData();
			secondRecord.atbm(source.secondRecord);
		}
		if (source.thirdRecord != null)
		{
			thirdRecord = new RecordData();
			thirdRecord.atbm(source.thirdRecord);
		}
	}
}
