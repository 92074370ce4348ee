/*
 * COM interface fixed to its Guid; declaration order sets vtable slots, so keep members in order.
 */
using System;
using System.Runtime.InteropServices;

[Guid("0000013b-0000-0000-c000-000000000046")]
[CLSCompliant(false)]
internal interface IRootStorage
{
	void ReadStat(uint count, out FileRecord record, out uint fetched);

	void SeekTo(uint count);

	void Unlock();

	void Clone(out IRootStorage clone);
}
