/// <summary>
/// The common base of the layout items: ISizedItem, ITileLayout and IIndexedCollection derive from
/// it, Paragraph2 implements it, and an indexed collection hands its items out as it.
/// </summary>
internal interface IItemBase
{
}
