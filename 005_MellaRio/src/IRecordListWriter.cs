/*
 * Writes a whole list of IRecordStorage records in one call.
 */
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

internal interface IRecordListWriter
{
	void WriteRecords(IList<IRecordStorage> records);
}
