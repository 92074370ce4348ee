/*
 * Groups three streams and a long offset in one mutable holder; the class does no reading, writing
 * or checking, and each property is a plain get and set over its field.
 */
using System.IO;

internal class StreamSet
{
    private long offset;
    private Stream primaryStream;
    private Stream secondaryStream;
    private Stream tertiaryStream;

    internal StreamSet()
    {
    }

    internal long Offset
    {
        get { return offset; }
        set { offset = value; }
    }

    internal Stream PrimaryStream
    {
        get { return primaryStream; }
        set { primaryStream = value; }
    }

    internal Stream SecondaryStream
    {
        get { return secondaryStream; }
        set { secondaryStream = value; }
    }

    internal Stream TertiaryStream
    {
        get { return tertiaryStream; }
        set { tertiaryStream = value; }
    }
}
