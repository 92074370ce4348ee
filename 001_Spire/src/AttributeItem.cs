using System.Text;

// AttributeItem: written from its callers (HeaderRecord, ShapeGroup2, AliasRecord, ContainerRecord2,
// ShapeEffectParameters). A string atom (record type 4026) of a slide's record tree: its text is the body in UTF-16,
// and its instance (the header's high part, Suffix) tells which of its owner's strings it is.
internal class AttributeItem : RecordBase
{
    internal const int TypeCode = 4026;

    internal AttributeItem()
    {
        RecordType = TypeCode;
        SetText("");
    }

    internal AttributeItem(object owner, int recordType, int offset, int length, byte[] data)
        : base(owner, recordType, offset, length, data)
    {
    }

    internal AttributeItem(string text, short instance)
    {
        RecordType = TypeCode;
        Suffix = instance;
        SetText(text);
    }

    internal short get_Suffix() => Suffix;

    internal string jcg() => Data == null ? "" : Encoding.Unicode.GetString(Data, 0, DataLength);

    internal void __n5feceb66ffc86f38d952786c(string text) => SetText(text);

    private void SetText(string text)
    {
        Data = Encoding.Unicode.GetBytes(text ?? "");
        DataLength = Data.Length;
    }
}
