/// <summary>
/// A cell format sharing another format's owner and parent, whose GetFont returns the font derived
/// from that format's font during construction.
/// </summary>
internal class ChildFont : CellFormat
{
    public ChildFont(CellFormat A_0)
        : base((CollectionOwner)A_0.AppImplementation, A_0.Parent)
    {
        A_0.ᜇ(this);
        dih = AppImplementation.ᜀ(A_0.GetFont());
        ᜂ(-1);
        ᜬ();
        ᜃ(A_0);
    }

    public override MellaRio.Core.IFont GetFont()
    {
        return dih;
    }
}
