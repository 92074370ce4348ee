// NamedItem: one named entry of a document's name list (the list keeps each as an alias record with its name and a
// pair of numbers): its owner document, its name, its index and its revision, the highest tag seen for it. Its
// callers read the revision as Value, GetRevision or mlm, set it with mlm, and read the owner as GetOwner or mlp.
internal class NamedItem
{
    private readonly object owner;
    private readonly string name;
    private readonly uint index;
    private uint revision;

    internal NamedItem(object owner, string name, uint index, uint revision)
    {
        this.owner = owner;
        this.name = name;
        this.index = index;
        this.revision = revision;
    }

    internal string GetName() => name;
    internal object GetOwner() => owner;
    internal object mlp() => owner;
    internal uint Index => index;
    internal uint Value => revision;
    internal uint GetRevision() => revision;
    internal uint mlm() => revision;
    internal void mlm(uint value) => revision = value;
}
