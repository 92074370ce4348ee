/// <summary>
/// Three index-based members: Write yields an ImageRelation, Read a string, Store nothing.
/// </summary>
internal interface IDataSource
{
    ImageRelation Write(int index, byte[] data, string name, string contentType, string target);
    string Read(int index, int count);
    void Store(int index, byte[] data);
}
