/*
 * A pair of integer coordinates that reads and writes itself as two 32-bit ints, X then Y, which
 * is 8 bytes and matches ByteLength.
 */
using System.IO;

internal class IntPoint {

    internal int X;
    internal int Y;


    internal IntPoint(int x, int y) {
        this.X = x;
        this.Y = y;
    }


    public override string ToString() {
        return string.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), this.X, this.Y);
    }


    internal IntPoint(BinaryReader reader) {
        X = reader.ReadInt32();
        Y = reader.ReadInt32();
    }


    internal void Write(BinaryWriter writer) {
        writer.Write((int)(X));
        writer.Write((int)(Y));
    }


    internal virtual int ByteLength() {
        return 8;
    }
}
