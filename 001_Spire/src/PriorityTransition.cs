/// <summary>
/// Transition of the Filter level kind; ume and umf start at -1, and Priority reads and writes umd.
/// </summary>
internal class PriorityTransition : TransitionBase {
    public PriorityTransition() {
        __n5feceb66ffc86f38d952786c(TransitionBase.LevelKind.Filter);
        ume = -1;
        umf = -1;
    }
    
    public int Priority()
    {
        return umd;
    }
    
    public void Priority(int value)
    {
        umd = value;
    }
}
