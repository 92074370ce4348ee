/// <summary>
/// Holds a title, label, visibility flag and arn style, each read by a parameterless method and set
/// by a same-named overload that stores the value as given, without checks.
/// </summary>
internal class CaptionSettings
{
    private string title;
    private string label;
    private bool isVisible;
    private arn style;

    internal string Title()
    {
        return this.title;
    }

    internal void Title(string value)
    {
        this.title = value;
    }

    internal string Label()
    {
        return this.label;
    }

    internal void Label(string value)
    {
        this.label = value;
    }

    internal bool IsVisible()
    {
        return this.isVisible;
    }

    internal void IsVisible(bool value)
    {
        this.isVisible = value;
    }

    internal arn Style()
    {
        return this.style;
    }

    internal void Style(arn value)
    {
        this.style = value;
    }
}
