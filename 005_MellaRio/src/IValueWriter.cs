/// <summary>
/// Writes an object value into a PropertyStore under an integer key.
/// </summary>
internal interface IValueWriter
{
    void WriteValue(PropertyStore store, int key, object value);
}
