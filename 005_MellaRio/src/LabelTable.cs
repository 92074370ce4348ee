/// <summary>
/// Holds number and label arrays with enabled and hidden flags behind getter and setter pairs.
/// </summary>
internal class LabelTable
{
    public int[] Numbers;
    public string[] Labels;
    private bool hidden;
    public bool GetEnabled() {
        return enabled;
    }
    public void SetEnabled(bool value) {
        enabled = value;
    }
    /// <summary>
    /// Active and Enabled share one field, so either setter changes both.
    /// </summary>
    public bool GetActive() {
        return enabled;
    }
    public void SetActive(bool value) {
        enabled = value;
    }
    public bool GetHidden() {
        return hidden;
    }
    public void SetHidden(bool value) {
        hidden = value;
    }
    private bool enabled = true;
    public LabelTable() {
    }
}
