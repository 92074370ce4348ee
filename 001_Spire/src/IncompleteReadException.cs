using System;

// Thrown by BinaryReaderHelper where a stream gives fewer bytes than the record asks for. Written from its caller.
internal class IncompleteReadException : Exception
{
}
