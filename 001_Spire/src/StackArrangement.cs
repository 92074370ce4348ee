// StackArrangement: written from its callers (LayoutPass, LayoutNode.ehw): the algorithm of a connector node of a
// SmartArt layout. A connector takes no part in its siblings' flow: linear layouts scale it against its own preferred
// size, and a hierarchy leaves it out of its children. Its own route is drawn from the shapes it joins, so it has no
// children to arrange.
internal class StackArrangement : LayoutBase
{
    public override bool __n5feceb66ffc86f38d952786c(LayoutNode node)
    {
        return true;
    }
}
