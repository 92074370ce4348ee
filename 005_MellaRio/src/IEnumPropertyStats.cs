/*
 * A COM enumerator interface. Read fills one item and gives the number actually fetched through
 * its out argument.
 */
using System;
using System.Runtime.InteropServices;

[CLSCompliant(false)]
[Guid("00000139-0000-0000-c000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IEnumPropertyStats
{
	void Read(
		int count,
		ref StatPropStg item,
		out int fetched);
	void Seek(uint count);
	void Commit();
	void Clone(out IEnumPropertyStats clone);
}
