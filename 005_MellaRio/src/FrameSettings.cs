/*
 * Holds frame settings as raw byte and numeric fields, with fixed defaults set by the constructor.
 * CopyFrom copies every field except count, which it resets to 0, and gives this instance its own
 * 16-byte copy of the key.
 */
using System;

internal class FrameSettings
{
    internal byte kind;
    internal byte subKind;
    internal byte[] key;
    internal short code;
    internal int count;
    internal byte option1;
    internal byte option2;
    internal byte option3;

    internal FrameSettings()
    {
        this.kind = (byte)5;
        this.subKind = (byte)5;
        this.code = (short)255;
        this.count = 1;
        this.option1 = (byte)0;
        this.option2 = (byte)0;
        this.option3 = (byte)0;
    }

    internal void CopyFrom(FrameSettings source)
    {
        this.kind = source.kind;
        this.subKind = source.subKind;
        this.code = source.code;
        // count is reset to 0, not copied and not set to the constructor's default of 1.
        this.count = 0;
        this.option1 = source.option1;
        this.option2 = source.option2;
        this.option3 = source.option3;
        this.key = new byte[16];
        // source.key must be non-null with at least 16 bytes, otherwise Array.Copy throws.
        Array.Copy((Array)source.key, 0, (Array)this.key, 0, 16);
    }
}
