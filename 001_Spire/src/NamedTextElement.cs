/// <summary>
/// Record of kind 0x2EE4: Value returns ᜁ of the spr᷊ entry in dya whose ᜠ is 0, and Parent yields
/// null when ᜅ(12005) is not a sprỒ.
/// </summary>
internal class NamedTextElement : RecordBase2
{ 
    internal const int RecordType = 0x2EE4;

    internal NamedTextElement() : base() {
        dxc = RecordType;
    }
    internal NamedTextElement(
     object context, int version, int instance, int length, byte[] data) : base(context, version, instance, length, data) { }

    internal override int GetKind() {
        return RecordType;
    }

    /// <summary>
    /// The first match in dya order wins, so later duplicates are ignored; no match gives an empty
    /// string.
    /// </summary>
    private string FindText(short id)
    {
        for (int i = 0; i < dya.Count; i++)
        {
            if (dya[i] is spr᷊ && ((spr᷊)dya[i]).ᜠ == id)
            {
                return ((spr᷊)dya[i]).ᜁ;
            }
        }
        return "";
    }

    internal string Value => this.FindText(0);

    internal sprỒ Parent => ᜅ(12005) as sprỒ;
}
