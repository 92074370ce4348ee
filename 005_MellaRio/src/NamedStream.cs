/*
 * Base stream that carries a name, set at construction and changeable only by subclasses. Its
 * CopyTo pumps the remaining bytes into another named stream.
 */
using System;
using System.IO;

using MellaRio.Core.Subdocument;
using MellaRio.Core.Spreadsheet;

abstract partial class NamedStream : Stream
{
    string name;

    public NamedStream(string name)
    {
        this.name = name;
    }

    public virtual void CopyTo(NamedStream destination)
    {
        if (destination == null)
            throw new ArgumentNullException("destination");

        // Copies in 32 KB chunks until Read returns 0, writing only as many bytes as each read
        // returned.
        byte[] buffer = new byte[32 * 1024];

        int read;
        while ((read = Read(buffer, 0, 32 * 1024)) > 0)
            destination.Write(buffer, 0, read);
    }


    public string Name
    {
        get
        {
            return name;
        }
        protected set
        {
            name = value;
        }
    }

}
