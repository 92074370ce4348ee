/*
 * Abstract stream with a name, set in the constructor and changeable only by subclasses, plus a
 * CopyTo that pumps the remaining bytes into another NamedStream.
 */
using System;
using System.IO;

internal abstract partial class NamedStream : Stream {
    private string name;

    public NamedStream(string A_0) {
        this.name = A_0;
    }

    public virtual void CopyTo(NamedStream destination) {
        byte[] buffer;
        int count;
        if (destination == null) {
            throw new ArgumentNullException("A_0");
        }

        buffer = new byte[32768];
        long position = this.Position;
        // Copies from the current position in 32 KB chunks until Read returns zero; the source is
        // not rewound.
        while ((count = this.Read(buffer, 0, 32768)) > 0) {
            destination.Write(buffer, 0, count);
        }
    }

    public string Name {
        get { return this.name; }
        protected set { this.name = value; }
    }
}
