using System;

// MalformedDataException: thrown where binary data ends before its declared length (EndianBinaryCodec), written
// from its caller: this fragment holds no definition of it.
internal class MalformedDataException : Exception
{
    public MalformedDataException()
    {
    }
}
