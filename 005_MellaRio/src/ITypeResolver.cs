/// <summary>
/// Resolves a WrapMode4 as a default, by index, or by key.
/// </summary>
internal interface ITypeResolver
{
    // Methods
    WrapMode4 GetDefaultType();
    WrapMode4 GetTypeAt(int index);
    WrapMode4 FindType(int key);
}
