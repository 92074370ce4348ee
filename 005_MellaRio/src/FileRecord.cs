/*
 * Bundles three FILETIME timestamps, two GUIDs, an attribute word and an unsigned 32-bit length
 * into one value.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

[CLSCompliant(false)]
internal struct FileRecord
{
	public FILETIME CreationTime;

	public Guid SourceId;

	public FILETIME AccessTime;

	public uint Attributes;

	public Guid TargetId;

	public uint Length;

	public FILETIME WriteTime;
}
