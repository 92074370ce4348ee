/*
 * A record of type 1035 whose body is one ResourceIndex element. ParseData reads that element
 * through ElementFactory over the record's byte range. It throws if the result is not a
 * ResourceIndex or if bytes are left unread after it. WriteData writes the element back through
 * bxf, and the data size comes from the element itself.
 */
using System;

using System.IO;

internal partial class ResourceRecord : RecordBase
{
    internal const int ResourceTypeId = 1035;
    
    // constructors
    internal ResourceRecord() : base()
    {
        this.RecordType = ResourceTypeId;
    }

    internal ResourceRecord(object owner, int rn_type, int rn_pos, int rn_size, byte[] rn_data) : base(owner, rn_type, rn_pos, rn_size, rn_data)
    {
    }

    // methods
    protected override void ParseData(byte[] data, int pos, int size)
    {
        // The stream covers only size bytes starting at pos, so positions count from 0 at the
        // record start, and reading past size hits the end of the stream.
        MemoryStream mstream = new MemoryStream(data, pos, size, false);
        BinaryReader reader = new BinaryReader(mstream);
        reader.BaseStream.Seek(0, SeekOrigin.Current);
        
        // With the stream at position 0, num1 equals size; for example, a 40-byte body gives 40.
        int num1 = Convert.ToInt32(reader.BaseStream.Position + size);
        
        jbl = ElementFactory.ReadElement(this.Owner, reader) as ResourceIndex;
        
        if (jbl == null) {
    		throw new Exception(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14));
    	}
        
        // This runs as a single check: if the element left any bytes unread, the first pass
        // throws.
        while (reader.BaseStream.Position < num1)
    	{
    	    throw new Exception(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14));
    	}
        
    }

    internal override int WriteData(int pos, byte[] data)
    {
    	MemoryStream mstream = new MemoryStream(data);
    	BinaryWriter writer = new BinaryWriter(mstream);
    	// The stream wraps the whole buffer and starts at 0, so seeking by pos from the current
    	// position lands exactly at pos.
    	writer.BaseStream.Seek(pos, SeekOrigin.Current);
    	
        jbl.bxf(writer);
            	    
        // Reports the element's own size, not a count taken from the writer.
        return this.GetDataSize();
    }
    
    internal override int GetDataSize()
    {
        return jbl.__nef2d127de37b942baad06145();
    }

    internal override int GetRecordType()
    {
        return ResourceTypeId;
    }
    
    internal ResourceIndex Resource
    {
    	get {
            return jbl;
        }
    }
}
