/// <summary>
/// Sizes the byte buffer at two bytes per name character plus four, so a 5-character name gives 14
/// bytes, and passes the name into it.
/// </summary>
internal class EntryNameField : BaseRecord
{
    internal EntryNameField(SheetReference reference)
    {
        ᜁ = 577;
        int offset = 0;
        string name = reference.ᜋ();
        flv = new byte[name.Length * 2 + 4];
        BiffTextReader.ᜀ(flv, ref offset, name);
    }
}
