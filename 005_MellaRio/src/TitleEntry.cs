/*
 * Holds a title string, a 14-byte header and a mode word in which 0 means enabled and 1 means
 * disabled. Both constructors set the mode to 0 and install the same default header; the
 * parameterless one uses an empty title instead of a given text. CopyFrom takes a private copy of
 * the header, so later changes on either side do not affect the other.
 */
using System;

internal class TitleEntry
{
    internal string title;
    internal byte[] header;
    internal ushort mode;

    internal TitleEntry(string text)
    {
        this.title = text;
        this.mode = (ushort)0;
        // Each instance gets a new header array, so entries never share one.
        this.header = new byte[14]
  {
     (byte) 0,
     (byte) 0,
     (byte) 1,
     (byte) 0,
     (byte) 1,
     (byte) 0,
     (byte) 0,
     (byte) 0,
     (byte) 0,
     (byte) 0,
     (byte) 2,
     (byte) 0,
     (byte) 16,
     (byte) 0
  };
    }

    internal bool IsEnabled
    {
        get
        {
            // Any nonzero mode reads as disabled, not just 1.
            return (int)this.mode == 0;
        }
        set
        {
            if (value)
                this.mode = (ushort)0;
            else
                this.mode = (ushort)1;
        }
    }

    internal TitleEntry()
    {
        // The title defaults to an empty string, so it is never null here.
        this.title = "";
        this.mode = (ushort)0;
        this.header = new byte[14]
  {
     (byte) 0,
     (byte) 0,
     (byte) 1,
     (byte) 0,
     (byte) 1,
     (byte) 0,
     (byte) 0,
     (byte) 0,
     (byte) 0,
     (byte) 0,
     (byte) 2,
     (byte) 0,
     (byte) 16,
     (byte) 0
  };
    }

    internal void CopyFrom(TitleEntry source)
    {
        this.title = source.title;
        // If the source has no header, this entry keeps its current one instead of becoming null.
        if (source.header != null)
        {
            this.header = new byte[source.header.Length];
            Array.Copy((Array)source.header, 0, (Array)this.header, 0, this.header.Length);
        }
        // The mode is copied unchanged, so a nonzero value other than 1 carries over as it is.
        this.mode = source.mode;
    }
}
