/*
 * Reads an 8-byte record header from a stream: a 16-bit version-and-instance word, a 16-bit type
 * code and a 32-bit size, in that order.
 */
using System;
using System.IO;

internal class RecordHeader2
{
    public ushort VersionAndInstance;
    public ushort TypeCode;
    public uint Size; 
	
	// methods	
    public uint Version
    {
        get
        {
        	// The low 4 bits hold the version and the rest hold the instance. For example, 0x00F3
        	// gives version 3 and instance 15.
        	return (uint)(VersionAndInstance & 0xF);
        }
    }
    
    public uint Instance
    {
        get
        {
        	return (uint)(VersionAndInstance >> 4);
        }
    }
	
    public static RecordHeader2 Read(Stream rn_strem)
    {
        RecordHeader2 record = new RecordHeader2();
        record.VersionAndInstance = (ushort)EndianBinaryCodec.ReadInt16FromStream(rn_strem);
        record.TypeCode = (ushort)EndianBinaryCodec.ReadInt16FromStream(rn_strem);
        record.Size = (uint)EndianBinaryCodec.ReadInt32FromStream(rn_strem);

        return record;
    }
}
