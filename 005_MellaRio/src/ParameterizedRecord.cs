/// <summary>
/// Adds no members and passes all four constructor arguments to ExternName.
/// </summary>
internal class ParameterizedRecord : ExternName
{
    internal ParameterizedRecord(ApplicationHost Container, object Sheet, ExternNameRecord BinReader, int iLen)
        : base(Container, Sheet, BinReader, iLen)
    {

    }
}
