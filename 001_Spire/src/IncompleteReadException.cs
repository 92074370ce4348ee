using System;

// Thrown by BinaryReaderHelper where a stream gives fewer bytes than the record asks for: a ReadException of the part.
// Written from its caller.
internal class IncompleteReadException : ReadException
{
}
