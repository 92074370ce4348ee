/*
 * Reads drawing records by their two-byte type code, which sits two bytes into each record header.
 * A table of prototype records, filled once by the static constructor, maps each code to a record
 * object, and any unregistered code falls back to the 0xFFFF entry. Each reader clones the chosen
 * prototype, fills the clone from a byte array or a stream, and returns it. The WithContext
 * variants call Owner before the read and Finish after it. The byte-array readers also move the
 * caller's offset past the record.
 */
using System;
using System.IO;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
internal class EscherRecordFactory
{
	#region Constructors

	/// <summary>
	/// Private so that no instance is made; every member is static.
	/// </summary>
	private EscherRecordFactory()
	{
		
	}
	
	/// <summary>
	/// Runs once before the first static member is used, so the table is full before any read looks
	/// a type up.
	/// </summary>
	static EscherRecordFactory()
	{
		m_msorecToClass = new Dictionary<Int32, BiffRecord4>();
		RegisterClasses();
	}

	#endregion

	#region Static Functions

	public static BiffRecord4 ReadRecord(BiffRecord4 parent, MsoRecords type, Byte[] byteArray, ref Int32 iStart)
	{
		BiffRecord4 result;

		if(m_msorecToClass.ContainsKey( (Int32)type ) )
		{
			result = m_msorecToClass[ (Int32)type ] ;
		}
		else
		{
			// Unknown types still parse through the 0xFFFF prototype instead of throwing
			// KeyNotFoundException.
			result = m_msorecToClass[0xFFFF];
		}

		// The prototype is shared by every later call, so reading into it directly would change
		// what the next lookup returns; only the clone is filled.
		result = (BiffRecord4)result.Clone();
		result.ReadRecord( byteArray, iStart );
		// The offset skips the 8-byte header plus the record's Length; for example, iStart 100
		// with Length 16 becomes 124.
		iStart += result.Length + 8;
		return result;
	}
	
	public static BiffRecord4 ReadRecordWithContext(BiffRecord4 parent, MsoRecords type, Byte[] byteArray, ref Int32 iStart, BiffRecordGetter control)
	{
		BiffRecord4 result;

		if(m_msorecToClass.ContainsKey( (Int32)type ) )
		{
			result = m_msorecToClass[ (Int32)type ] ;
		}
		else
		{
			result = m_msorecToClass[0xFFFF];
		}

        result = (BiffRecord4)result.Clone();
        // Owner is set before ReadRecord and Finish after it, so the record has its context while
        // it parses and can finish once its data is loaded.
        result.Owner(control);
        result.ReadRecord(byteArray, iStart);
        result.Finish();

        iStart += result.Length + 8;
        return result;
	}

	public static BiffRecord4 ReadRecordFromBytes(BiffRecord4 parent, byte[] byteArray, ref Int32 iStart)
	{
        // The type is the UInt16 at iStart+2, read by BitConverter in machine byte order; iStart
        // itself is not changed here.
        MsoRecords type = (MsoRecords)BitConverter.ToUInt16(byteArray, iStart + 2);
        return ReadRecord(parent, type, byteArray, ref iStart);
	}
	
	public static BiffRecord4 ReadRecordFromBytesWithContext(BiffRecord4 parent, byte[] byteArray, ref Int32 iStart, BiffRecordGetter control)
	{
        MsoRecords type = (MsoRecords)BitConverter.ToUInt16(byteArray, iStart + 2); 
        return ReadRecordWithContext(parent, type, byteArray, ref iStart, control);
	}


    public static BiffRecord4 ReadRecordFromStream(BiffRecord4 parent, Stream byteArray)
	{
		//Move back to head of record....
		byte[] arrType = new byte[4];
        // Peeks at the first four header bytes, then rewinds so the chosen record reads the whole
        // header itself; the stream must support seeking.
        byteArray.Read(arrType, 0, 4);
        byteArray.Position -= 4L;
		//Record types
        MsoRecords type = (MsoRecords)BitConverter.ToUInt16(arrType, 2);
		return ReadRecordFromStream( parent, type, byteArray );
	}

