/*
 * Record code 394 whose eight data bytes hold the list's item count twice, at offsets 0 and 4.
 */
using System;

internal class CountPairRecord : StreamRecord
{
	internal CountPairRecord(RecordList list)
	{
		code = 394;
		data = new byte[8];
		Array.Copy(BitConverter.GetBytes(list.GetItems().Count), 0, data, 0, 4);
		Array.Copy(BitConverter.GetBytes(list.GetItems().Count), 0, data, 4, 4);
	}
}
