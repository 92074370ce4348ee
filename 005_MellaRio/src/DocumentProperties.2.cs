/*
 * Stores a document's descriptive fields (title, author, subject and similar text), a version and
 * revision, and two 16-bit flag words. The Set/Has pairs update and test bits in those flag words.
 * CopyFrom clones every field except Record and deep-copies any byte chunks.
 */
using System;
using System.Collections;

internal partial class DocumentProperties
{
	internal void SetAttribute(bool value, int mask)
	{
		// Clears the masked bits first, then sets them only when value is true. For example, with
		// Attributes = 79, SetAttribute(false, 8) gives 79 & ~8 = 71.
		this.Attributes = (ushort)(this.Attributes & ~mask);
		this.Attributes = (ushort)(this.Attributes | (ushort)(value ? mask : 0));
    }
		
	internal bool HasAttribute(int mask)
	{
		return 0 != (this.Attributes & mask);
	}
	
	internal void SetOption(bool value, int mask)
	{
		this.Options = (ushort)(this.Options & ~mask);
	    this.Options = (ushort)(this.Options | (ushort)(value ? mask : 0));
	}

	internal bool HasOption(int mask) { return 0 != (this.Options & mask); }

	
	internal short Version;
	
	internal string Title;
	
	internal string Author;
	
	internal string Subject;
	
	internal short Revision;
	
	internal ushort Options;
	
	internal ushort Attributes;
	
	internal string Comments;
	
	internal string Keywords;
	
	internal string Description;
	
	internal CellRecord14 Record;

	internal ArrayList Chunks;
		internal void CopyFrom(DocumentProperties source)
	{
		Version = source.Version;
		Title = source.Title;
		Author = source.Author;
		Subject = source.Subject;
		Revision = source.Revision;
		Options = source.Options;
		Attributes = source.Attributes;
		Comments = source.Comments;
		Keywords = source.Keywords;
		Description = source.Description;
        
		// When the source has no chunks, this object's existing Chunks list is left unchanged.
		if (source.Chunks != null && source.Chunks.Count > 0)
		{
			Chunks = new System.Collections.ArrayList();
			foreach (byte [] chunk in source.Chunks)
			{
				// Each chunk gets a new array, so the two objects never share chunk buffers.
				byte [] copy = new byte[ chunk.Length ];
				Array.Copy(chunk, copy, copy.Length);
    			Chunks.Add(copy);
			}
		}
	}
    internal DocumentProperties(CellRecord14 record)
	{
		this.Record = record;
        // Starting flag words; SetOption and SetAttribute change single bits from here.
        this.Options = 512;
        this.Attributes = (ushort)79;
		this.Version = 0;
		Revision = 0;
	}
}
