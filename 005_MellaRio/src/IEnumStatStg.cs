/*
 * A COM enumerator over StatStg entries. Next gives the fetched count through ref, and every
 * method returns an Int32 status.
 */
using System;
using System.Runtime.InteropServices;

[Guid("0000000d-0000-0000-C000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[CLSCompliant(false)]
internal interface IEnumStatStg
{
	Int32 Next(
		UInt32 count,
		ref StatStg item,
		ref UInt32 fetched);

	Int32 Skip(
		UInt32 count);

	Int32 Reset();

	Int32 Clone(
		ref IEnumStatStg clone);
}
