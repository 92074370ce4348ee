/*
 * Holds one 128-byte directory record and converts it to and from binary. The BinaryReader
 * constructor parses a record at the reader's position, and WriteTo emits the same field layout.
 * Records link to each other through sibling and child ids, with NoStreamId marking an absent
 * link, and each carries a color, a class id, two 64-bit times, a start sector and a stream size.
 * The other constructors build new entries in memory for a root, a storage or a stream.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;

internal class DirectoryEntry
{
    #region Constants
    /// <summary>
    /// Stored in link and start-sector fields when no entry or stream is referenced.
    /// </summary>
    internal const uint NoStreamId = UInt32.MaxValue;
    internal const int EntrySize = 128;
    private const int NameBufferSize = 64;
    private const int ClassIdSize = 16; // 16 bytes for the class id guid
    #endregion

    #region Variables
    internal string Name;
    internal ObjectType EntryType;
    internal NodeColor Color;
    internal uint LeftSiblingId;
    internal uint RightSiblingId;
    internal uint ChildId;
    internal Guid ClassId;
    internal uint StateBits;
    internal long CreationTime;
    internal long ModificationTime;
    internal uint StartSector;
    internal long StreamSize;
    /// <summary>
    /// Not part of the 128-byte record; neither the reader constructor nor WriteTo touches it.
    /// </summary>
    internal bool IsModified;
    #endregion

    #region Constructors
    /// <summary>
    /// Starts as an empty, black entry with no sibling or child links and an empty class id. The
    /// in-memory constructors chain to this one.
    /// </summary>
    internal DirectoryEntry()
    {
        EntryType = ObjectType.Empty;
        Color = NodeColor.Black;
        LeftSiblingId = NoStreamId;
        RightSiblingId = NoStreamId;
        ChildId = NoStreamId;
        ClassId = Guid.Empty;
    }

    internal DirectoryEntry( string name, bool isRoot, Guid classId ) : this()
    {
        Name = name;
        EntryType = isRoot ? ObjectType.Root : ObjectType.Storage;
        ClassId = classId;

        // A root gets uint.MaxValue as its start sector, which equals NoStreamId, while any other
        // storage starts at 0.
        StartSector = isRoot ? uint.MaxValue : 0;
    }

    internal DirectoryEntry( string name, ObjectType entryType, long size ) : this()
    {
        Name = name;
        EntryType = entryType;
        StreamSize = size;

        StartSector = NoStreamId;
    }

    /// <summary>
    /// Reads fields in record order, and the sizes add up to 128 bytes: 64 name, 2 length, 1 type,
    /// 1 color, 12 for three ids, 16 class id, 4 state bits, 16 for two times, 4 start sector, 4
    /// size and 4 unused. If fewer than 64 bytes remain, it returns with every field at its default
    /// value.
    /// </summary>
    internal DirectoryEntry(BinaryReader reader)
    {
        int start = (int)reader.BaseStream.Position;
        byte[] nameBuffer = reader.ReadBytes(NameBufferSize);   // name length field not included
        if (nameBuffer.Length < NameBufferSize)
            return;

        int nameLength = reader.ReadUInt16(); // includes 2 bytes for the null
        if (nameLength > 0)
        {
            // A length above 64 bytes cannot fit in the name buffer, so it is rejected before
            // decoding.
            if( nameLength > nameBuffer.Length )
                throw new InvalidOperationException( "" );

            // 0-64
            Name = Encoding.Unicode.GetString(nameBuffer, 0, nameLength-2); // don't need null in string
        }
        else
            Name = null;

        // 66
        EntryType = (ObjectType)reader.ReadByte();
        if (EntryType == ObjectType.Empty)
        {
            // An empty entry is not parsed further. Having read 67 bytes, the reader jumps to the
            // start of the next record (NameBufferSize * 2 = 128).
            reader.BaseStream.Position = start + NameBufferSize * 2;
            return;
        }

        // 67
        Color = (NodeColor)reader.ReadByte();

        // 68-128
        LeftSiblingId = reader.ReadUInt32();
        RightSiblingId = reader.ReadUInt32();
        ChildId = reader.ReadUInt32();
        ClassId = new Guid( reader.ReadBytes( ClassIdSize ) );
        StateBits = reader.ReadUInt32();
        CreationTime = reader.ReadInt64();
        ModificationTime = reader.ReadInt64();
        StartSector = reader.ReadUInt32();
        StreamSize = reader.ReadUInt32();
        reader.ReadInt32(); // Unused 4 bytes
    }
    #endregion

    #region Serialization
    /// <summary>
    /// Writes exactly 128 bytes in the order the reader constructor expects. A null name, or one
    /// that HasContent rejects, is written as 64 zero bytes with length 0.
    /// </summary>
    internal void WriteTo( BinaryWriter writer )
    {
        byte[] nameBytes;

        // The buffer starts zero-filled, so the two-byte terminator and the padding after the name
        // go out as zeros.
        byte[] buffer = new byte[NameBufferSize];
        int length;
        if (Name != null && UtilityHelpers.HasContent(Name))
        {
            // UTF-16 uses two bytes per basic-plane character, so a name of up to 31 such
            // characters fits with room for the terminator. A 32-character name would need 66
            // bytes and throws.
            nameBytes = Encoding.Unicode.GetBytes( Name );
            if( nameBytes.Length <= NameBufferSize - 2 ) // verify that the name fits in the buffer
            {
                Array.Copy( nameBytes, 0, buffer, 0, nameBytes.Length );
                length = nameBytes.Length + 2; // add null byte length
            }
            else
                throw new InvalidOperationException(
                    string.Format( "", Name ) );
        }
        else
            length = 0;

        // 0-64
        writer.Write( buffer ); // write the name

        // 64-66
        writer.Write( (ushort)length );

        // 66
        writer.Write( (byte)EntryType );

        // 67
        writer.Write( (byte)Color );

        // 68
        writer.Write( LeftSiblingId );
        // 72
        writer.Write( RightSiblingId );
        // 76
        writer.Write( ChildId );
        // 80
        writer.Write( ClassId.ToByteArray() );
        // 96
        writer.Write( StateBits );
        // 100
        writer.Write( CreationTime );
        // 108
        writer.Write( ModificationTime );
        // 116
        writer.Write( StartSector );
        // 120
        writer.Write( (uint)StreamSize );
        // 124
        writer.Write( (int)0); //unused
    }
    #endregion
}
