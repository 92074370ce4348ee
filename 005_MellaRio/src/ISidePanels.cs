/// <summary>
/// Exposes a left SidePanel and a right SidePanel.
/// </summary>
internal interface ISidePanels
{
    // Methods
    SidePanel GetLeftPanel();
    SidePanel GetRightPanel();
}
