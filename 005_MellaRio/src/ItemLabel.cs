/*
 * Holds an enabled flag and three strings; GetLabel returns Label.
 */
using MellaRio;
class ItemLabel
{
    internal bool IsEnabled = false;
    internal string Name;
    internal string Description;
    internal string Label;

    public string GetLabel()
    {
        return this.Label;
    }
}