    public static BiffRecord4 ReadRecordFromStream(BiffRecord4 parent, MsoRecords type, Stream byteArray)
	{
		BiffRecord4 result;
		
		if(m_msorecToClass.ContainsKey( (Int32)type ) )
		{
			result = m_msorecToClass[ (Int32)type ] ;
		}
		else
		{
			result = m_msorecToClass[0xFFFF];
		}

		result = (BiffRecord4)result.Clone();
		result.ReadFrom( byteArray );
		return result;
	}

    public static BiffRecord4 ReadRecordFromStreamWithContext(BiffRecord4 parent, Stream byteArray, BiffRecordGetter control)
	{
		//Move back to head of record....
		byte[] arrType = new byte[4];
        byteArray.Read(arrType, 0, 4);
        byteArray.Position -= 4L;
		//Record types
        MsoRecords type = (MsoRecords)BitConverter.ToUInt16(arrType, 2);
		return ReadRecordFromStreamWithContext( parent, type, byteArray, control );
	}

    public static BiffRecord4 ReadRecordFromStreamWithContext(BiffRecord4 parent, MsoRecords type, Stream byteArray, BiffRecordGetter control)
	{
		BiffRecord4 result;
		
		if(m_msorecToClass.ContainsKey( (Int32)type ) )
		{
			result = m_msorecToClass[ (Int32)type ] ;
		}
		else
		{
			result = m_msorecToClass[0xFFFF];
		}

		result = (BiffRecord4)result.Clone();
		result.Owner(control);
		result.ReadFrom( byteArray );
		result.Finish();
		return result;
	}

    public static BiffRecord4 GetPrototype(MsoRecords type)
	{
		// Unlike the readers, this has no 0xFFFF fallback: the dictionary indexer throws
		// KeyNotFoundException for an unregistered type.
		BiffRecord4 result = m_msorecToClass[(int)type];
		if(null != result)
		{
			result = (BiffRecord4)result.Clone();
		}
		return result;
	}

	#endregion

	#region Registration

	/// <summary>
	/// Register classes
	/// </summary>
	private static void RegisterClasses()
	{
		// Dictionary.Add throws on a duplicate key, so each code may be registered only once; the
		// 0xFFFF entry is required by every reader's fallback.
		m_msorecToClass.Add( 0xF00D, new ContinueRecord(null) );
		m_msorecToClass.Add( 0xF00A, new MsoRecordF00A(null) );
		m_msorecToClass.Add( 0xF003, new MsoRecordF003(null) );
		m_msorecToClass.Add( 0xF00E, new ClientAnchorRecord(null) );
		m_msorecToClass.Add( 0xF010, new ShapeAnchor(null) );
		m_msorecToClass.Add( 0xF002, new DrawingContainerRecord(null) );
		m_msorecToClass.Add( 0xF118, new MsoRecordF118(null) );
		m_msorecToClass.Add( 0xF008, new DrawingRecord2(null) );
		m_msorecToClass.Add( 0xF000, new DrawingGroupRecord(null) );
		m_msorecToClass.Add( 0xF00B, new MsoOptionTable(null) );
		m_msorecToClass.Add( 0xF004, new SpContainerRecord(null) );
		m_msorecToClass.Add( 0xF11E, new MsoSplitMenuColorsRecord(null) );
		m_msorecToClass.Add( 0xF006, new MsoRecordF006(null) );
		m_msorecToClass.Add( 0xF007, new BlipStoreEntry(null) );
		m_msorecToClass.Add( 0xF009, new MsoRecordF009(null) );
		m_msorecToClass.Add( 0xF001, new BlipStoreContainer(null) );
		m_msorecToClass.Add( 0xF011, new RecordList4(null) );
		m_msorecToClass.Add( 0xFFFF, new MsoRecordFFFF(null) );
		m_msorecToClass.Add( 0xF00F, new MsoRecordF00F(null) );
	}

	#endregion

	#region Fileds

	/// <summary>
	/// Keyed by the type code as Int32; the static constructor fills it, and readers only clone its
	/// entries.
	/// </summary>
	private readonly static Dictionary<Int32, BiffRecord4> m_msorecToClass;

	#endregion
}
