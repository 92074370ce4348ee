/// <summary>
/// Visibility and active flags, both true on construction, copied together by CopyFrom.
/// </summary>
internal class ViewState
{
    public bool IsVisible;
    public bool IsActive;

    internal ViewState()
    {
        IsActive = true;
        IsVisible = true;
    }

    internal void CopyFrom(ViewState other)
    {
        IsActive = other.IsActive;
        IsVisible = other.IsVisible;
    }
}
