using System;

/// <summary>
/// Thrown when a compound file cannot be parsed because of a wrong file format
/// </summary>
[Serializable]
internal class CompoundFileException : Exception
{
    private const string message = "Unable to parse compound file. Wrong file format.";

	public CompoundFileException()
		: base(message)
	{
	}

	public CompoundFileException(string data)
		: base(data)
	{
	}
}
